/*
 * Swings an object between an open and a closed angle on one chosen axis, either at once or over a
 * 0.1 second LeanTween rotation.
 */
using UnityEngine;

public class Flap : MonoBehaviour
{
    public RotateAxis axis;
    public int openVal;
    public int closeVal;
    internal bool hit;
    float openTime = 0.1f;

    public void Open(bool instant = false)
    {
        // Only the chosen axis gets openVal and the other two are zero. For example, axis Y with
        // openVal 90 gives (0, 90, 0). The whole world rotation is replaced, so any tilt on the
        // other axes is lost.
        Vector3 openVector = new Vector3(axis == RotateAxis.X ? openVal : 0, axis == RotateAxis.Y ? openVal : 0, axis == RotateAxis.Z ? openVal : 0);

        if (instant)
        {
            transform.eulerAngles = openVector;
        }
        else {
            LeanTween.rotate(gameObject, openVector, openTime);
        }
    }

    public void Close(bool instant = false)
    {
        Vector3 closeVector = new Vector3(axis == RotateAxis.X ? closeVal : 0, axis == RotateAxis.Y ? closeVal : 0, axis == RotateAxis.Z ? closeVal : 0);

        if (instant)
        {
            transform.eulerAngles = closeVector;
        }
        else
        {
            LeanTween.rotate(gameObject, closeVector, openTime);
        }
    }
}
