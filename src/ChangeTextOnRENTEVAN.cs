using UnityEngine;
using TMPro;

public class ChangeTextOnRENTEVAN : MonoBehaviour
{
    public string replacementText;

    void OnEnable()
    {
        // The text is only replaced in the RENTEVAN edition; the literal backslash-n pairs from
        // the inspector become real line breaks.
        if (Config.version == Version.RENTEVAN)
        {
            replacementText = replacementText.Replace("\\n", "\n");
            GetComponent<TextMeshProUGUI>().text = replacementText;
        }
    }


}
