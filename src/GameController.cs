/*
 * Runs one round of the shooting game for either Config.version, keeping most state in static
 * fields so it lasts across scene loads. Start resets the counters and Go begins play. Update ends
 * the round by time on Bradenex levels 0–2, or by lives on RENTEVAN. Finish then counts the score
 * up on screen, saves stats and submits the score through FirebaseController. For RENTEVAN normal
 * mode, Next calls BeginLevel with the current score as the level; BeginLevel moves the ball and
 * rebuilds random box obstacles and a flap. Bradenex moves on through NextLevel, which loads the
 * scene named after the level number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using System.Collections;

public class GameController : Singleton<GameController>
{
    /// <summary>
    /// Starts at 3. The setter caps it at 3 but lets it fall to zero or below, which Update treats
    /// as the end of a RENTEVAN round.
    /// </summary>
    private static int _lives = 3;

    private static float _timeRemaining;

    public static int lives
    {
        get
        {
            return _lives;
        }

        set
        {
            _lives = Mathf.Min(value, 3);   // set the current lives to the lower value of the specified value, or 3
        }
    }

    public static float timeRemaining
    {
        get { return _timeRemaining; }
        set
        {
            _timeRemaining = Mathf.Max(value, 0);   // set the time remaining to the higher value of the specified value or 0
        }
    }
    
	private static int _totalBalls;

    public static int totalBalls
    {
        get
        {
            // Levels 0–2 give 1000. From level 3 the count is 3 plus first3LevelsScore in
            // hundreds, rounded: a score of 470 gives 3 + round(4.7) = 8.
            return level < 3 ? 1000 : (3 + Mathf.RoundToInt(Score.first3LevelsScore / 100.0f));
        }
    }
    /// <summary>
    /// Set from totalBalls on the bonus level, in both Start and Go.
    /// </summary>
    public static int usableBalls;

    public static bool started;
    public static bool finished;

    public static GameModes mode;

    // in level three -- bonus
    public static int totalNumberOfTargets;
    public static int differentTargetsHit;
    public static int scoredInARow;
    public static int shotsTaken;
    /// <summary>
    /// Static, so it survives the scene load in NextLevel. Bradenex uses 0–2 for timed levels and 3
    /// for the bonus level.
    /// </summary>
    public static int level;

    /// <summary>
    /// Filled in Update on the bonus level whenever it is empty.
    /// </summary>
    public ValveController[] valveControllers;

    public float timeInGame;

    public Transform[] boxPrefabs;

    public Transform crossbarFlap;
    public Transform lPostFlap, rPostFlap;
    /// <summary>
    /// Holds every box made by SpawnBox and StackBoxes. BeginLevel destroys them and starts a new
    /// list before building the next layout, and SpawnBox needs the list to be non-null.
    /// </summary>
    public System.Collections.ArrayList spawnedBoxes;

    public void Start()
    {
        // These counters reset with each scene, but lives, level and mode are left alone here.
        shotsTaken = 0;
        differentTargetsHit = 0;
        scoredInARow = 0;
		
        switch(Config.version)
        {
			case Version.RENTEVAN:
				Score.score = 0;
			break;
			
			case Version.Bradenex:
				timeRemaining = 60f;
                if(level == 3)
                    usableBalls = totalBalls;

                // Bradenex counts the objects tagged Target once, at scene start.
                totalNumberOfTargets = GameObject.FindGameObjectsWithTag("Target").Length;
			break;
        }
        
        started = false;
        finished = false;
    }

    public void Go()
    {
        started = true;
        timeInGame = 0;

        // Unparents the main camera so it keeps its world position.
        Camera.main.transform.SetParent(null);

        Singleton<Sound>.Instance.playClip(SoundClips.Whistle);
        switch(Config.version)
        {
			case Version.Bradenex:
				timeRemaining = 60f;
				switch (level)  // don't show lvl 4 popup
				{
					case 0:
						Singleton<Popup>.Instance.Play(Popups.Level_1);
						break;
					case 1:
						Singleton<Popup>.Instance.Play(Popups.Level_2);
						break;
					case 2:
						Singleton<Popup>.Instance.Play(Popups.Level_3);
						break;
					case 3:
						Singleton<Popup>.Instance.Play(Popups.Bonus_Level);
						break;
				}
				// The bonus level has no clock: infinite time never reaches zero.
				if (level == 3)
				{	
					timeRemaining = float.PositiveInfinity;
                    usableBalls = totalBalls;
				}
			break;

			case Version.RENTEVAN:
				// RENTEVAN rounds are limited by lives instead of time.
				lives = 3;
                shotsTaken = 0;
			break;
        }
    }

    /// <summary>
    /// After the first shot, moves the ball to a new random spot for this level and turns it to
    /// face the goal; before any shot it stays where it is. In RENTEVAN normal mode it then clears
    /// the old boxes and flaps and builds a new random layout that grows with level.
    /// </summary>
    public void BeginLevel(int level)
    {
        Transform ball = Ball.Instance.transform;
        Transform goalPosts = GameObject.Find("Goal Posts").transform;

        if(shotsTaken > 0)
        {
            ball.position = GetRandomPosition(level);
            ball.LookAt(goalPosts.position);
        }
		if(Config.version == Version.RENTEVAN && mode == GameModes.Normal)
		{
			if (spawnedBoxes != null)
			{
				foreach (Transform box in spawnedBoxes)
				{
					Destroy(box.gameObject);
				}
			}

			foreach (GameObject flap in GameObject.FindGameObjectsWithTag("Flap"))
			{
				Destroy(flap);
			}

			spawnedBoxes = new System.Collections.ArrayList();

			// put a shit load of boxes between the goal posts and the ball
			Vector3 direction = (goalPosts.position - ball.position).normalized;

			System.Collections.ArrayList validIndices = new System.Collections.ArrayList();
			// One slot from 0 to 7 is drawn for each level/3 (integer division), so level 9 draws
			// three slots and duplicates are possible. Slots 0 and 1 are boxes near the ball
			// (level above 8), and 3 and 4 are stacks by the posts (level above 4). Draws of 2, 5,
			// 6 or 7 place nothing.
			for (int i = 0; i < Mathf.RoundToInt(level / 3); i++)
			{
				if (i < level)
					validIndices.Add(UnityEngine.Random.Range(0, 8));  // must be a value between 0-7
			}

			// Boxes stand 15 units toward the goal and 5 units to either side of the aim line.
			// With maxStack 1, StackBoxes adds no box on top.
			if (level > 8)
			{
				if(validIndices.Contains(0))
			       StackBoxes(SpawnBox(ball.position + direction * 15 + Vector3.up * -0.5f + -ball.right * 5), level, 1);
			    if(validIndices.Contains(1))
			       StackBoxes(SpawnBox(ball.position + direction * 15 + Vector3.up * -0.5f + ball.right * 5), level, 1);
			}

			if (level > 4)
			{
				if(validIndices.Contains(3))
			       StackBoxes(SpawnBox(new Vector3(79.4f, -0.5f, 8)), level, 3);  // can't be more than 3 or will the middle one too high
			    if(validIndices.Contains(4))
			       StackBoxes(SpawnBox(new Vector3(79.4f, -0.5f, -8)), level, 3);
			}

			bool spawnFlap = UnityEngine.Random.Range(0, 101) < 101;
			if (spawnFlap)
			{
				// spawn flaps behind the goal
				Transform flap = null;
				// A draw of 0, or a post whose box stack was placed, falls through to the crossbar
				// flap, so a flap never sits over a post stack. For example, whichFlap 1 with slot
				// 3 drawn gives the crossbar flap.
				int whichFlap = UnityEngine.Random.Range(0, 3);
				if (whichFlap == 1 && !validIndices.Contains(3))
				{
				    flap = Instantiate(lPostFlap);
				    flap.position = new Vector3(79f, UnityEngine.Random.Range(1f, 7f), 11.2f);
				}
				else if (whichFlap == 2 && !validIndices.Contains(4))
				{
				    flap = Instantiate(rPostFlap);
				    flap.position = new Vector3(79f, UnityEngine.Random.Range(1f, 7f), -11.1f);
				}
				else
				{
				    flap = Instantiate(crossbarFlap);
				    flap.position = new Vector3(79, 9, UnityEngine.Random.Range(-8f, 8f));
				}

				flap.GetComponent<Flap>().Close(instant: true);
				flap.GetComponent<Flap>().Open(instant: false);
			}
		}
    }

    /// <summary>
    /// Adds the box to spawnedBoxes so the next BeginLevel removes it. The X angle is fixed at 270
    /// and only the Y angle is random.
    /// </summary>
    private Transform SpawnBox(Vector3 pos)
    {
        Transform box = Instantiate(boxPrefabs[UnityEngine.Random.Range(0, boxPrefabs.Length)]);
        spawnedBoxes.Add(box);

        box.transform.position = pos;
        box.transform.eulerAngles = new Vector3(270, UnityEngine.Random.Range(0, 360), 0);

        return box;
    }

    private void StackBoxes(Transform box, int level, int maxStack = 3)
    {
        // Heights come from mesh bounds in local space, so the transform's scale is not counted.
        // Each added box goes at the running height, which grows by each box's height plus 0.02.
        float height = box.GetComponent<MeshFilter>().sharedMesh.bounds.size.y;

        // stack boxes on top
        int nextRand = UnityEngine.Random.Range(0, 1 + Mathf.Min(Mathf.RoundToInt(level / 8f), 3));
        nextRand = Mathf.Min(nextRand, maxStack-1);
        for (int i = 0; i < nextRand; i++)
        {
            Transform nextBox = Instantiate(boxPrefabs[UnityEngine.Random.Range(0, boxPrefabs.Length)]);
            spawnedBoxes.Add(nextBox);

            nextBox.transform.position = box.position + Vector3.up * height;
            nextBox.transform.eulerAngles = box.eulerAngles + new Vector3(0, UnityEngine.Random.Range(-20f, 20f), 0);

            height += nextBox.GetComponent<MeshFilter>().sharedMesh.bounds.size.y + 0.02f;
        }
    }

    /// <summary>
    /// Normal mode picks one of three lanes at z 35, 0 or -35. x starts at 39 and moves nearer by
    /// up to 2*level+2, but never below MINDIST 23. Side lanes spread z by up to min(10, level),
    /// and the middle lane by level+5. At level 4, x lies in [29, 39] and the middle lane's z
    /// within ±9.
    /// </summary>
    private Vector3 GetRandomPosition(int level)
    {
        float x = 0, y = 0, z = 0;

		float MINDIST = 23.0f;
		
        if(mode == GameModes.Normal)
        {
            float RANDOM_INITIAL_OFFSET = 2;
            float[] ZPos = { 35, 0, -35};
            int rdn = UnityEngine.Random.Range(0, 3);

            //randon range based on angle - wider at start
            float randomRange = 0.0f;
            switch (rdn)
            {
                case 0:
                case 2:
                    randomRange = Mathf.Min(10, level);
                    break;
                case 1:
                    randomRange = level + 5.0f;
                    break;
            }
            x = Mathf.Max(MINDIST, 39.0f - UnityEngine.Random.Range(0, level * 2 + RANDOM_INITIAL_OFFSET));
            z = ZPos[rdn] + UnityEngine.Random.Range(-randomRange, randomRange);

            x = Mathf.Clamp(x, 10.0f, 39.0f);
            z = Mathf.Clamp(z, -50.0f, 50.0f);
        }
        else if (mode == GameModes.Crossbar_Challenge)
        {
            // Crossbar mode: x is 39 minus 2*level, floored at 23. z is an integer from -5 to 4,
            // because int Range excludes its maximum.
            x = 39 - level * 2;
            z = UnityEngine.Random.Range(-5, 5);
            x = Mathf.Max(x,MINDIST);
        }


        return new Vector3(x, y, z);
    }
    
    /// <summary>
    /// RENTEVAN passes the current score as the level, so each point scored makes the next layout
    /// harder. Bradenex does nothing here.
    /// </summary>
    public void Next()
    {
        if(Config.version == Version.Bradenex)
        {

        }
        else if(Config.version == Version.RENTEVAN)
		{
			BeginLevel(Score.score);
		}
    }

    /// <summary>
    /// Sets finished so Update does not call this again, then shows the end form or the next-level
    /// form. Each count-up runs from 0 after a 0.5 s delay. RENTEVAN always saves stats and submits
    /// the score when logged in and the controller exists. The Bradenex final form does both only
    /// when logged in.
    /// </summary>
    public void Finish()
    {
        finished = true;

        float delay = 0.5f;
		
        switch(Config.version)
        {
			case Version.RENTEVAN:
			{
			GameObject endGameObj = Helpers.FindChild(GameObject.Find("Canvas/Forms/"), "End game", true);
				endGameObj.SetActive(true);

				TextMeshProUGUI endGameMenuText = endGameObj.transform.Find("Panel/Padder/Text").GetComponent<TextMeshProUGUI>();
				endGameMenuText.text = "Score:  <color=#FFD800FF><size=70>0</size></color>";


				// Keeps the last shown integer so the coin sound plays once per increase, not on
				// every tween frame.
				float lastValue = 0;
				LeanTween.value(endGameMenuText.gameObject, 0, Score.finalScore, 1.0f).setOnUpdate((float value) =>
				{
					int iVal = Mathf.RoundToInt(value);
					endGameMenuText.text = "Score:  <color=#FFD800FF><size=70>" + iVal + "</size></color>";
					if (iVal > lastValue)
					{
						Singleton<Sound>.Instance.playClip(SoundClips.Coin);
					}
					lastValue = iVal;
				}).setDelay(delay).setOnComplete(() =>
				{
					Singleton<Sound>.Instance.playClip(SoundClips.Goal);
				});
				
				Helpers.AddUIVersioningToChildren(endGameObj);
				
				SaveStats();

                Helpers.FindChild(endGameObj, "Share").SetActive(false);
                if(FirebaseController.Instance!= null && Options.isLoggedIn)
                {
                    FirebaseController.Instance.AddScore(Score.finalScore);
                }
			}
			break;
			
			default:
				// Bradenex levels 0–2 show the next-level form. Level 3, the bonus, shows the end
				// form with the round score, then the final score.
				int nextLevelCount = level+1;
				if (nextLevelCount < 4)
				{
                    GameObject nextLvl = Helpers.FindChild(GameObject.Find("Canvas/Forms/"), "Next level", true);
                    nextLvl.SetActive(true);

                    TextMeshProUGUI nextLevelMenuText = nextLvl.transform.Find("Panel/Padder/Text").GetComponent<TextMeshProUGUI>();
                    nextLevelMenuText.text = "Score:  <color=#FFD800FF><size=70>0</size></color>";
                    
					LeanTween.value(nextLevelMenuText.gameObject, 0, Score.score, 1.0f).setOnUpdate((float value) =>
					{
						nextLevelMenuText.text = "Score:  <color=#FFD800FF><size=70>" + Mathf.RoundToInt(value) + "</size></color>";
					}).setDelay(delay).setOnStart(() =>
					{
						Singleton<Sound>.Instance.playClip(SoundClips.Coin);
					}).setOnComplete(() =>
					{
						Singleton<Sound>.Instance.playClip(SoundClips.Cheer);
					});
                    
					Helpers.AddUIVersioningToChildren(nextLvl);
				}
				else
				{
                    GameObject endGameObj = Helpers.FindChild(GameObject.Find("Canvas/Forms/"), "End game", true);
                    endGameObj.SetActive(true);

                    TextMeshProUGUI endGameMenuText = endGameObj.transform.Find("Panel/Padder/Text").GetComponent<TextMeshProUGUI>();
                    endGameMenuText.text = "Score:  <color=#FFD800FF><size=70>0</size></color>";
                    endGameMenuText.text += "\nFinal Score:  <color=#FFD800FF><size=70>0</size></color>";

					LeanTween.value(endGameMenuText.gameObject, 0, Score.score, 1.0f).setOnUpdate((float value) =>
					{
						endGameMenuText.text = "Score:  <color=#FFD800FF><size=70>" + Mathf.RoundToInt(value) + "</size></color>";
						endGameMenuText.text += "\nFinal Score:  <color=#FFD800FF><size=70>0</size></color>";
					}).setDelay(delay).setOnStart(() =>
					{
						Singleton<Sound>.Instance.playClip(SoundClips.Coin);
					}).setOnComplete(() =>
					{
						// The second count-up starts only when the first ends. It shows
						// Score.score fixed while finalScore rises.
						LeanTween.value(endGameMenuText.gameObject, 0, Score.finalScore, 1.0f).setOnUpdate((float value) =>
						{
                            endGameMenuText.text = "Score:  <color=#FFD800FF><size=70>" + Score.score + "</size></color>";
                            endGameMenuText.text += "\nFinal Score:  <color=#FFD800FF><size=70>" + Mathf.RoundToInt(value) + "</size></color>";
                            if (Options.isLoggedIn == false)
                            {
                                endGameMenuText.text += "\n\nLog in to submit your score";
                            }
						}).setOnStart(() =>
						{
							Singleton<Sound>.Instance.playClip(SoundClips.Coin);
						}).setOnComplete(() =>
						{
							Singleton<Sound>.Instance.playClip(SoundClips.Cheer);
						});
					});

                    Helpers.FindChild(endGameObj, "Share").SetActive(false);
					Helpers.AddUIVersioningToChildren(endGameObj);

					if(Options.isLoggedIn)
					{
						SaveStats();
					    // AddScore sends nothing for a final score of zero or less.
					    FirebaseController.Instance.AddScore(Options.name, Options.emailAddress, Score.finalScore);
					}
				}
			break;
        }
    }

    /// <summary>
    /// Scenes are named by level number, so this loads scene 1, 2 or 3; past that it only
    /// increments level.
    /// </summary>
    public void NextLevel()
    {
        level++;
        if (level < 4) SceneManager.LoadScene(level.ToString());
    }

    /// <summary>
    /// The Bradenex timer runs only while the round has started and the game is not paused;
    /// finished ensures a timed level ends once. On the bonus level, once every valve has been hit
    /// this round, all are reset so a new round begins. timeInGame grows every frame, including
    /// before Go and after Finish.
    /// </summary>
    private void Update()
    {
        switch(Config.version)
        {
			case Version.Bradenex:
				if (started && !Engine.paused)
				{
					timeRemaining -= Time.deltaTime;
					if (level < 3)
					{
						if (timeRemaining <= 0 && !finished)        // Limited time 
						{
							Singleton<Sound>.Instance.playClip(SoundClips.Whistle, 1f);
							Finish();
						}
					}
					else
					{
						// If no valves exist, allSet stays true and the reset loop does nothing.
						if (valveControllers == null || valveControllers.Length <= 0)
							valveControllers = FindObjectsOfType<ValveController>();

						bool allSet = true;
						foreach (ValveController vc in valveControllers)
						{
							if (!vc.beenHitThisRound)
							{
								allSet = false;
								break;
							}
						}
						if (allSet)
						{
							foreach (ValveController vc in valveControllers)
							{
								vc.beenHitThisRound = false;
							}
						}
					}
				}
			break;
			
			case Version.RENTEVAN:
				if (started && lives <= 0 && !finished)     // Limited opportunities 
				{
					Singleton<Sound>.Instance.playClip(SoundClips.Whistle, 1f);
					Finish();
				}
			break;
        }
        timeInGame += Time.deltaTime;
    }

    /// <summary>
    /// Adds this round's timeInGame to the running total. highestScore is set to Score.score as it
    /// stands.
    /// </summary>
    private void SaveStats()
    {
        Statistics.timeInGame += timeInGame;
        Statistics.highestScore = Score.score;
    }
}
