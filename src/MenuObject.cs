/*
 * Slides a full-width panel in from the right whenever it is enabled, and out to the left before
 * deactivating it on request. It moves the `RectTransform` anchors so the panel stays one parent
 * width wide, with min x at the value and max x one higher. The 0.4 s delay starts the incoming
 * slide while an outgoing panel's 0.5 s exit is still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuObject : MonoBehaviour
{
    // Use this for initialization
    void OnEnable()
    {
        RectTransform RT = GetComponent<RectTransform>();

        RT.anchorMin = new Vector2(1, 0);
        RT.anchorMax = new Vector2(2, 1);

        LeanTween.value(1, 0, 0.5f).setOnUpdate((float value) =>
        {
            RT.anchorMin = new Vector2(value, 0);
            RT.anchorMax = new Vector2(value + 1, 1);
        }).setEase(LeanTweenType.easeOutQuint).setDelay(0.4f);
    }

    public void AnimateOff()
    {
        RectTransform RT = GetComponent<RectTransform>();

        // Slides the anchors from 0 to -1, which places the panel fully off the left edge. It
        // deactivates only on completion, so `MainMenu.isTweeningSomething` stays true until then.
        LeanTween.value(0, -1, 0.5f).setOnUpdate((float value) =>
        {
            RT.anchorMin = new Vector2(value, 0);
            RT.anchorMax = new Vector2(value + 1, 1);
        }).setOnComplete(() =>
        {
            gameObject.SetActive(false);
        }).setEase(LeanTweenType.easeInQuint);
    }
}
