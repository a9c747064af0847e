/*
 * Fades this object's CanvasGroup from fully transparent to opaque over one second, on every
 * enable.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour
{
    void OnEnable()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.alpha = 0.0f;
        LeanTween.alphaCanvas(group, 1.0f, 1.0f);
    }
}
