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
    static string Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().overrideSprite.name; }
    static string Text(string path) { return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text; }

    [Fact]
    public void BradenexKeepsAScoreForEachLevel()
    {
        Play.Boot("Bradenex");
        Player.LoadSceneNow("0");
        Score.Clear();
        for (int level = 0; level < 4; level++)
        {
            GameController.level = level;
            Score.score = (level + 1) * 10;
        }
        GameController.level = 5;
        Assert.Equal(40, Score.score);
        Assert.Equal(60, Score.first3LevelsScore);
        Assert.Equal(100, Score.finalScore);

        Player.LoadSceneNow("Menu");
        Score.score = 7;
        Assert.Equal(0, Score.first3LevelsScore);
        Assert.Equal(0, Score.finalScore);
    }

    [Fact]
    public void LivesAreCappedAtThreeAndTimeRemainingStopsAtZero()
    {
        GameController.lives = 5;
        Assert.Equal(3, GameController.lives);
        GameController.lives = 2;
        Assert.Equal(2, GameController.lives);
        GameController.timeRemaining = -3;
        Assert.Equal(0, GameController.timeRemaining);
    }

    [Fact]
    public void BallsAreUnlimitedBeforeTheBonusLevelThenComeFromTheScore()
    {
        Play.Boot("Bradenex");
        Player.LoadSceneNow("0");
        Score.Clear();
        for (GameController.level = 0; GameController.level < 3; GameController.level++)
        {
            Score.score = 90;
        }
        GameController.level = 2;
        Assert.Equal(1000, GameController.totalBalls);
        GameController.level = 3;
        Assert.Equal(6, GameController.totalBalls);
    }

    [Fact]
    public void BestScoreNeverFalls()
    {
        PlayerPrefs.DeleteAll();
        Statistics.highestScore = 5;
        Statistics.highestScore = 3;
        Assert.Equal(5, Statistics.highestScore);
        Statistics.highestScore = 8;
        Assert.Equal(8, Statistics.highestScore);
    }

    [Fact]
    public void LoggedInIsANameAndEmailInBradenexAndFacebookInRentevan()
    {
        Play.Boot("Bradenex");
        Options.name = "Ann";
        Assert.False(Options.isLoggedIn);
        Options.emailAddress = "ann@example.com";
        Assert.True(Options.isLoggedIn);

        Play.Boot("RENTEVAN");
        Options.name = "Ann";
        Options.emailAddress = "ann@example.com";
        string login = "click \"Canvas/Mobile/Main/Login to Facebook\"";
        Play.Commands(Play.SplashToMain + login);
        Assert.False(Options.isLoggedIn);
        Assert.Equal("Login to Facebook", Text("Canvas/Mobile/Main/Login to Facebook/Text"));

        Environment.SetEnvironmentVariable("FACEBOOK_USER", "{\"id\":\"7\",\"name\":\"Bo\",\"email\":\"bo@example.com\"}");
        Play.Commands(login);
        Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
        Assert.True(Options.isLoggedIn);
        Assert.Equal("Bo", Options.name);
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
        ball.collidedWithPostOrGoalkeeper = true;
        Singleton<Engine>.Instance.Goal(ball);
        ball.collidedWithPostOrGoalkeeper = false;
        ball.transform.position = new Vector3(79, 2, 7);
        Singleton<Engine>.Instance.Goal(ball);
        Assert.Equal(2, GameController.lives);
    }

    [Fact]
    public void FullHouseIsPaidOnceAndAHatTrickOnTheThirdInARow()
    {
        Play.Boot("Bradenex");
        GameController.level = 0;
        Player.LoadSceneNow("0");
        Play.Commands("frames 1");
        Score.Clear();
        Engine engine = Singleton<Engine>.Instance;
        Ball ball = Singleton<Ball>.Instance;
        Target target = UnityEngine.Object.FindObjectOfType<Target>();

        GameController.scoredInARow = 2;
        engine.HitTarget(ball, target, 1);
        Assert.Equal(51, Score.score);
        Assert.Equal("Hat_Trick", Sprite("Canvas/Popup"));
        GameController.scoredInARow = 5;
        GameController.differentTargetsHit = GameController.totalNumberOfTargets;
        engine.HitTarget(ball, target, 2);
        Assert.Equal(5, GameController.scoredInARow);
        Assert.Equal(453, Score.score);
        Assert.Equal("Full_House", Sprite("Canvas/Popup"));
        engine.HitTarget(ball, target, 2);
        Assert.Equal(455, Score.score);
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
            scores["k" + i] = new Dictionary<string, object> { { "id", "p" + i % 55 }, { "name", "Player " + i % 55 }, { "score", (long)i }, { "timestamp", 1000.0 - i } };
        }
        scores["tie"] = new Dictionary<string, object> { { "id", "late" }, { "name", "A late tie with a long name" }, { "score", 59L }, { "timestamp", 2000.0 } };
        Singleton<LeaderboardUI>.Instance.ReceiveData(scores);
        string[] names = Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(50, names.Length);
        Assert.Equal(new[] { "Player 4", "A late tie with", "Player 3" }, names.Take(3));
        Assert.Equal(names.Length, names.Distinct().Count());
        Assert.StartsWith("1\n2\n3\n", Text(board + "Data/Rank"));

        DateTime weekStart = Helpers.StartOfWeek(DateTime.Today, DayOfWeek.Monday);
        Firebase crossbar = Firebase.CreateNew("game-two.example/").Child("crossbar-challenge");
        var entries = new[] { ("Today", DateTime.Now), ("This week", weekStart), ("Last week", weekStart.AddDays(-1)) };
        foreach (var (name, time) in entries)
        {
            crossbar.UpdateValue(new Dictionary<string, object> { { name, new Dictionary<string, object> { { "id", name }, { "name", name }, { "score", 1 }, { "timestamp", Firebase.DateTimeToTimeStamp(time) } } } });
        }
        Play.Commands("click \"" + board + "Crossbar challenge\"\nframes 2");
        Assert.Equal(new[] { "Last week", "This week", "Today" }, Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
        Play.Commands("click " + board + "Weekly\nframes 2");
        Assert.Equal(new[] { "This week", "Today" }, Text(board + "Data/Name").Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
        Play.Commands("click " + board + "Daily\nframes 2");
        Assert.Contains("Today", Text(board + "Data/Name"));
        Assert.DoesNotContain("Last week", Text(board + "Data/Name"));
    }

    [Fact]
    public void NextPositionStaysWithinItsModesBounds()
    {
        Play.Boot("RENTEVAN");
        Player.LoadSceneNow("Main");
        Play.Commands("frames 1");
        GameController.shotsTaken = 1;
        Transform ball = Singleton<Ball>.Instance.transform;
        for (int level = 0; level < 40; level++)
        {
            GameController.mode = GameModes.Normal;
            Singleton<GameController>.Instance.BeginLevel(level);
            Assert.InRange(ball.position.x, 23, 39);
            Assert.InRange(ball.position.z, -50, 50);
            GameController.mode = GameModes.Crossbar_Challenge;
            Singleton<GameController>.Instance.BeginLevel(level);
            Assert.Equal(Math.Max(39 - level * 2, 23), ball.position.x);
            Assert.InRange(ball.position.z, -5, 5);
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
        Assert.Equal(new[] { true, false, false }, valves.Select(v => v.beenHitThisRound));
        Play.Commands("frames 300");
        float held = valves[0].transform.eulerAngles.y;
        Play.Commands("swipe 540 300 394 1163\nframes 320");
        Assert.Equal(held, valves[0].transform.eulerAngles.y);
        Play.Commands("swipe 540 300 686 1163\nframes 110");
        Assert.Equal(new[] { false, false, false }, valves.Select(v => v.beenHitThisRound));

        Play.Commands("frames 200");
        Assert.EndsWith("\n\nLog in to submit your score", Text("Canvas/Forms/End game/Panel/Padder/Text"));
        Assert.DoesNotContain("firebase POST", output.ToString());
    }
}
