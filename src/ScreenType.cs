/// <summary>
/// Screen kinds; the built menu canvas has Desktop and Mobile objects, none for Tablet.
/// </summary>
public enum ScreenType
{
    Desktop,
    Tablet,
    Mobile
}
