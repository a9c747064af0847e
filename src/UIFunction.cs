/// <summary>
/// UI actions for Helpers.PerformFunction; GoTo loads the scene a SceneType names.
/// </summary>
public enum UIFunction
{
    GoTo
}
