/// <summary>
/// Sound kinds; Scenes.Sound gives each value one blank clip named after it.
/// </summary>
public enum SoundClips
{
    Music,
    Ambient,
    Kick,
    Goal,
    Goal_Secondary,
    Miss,
    Whistle,
    Coin,
    Cheer,
    Bonus_Life,
    Thud
}
