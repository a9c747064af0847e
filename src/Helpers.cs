using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Helpers
{
    public static bool CurrentlyInGame
    {
        get
        {
            return SceneManager.GetActiveScene().name != SceneType.Menu.ToString();
        }
    }

    /// <summary>
    /// The first descendant of parent with that name, or null.
    /// </summary>
    public static GameObject FindChild(GameObject parent, string name, bool includeInactive = false)
    {
        foreach (Transform t in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (t != parent.transform && t.name == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// A descendant named after an edition shows only in that edition.
    /// </summary>
    public static void AddUIVersioningToChildren(GameObject root)
    {
        if (root == null)
        {
            return;
        }

        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            if (Enum.IsDefined(typeof(Version), t.name))
            {
                t.gameObject.SetActive((Version)Enum.Parse(typeof(Version), t.name) == Config.version);
            }
        }
    }

    /// <summary>
    /// Every button under root plays the kick sound when clicked; removing first hooks each button once.
    /// </summary>
    public static void AddButtonHelpers(GameObject root)
    {
        if (root == null)
        {
            return;
        }

        foreach (Button button in root.GetComponentsInChildren<Button>(true))
        {
            button.onClick.RemoveListener(PlayClickSound);
            button.onClick.AddListener(PlayClickSound);
        }
    }

    static void PlayClickSound()
    {
        Singleton<Sound>.Instance.playClip(SoundClips.Kick);
    }

    /// <summary>
    /// Waits in unscaled time, so it ends while the time scale is 0.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float end = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The per-game state back to a new game's.
    /// </summary>
    public static void ResetEverything()
    {
        Score.score = 0;
        GameController.lives = 3;
        GameController.scoredInARow = 0;
        GameController.shotsTaken = 0;
        GameController.differentTargetsHit = 0;
        GameController.usableBalls = 0;
        GameController.started = false;
        GameController.finished = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// The latest such weekday on or before the date.
    /// </summary>
    public static DateTime StartOfWeek(DateTime date, DayOfWeek startOfWeek)
    {
        int diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;
        return date.AddDays(-diff).Date;
    }

    /// <summary>
    /// The index of the point nearest to point.
    /// </summary>
    public static int GetClosestPointOnLine(Vector3[] points, Vector3 point)
    {
        int closest = 0;
        for (int i = 1; i < points.Length; i++)
        {
            if (Vector3.Distance(points[i], point) < Vector3.Distance(points[closest], point))
            {
                closest = i;
            }
        }
        return closest;
    }

    public static void PerformFunction(UIFunction function, SceneType scene)
    {
        switch (function)
        {
            case UIFunction.GoTo:
                SceneManager.LoadScene(scene.ToString());
                break;
        }
    }
}
