/*
 * Drives the goalkeeper's animator from the ball's predicted path in Normal mode, and makes the
 * keeper look at the ball in Crossbar_Challenge mode. Once the ball is shot, Update takes the
 * Trajectory segment nearest the keeper as the save point and counts down the estimated time until
 * the ball gets there. The dive fires when that time is one second or less. Reset returns the
 * keeper to its start and clears the save point and the dive flag so the next shot is tracked
 * again.
 */
using UnityEngine;

public class Goalkeeper : Singleton<Goalkeeper>
{
    Animator animator;
    Ball ball;
    Trajectory ballTrajectory;
    bool dived;
    Vector3 savePosition;
    Vector3 initialPosition;
    float timer;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        if (GameController.mode == GameModes.Crossbar_Challenge)
        {
            animator.SetBool("Lean", true);
        }
        ballTrajectory = Singleton<Ball>.Instance.GetComponent<Trajectory>();
        ball = Singleton<Ball>.Instance;
        initialPosition = transform.position;
    }

    void Update()
    {
        if (GameController.mode == GameModes.Normal)
        {
            if (ball.shot && !dived)//check ball has been hit
            {
                // An empty segment array means the path has not been simulated yet, because
                // Trajectory empties it while it waits for the ball to move. The keeper keeps
                // waiting.
                if (ballTrajectory.segments.Length > 0)//its a shot
                {
                    // A zero save point means none has been picked for this shot yet. It is
                    // cleared whenever the ball is not in flight, and again in Reset.
                    if (savePosition == Vector3.zero)
                    {
                        int i = Helpers.GetClosestPointOnLine(ballTrajectory.segments, transform.position);
                        savePosition = ballTrajectory.segments[i];
                        // The save point is kept within 12 units either side of z = 0, whatever
                        // the path does.
                        savePosition.z = Mathf.Clamp(savePosition.z, -12.0f, 12.0f);
                        // Each segment is one fixed physics step, so the index gives the arrival
                        // time. With a fixedDeltaTime of 0.02, segment 60 is 1.2 s away, so the
                        // dive fires after about 0.2 s of countdown.
                        timer = i * Time.fixedDeltaTime;
                    }
                    else
                    {
                        // The save point is taken in the keeper's local space: its x steers the
                        // dive left or right, while DiveYDir uses the world height.
                        Vector3 diveVec = transform.InverseTransformPoint(savePosition);

                        if (timer <= 1.0f)
                        {
                            animator.SetTrigger("Dive");
                            animator.SetFloat("DiveXDir", diveVec.x);
                            animator.SetFloat("DiveYDir", savePosition.y);
                            dived = true;
                        }
                        animator.SetFloat("X", diveVec.x);
                        animator.SetFloat("Z", diveVec.z);
                        timer -= Time.deltaTime;
                    }
                }
            }
            else
            {
                savePosition = Vector3.zero;
                animator.SetFloat("X", 0.0f);
                animator.SetFloat("Z", 0.0f);
            }
        }
    }

    void OnAnimatorIK()
    {
        if (GameController.mode == GameModes.Crossbar_Challenge)
        {
            Vector3 pos = Singleton<Ball>.Instance.transform.position;
            // The look target is held within x 0..70 and y 0..10, wherever the ball actually is.
            pos.x = Mathf.Clamp(pos.x, 0.0f, 70.0f);
            pos.y = Mathf.Clamp(pos.y, 0.0f, 10.0f);
            animator.SetLookAtWeight(1.0f);
            animator.SetLookAtPosition(pos);
        }
    }

    public void Reset()
    {
        if (GameController.mode == GameModes.Normal)
        {
            animator.Rebind();
            transform.position = initialPosition;
            // The keeper is turned to face the ball on the horizontal plane only. Zeroing y keeps
            // the body from tilting.
            Vector3 rotation = Singleton<Ball>.Instance.transform.position - transform.position;
            rotation.y = 0.0f;
            transform.rotation = Quaternion.LookRotation(rotation.normalized);
            savePosition = Vector3.zero;
            dived = false;
        }
        else if (GameController.mode == GameModes.Crossbar_Challenge)
        {
            // Crossbar mode only moves the keeper to a fixed spot. The animator and the dive state
            // are left as they are.
            transform.position = new Vector3(78.6f, -0.5f, 13.4f);
        }
    }
}
