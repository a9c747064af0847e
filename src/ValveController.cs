/*
 * Swings a valve back and forth between two yaw angles in an endless LeanTween loop. Its collider
 * is only enabled while the yaw is within 20 degrees of the to angle. A hit on the linked target
 * sets beenHitThisRound, which holds the loop at its next start until the flag is cleared.
 */
using UnityEngine;
using System.Collections;

public class ValveController : MonoBehaviour
{
    public bool beenHitThisRound;
    public float from, to;
    public Target target;
    public new Collider collider;

    void Start()
    {
        // The valve starts at a random yaw between the two angles, and the first cycle has a
        // random 0 to 2 s delay, so valves do not move in step.
        transform.eulerAngles = new Vector3(0, Random.Range(to, from), 0);
        collider.enabled = true;
        StartCoroutine(_Rotate(true, Random.Range(0.0f, 2.0f)));
    }

    IEnumerator _Rotate(bool firstTime, float initialDelay = 3.0f)
    {
        while (beenHitThisRound)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // One cycle: after a 1 s delay it turns to from over 0.5 s, then after initialDelay (3 s
        // from the second cycle on) it turns to to over 0.5 s and starts the next cycle.
        LeanTween.rotateY(gameObject, from, 0.5f).setOnComplete(() =>
            {
                LeanTween.rotateY(gameObject, to, 0.5f).setOnComplete(() =>
                    {
                        StartCoroutine(_Rotate(false));
                    }).setDelay(initialDelay).setEase(LeanTweenType.easeInOutQuad);
            }).setDelay(1.0f).setEase(LeanTweenType.easeInOutQuad);
    }

    void LateUpdate()//becuse target hit triggers on update.
    {
        if (target.hit)
        {
            beenHitThisRound = true;
        }
        // DeltaAngle handles wraparound, so a yaw of 350 against a to of 5 counts as 15 degrees
        // away and enables the collider.
        collider.enabled = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, to)) < 20;
    }
}
