/*
 * Predicts the ball's flight once it starts moving and stores it as segments, one point per fixed
 * physics step. The coroutine empties segments first, waits for a nonzero velocity, and then steps
 * up to 120 times. Each step applies gravity and curl, and raycasts one unit ahead to catch
 * collisions and ground bounces. It stops early past x 82 or on reaching the goal. In RENTEVAN the
 * path also switches on the ball's slow motion when it crosses a mode-specific zone near the goal.
 */
using UnityEngine;
using System;
using System.Collections;

public class Trajectory : MonoBehaviour
{
    public Vector3[] segments;
    int segmentCount = 120;
    float segmentScale = 1.0f;
    LineRenderer sightLine;
    Ball ball;
    internal bool goingInGoal;

    void Awake()
    {
        ball = GetComponent<Ball>();
    }

    public void simulatePath(float curl = 0.0f)
    {
        // A path is only simulated in the RENTEVAN edition.
        if (Config.version == Version.RENTEVAN)
        {
            StartCoroutine(_simulatePath(curl));
        }
    }

    IEnumerator _simulatePath(float curl = 0.0f)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        // An empty array marks the path as not ready, which Goalkeeper checks before using it.
        segments = new Vector3[0];
        while (body.velocity.magnitude <= 0.0f)
        {
            yield return null;
        }
        segments = new Vector3[segmentCount];
        segments[0] = transform.position;
        Vector3 segVelocity = body.velocity;
        goingInGoal = false;
        for (int i = 1; i < segmentCount; i++)
        {
            float timeDelta = Time.fixedDeltaTime;
            segVelocity += Physics.gravity * timeDelta;
            // Curl pushes the velocity against the ball's right direction on every step.
            segVelocity += -transform.right * curl;

            RaycastHit hit;
            // The ray runs along the velocity for segmentScale units. On a hit the point sits at
            // the hit distance, part of the step's gravity is taken back in proportion to the
            // unused ray length, and the curl is halved.
            if (Physics.Raycast(segments[i - 1], segVelocity, out hit, segmentScale))
            {
                segments[i] = segments[i - 1] + segVelocity.normalized * hit.distance;
                segVelocity -= Physics.gravity * (segmentScale - hit.distance) / segVelocity.magnitude;
                curl /= 2.0f;
                if (segments[i].y <= 0)
                {
                    // The ball only bounces when the hit point is at or below ground height. It
                    // reflects off the surface, scaled by the collider material's bounciness.
                    segVelocity = Vector3.Reflect(segVelocity, hit.normal) * hit.collider.material.bounciness;
                }
                // A hit on an object named Goal beyond x 75 marks the shot as going in and ends
                // the path.
                if (segments[i].x > 75 && hit.transform.gameObject.name == "Goal")
                {
                    goingInGoal = true;
                    break;
                }
            }
            else
            {
                segments[i] = (segments[i - 1] + segVelocity * timeDelta);
            }

            if (segments[i].x > 82.0f)
            {
                break;
            }

            if (Config.version == Version.RENTEVAN && !ball.doSlowMotion && segments[i].x > 76.0f)
            {
                if (GameController.mode == GameModes.Normal)//Normal mode
                {
                    // In Normal mode the zone is x 76 to 80, below height 12, and between 8 and 18
                    // units either side of centre.
                    bool inSlowZoneX = segments[i].x > 76.0f && segments[i].x < 80;
                    bool inSlowZoneY = segments[i].y < 12.0f;
                    bool inSlowZoneZ = Mathf.Abs(segments[i].z) > 8.0f && Mathf.Abs(segments[i].z) < 18.0f;
                    if (inSlowZoneX && inSlowZoneY && inSlowZoneZ) ball.doSlowMotion = true;
                }
                else if (GameController.mode == GameModes.Crossbar_Challenge)
                {
                    // In the crossbar challenge the zone is x 76 to 80, height 8 to 12, and within
                    // 13 units of centre.
                    bool inSlowZoneX = segments[i].x > 76.0f && segments[i].x < 80;
                    bool inSlowZoneY = segments[i].y > 8.0f && segments[i].y < 12.0f;
                    bool inSlowZoneZ = Mathf.Abs(segments[i].z) < 13.0f;
                    if (inSlowZoneX && inSlowZoneY && inSlowZoneZ) ball.doSlowMotion = true;
                }
            }
        }
    }
}
