/*
 * Drives the RENTEVAN game with command scripts and checks both the printed output and live state
 * read through Singleton instances, GameController, Score and Time. Two calling styles appear:
 * Play.Run takes a whole script, plus an optional FacebookUser JSON for the login, and returns the
 * output. Play.Boot followed by Play.Commands lets state be asserted between steps of one session.
 * The shared constants build a normal game and two shots from (540, 300). Straight scores and Wide
 * costs a life, so their counts decide the score, the remaining lives and when the end form
 * appears.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The RENTEVAN game's jobs.</summary>
public class Games
{
    public const string NormalGame = "click \"Canvas/Mobile/Main/Play Button\"\nframes 60\nclick Canvas/Mobile/Play/Normal\nframes 300\n";
    /// <summary>
    /// Straight ends directly above its start at x 540. Wide ends 500 to the side at x 1040. The
    /// shooting method expects Straight to add a goal and Wide to take a life.
    /// </summary>
    public const string Straight = "swipe 540 300 540 1068\n";
    public const string Wide = "swipe 540 300 1040 1068\n";
    /// <summary>
    /// Starting from three lives, one goal and then three misses take the lives 3 → 2 → 1 → 0. That
    /// ends the game with a score of 1, which the game-over method expects on the end form and in
    /// the POST.
    /// </summary>
    public const string OneGoalThreeMisses = Straight + "frames 200\n" + Wide + "frames 300\n" + Wide + "frames 300\n" + Wide + "frames 300\n";
    public const string FacebookUser = "{\"id\":\"1001\",\"name\":\"Ann Lee\",\"email\":\"ann@example.com\"}";
    const string ScoreValue = "print \"Canvas/HUD/Text Elements/Score/Value\"\n";
    const string LivesRow = "print \"Canvas/HUD/Text Elements/Lives\"\n";

    [Fact]
    public void NormalGameOpensWithTheCameraThenTheWhistle()
    {
        StringWriter output = Play.Boot("RENTEVAN");
        // Only 81 frames pass after choosing Normal, so the opening camera move is expected to be
        // still running and no whistle played yet. The whistle is looked for only after the Skip
        // click and 400 more frames.
        Play.Commands(Play.SplashToMain + "click \"Canvas/Mobile/Main/Play Button\"\nframes 60\nclick Canvas/Mobile/Play/Normal\nframes 1\nprint Canvas/Mobile\nframes 80");
        Assert.True(Singleton<CameraControl>.Instance.isAnimating);
        Assert.DoesNotContain("sound Whistle", output.ToString());
        Play.Commands("click Canvas/HUD/Buttons/Skip\nframes 400");

        Transform ball = Singleton<Ball>.Instance.transform;
        // Once the opening is over, the camera is expected to sit Config.BallToCameraZDist behind
        // the ball along its forward direction and Config.BallToCameraYDist above it.
        Assert.Equal(ball.position - ball.forward * Config.BallToCameraZDist + Vector3.up * Config.BallToCameraYDist, Camera.main.transform.position);
        Assert.Equal(3, GameController.lives);
        Assert.True(GameObject.Find("holdings advert 01").GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").y > 0);
        Lines.InOrder(output.ToString(), "General, Play, Loading", "scene Main", "sound Whistle");
    }

    [Fact]
    public void ShootingScoresOrCostsALifeAndMovesTheBall()
    {
        Play.Boot("RENTEVAN");
        Play.Commands(Play.SplashToMain + NormalGame + Straight + "frames 60");
        Assert.True(Singleton<Ball>.Instance.GetComponent<Trajectory>().segments.Length > 0);
        Assert.True(Singleton<Goalkeeper>.Instance.GetComponentInChildren<Animator>().GetBool("Dive"));
        Play.Commands("frames 200");
        Assert.Equal(1, Score.score);
        Assert.InRange(Singleton<Ball>.Instance.transform.position.x, 23, 39);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Flap"));

        Play.Commands(Wide + "frames 300");
        Assert.Equal(1, Score.score);
        Assert.Equal(2, GameController.lives);
    }

    [Fact]
    public void SuperShotPlaysItsPopupAndBonusSound()
    {
        // This swipe ends 150 to the right, at x 690, between Straight and Wide. It is expected to
        // score as a super shot, with the bonus sound coming before the popup.
        string output = Play.Run("RENTEVAN", Play.ToMain + NormalGame + "swipe 540 300 690 1068\nframes 80\nclick Canvas/HUD/Buttons/Skip\nframes 40\nprint Canvas/Popup\n");
        Lines.InOrder(output, "sound Goal", "sound Bonus_Life", "Super_Shot");
    }

    [Fact]
    public void SlowMotionNearTheGoalCanBeSkipped()
    {
        // Printing Canvas/HUD/Buttons is expected to list its children. It shows Skip, Pause while
        // the shot is near the goal and only Pause once Skip has been clicked, and the goal still
        // counts.
        string output = Play.Run("RENTEVAN", Play.ToMain + NormalGame + "swipe 540 300 690 1068\nframes 80\nprint Canvas/HUD/Buttons\n"
            + "click Canvas/HUD/Buttons/Skip\nprint Canvas/HUD/Buttons\nframes 40\n" + ScoreValue);
        Lines.InOrder(output, "Skip, Pause", "Pause", "1");
    }

    [Fact]
    public void GameOverCountsUpAndPushesTheScore()
    {
        // The FacebookUser JSON passed to Play.Run supplies the id 1001 and the name that the
        // posted score carries.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click \"Canvas/Mobile/Main/Login to Facebook\"\n" + NormalGame + OneGoalThreeMisses
            + "print \"Canvas/Forms/End game\"\nprint \"Canvas/Forms/End game/Panel/Padder/Text\"\n", FacebookUser);
        Lines.InOrder(output, "sound Whistle", "firebase POST /scores {\"id\":\"1001\",\"name\":\"Ann Lee\",\"score\":1}",
            "Panel, Restart, Main menu", "Score:  <color=#FFD800FF><size=70>1</size></color>");
        // The timestamp PUT is matched loosely: any numeric key after the dash and any 13-digit
        // value.
        Assert.Matches("firebase PUT /scores/-[0-9]+/timestamp [0-9]{13}\n", output);
    }

    [Fact]
    public void CrossbarChallengeScoresOnTheBarOnly()
    {
        // The first swipe ends at y 1300, beyond Straight's 1068, and is the one that scores. The
        // Straight shot, which scores in normal play, costs a life here: the Lives row reads
        // Value, 1, 2 instead of Value, 1, 2, 3. The two wides then use up the remaining lives
        // before the crossbar POST.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click \"Canvas/Mobile/Main/Login to Facebook\"\n"
            + "click \"Canvas/Mobile/Main/Play Button\"\nframes 60\nclick \"Canvas/Mobile/Play/Crossbar challenge\"\nframes 300\n"
            + "swipe 540 300 540 1300\nframes 400\n" + ScoreValue + Straight + "frames 300\n" + LivesRow + Wide + "frames 300\n" + Wide + "frames 300\n", FacebookUser);
        Lines.InOrder(output, "sound Goal", "1", "Value, 1, 2", "firebase POST /crossbar-challenge {\"id\":\"1001\",\"name\":\"Ann Lee\",\"score\":1}");
    }

    [Fact]
    public void PauseStopsTimeResumesRestartsAndLeaves()
    {
        StringWriter output = Play.Boot("RENTEVAN");
        // Pausing sets Time.timeScale to 0. The stub's Frame multiplies deltaTime by it, so game
        // time stands still while frames still run, and Resume brings it back to 1.
        Play.Commands(Play.SplashToMain + NormalGame + "click Canvas/HUD/Buttons/Pause\nframes 10\nprint Canvas/Forms");
        Assert.Equal(0, Time.timeScale);
        Play.Commands("click Canvas/Forms/Menu/Resume\nframes 20\nprint Canvas/Forms");
        Assert.Equal(1, Time.timeScale);
        Play.Commands("click Canvas/HUD/Buttons/Pause\nclick Canvas/Forms/Menu/Restart\nframes 300\n" + Straight + "frames 200\n" + ScoreValue
            + "click Canvas/HUD/Buttons/Pause\nclick \"Canvas/Forms/Menu/Main menu\"");
        Lines.InOrder(output.ToString(), "Menu", "", "scene Main", "sound Whistle", "sound Kick", "sound Goal", "1", "scene Menu");
    }

    [Fact]
    public void ShareSendsAnAppRequest()
    {
        // No shot is taken before sharing, so the request text is expected to report 0 goals.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click \"Canvas/Mobile/Main/Login to Facebook\"\n" + NormalGame
            + "click Canvas/HUD/Buttons/Pause\nclick Canvas/Forms/Menu/RENTEVAN/Share\n", FacebookUser);
        Assert.Contains("facebook app request: I just scored 0 goals in ", output);
    }

    [Fact]
    public void HudShowsScoreLivesAndSkip()
    {
        // Only 100 frames pass after choosing Normal, so Skip is still listed among the buttons.
        // The Lives row loses its 3 after the single wide shot.
        string output = Play.Run("RENTEVAN", Play.ToMain + "click \"Canvas/Mobile/Main/Play Button\"\nframes 60\nclick Canvas/Mobile/Play/Normal\nframes 100\n"
            + "print Canvas/HUD/Buttons\nprint \"Canvas/HUD/Text Elements\"\n" + LivesRow + "click Canvas/HUD/Buttons/Skip\nframes 2\nprint Canvas/HUD/Buttons\n"
            + Straight + "frames 200\n" + ScoreValue + Wide + "frames 300\n" + LivesRow);
        Lines.InOrder(output, "Skip, Pause", "Score, Lives", "Value, 1, 2, 3", "Pause", "1", "Value, 1, 2");
    }
}
