using UnityEngine;

/// <summary>
/// On the main camera: the opening shot moves from where the camera starts to behind the ball,
/// looking at the goal posts, where Engine.Reset places it after each shot.
/// </summary>
public class CameraControl : Singleton<CameraControl>
{
    public bool isAnimating;
    public float animationTime = 3.0f;
    float timer;
    Vector3 startPosition;
    Transform goalPosts;

    void Awake()
    {
        // Set before any Start, so Engine waits for the opening shot.
        isAnimating = true;
    }

    void Start()
    {
        startPosition = transform.position;
        goalPosts = GameObject.Find("Goal Posts").transform;
    }

    void Update()
    {
        if (isAnimating)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(startPosition, EndPosition(), timer / animationTime);
            transform.LookAt(goalPosts.position);
            if (timer >= animationTime)
            {
                isAnimating = false;
            }
        }
    }

    Vector3 EndPosition()
    {
        Transform ball = Singleton<Ball>.Instance.transform;
        return ball.position - ball.forward * Config.BallToCameraZDist + Vector3.up * Config.BallToCameraYDist;
    }

    public void SkipAnimation()
    {
        timer = animationTime;
        Update();
    }
}
