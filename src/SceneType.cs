/// <summary>
/// Each value is the name of the scene it loads.
/// </summary>
public enum SceneType
{
    Menu
}
