using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Kicked by a swipe: its length sets the power, its sideways part the aim and the bend of its path
/// the curl. In RENTEVAN crossing the goal line scores; in the other edition the targets do.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ball : Singleton<Ball>
{
    public bool doSlowMotion;
    public bool collidedWithPostOrGoalkeeper;
    public bool wasGoal;
    public bool inPlay;
    public bool shot;

    // Forward speed for a swipe the height of the screen, and the most a swipe can give.
    public float powerScale = 60.0f;
    public float maxPower = 40.0f;
    // Upward speed for each unit of forward speed.
    public float loft = 0.42f;
    // Sideways speed for a swipe the width of the screen, and curl for a bend that wide.
    public float aimScale = 40.0f;
    public float curlScale = 1.0f;
    public float minSwipe = 50.0f;

    // The goal mouth, measured from the Goal Posts on the goal line.
    public float goalHalfWidth = 11.2f;
    public float crossbarHeight = 8.0f;
    public float crossbarThickness = 1.0f;
    public float pastGoal = 3.0f;

    public float slowMotionDistance = 12.0f;
    public float slowMotionScale = 0.25f;
    public float maxFlightTime = 4.0f;

    Rigidbody body;
    Transform goalPosts;
    List<Vector3> swipe = new List<Vector3>();
    Vector3 lastPosition;
    float curl;
    float flightTime;
    bool slowed;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        goalPosts = GameObject.Find("Goal Posts").transform;
    }

    void Update()
    {
        if (!shot)
        {
            ReadSwipe();
        }
        else if (inPlay)
        {
            Fly();
        }
    }

    void FixedUpdate()
    {
        if (shot && inPlay)
        {
            // The same curl that Trajectory predicts with.
            body.velocity += -transform.right * curl;
        }
    }

    void ReadSwipe()
    {
        if (!GameController.started || GameController.finished || Engine.paused)
        {
            swipe.Clear();
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            swipe.Clear();
            swipe.Add(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0) && swipe.Count > 0)
        {
            swipe.Add(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0) && swipe.Count > 0)
        {
            swipe.Add(Input.mousePosition);
            Kick();
            swipe.Clear();
        }
    }

    void Kick()
    {
        Vector3 start = swipe[0];
        Vector3 drag = swipe[swipe.Count - 1] - start;
        if (drag.y < minSwipe)
        {
            return;
        }

        // The bend is the point furthest from the straight swipe, positive to its left.
        Vector3 dir = drag.normalized;
        float bend = 0;
        foreach (Vector3 point in swipe)
        {
            Vector3 offset = point - start;
            float side = dir.x * offset.y - dir.y * offset.x;
            if (Mathf.Abs(side) > Mathf.Abs(bend))
            {
                bend = side;
            }
        }

        float power = Mathf.Min(drag.y / Screen.height * powerScale, maxPower);
        body.isKinematic = false;
        body.velocity = transform.forward * power + Vector3.up * power * loft + transform.right * (drag.x / Screen.width * aimScale);
        curl = bend / Screen.width * curlScale;

        shot = true;
        inPlay = true;
        flightTime = 0;
        lastPosition = transform.position;
        GetComponent<Trajectory>().simulatePath(curl);
        Singleton<Engine>.Instance.Shot(gameObject);
    }

    void Fly()
    {
        float goalLine = goalPosts.position.x;
        Vector3 position = transform.position;
        flightTime += Time.deltaTime;

        if (Config.version == Version.RENTEVAN && !wasGoal && lastPosition.x < goalLine && position.x >= goalLine)
        {
            // Where the ball crossed the line, between this frame and the last.
            Vector3 crossing = Vector3.Lerp(lastPosition, position, (goalLine - lastPosition.x) / (position.x - lastPosition.x));
            float height = crossing.y - goalPosts.position.y;
            bool betweenPosts = Mathf.Abs(crossing.z - goalPosts.position.z) < goalHalfWidth;
            bool scored = GameController.mode == GameModes.Normal
                ? height < crossbarHeight
                : height >= crossbarHeight && height <= crossbarHeight + crossbarThickness;
            if (betweenPosts && scored)
            {
                Singleton<Engine>.Instance.Goal(this);
            }
        }
        lastPosition = position;

        if (doSlowMotion && !slowed && !Engine.paused && goalLine - position.x < slowMotionDistance)
        {
            slowed = true;
            Time.timeScale = slowMotionScale;
        }

        bool still = body.velocity.sqrMagnitude < 0.01f;
        if (still || position.y < -1 || position.x > goalLine + pastGoal || flightTime > maxFlightTime)
        {
            inPlay = false;
            EndSlowMotion();
        }
    }

    void EndSlowMotion()
    {
        if (slowed && !Engine.paused)
        {
            Time.timeScale = 1;
        }
        slowed = false;
    }

    public void SkipSlowMotion()
    {
        doSlowMotion = false;
        EndSlowMotion();
    }

    /// <summary>
    /// Readies the ball for the next kick where it stands.
    /// </summary>
    public void Reset()
    {
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        body.isKinematic = true;
        shot = false;
        inPlay = false;
        wasGoal = false;
        collidedWithPostOrGoalkeeper = false;
        doSlowMotion = false;
        slowed = false;
        swipe.Clear();

        if (!Singleton<Engine>.Instance.balls.Contains(transform))
        {
            Singleton<Engine>.Instance.balls.Add(transform);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "Goal Posts" || collision.gameObject.GetComponent<Goalkeeper>() != null)
        {
            collidedWithPostOrGoalkeeper = true;
            Singleton<Sound>.Instance.playThud(transform.position, 0, 1.0f);
        }
    }
}
