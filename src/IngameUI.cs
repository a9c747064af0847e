/*
 * Drives the in-game HUD every frame from static game state (score, time, lives, ball count),
 * switching between two layouts by `Config.version`. `Awake` caches the labels, the three life
 * icons and the skip button by fixed child paths. `Update` then rewrites them each frame.
 * `Bradenex` hides lives and skip and shows either a countdown or a ball count. `RENTEVAN` hides
 * the time block, shows life icons and toggles the skip button from `Engine.canSkip`. `Skip` is
 * the button's handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IngameUI : MonoBehaviour
{
    TextMeshProUGUI scoreText;
    TextMeshProUGUI timeText;
    TextMeshProUGUI livesText;
    Image[] livesImg;
    Button skipButton;
    /// <summary>
    /// Starts at 3, so the life icons keep their scene state until `GameController.lives` first
    /// differs from 3.
    /// </summary>
    int previousFrameLives = 3;

    private void Awake()
    {
        // Every lookup uses a fixed path under this object, so renaming a child in the hierarchy
        // leaves a null and `GetComponent` then throws at startup.
        scoreText = transform.Find("Text Elements/Score/Value").GetComponent<TextMeshProUGUI>();
        timeText = transform.Find("Text Elements/Time/Value").GetComponent<TextMeshProUGUI>();
        livesText = transform.Find("Text Elements/Lives/Value").GetComponent<TextMeshProUGUI>();
        livesImg = new Image[3] {
            transform.Find("Text Elements/Lives/1").GetComponent<Image>(),
            transform.Find("Text Elements/Lives/2").GetComponent<Image>(),
            transform.Find("Text Elements/Lives/3").GetComponent<Image>(),
        };

        skipButton = transform.Find("Buttons/Skip").GetComponent<Button>();
    }

    private void Update()
    {
        if (Config.version == Version.Bradenex)
        {
            scoreText.text = Score.score.ToString();
            livesText.text = string.Empty;
            livesText.transform.parent.gameObject.SetActive(false);
            skipButton.gameObject.SetActive( false);

            // Levels 0 to 2 show the rounded seconds left, for example 12.6 shows "13". From level
            // 3 on, the label is renamed to "Balls" each frame and the value shows `usableBalls`.
            if (GameController.level < 3)
            {
                timeText.text = Mathf.RoundToInt(GameController.timeRemaining).ToString();
            } else
            {
                transform.Find("Text Elements/Time").GetComponent<TextMeshProUGUI>().text = "Balls";
                timeText.text = GameController.usableBalls.ToString();
            }
        }
        else if (Config.version == Version.RENTEVAN)
        {
            scoreText.text = Score.score.ToString();
            livesText.text = string.Empty;

            // Icons are touched only when the count changes. For example, lives 2 shows icons 1
            // and 2 and hides icon 3, and lives 0 hides all three.
            if (previousFrameLives != GameController.lives)
            {
                livesImg[0].gameObject.SetActive(GameController.lives >= 1);
                livesImg[1].gameObject.SetActive(GameController.lives >= 2);
                livesImg[2].gameObject.SetActive(GameController.lives >= 3);
            }

            timeText.text = string.Empty;
            timeText.transform.parent.gameObject.SetActive(false);

            skipButton.gameObject.SetActive(Singleton<Engine>.Instance.canSkip);

            previousFrameLives = GameController.lives;
        }
    }

    public void Skip()
    {
        // Nothing happens unless the engine allows skipping. A running camera animation takes
        // priority, so one press skips either the camera animation or the ball's slow motion,
        // never both.
        if (Singleton<Engine>.Instance.canSkip)
        {
            if (Singleton<CameraControl>.Instance.isAnimating)
            {
                Singleton<CameraControl>.Instance.SkipAnimation();
            } else
            {
                if (Singleton<Ball>.Instance.doSlowMotion)
                {
                    Singleton<Ball>.Instance.SkipSlowMotion();
                }
            }
        }
    }
}
