/*
 * Checks game and menu rules inside this process. Each test first calls Play.Boot to clear
 * leftover controllers, tweens and PlayerPrefs and start the host at the menu. It then sets static
 * GameController, Score or Ball state directly, loads scenes at once with Player.LoadSceneNow, and
 * advances time with frames commands. Assertions read live objects through GameObject.Find and
 * Singleton instances, so statics must be set before the scene load or call that reads them. Where
 * a test checks printed sound or firebase lines, it uses the console captured by Play.Boot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleFirebaseUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, each in this process from a fresh menu.</summary>
public class Rules
{
    /// <summary>
    /// Reads overrideSprite, so the result is whatever sprite was last placed over the image; both
    /// helpers throw if the path or component is missing.
    /// </summary>
    static string Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().overrideSprite.name; }
    static string Text(string path) { return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text; }

    [Fact]
    public void BradenexLevelScoresAreClearedWhenANewGameStarts()
    {
        Play.Boot("Bradenex");
        // Level 1 is loaded with a score of 10, then the menu starts a new game, and 60 frames
        // later first3LevelsScore must be back at 0.
        GameController.level = 1;
        Player.LoadSceneNow("1");
        Score.score = 10;
        Player.LoadSceneNow("Menu");
        Singleton<MainMenu>.Instance.StartGame(0);
        Play.Commands("frames 60");
        Assert.Equal(0, Score.first3LevelsScore);
    }

    [Fact]
    public void StreakPopupsComeBeforeTheSuperShotWhichStillGivesALife()
    {
        StringWriter output = Play.Boot("RENTEVAN");
        GameController.mode = GameModes.Normal;
        Player.LoadSceneNow("Main");
        Play.Commands("frames 1");
        Ball ball = Singleton<Ball>.Instance;
        ball.transform.position = new Vector3(79, 2, 9);
        // Streaks 2 and 8 pick Hat_Trick and Frenzy with the secondary goal sound, and 0 gives
        // Super_Shot with the bonus life sound; every case resets lives to 2 and expects 3, so the
        // shot from this spot grants a life even when a streak popup is shown.
        var cases = new (int streak, string popup, string sound)[] { (2, "Hat_Trick", "sound Goal_Secondary"), (8, "Frenzy", "sound Goal_Secondary"), (0, "Super_Shot", "sound Bonus_Life") };
        foreach (var c in cases)
        {
            GameController.scoredInARow = c.streak;
            GameController.lives = 2;
            Singleton<Engine>.Instance.Goal(ball);
            Assert.Equal(3, GameController.lives);
            Assert.Equal(c.popup, Sprite("Canvas/Popup"));
            Assert.EndsWith(c.sound + "\n", output.ToString());
        }

        GameController.lives = 2;
        // A goal after touching a post or keeper, and one at z 7, each leave lives at 2.
        ball.collidedWithPostOrGoalkeeper = true;
        Singleton<Engine>.Instance.Goal(ball);
        // The flag is cleared first, so the second goal differs only in position.
        ball.collidedWithPostOrGoalkeeper = false;
        ball.transform.position = new Vector3(79, 2, 7);
        Singleton<Engine>.Instance.Goal(ball);
        Assert.Equal(2, GameController.lives);
    }

    [Fact]
    public void OneBallThatHitsAgainKeepsTheStreak()
    {
        Play.Boot("Bradenex");
        GameController.level = 0;
        Player.LoadSceneNow("0");
        Play.Commands("frames 1");
        Target target = UnityEngine.Object.FindObjectOfType<Target>();
        Singleton<Engine>.Instance.HitTarget(Singleton<Ball>.Instance, target, 1);
        // Two hits by the same ball, counted 1 and 2, leave scoredInARow at 1, so the second hit
        // adds nothing to the streak.
        Singleton<Engine>.Instance.HitTarget(Singleton<Ball>.Instance, target, 2);
        Assert.Equal(1, GameController.scoredInARow);
    }

    [Fact]
    public void LeaderboardRanksBestFirstOneRowAPlayerAtMostFiftyWithinItsRange()
    {
        Play.Boot("RENTEVAN");
        string board = "Canvas/Mobile/Leaderboard/";
        Play.Commands(Play.SplashToMain + "click \"Canvas/Mobile/Main/Leaderboard Button\"\nframes 60");
        var scores = new Dictionary<string, object>();
        for (int i = 0; i < 60; i++)
        {
            // Sixty entries for 55 players: k55 to k59 reuse p0 to p4, so for example p4 holds
            // both 4 and 59, and each player must still get only one row.
            scores["k" + i] = new Dictionary<string, object> { { "id", "p" + i % 55 }, { "name", "Player " + i % 55 }, { "score", (long)i }, { "timestamp", 1000.0 - i } };
        }
        // This ties p4's 59 with a later timestamp and ranks just below it, so an equal score goes
        // to the earlier time; its long name is shown shortened.
        scores["tie"] = new Dictionary<string, object> { { "id", "late" }, { "name", "A late tie with a long name" }, { "score", 59L }, { "timestamp", 2000.0 } };
        Singleton<LeaderboardUI>.Instance.ReceiveData(scores);
        string[] names = Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(50, names.Length);
        Assert.Equal(new[] { "Player 4", "A late tie with", "Player 3" }, names.Take(3));
        Assert.Equal(names.Length, names.Distinct().Count());
        Assert.StartsWith("1\n2\n3\n", Text(board + "Data/Rank"));

        // Monday of this week: Sunday is 0, so (0+6)%7 = 6 days back, while Monday gives 0.
        DateTime weekStart = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        Firebase crossbar = Firebase.CreateNew("game-two.example/").Child("crossbar-challenge");
        // Last week falls one day before the week start, which only the Weekly and Daily ranges
        // leave out.
        var entries = new[] { ("Today", DateTime.Now), ("This week", weekStart), ("Last week", weekStart.AddDays(-1)) };
        foreach (var (name, time) in entries)
        {
            crossbar.UpdateValue(new Dictionary<string, object> { { name, new Dictionary<string, object> { { "id", name }, { "name", name }, { "score", 1 }, { "timestamp", Firebase.DateTimeToTimeStamp(time) } } } });
        }
        Play.Commands("click \"" + board + "Crossbar challenge\"\nframes 2");
        // Names are sorted before comparing, so only the set of rows is checked, not their rank.
        Assert.Equal(new[] { "Last week", "This week", "Today" }, Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
        Play.Commands("click " + board + "Weekly\nframes 2");
        Assert.Equal(new[] { "This week", "Today" }, Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
        Play.Commands("click " + board + "Daily\nframes 2");
        // Only containment is checked, since whether This week also counts as today depends on the
        // weekday.
        Assert.Contains("Today", Text(board + "Data/Name"));
        Assert.DoesNotContain("Last week", Text(board + "Data/Name"));
    }

    [Fact]
    public void NextPositionStaysWithinItsModesBounds()
    {
        Play.Boot("RENTEVAN");
        Player.LoadSceneNow("Main");
        Play.Commands("frames 1");
        // shotsTaken stays at 1, so every draw runs with one shot already taken.
        GameController.shotsTaken = 1;
        Transform ball = Singleton<Ball>.Instance.transform;
        foreach (int level in new[] { 5, 20 })
        {
            for (int draw = 0; draw < 20; draw++)
            {
                GameController.mode = GameModes.Normal;
                Singleton<GameController>.Instance.BeginLevel(level);
                Assert.InRange(ball.position.x, 23, 39);
                // Normal mode widens z by the level, capped at 10: level 5 allows -40 to 40 and
                // level 20 allows -45 to 45.
                Assert.InRange(ball.position.z, -35 - Math.Min(10, level), 35 + Math.Min(10, level));
                GameController.mode = GameModes.Crossbar_Challenge;
                Singleton<GameController>.Instance.BeginLevel(level);
                // Crossbar x steps in by 2 per level with a floor of 23: level 5 gives 29, and
                // level 20 gives max(-1, 23) = 23.
                Assert.Equal(Math.Max(39 - level * 2, 23), ball.position.x);
                Assert.InRange(ball.position.z, -5, 5);
            }
        }
    }

    [Fact]
    public void BonusValvesHoldUntilAllAreHitAndALoggedOutEndAsksToLogIn()
    {
        StringWriter output = Play.Boot("Bradenex");
        GameController.level = 3;
        Player.LoadSceneNow("3");
        Score.Clear();
        Play.Commands("frames 250\nswipe 540 300 540 1068\nframes 110");
        ValveController[] valves = UnityEngine.Object.FindObjectsOfType<ValveController>();
        // After the first straight swipe, only the first valve found is marked as hit.
        Assert.Equal(new[] { true, false, false }, valves.Select(v => v.beenHitThisRound));
        Play.Commands("frames 300");
        float held = valves[0].transform.eulerAngles.y;
        // Sampled every 10 frames over 300, the hit valve's angle must hold while the others are
        // still unhit.
        for (int frame = 0; frame < 300; frame += 10)
        {
            Play.Commands("frames 10");
            Assert.Equal(held, valves[0].transform.eulerAngles.y);
        }
        Play.Commands("swipe 540 300 394 1163\nframes 150\nswipe 540 300 686 1163\nframes 110");
        // Once the two angled swipes hit the rest, all three flags are back to false together.
        Assert.Equal(new[] { false, false, false }, valves.Select(v => v.beenHitThisRound));

        Play.Commands("frames 200");
        // This version's end form asks to log in, and no score is posted.
        Assert.EndsWith("\n\nLog in to submit your score", Text("Canvas/Forms/End game/Panel/Padder/Text"));
        Assert.DoesNotContain("firebase POST", output.ToString());
    }
}
