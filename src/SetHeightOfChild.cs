using UnityEngine;

public class SetHeightOfChild : MonoBehaviour
{
    RectTransform child;
    RectTransform rectTransform;
    float lastChildSizeDeltaY;

    // Use this for initialization
    void Start()
    {
        child = transform.GetChild(0).GetComponent<RectTransform>();
        lastChildSizeDeltaY = child.sizeDelta.y;
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // The size is only updated when the first child's height changes.
        if (lastChildSizeDeltaY != child.sizeDelta.y)
        {
            // This object's height is the child's height minus 600 in BRADENEX or 400 otherwise.
            rectTransform.sizeDelta = new Vector3(rectTransform.sizeDelta.x, child.sizeDelta.y - (Config.version == Version.BRADENEX ? 600 : 400));
            lastChildSizeDeltaY = child.sizeDelta.y;
        }
    }
}
