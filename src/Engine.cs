/*
 * Runs the game flow for one scene. Start resets the ball, records its pose for later spawns,
 * waits out the camera animation and then starts the GameController. Each kick goes through Shot,
 * where the build version picks the path. On PC the kicked ball is destroyed once it settles or
 * leaves view, and a fresh one spawns after a delay. On RENTEVAN the single ball is reset once it
 * is out of play. Goal and HitTarget set the ball's wasGoal flag, and the end-of-shot coroutines
 * read it to decide whether the shot counts as a miss.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;


public class Engine : Singleton<Engine>
{
	public bool displayedFullHouse;
	public Transform ballPrefab;
	public System.Collections.ArrayList balls;
    [HideInInspector]
    internal Transform activeBall;
	private Vector3 initialBallPosition;
	private Quaternion initialBallRotation;
	/// <summary>
	/// Static so it outlives a scene load; only _Pause and Restart write it directly.
	/// </summary>
	private static bool _paused = false;

	/// <summary>
	/// Outside a game, setting the value always clears it. In a game, true takes effect at once,
	/// while false only lands after _Pause waits 0.1 real seconds.
	/// </summary>
	public static bool paused {
		get {
			return _paused;
		} set {
			if (Helpers.CurrentlyInGame) {
				Singleton<Engine>.Instance.Pause (value);
			} else {
				_paused = false;
			}
		}
	}

	public bool canSkip {
		get {
			// Skipping is offered while slow motion holds the time scale below 1 or while the
			// camera is animating.
			return (Singleton<Ball>.Instance.doSlowMotion && Time.timeScale < 1) || Singleton<CameraControl>.Instance.isAnimating;
		}
    }

    void Awake()
    {
		if (Config.version == Version.RENTEVAN) {
			StartCoroutine (_HoldingsRotation ());
		}
            balls = new System.Collections.ArrayList();
    }

	IEnumerator Start ()
	{
		// Reset runs before the pose is captured, so PC spawns reuse the reset ball's position and
		// rotation.
		Reset ();
		initialBallPosition = Singleton<Ball>.Instance.transform.position;
		initialBallRotation = Singleton<Ball>.Instance.transform.rotation;

		while (Singleton<CameraControl>.Instance.isAnimating) {
			yield return null;
		}

		Singleton<GameController>.Instance.Go ();
	}
	
	/// <summary>
	/// Scrolls the advert material's texture offset between 0 and 0.215 at 0.2 per second, which
	/// takes about 1.1 s per sweep, with 5 s holds. Because sharedMaterial is used, every renderer
	/// sharing that material scrolls too.
	/// </summary>
	IEnumerator _HoldingsRotation()
	{
		Material m = GameObject.Find ("holdings advert 01").GetComponent<Renderer> ().sharedMaterial;
		int dir = 1;
		float val = 0;
		float speed = 0.2f;
		float originalDelay = 5f;
		float delay = originalDelay;
		bool doneInterval = false;
		while (true) {
			

			if (delay <= 0) {
			
				val += (Time.deltaTime) * speed * dir;
				if (dir == 1) {
					if (val > 0.215f) {
						dir = -1;
						val = 0.215f;
						delay = originalDelay;
						doneInterval = false;
					}
				} else if (dir == -1) {
					if (val < 0) {
						dir = 1;
						val = 0;
						delay = originalDelay;
						doneInterval = false;
					} else if (val < 0.215f && !doneInterval) {
						delay = originalDelay;
						doneInterval = true;
					}
				}
			} else {
				delay -= Time.deltaTime;
			}
			m.SetTextureOffset ("_MainTex", new Vector2 (0, val));
			yield return null;
		}
	}

    // Update is called once per frame
    void Update ()
    {

    }

	public void Goal (Ball ball)
	{
		bool superShot = false;
		if (Config.version == Version.RENTEVAN) {
			if (!ball.collidedWithPostOrGoalkeeper) {
				// A shot that touched neither post nor keeper and lands beyond |z| 8, for example
				// at z = 9, earns a life and a yellow effect; any other goal gets grey.
				if (ball.transform.position.z < -8 || ball.transform.position.z > 8) {																
					GameController.lives++;
					Singleton<AnimationEvents>.Instance.Goal (ball, Color.yellow);

					superShot = true;
				} else {
					Singleton<AnimationEvents>.Instance.Goal (ball, Color.grey);
				}
			} else {
				Singleton<AnimationEvents>.Instance.Goal (ball, Color.grey);
			}
		}
		
		// The end-of-shot coroutines read this flag to tell a goal from a miss.
		ball.wasGoal = true;
		GameController.scoredInARow++;

		Score.score++;
		Statistics.goals++;
		Singleton<Sound>.Instance.playClip (SoundClips.Goal);
		if (Config.version == Version.RENTEVAN) {
			
			// The checks run in order, 9 in a row, then 3, then super shot. A super shot that is
			// also the third in a row shows Hat Trick, although its life was already granted
			// above.
			if (GameController.scoredInARow == 9) {
				Singleton<Popup>.Instance.Play (Popups.Frenzy);
				Singleton<Sound>.Instance.playClip (SoundClips.Goal_Secondary);
			} else if (GameController.scoredInARow == 3) {
				Singleton<Popup>.Instance.Play (Popups.Hat_Trick);
				Singleton<Sound>.Instance.playClip (SoundClips.Goal_Secondary);
			} else {
				if (superShot) {
					Singleton<Popup>.Instance.Play (Popups.Super_Shot);
					Singleton<Sound>.Instance.playClip (SoundClips.Bonus_Life);

				} else {
					Singleton<Sound>.Instance.playClip (SoundClips.Goal_Secondary);
				}
			}
			
			
		}

	}
	public void HitTarget (Ball ball, Target target, int worth)
	{
		// The streak grows only on a ball's first hit, but every hit adds its worth to the score.
		if (!ball.wasGoal) {
			GameController.scoredInARow++;
		}

		ball.wasGoal = true;
		Score.score += worth;
		Statistics.goals++;
		Singleton<Sound>.Instance.playClip (SoundClips.Goal);
		if (Config.version == Version.PC) {

			// The 400 bonus is paid once per Engine, when every target has been hit. Otherwise a
			// third straight scoring shot adds 50.
			if (GameController.differentTargetsHit == GameController.totalNumberOfTargets && !displayedFullHouse) {
				Singleton<Popup>.Instance.Play (Popups.Full_House);
				Score.score += 400;
				displayedFullHouse = true;
			} else if (GameController.scoredInARow == 3) {
				Singleton<Popup>.Instance.Play (Popups.Hat_Trick);
				Score.score += 50;
			}
			Singleton<Popup>.Instance.DisplayScore (target.transform.position, worth);
		}

	}

	/// <summary>
	/// On PC the ball is removed and a new one spawned in parallel; on RENTEVAN the same ball is reset
	/// after it stops.
	/// </summary>
	public void Shot (GameObject ball)
	{
		GameController.shotsTaken++;
		Statistics.shotsTaken++;
		Singleton<Sound>.Instance.playClip (SoundClips.Kick);
		if (Config.version == Version.PC) {
			GameController.usableBalls--;
			StartCoroutine (_DestroyBall (ball));
			StartCoroutine (_SpawnNewBall (Config.NewBallSpawnTime));
		} else if (Config.version == Version.RENTEVAN) {
			StartCoroutine (_DestroyAndSpawnNewBall (ball));


		}
	}

	/// <summary>
	/// Waits until the ball is out of play, then 1.5 s more. A shot without a goal then costs a
	/// life and ends the streak before Reset puts the same ball back.
	/// </summary>
	IEnumerator _DestroyAndSpawnNewBall (GameObject ball)
	{
		while (ball.GetComponent<Ball> ().inPlay) {
			yield return null;
		}
			
		yield return new WaitForSeconds (1.5f);
		if (!ball.GetComponent<Ball> ().wasGoal) {
			Statistics.misses++;
			GameController.lives--;
			GameController.scoredInARow = 0;
		}
		Reset ();
	}

	IEnumerator _SpawnNewBall (float delay = 0)
	{
		// WaitForSeconds uses scaled time, so a pause with time scale 0 also holds the spawn.
		yield return new WaitForSeconds (delay);
		if (Config.version == Version.PC) {
			// Shot has already decremented usableBalls, so at level 3 or above the last kick ends
			// the game after the delay instead of spawning.
			if (GameController.level >= 3 && GameController.usableBalls == 0) {
				Singleton<Sound>.Instance.playClip (SoundClips.Whistle);
				Singleton<GameController>.Instance.Finish ();
				
			} else {
				
				Transform newBall = Instantiate (ballPrefab, initialBallPosition, initialBallRotation);
				newBall.GetComponent<Ball> ().Reset ();

			}
		}

	}

	IEnumerator _DestroyBall (GameObject ball)
	{
		Rigidbody body = ball.GetComponent<Rigidbody> ();
		Renderer renderer = ball.GetComponentInChildren<Renderer> ();
		// The ball counts as finished once its speed drops to about 2.24 or less (squared speed
		// 5), it falls below y = -1, or no camera renders it.
		while (body.velocity.sqrMagnitude > 5.0f && ball.transform.position.y > -1f && renderer.isVisible) {
			yield return null;
		}
		if (!ball.GetComponent<Ball> ().wasGoal) {
			Statistics.misses++;
			GameController.scoredInARow = 0;
		}
		balls.Remove (ball.transform);
		Destroy (ball);

	}

	public void OpenMenu ()
	{
		paused = true;
		GameObject forms = GameObject.Find ("Canvas/Forms/");
		GameObject menu = Helpers.FindChild (forms, "Menu", true);
		menu.SetActive (true);
		Helpers.AddUIVersioningToChildren (menu);
		Helpers.AddButtonHelpers (menu);
	}

	public void CloseMenu ()
	{
		paused = false;
		GameObject forms = GameObject.Find ("Canvas/Forms/");
		GameObject menu = Helpers.FindChild (forms, "Menu", true);
		menu.SetActive (false);
	}

	public void Pause (bool value)
	{
        StartCoroutine(_Pause(value));
	}

    /// <summary>
    /// Unpausing waits in real time, because the time scale is still 0 then. Pausing applies at
    /// once.
    /// </summary>
    IEnumerator _Pause(bool val)
    {
        if (!val)
        {
            yield return StartCoroutine(Helpers.WaitForRealSeconds(0.1f));
        }
        _paused = val;
        Time.timeScale = (_paused) ? 0 : 1;

    }

	public void FBShare ()
	{
		Singleton<FacebookController>.Instance.Share (Score.score);
	}

	public void BackToMenu ()
	{
		SceneManager.LoadScene ("Menu");
	}

	public void NextLevel ()
	{
		Singleton<GameController>.Instance.NextLevel ();
	}

	public void Restart ()
	{
		// The pause flag is static, so it is cleared here or it would outlive the scene load.
		_paused = false;
		if (Config.version == Version.RENTEVAN) {
			Helpers.ResetEverything ();
			SceneManager.LoadScene ("Main");
			
		} else if (Config.version == Version.PC) {
			// PC scene names are level numbers, so a restart from level 3 or above wraps to scene
			// "0".
			if (GameController.level >= 3) {
				GameController.level = 0;
			}
			Helpers.ResetEverything ();
			SceneManager.LoadScene (GameController.level.ToString ());
		}
	}

    public void Reset()
    {


        Transform ball = Singleton<Ball>.Instance.transform;
        Rigidbody body = ball.GetComponent<Rigidbody>();
        // On RENTEVAN this advances the GameController. After the first shot it places the camera
        // BallToCameraZDist behind the ball and BallToCameraYDist above it, facing the goal posts,
        // then resets the ball and the goalkeeper.
        if (Config.version == Version.RENTEVAN)
        {
			
            Transform goalPost = GameObject.Find("Goal Posts").transform;

            Singleton<GameController>.Instance.Next();

            if (GameController.shotsTaken > 0)
            {
                Camera.main.transform.position = ball.transform.position - ball.forward * Config.BallToCameraZDist;
                Camera.main.transform.position += Vector3.up * Config.BallToCameraYDist;
                Camera.main.transform.LookAt(goalPost.position);

            }
            Singleton<Ball>.Instance.Reset();
            Singleton<Goalkeeper>.Instance.Reset();

        }
        else
        {

            // PC clears the ball's motion before its own reset.
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            Singleton<Ball>.Instance.Reset();
        }

    }
}
