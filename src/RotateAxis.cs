/// <summary>
/// The axis a Flap turns on: the crossbar uses X, the posts Y.
/// </summary>
public enum RotateAxis
{
    X,
    Y,
    Z
}
