/*
 * Pins a UI element over a world position. Update turns the point into viewport coordinates every
 * frame and uses them as both anchors.
 */
using UnityEngine;

public class StickToWorldPos : MonoBehaviour
{
    RectTransform rectTransform;
    Vector3 worldPos;

    void Update()
    {
        // A zero position means Stick has not been called. The check also keeps Update from using
        // rectTransform before Stick fetches it.
        if (worldPos != Vector3.zero)
        {
            Vector2 pos = Camera.main.WorldToViewportPoint(worldPos);
            rectTransform.anchorMin = pos;
            rectTransform.anchorMax = pos;
            rectTransform.anchoredPosition = Vector3.zero;
        }
    }

    public void Stick(Vector3 worldPos)
    {
        this.worldPos = worldPos;
        rectTransform = GetComponent<RectTransform>();
    }
}
