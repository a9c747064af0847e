/*
 * Lets the player drag this panel vertically. Pushing it up by more than 30% of the screen height
 * goes to the Menu scene, while releasing earlier eases it back into place. Input is ignored while
 * any LeanTween runs on the object.
 */
using UnityEngine;

public class MoveUpOnSwipe : MonoBehaviour
{
    RectTransform rectTransform;
    Vector2 origAnchoredPosition;
    Vector2 mouseDownPos;
    bool mouseDown;
    CanvasGroup group;

    void Start()
    {
        group = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();
        origAnchoredPosition = rectTransform.anchoredPosition;
    }

    void Update()
    {
        if (!LeanTween.isTweening(gameObject))
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownPos = Input.mousePosition;
                mouseDown = true;
            }
            else if (Input.GetMouseButton(0) && mouseDown)
            {
                rectTransform.anchoredPosition = origAnchoredPosition + new Vector2(0, Input.mousePosition.y - mouseDownPos.y);
                // The alpha falls linearly with drag distance in either direction. For example, on
                // a 1000 px high screen a 150 px drag gives 1 - 150/300 = 0.5.
                group.alpha = 1.0f - (Mathf.Abs(Input.mousePosition.y - mouseDownPos.y) / (Screen.height * 0.3f));
                if (Input.mousePosition.y - mouseDownPos.y > (Screen.height * 0.3f))
                {
                    Helpers.PerformFunction(UIFunction.GoTo, SceneType.Menu);
                }
            }
            else
            {
                // After release, each frame closes a share of the gap equal to 10 times the frame
                // time, so the panel slows as it nears its original spot. The alpha climbs by the
                // elapsed time.
                Vector2 diff = origAnchoredPosition - rectTransform.anchoredPosition;
                rectTransform.anchoredPosition += diff * Time.deltaTime * 10.0f;
                group.alpha += Time.deltaTime;
            }
        }
    }
}
