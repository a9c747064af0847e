/*
 * Binds the options panel to `Options`. On enable it loads the stored master volume into the
 * slider and sets the analytics toggle. The two handlers write changes back and pass them on to
 * `Sound` and to the analytics library.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsUI : MonoBehaviour
{
    // Use this for initialization
    void OnEnable()
    {
        GameObject masterVolume = Helpers.FindChild(gameObject, "Master Volume");
        masterVolume.transform.Find("Slider").GetComponent<Slider>().value = Options.masterVolume;

        // The toggle means "opt out", so it shows the inverse of `allowAnalytics`.
        Helpers.FindChild(gameObject, "Analytics").GetComponent<Toggle>().isOn = !Options.allowAnalytics;
    }

    public void SetMasterVolume(float volume)
    {
        Options.masterVolume = volume;
        Singleton<Sound>.Instance.SetMasterVolume(volume);
    }

    public void OptOutOfAnalytics(bool val)
    {
        // Stored inverted for the same reason, and also passed to the analytics library's opt-out
        // setting.
        Options.allowAnalytics = !val;
        Strobotnik.GUA.Analytics.setPlayerPref_disableAnalyticsByUserOptOut(val);
    }
}
