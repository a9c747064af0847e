/*
 * Shows a leaderboard of up to 50 ranked rows, filtered by time window (day, week, all time) and
 * by game mode through groups of toggles that act as radio buttons. Enabling the panel or changing
 * a toggle calls `ReadScores`, which asks `FirebaseController` for scores and clears the text
 * columns. The results come back through `ReceiveData`, which parses, sorts and stores them in
 * `scores`. `Populate` then writes the rank, name and score columns as newline-joined text. In
 * `RENTEVAN`, the "Just friends" toggle also limits the rows to Facebook friends and the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// One parsed score record. `id` is the key used both for removing duplicates and for matching
/// friends.
/// </summary>
class LeaderboardEntry
{
    public string id;
    public string name;
    public int score;
    public double timestamp;

    public LeaderboardEntry(string id, string name, int score, double timestamp)
    {
        this.id = id;
        // Names are cut to at most 15 characters, so a 20-character name keeps only its first 15.
        this.name = name.Substring(0, name.Length > 15 ? 15 : name.Length);
        this.score = score;
        this.timestamp = timestamp;
    }
}

public class LeaderboardUI : Singleton<LeaderboardUI>
{
    List<LeaderboardEntry> scores;
    Toggle daily;
    Toggle weekly;
    Toggle allTime;
    Toggle justFriends;
    Toggle everyone;
    Toggle freekickFrenzy;
    Toggle crossbarChallenge;

    // Use this for initialization
    void OnEnable()
    {
        // Toggles are looked up again on every enable, and the version decides which filter groups
        // stay visible.
        daily = Helpers.FindChild(gameObject, "Daily").GetComponent<Toggle>();
        weekly = Helpers.FindChild(gameObject, "Weekly").GetComponent<Toggle>();
        allTime = Helpers.FindChild(gameObject, "All Time").GetComponent<Toggle>();
        justFriends = Helpers.FindChild(gameObject, "Just friends", true).GetComponent<Toggle>();
        everyone = Helpers.FindChild(gameObject, "Everyone", true).GetComponent<Toggle>();
        freekickFrenzy = Helpers.FindChild(gameObject, "Freekick frenzy", true).GetComponent<Toggle>();
        crossbarChallenge = Helpers.FindChild(gameObject, "Crossbar challenge", true).GetComponent<Toggle>();

        if (Config.version == Version.Bradenex)
        {
            justFriends.gameObject.SetActive(false);
            everyone.gameObject.SetActive(false);
            freekickFrenzy.gameObject.SetActive(false);
            crossbarChallenge.gameObject.SetActive(false);
        } else if (Config.version == Version.RENTEVAN)
        {
            justFriends.gameObject.SetActive(false);
            everyone.gameObject.SetActive(false);
        }

        ReadScores();
    }

    /// <summary>
    /// Works as a radio group for the three time toggles. The clicked toggle (the `EventSystem`'s
    /// current selection) is forced on and the other two are turned off, then the scores are
    /// requested again. The selected object must carry a `Toggle`.
    /// </summary>
    public void RadioButtons()
    {
        if (EventSystem.current.currentSelectedGameObject != daily.gameObject) { daily.isOn = false; }
        if (EventSystem.current.currentSelectedGameObject != weekly.gameObject) { weekly.isOn = false; }
        if (EventSystem.current.currentSelectedGameObject != allTime.gameObject) { allTime.isOn = false; }
        EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().isOn = true;
        ReadScores();
    }

    public void FriendsRadioButtons()
    {
        if (EventSystem.current.currentSelectedGameObject != justFriends.gameObject) { justFriends.isOn = false; }
        if (EventSystem.current.currentSelectedGameObject != everyone.gameObject) { everyone.isOn = false; }
        EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().isOn = true;
        ReadScores();
    }

    public void LeaderboardTypeRadioButtons()
    {
        if (EventSystem.current.currentSelectedGameObject != freekickFrenzy.gameObject) { freekickFrenzy.isOn = false; }
        if (EventSystem.current.currentSelectedGameObject != crossbarChallenge.gameObject) { crossbarChallenge.isOn = false; }
        EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().isOn = true;
        ReadScores();
    }

    /// <summary>
    /// Chooses the date range from whichever time toggle is on, checking daily, then weekly, then
    /// falling back to all time. The mode is `Normal` when "Freekick frenzy" is on and
    /// `Crossbar_Challenge` otherwise.
    /// </summary>
    private void ReadScores()
    {
        DateTime now = DateTime.Now;

        if (daily.isOn)
        {
            // Daily covers local midnight today up to now.
            DateTime date = new DateTime(now.Year, now.Month, now.Day);
            Singleton<FirebaseController>.Instance.ReadScores(date, DateTime.Now, freekickFrenzy.isOn ? GameModes.Normal : GameModes.Crossbar_Challenge);
        } else if (weekly.isOn)
        {
            // Weekly covers the Monday that starts the current week plus seven days, for example
            // Monday 00:00 to the next Monday 00:00.
            DateTime weekStart = Helpers.StartOfWeek(new DateTime(now.Year, now.Month, now.Day), DayOfWeek.Monday);
            Singleton<FirebaseController>.Instance.ReadScores(weekStart, weekStart.AddDays(7), freekickFrenzy.isOn ? GameModes.Normal : GameModes.Crossbar_Challenge);
        } else
        {
            // All time starts at 1970-01-01 and ends now.
            Singleton<FirebaseController>.Instance.ReadScores(new DateTime(1970, 1, 1), DateTime.Now, freekickFrenzy.isOn ? GameModes.Normal : GameModes.Crossbar_Challenge);
        }

        // The columns are blanked right after the request, so stale rows don't stay visible while
        // the answer is awaited.
        Clear();
    }

    /// <summary>
    /// Receives the raw result as a map of record keys to field maps. Each value must be a
    /// `Dictionary&lt;string, object&gt;` with `name`, `score` and `timestamp`. A null or empty map
    /// leaves the board empty.
    /// </summary>
    public void ReceiveData(Dictionary<string, object> scores)
    {
        this.scores = new List<LeaderboardEntry>();

        Clear();

        if (scores != null && scores.Count > 0)
        {
            // Entries are skipped when they lack the key read as the id: "id" in RENTEVAN, "email" in
            // the other edition.
            string idKey = Config.version == Version.RENTEVAN ? "id" : "email";
            foreach (Dictionary<string, object> item in scores.Values)
            {
                if (item.ContainsKey(idKey))
                {
                    string id = (string)item[idKey];
                    string name = (string)item["name"];
                    // `Convert` accepts any numeric boxed type, so integer or floating values from
                    // the backend both parse.
                    int score = Convert.ToInt32(item["score"]);
                    double timestamp = Convert.ToDouble(item["timestamp"]);
                    this.scores.Add(new LeaderboardEntry(id, name, score, timestamp));
                }
            }

            if (this.scores != null && this.scores.Count > 0)
            {
                // The list is sorted ascending by score with ties newest-first, then reversed into
                // score descending with ties oldest-first. For example, (100, t=5), (100, t=2) and
                // (80, t=9) end up as (100, t=2), (100, t=5), (80, t=9).
                this.scores = this.scores.OrderBy(x => x.score).ThenByDescending(c => c.timestamp).ToList();
                this.scores.Reverse();
                Populate();
            }
        }
    }

    private void Clear()
    {
        GameObject data = Helpers.FindChild(gameObject, "Data");
        TextMeshProUGUI rankText = Helpers.FindChild(data, "Rank").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI nameText = Helpers.FindChild(data, "Name").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI scoreText = Helpers.FindChild(data, "Score").GetComponent<TextMeshProUGUI>();

        rankText.text = string.Empty;
        nameText.text = string.Empty;
        scoreText.text = string.Empty;
    }

    /// <summary>
    /// Fills the three columns in the sorted order, one line per shown entry. Only the first,
    /// highest-ranked entry for each `id` is shown, and the rank counts shown rows only.
    /// </summary>
    private void Populate()
    {
        List<string> previousIDs = new List<string>();
        GameObject data = Helpers.FindChild(gameObject, "Data");
        TextMeshProUGUI rankText = Helpers.FindChild(data, "Rank").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI nameText = Helpers.FindChild(data, "Name").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI scoreText = Helpers.FindChild(data, "Score").GetComponent<TextMeshProUGUI>();

        int rank = 1;

        foreach (var score in scores)
        {
            if (!previousIDs.Contains(score.id))
            {
                // A row is filtered out only in `RENTEVAN` with "Just friends" on, a logged-in
                // Facebook session and a loaded friends list. An id that is neither a friend nor
                // the player's own `facebookID` is skipped without being recorded, and it takes no
                // rank.
                if (Config.version == Version.RENTEVAN && justFriends.isOn && FacebookController.isLoggedIn && FacebookController.friends != null && !FacebookController.friends.Contains(score.id) && score.id != Options.facebookID)
                {
                    continue;
                }

                rankText.text = rankText.text + rank.ToString() + "\n";
                nameText.text = nameText.text + score.name + "\n";
                scoreText.text = scoreText.text + score.score + "\n";
                previousIDs.Add(score.id);
                rank++;

                // `rank` becomes 51 after the fiftieth row, so at most 50 rows are written.
                if (rank == 51) { break; }
            }
        }
    }
}
