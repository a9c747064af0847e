/*
 * Animates the splash screen in when it is enabled. This panel and its sibling "General" slide
 * down together from one screen height above, moving the y anchors from 1 to 0. Then the "Logo"
 * child scales up from zero. Sounds are triggered at each step through nested completion
 * callbacks, and music starts only after the logo finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashAnimateIn : MonoBehaviour
{
    // Use this for initialization
    void OnEnable()
    {
        GameObject header = transform.Find("Logo").gameObject;
        // The logo is hidden by zero scale until the slide finishes, because the scale tween
        // starts in the slide's completion callback.
        header.transform.localScale = Vector3.zero;
        RectTransform RT = GetComponent<RectTransform>();
        RectTransform generalTransform = transform.parent.Find("General").GetComponent<RectTransform>();

        LeanTween.value(1, 0, 0.5f).setOnUpdate((float value) =>
        {
            generalTransform.anchorMin = new Vector2(0, value);
            generalTransform.anchorMax = new Vector2(1, value + 1);
            RT.anchorMin = new Vector2(0, value);
            RT.anchorMax = new Vector2(1, value + 1);
        }).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            Singleton<Sound>.Instance.playClip(SoundClips.Kick);

            // The logo grows after a further 0.2 s with a spring ease, and its completion plays
            // the second kick, the goal clip and the music.
            LeanTween.scale(header, Vector3.one, 0.25f).setEase(LeanTweenType.easeSpring).setDelay(0.2f).setOnComplete(() =>
            {
                Singleton<Sound>.Instance.playClip(SoundClips.Kick);
                Singleton<Sound>.Instance.playClip(SoundClips.Goal, 0.4f);
                Singleton<Sound>.Instance.playMusic();
            });
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
