/*
 * Runs each menu job end to end. Most tests use Play.Run, which starts the host in its own process
 * with a version name and a command script, then check the printed lines with Lines.InOrder:
 * expected lines must appear in that order, though other lines may come between them. Most scripts
 * begin with Play.ToMain, a swipe followed by the Splash's Continue, to reach Main. The options
 * test instead runs in this process through Play.Boot and Play.Commands, because it reads live
 * objects and static Options values, and it carries that state through a game and back to the
 * menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene's jobs, each played from a fresh start of the host.</summary>
public class MenuJobs
{
    /// <summary>
    /// Play.Run puts this in the host's FACEBOOK_USER variable; tests that omit it give the host an
    /// empty variable.
    /// </summary>
    const string FacebookUser = "{\"id\":\"1001\",\"name\":\"Ann Lee\",\"email\":\"Ann@Example.com\"}";

    [Fact]
    public void FirstStartShowsPreloadThenTheSplashThenMain()
    {
        // The first print comes after 30 frames, before any swipe, so the first start's Pre-load
        // screen is still showing; the second print follows Play.ToMain.
        string output = Play.Run("RENTEVAN", "frames 30\nprint Canvas/Mobile\n" + Play.ToMain + "print Canvas/Mobile\n");
        // scene Menu is expected both before and after Pre-load, so the menu scene must be entered
        // a second time before the splash sounds play.
        Lines.InOrder(output, "scene Menu", "Pre-load", "scene Menu", "sound Kick", "sound Kick", "sound Goal", "sound RENTEVAN Music", "sound Kick", "General, Main");
    }

    [Fact]
    public void BradenexMovesBetweenScreensOnlyAfterAnEmailStep()
    {
        // For this version, printing the canvas right after Play.ToMain shows Data Entry, not
        // Main; Skip leads on to Main.
        string output = Play.Run("Bradenex", Play.ToMain + "print Canvas/Mobile\n"
            + "click \"Canvas/Mobile/Data Entry/Skip\"\nframes 60\nprint Canvas/Mobile/Main\n"
            + "click \"Canvas/Mobile/Main/Play Button\"\nprint Canvas/Mobile\nframes 60\nprint Canvas/Mobile\n");
        // While the switch to Play runs, Main and Play are both listed; after 60 frames only Play
        // is left.
        Lines.InOrder(output, "General, Data Entry", "sound Kick",
            "Login, Bradenex, Play Button, How to play Button, Statistics Button, Options Button, Leaderboard Button, Website",
            "sound Kick", "General, Main, Play", "General, Play");
    }

    [Fact]
    public void BradenexSignInSavesTheUserAndLogsOut()
    {
        // Account Holder is clicked before Submit, and the expected PATCH carries registeredUser
        // true, with the email lowered and the name kept as typed.
        string output = Play.Run("Bradenex", Play.ToMain
            + "type \"Canvas/Mobile/Data Entry/Name\" Ann Lee\ntype \"Canvas/Mobile/Data Entry/Email\" Ann@Example.com\n"
            + "click \"Canvas/Mobile/Data Entry/Account Holder\"\nclick \"Canvas/Mobile/Data Entry/Submit\"\nframes 60\n"
            + "print Canvas/Mobile/Main/Login/Text\nclick Canvas/Mobile/Main/Login\nprint Canvas/Mobile/Main/Login/Text\n");
        // The Login label reads Logout once the user is saved and Login again after one more
        // click, so the same button signs in and out.
        Lines.InOrder(output,
            "firebase PATCH /users {\"YW5uQGV4YW1wbGUuY29t\":{\"email\":\"ann@example.com\",\"name\":\"Ann Lee\",\"registeredUser\":true}}",
            "Logout", "Login");
    }

    [Fact]
    public void FacebookLoginSavesTheUserAndTheButtonFollows()
    {
        // Each use clicks the button and prints its label, so playing it twice logs in and then
        // out.
        string login = "click \"Canvas/Mobile/Main/Login to Facebook\"\nprint \"Canvas/Mobile/Main/Login to Facebook/Text\"\n";
        // With FacebookUser supplied, the first click patches /users keyed by the account's id,
        // with the email lowered.
        string output = Play.Run("RENTEVAN", Play.ToMain + "print \"Canvas/Mobile/Main/Login to Facebook/Text\"\n" + login + login, FacebookUser);
        Lines.InOrder(output, "Login to Facebook",
            "firebase PATCH /users {\"1001\":{\"id\":\"1001\",\"email\":\"ann@example.com\",\"name\":\"Ann Lee\"}}",
            "Logout", "Login to Facebook");

        // No user is given here, so FACEBOOK_USER is empty: the label stays as it was and nothing
        // reaches Firebase.
        output = Play.Run("RENTEVAN", Play.ToMain + login);
        Assert.EndsWith("\nLogin to Facebook\n", output);
        Assert.DoesNotContain("firebase", output);
    }

    [Fact]
    public void OptionsSetTheVolumeAndTheAnalyticsOptOut()
    {
        // Boot clears PlayerPrefs and marks the pre-load as seen, so this host starts at the
        // Splash and SplashToMain, without the swipe, is enough.
        Play.Boot("RENTEVAN");
        string options = "click \"Canvas/Mobile/Main/Options Button\"\nframes 60";
        Play.Commands(Play.SplashToMain + options
            + "\nslide \"Canvas/Mobile/Options/Master Volume/Slider\" 0.5\nclick Canvas/Mobile/Options/Analytics\nclick Canvas/Mobile/Options/Back\nframes 60");
        Assert.Equal(0.5f, Options.masterVolume);
        Assert.False(Options.allowAnalytics);
        // The music at a tenth of the master volume, the ambient loop at 0.7 of it, as in a game.
        Assert.Equal(new[] { 0.05, 0.35 }, UnityEngine.Object.FindObjectsOfType<AudioSource>().OrderBy(source => source.volume).Select(source => Math.Round(source.volume, 3)));

        // A whole game is played and left through Pause and Main menu before Options is opened
        // again, so the values below must survive a game scene.
        Play.Commands(Games.NormalGame + "click Canvas/HUD/Buttons/Pause\nclick \"Canvas/Forms/Menu/Main menu\"\n" + Play.SplashToMain + options);
        Assert.Equal(0.5f, GameObject.Find("Canvas/Mobile/Options/Master Volume/Slider").GetComponent<Slider>().value);
        // The toggle reads on while allowAnalytics was false, so on stands for the opt-out.
        Assert.True(GameObject.Find("Canvas/Mobile/Options/Analytics").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void StatisticsShowWhatTheGamesCounted()
    {
        string rows = "";
        // Each row is printed through its Value child, in the order the expectation below lists
        // them.
        foreach (string row in new[] { "Games Played", "Shots Taken", "Goals", "Misses", "Best Score", "Time spent in game" })
        {
            rows += "print \"Canvas/Mobile/Statistics/" + row + "/Value\"\n";
        }
        string output = Play.Run("RENTEVAN", Play.ToMain + Games.NormalGame + Games.OneGoalThreeMisses
            + "frames 100\nclick \"Canvas/Forms/End game/Main menu\"\n" + Play.SplashToMain
            + "click \"Canvas/Mobile/Main/Statistics Button\"\nframes 60\n" + rows);
        // Traced: 1 game, 4 shots (1 goal plus 3 misses), 1 goal, 3 misses, a best score of 1, and
        // 1 minute spent.
        Lines.InOrder(output, "scene Menu", "1", "4", "1", "3", "1", "1 minute");

        // This version labels the Goals row Targets Hit.
        output = Play.Run("Bradenex", Play.ToMain + "click \"Canvas/Mobile/Data Entry/Skip\"\nframes 60\nclick \"Canvas/Mobile/Main/Statistics Button\"\nframes 60\nprint Canvas/Mobile/Statistics/Goals/Text\n");
        Lines.InOrder(output, "Targets Hit");
    }

    [Fact]
    public void LeaderboardShowsTheScoreByRangeAndMode()
    {
        string board = "Canvas/Mobile/Leaderboard/";
        // The Facebook login comes before the game, so the board's Name column then holds the
        // account's name.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click \"Canvas/Mobile/Main/Login to Facebook\"\n" + Games.NormalGame + Games.OneGoalThreeMisses
            + "frames 100\nclick \"Canvas/Forms/End game/Main menu\"\n" + Play.SplashToMain
            + "click \"Canvas/Mobile/Main/Leaderboard Button\"\nframes 60\nprint " + board + "Data/Name\n"
            + "click " + board + "Daily\nframes 2\nprint " + board + "Data/Score\n"
            + "click " + board + "Weekly\nframes 2\nprint " + board + "Data/Score\n"
            + "click \"" + board + "Crossbar challenge\"\nframes 2\nprint " + board + "Data/Score\nprint " + board + "\n"
            + "click " + board + "Back\nframes 60\nclick \"Canvas/Mobile/Main/Leaderboard Button\"\nframes 60\n", FacebookUser);
        Lines.InOrder(output, "Ann Lee", "1");
        // Each score column ends in a newline, so Daily and Weekly each print 1 and a blank line;
        // the Crossbar challenge column is empty after a normal game, and the board's children
        // follow.
        Assert.Contains("1\n\n1\n\n\nBack, Daily, Weekly, All Time, Freekick frenzy, Crossbar challenge, Data", output);
    }

    [Fact]
    public void StatisticsAreUploadedWhenTheMenuStartsLoggedIn()
    {
        // Submit is clicked without Account Holder, then a normal game is left through Pause.
        string output = Play.Run("Bradenex", Play.ToMain
            + "type \"Canvas/Mobile/Data Entry/Name\" Ann\ntype \"Canvas/Mobile/Data Entry/Email\" ann@example.com\nclick \"Canvas/Mobile/Data Entry/Submit\"\n"
            + Games.NormalGame + "click Canvas/HUD/Buttons/Pause\nframes 2\nclick \"Canvas/Forms/Menu/Main menu\"\nframes 2\n");
        // Matching scene Menu directly against the PATCH requires the statistics upload to be the
        // very next printed line after the menu loads.
        Assert.Contains("scene Menu\nfirebase PATCH /statistics {\"YW5uQGV4YW1wbGUuY29t\":{\"id\":\"ann@example.com\",\"GamesPlayed\":1,", output);
    }

    [Fact]
    public void WebsiteButtonOpensTheSponsorsSite()
    {
        // The host prints an open line for the address it would launch.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click Canvas/Mobile/Main/Website\n");
        Lines.InOrder(output, "open https://www.sponsor-site.example/");
    }
}
