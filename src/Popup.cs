/*
 * Shows in-game popups. `Play` shows a full image, chosen by `Popups` type from the inspector list
 * `popups`, that pops in, holds, pulses and shrinks away. `DisplayScore` spawns a "+N" label
 * copied from the sibling "ScoreTemplate", pinned to a world position, that pops and is destroyed.
 * Both animations are chains of LeanTween scale tweens linked through completion callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class PopupContainer
{
    public Popups type;
    public Sprite sprite;
}

public class Popup : Singleton<Popup>
{
    Image image;
    public PopupContainer[] popups;
    Transform scorePrefab;

    // Use this for initialization
    void Awake()
    {
        image = GetComponent<Image>();
        image.enabled = false;

        scorePrefab = transform.parent.Find("ScoreTemplate");
    }

    void Start()
    {
    }

    /// <summary>
    /// The popup starts at scale zero so it appears only when the delayed tween grows it. If no
    /// entry matches, a null override falls back to the image's own sprite.
    /// </summary>
    public void Play(Popups type)
    {
        image.enabled = true;
        transform.localScale = Vector3.zero;
        image.overrideSprite = GetSprite(type);
        StartCoroutine(_Play());
    }

    /// <summary>
    /// After a 0.5 s wait, the chain grows to 1.2 in 0.26 s, settles to 1 in 0.13 s and holds for
    /// 0.43 s by tweening to the same scale. It then pulses to 1.2 in 0.13 s and shrinks to 0 in
    /// 0.2 s, about 1.65 s in all before the image is hidden.
    /// </summary>
    IEnumerator _Play()
    {
        yield return new WaitForSeconds(0.5f);

        LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.26f).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, Vector3.one, 0.13f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, Vector3.one, 0.43f).setOnComplete(() =>
                {
                    LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.13f).setOnComplete(() =>
                    {
                        LeanTween.scale(gameObject, Vector3.zero, 0.2f).setOnComplete(() =>
                        {
                            image.enabled = false;
                        });
                    });
                });
            });
        });
    }

    public void DisplayScore(Vector3 worldPosition, int score)
    {
        // The copy is placed under the popup's parent with its local values kept, then runs the
        // same pop and hold without the final pulse. After about 0.95 s it is destroyed, so every
        // call creates and frees one object.
        RectTransform scoreElement = Instantiate(scorePrefab).GetComponent<RectTransform>();
        scoreElement.GetComponent<TextMeshProUGUI>().text = "+" + score;
        scoreElement.GetComponent<StickToWorldPos>().Stick(worldPosition);
        scoreElement.SetParent(transform.parent, false);

        LeanTween.scale(scoreElement, Vector3.one * 1.2f, 0.26f).setOnComplete(() =>
        {
            LeanTween.scale(scoreElement, Vector3.one, 0.13f).setOnComplete(() =>
            {
                LeanTween.scale(scoreElement, Vector3.one, 0.43f).setOnComplete(() =>
                {
                    LeanTween.scale(scoreElement, Vector3.zero, 0.13f).setOnComplete(() =>
                    {
                        Destroy(scoreElement.gameObject);
                    });
                });
            });
        });
    }

    /// <summary>
    /// Returns the sprite of the first entry whose type matches, or null when none does.
    /// </summary>
    Sprite GetSprite(Popups type)
    {
        foreach (var item in popups)
        {
            if (item.type == type)
            {
                return item.sprite;
            }
        }
        return null;
    }
}
