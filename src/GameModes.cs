/// <summary>
/// Play modes: Normal scores below the crossbar, Crossbar_Challenge only at its height.
/// </summary>
public enum GameModes
{
    Normal = 0,
    Crossbar_Challenge = 1
}
