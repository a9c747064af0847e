/// <summary>
/// Popup kinds; the game scene gives each a sprite named after it.
/// </summary>
public enum Popups
{
    Hat_Trick,
    Frenzy,
    Super_Shot,
    Full_House,
    Level_1,
    Level_2,
    Level_3,
    Bonus_Level
}
