/*
 * Fills the statistics panel from the static `Statistics` values each time it is enabled. Each row
 * is found by name, and its "Value" text is set. `Bradenex` relabels the goals row as "Targets
 * Hit".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatisticsUI : MonoBehaviour
{

    // Use this for initialization
    void OnEnable()
    {
        GameObject gamesPlayed = Helpers.FindChild(gameObject, "Games Played");
        gamesPlayed.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Statistics.gamesPlayed.ToString();

        GameObject shotsTaken = Helpers.FindChild(gameObject, "Shots Taken");
        shotsTaken.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Statistics.shotsTaken.ToString();

        GameObject goals = Helpers.FindChild(gameObject, "Goals");
        if (Config.version == Version.Bradenex) { goals.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Targets Hit"; }
        goals.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Statistics.goals.ToString();

        GameObject misses = Helpers.FindChild(gameObject, "Misses");
        misses.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Statistics.misses.ToString();

        GameObject bestScore = Helpers.FindChild(gameObject, "Best Score");
        bestScore.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Statistics.highestScore.ToString();

        GameObject timeInGame = Helpers.FindChild(gameObject, "Time spent in game");
        // The value is treated as seconds. Above 120 it shows rounded minutes, for example 300
        // shows "5 minutes". Any positive value up to 120 shows "1 minute", and zero or less shows
        // "0".
        if (Statistics.timeInGame > 120)
        {
            timeInGame.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(Statistics.timeInGame / 60).ToString() + " minutes"; }
        else if (Statistics.timeInGame > 0)
        {
            timeInGame.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = "1 minute";
        }
        else
        {
            timeInGame.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = "0";
        }
    }
}
