using UnityEngine;
using System.Collections;

/// <summary>
/// Marks a target that scores when a ball from the Engine comes within its radius during a running
/// game. After a hit, canBeHit stays off for Config.NewBallSpawnTime seconds, the score goes to
/// Engine.HitTarget with this target's worth, and the ping renderer flashes. The hit flag stays
/// true only until the next Update, so readers such as ValveController have to check it in
/// LateUpdate.
/// </summary>
public class Target : MonoBehaviour
{
    public bool beenHit;
    public bool canBeHit = true, hit;
    public Renderer ping;
    public int worth = 1;
    float radius;

    void Awake()
    {
        // GetComponentsInChildren includes the parent itself, so the ping renderer is the first
        // other transform under the parent that is not tagged Target.
        foreach (Transform t in transform.parent.GetComponentsInChildren<Transform>())
        {
            if (t != transform.parent && t.tag != "Target")
            {
                ping = t.GetComponent<Renderer>();
                break;
            }

        }
        // The radius is half the mesh's x extent times the length of the world scale. For example,
        // an extent of 1 at unit scale gives 0.5 × 1.732 ≈ 0.87.
        radius = GetComponent<MeshFilter>().mesh.bounds.extents.x / 2 * transform.lossyScale.magnitude;
    }

    void OnTriggerEnter(Collider other)
    {

    }

    void Update()
    {
        if (hit)
        {
            hit = false;
        }

        if (canBeHit)
        {
            if (Singleton<Engine>.Instance != null && GameController.started && !GameController.finished)
            {
                foreach (Transform t in Singleton<Engine>.Instance.balls)
                {
                    if (Vector3.Distance(t.position, transform.position) < radius)
                    {
                        canBeHit = false;
                        hit = true;

                        if (!beenHit)
                        {
                            // differentTargetsHit counts each target once, however many times it
                            // is hit.
                            GameController.differentTargetsHit++;
                            beenHit = true;
                        }

                        StartCoroutine(_TurnBackOn());
                        Singleton<Engine>.Instance.HitTarget(t.GetComponent<Ball>(), this, worth);
                        // The ping fades to half alpha over 0.25 s, then after a 0.5 s delay fades
                        // back to 0 over 0.25 s.
                        LeanTween.alpha(ping.gameObject, 0.5f, 0.25f).setOnComplete(() =>
                            {
                                LeanTween.alpha(ping.gameObject, 0, 0.25f).delay = 0.5f;
                            });
                    }

                }
            }

        }

    }

    IEnumerator _TurnBackOn()
    {
        yield return new WaitForSeconds(Config.NewBallSpawnTime);
        canBeHit = true;
    }
}
