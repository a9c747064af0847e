/// <summary>
/// In the order of MainMenu's arrays, which GoTo indexes by these values.
/// </summary>
public enum MenuScenes
{
    Main,
    Play,
    How_to_play,
    Arcade_mode,
    Challenge_a_friend,
    Statistics,
    Options,
    Splash,
    Preload,
    Loading,
    Leaderboard,
    Data_Entry
}
