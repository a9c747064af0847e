public static class Config
{
    /// <summary>
    /// The edition; the host sets it at start.
    /// </summary>
    public static Version version = Version.RENTEVAN;

    /// <summary>
    /// Seconds from a PC shot to its next ball, and before a hit target can be hit again; longer than
    /// a shot takes to reach the goal, so the last ball of the bonus level still counts.
    /// </summary>
    public static float NewBallSpawnTime = 2.0f;

    /// <summary>
    /// Where the camera sits behind the ball: this far back and this far up.
    /// </summary>
    public static float BallToCameraZDist = 10.0f;
    public static float BallToCameraYDist = 3.0f;
}
