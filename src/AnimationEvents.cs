using UnityEngine;
using TMPro;

/// <summary>
/// Sits on the in-game HUD and animates its score value.
/// </summary>
public class AnimationEvents : Singleton<AnimationEvents>
{
    TextMeshProUGUI scoreText;

    void Awake()
    {
        scoreText = transform.Find("Text Elements/Score/Value").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Grows the score value to 1.2 and back.
    /// </summary>
    public void PingScore()
    {
        LeanTween.scale(scoreText.gameObject, Vector3.one * 1.2f, 0.13f).setOnComplete(() =>
        {
            LeanTween.scale(scoreText.gameObject, Vector3.one, 0.13f);
        });
    }

    public void Goal(Ball ball, Color colour)
    {
        scoreText.color = colour;
        PingScore();
    }
}
