/*
 * Drives the Bradenex game with scripted command strings and checks the output that comes back.
 * The scripts cover a level's countdown, scores and bonuses, the bonus level, the final score
 * posted with the entered name and email, restarting, the menu and the leaderboard. Each script is
 * assembled from shared fragments: menu clicks into a normal game and swipes that all start at
 * (540, 300). It is then handed to Play.Run, and the output is checked with Lines.InOrder. The
 * last method instead boots the RENTEVAN game, adds scores directly through FirebaseController and
 * reads the best ones back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Bradenex game's jobs, and the public call.</summary>
public class BradenexJobs
{
    /// <summary>
    /// Paths containing spaces are quoted throughout these scripts. Canvas/Mobile/Play/Normal has
    /// no spaces and goes bare.
    /// </summary>
    const string ToGame = "click \"Canvas/Mobile/Main/Play Button\"\nframes 60\nclick Canvas/Mobile/Play/Normal\nframes 300\n";
    /// <summary>
    /// The three swipes end at x 540, 394 and 686, that is straight on or 146 to either side.
    /// Centre ends at y 1068, while Left and Right end at y 1163.
    /// </summary>
    const string Centre = "swipe 540 300 540 1068\nframes 150\n";
    const string Left = "swipe 540 300 394 1163\nframes 150\n";
    const string Right = "swipe 540 300 686 1163\nframes 150\n";
    const string ScoreValue = "print \"Canvas/HUD/Text Elements/Score/Value\"\n";
    const string TimeValue = "print \"Canvas/HUD/Text Elements/Time/Value\"\n";

    [Fact]
    public void LevelCountsDownPaysTargetsAndBonusesThenShowsItsScore()
    {
        // The Skip on the data-entry screen bypasses entering a name. The score is printed between
        // the shots, and the long frames 3600 step comes before the next-level text is read.
        string output = Play.Run("Bradenex", Play.ToMain + "click \"Canvas/Mobile/Data Entry/Skip\"\nframes 60\n" + ToGame
            + "print Canvas/Popup\n" + TimeValue + "swipe 540 300 540 1068\nframes 110\nprint Canvas\nframes 40\n"
            + Centre + Centre + ScoreValue + Left + Right + ScoreValue + Left + ScoreValue
            + "frames 3600\nprint \"Canvas/Forms/Next level/Panel/Padder/Text\"\n");
        // The last score printed during play, 460, is the same value the next-level form shows in
        // its formatted text.
        Lines.InOrder(output, "scene 0", "sound Whistle", "Level_1", "59", "sound Goal", "Forms, HUD, Popup, ScoreTemplate, ScoreTemplate(Clone)",
            "53", "458", "460", "sound Whistle", "Score:  <color=#FFD800FF><size=70>460</size></color>");
    }

    [Fact]
    public void BonusLevelGivesBallsFromTheFirstLevelsAndEndsWithTheFinalScore()
    {
        string next = "frames 3700\nclick \"Canvas/Forms/Next level/Next\"\nframes 300\n";
        string output = Play.Run("Bradenex", Play.ToMain
            + "type \"Canvas/Mobile/Data Entry/Name\" Ann\ntype \"Canvas/Mobile/Data Entry/Email\" ann@example.com\nclick \"Canvas/Mobile/Data Entry/Submit\"\n"
            + ToGame + Centre + Centre + Centre + next + Centre + Centre + Centre + next + next
            + "print \"Canvas/HUD/Text Elements/Time\"\n" + TimeValue + Centre + Centre + Centre + Centre
            + "frames 200\nprint \"Canvas/Forms/End game/Panel/Padder/Text\"\nclick \"Canvas/Forms/End game/Restart\"\nframes 2\n"
            + "click Canvas/HUD/Buttons/Pause\nclick \"Canvas/Forms/Menu/Main menu\"\n"
            + Play.SplashToMain + "click \"Canvas/Mobile/Main/Leaderboard Button\"\nframes 60\nprint Canvas/Mobile/Leaderboard/Data/Score\n");
        // The bonus level's ball count is looked for as the label Balls and the value 4 on their
        // own lines.
        Assert.Contains("\nBalls\n4\n", output);
        // The name and email typed on the entry screen come back in the POST body. The same final
        // score of 160 is shown again on the leaderboard after the script returns to the menu.
        Lines.InOrder(output, "scene 3", "firebase POST /scores {\"email\":\"ann@example.com\",\"name\":\"Ann\",\"score\":160}",
            "Score:  <color=#FFD800FF><size=70>54</size></color>", "Final Score:  <color=#FFD800FF><size=70>160</size></color>", "scene 0", "scene Menu", "160");
    }

    [Fact]
    public void RestartReplaysTheLevelAndTheMenuIsReached()
    {
        string pause = "click Canvas/HUD/Buttons/Pause\nclick \"Canvas/Forms/Menu/";
        string output = Play.Run("Bradenex", Play.ToMain + "click \"Canvas/Mobile/Data Entry/Skip\"\nframes 60\n" + ToGame
            + "frames 3700\nclick \"Canvas/Forms/Next level/Next\"\nframes 300\n" + pause + "Restart\"\nframes 300\n" + pause + "Main menu\"\n");
        Lines.InOrder(output, "scene 0", "scene 1", "scene 1", "scene Menu");
    }

    [Fact]
    public void ReadScoresAnswersTheBestScores()
    {
        // This boots RENTEVAN rather than Bradenex. FACEBOOK_USER is set only for the login click
        // and is cleared straight after. Setting an environment variable to null removes it from
        // the process.
        Play.Boot("RENTEVAN");
        Environment.SetEnvironmentVariable("FACEBOOK_USER", "{\"id\":\"1\",\"name\":\"A\"}");
        Play.Commands(Play.SplashToMain + "click \"Canvas/Mobile/Main/Login to Facebook\"\nclick \"Canvas/Mobile/Main/Leaderboard Button\"\nframes 60");
        Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
        // Each score is added under its own id and name. Of 5, 9 and 7, reading the best two is
        // expected to give 9 then 7, one per line.
        foreach (int score in new[] { 5, 9, 7 })
        {
            Options.facebookID = "player " + score;
            Options.name = "Player " + score;
            FirebaseController.Instance.AddScore(score);
        }
        Play.Commands("frames 2");

        FirebaseController.Instance.ReadScores(2, GameModes.Normal);
        Play.Commands("frames 2");
        Assert.Equal("9\n7\n", GameObject.Find("Canvas/Mobile/Leaderboard/Data/Score").GetComponent<TMPro.TextMeshProUGUI>().text);
    }
}
