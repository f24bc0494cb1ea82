/*
 * Runs both the menu scene and the play scene from the camera, switching on isMenu. Each frame it
 * turns the first touch, or the held mouse in the editor, into mainTouchLocation and
 * mainTouchState, which the player ship reads to steer. In play it eases time into slow motion
 * while the finger is up, spawns enemy formations on a shrinking cooldown, and brings in a boss
 * once the score passes a per-ship threshold. It also drives the HUD, the parallax layers and the
 * stars. In the menu it moves between panels and the hangar ship row. Static fields carry the
 * record, unlock progress, chosen ship and mute flags across scene loads, and every scene change
 * goes through the TransitionOut curtain coroutine, which loads levelToLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

// Make sure you always have the following using directive if you're about to use the features supported by Easy Mobile runtime API
using EasyMobile;

public class DinoGame : MonoBehaviour
{
	public bool isMenu;
	/// <summary>
	/// Start assigns this, so other scripts reach whichever instance loaded last.
	/// </summary>
	public static DinoGame cameraControls;
	public Transform cameraRig;
	public int heightMax;
	public int heightMin;

	public Transform record;
	/// <summary>
	/// Holds "Began", "Moved", "Stationary" or "Ended"; any value but "Ended" counts as a held
	/// touch.
	/// </summary>
	public string mainTouchState = "Ended";
	public Transform mainTouchObject;
	public Vector2 mainTouchLocation;

	private Transform tutorialHand;
	private float tutorialHandPos;
	public Sprite[] borderSprites;
	public SpriteRenderer[] borders;
	public Transform[] lowLevel;
	public Transform[] midLevel;
	public Transform[] highLevel;
	public Transform[] SFMT;
	public Transform[] bosses;
	/// <summary>
	/// needsToSpawnBoss turns on once the score threshold passes, and hasSpawnedBoss once the boss
	/// exists; together they decide whether regular waves may spawn.
	/// </summary>
	private bool needsToSpawnBoss = false;
  private bool hasSpawnedBoss = false;
  private bool hasSpawnedMothership = false;
	private float cooldown;
  /// <summary>
  /// Multiplies every spawn gap and shrinks by 0.978 per spawn, see Update.
  /// </summary>
  private float cooldownWeight = 1f;

	public Transform[] playerShipTransform;
	public Transform bossProgress;
	public Transform progressIndicator;
	public SpriteRenderer bossWarning;

	public int score;
	public static int highScore;
	public Text scoreText;
	public static int progress;
	public float fontLerp;
	public int kills;
	public Transform gameOverSlide;

	public Transform bossHpSlide;
	private SpriteRenderer bossHp;

	private Transform terrain;
	private Transform moon;
	private Transform planetsNear;
	private Transform planetsFar;
	public GameObject planetRenderer;
	public Sprite[] planetsSpritesNear;
	public Sprite[] planetsSpritesFar;
	public SpriteRenderer bg;
	public Sprite[] bgSprites;
	public GameObject star;
	private float starCooldown;

	public Transform title;
	private float titleBreathe;

	public bool started;
	/// <summary>
	/// True from scene load until TransitionIn finishes; Restart, Menu and Play do nothing while it
	/// holds.
	/// </summary>
	private bool isTransitioning = true;
	public static bool played = false;
	public bool gameOver;

	private bool paused;

	public AudioSource gameplayMusic;
	public AudioSource menuMusic;
  private int track;
  public AudioClip[] gameplayTracks;
  public AudioClip[] bossTracks;
	public static bool isMusicMuted = false;
	public static bool isSFXMuted = false;
	public string levelToLoad;
	private Transform ships;
	public static int playerShip = 0;
	public string[] shipDescription;
	public SpriteRenderer[] shipLock;
	private Text shipInfo;
	private Vector3 targetPos;

  public Shader hurtFrame;

	public Transform curtainA;
	public Transform curtainB;
	public AnimationCurve transition;

	void Start ()
	{
		// Curtains start at ±5, the closed position that TransitionIn opens from.
		mainTouchState = "Ended";

		curtainA.localPosition = new Vector2 (5f, 0f);
		curtainB.localPosition = new Vector2 (-5f, 0f);

		// A zero static record is read from PlayerPrefs, so a record kept from an earlier scene is
		// not reloaded.
		if (highScore == 0)
		{
			highScore = PlayerPrefs.GetInt ("Highscore");
		}

		cameraControls = this;
		if (!isMenu)
		{
      terrain = GameObject.Find ("Terrain Layer").transform;
			moon = GameObject.Find ("Moon Layer").transform;
			planetsNear = GameObject.Find ("Planets Near Layer").transform;
			planetsFar = GameObject.Find ("Planets Far Layer").transform;

      // The integer range gives 0 to 4, so the moon is removed in 2 of 5 runs.
      if (Random.Range (0, 5) < 2)
      {
        Destroy (moon.GetChild (0).gameObject);
      }
      else
      {
		    moon.GetChild (0).position = new Vector3 (Random.Range (-5f, 5f), Random.Range (0f, 10f), 0f);
      }
			
			for (int i = 0; i < Random.Range (2, 6); i++)
			{
				GameObject planet = Instantiate (planetRenderer, new Vector3 (Random.Range (-8.5f, 8.5f), Random.Range (-3f, 30f), Random.Range (-1f, 1f)), Quaternion.identity);
				planet.transform.parent = planetsNear;
				planet.GetComponent<SpriteRenderer> ().sprite = planetsSpritesNear[Random.Range (0, planetsSpritesNear.Length)];
        planet.GetComponent<SpriteRenderer> ().sortingOrder = -5;
        planet.transform.position = SnapToGrid (planet.transform.position);
			}
			for (int i = 0; i < Random.Range (1, 4); i++)
			{
				GameObject planet = Instantiate (planetRenderer, new Vector3 (Random.Range (-8.5f, 8.5f), Random.Range (-4f, 24f), Random.Range (-1f, 1f)), Quaternion.identity);
				planet.transform.parent = planetsFar;
				planet.GetComponent<SpriteRenderer> ().sprite = planetsSpritesFar[Random.Range (0, planetsSpritesFar.Length)];
        planet.GetComponent<SpriteRenderer> ().sortingOrder = -6;
        planet.transform.position = SnapToGrid (planet.transform.position);
			}
      
			bg.sprite = bgSprites[Random.Range (0, bgSprites.Length)];
			bossHp = bossHpSlide.GetChild (0).GetComponent<SpriteRenderer> ();
      track = Random.Range (0, gameplayTracks.Length);
			gameplayMusic.clip = gameplayTracks[track];

			// Score is counted in height units, so the record marker sits highScore units up; with
			// no record it drops 3 below its placed height.
			if (highScore > 0)
      {
        record.position += Vector3.up * highScore;
      }
      else
      {
        record.position += Vector3.up * -3f;
      }
			played = true;
			// Kills start from the stored total, so SaveScore compares a running lifetime count.
			kills = PlayerPrefs.GetInt ("Kills");

			Instantiate (playerShipTransform[playerShip], new Vector3 (0f, -9f, -0.1f), Quaternion.identity);
		}
		else
		{
			progress = PlayerPrefs.GetInt ("Progress");

			// The Easy Mobile runtime and game services are set up once per app session, from the
			// menu.
			if (!RuntimeManager.IsInitialized ())
			{
                RuntimeManager.Init ();
                GameServices.Init ();
            }
            
			shipInfo = GameObject.Find ("Ship Info").GetComponent<Text> ();
			ships = GameObject.Find ("Hangar Ships").GetComponent<Transform> ();
			if (PlayerPrefs.GetInt ("Muted Music") > 0)
			{
				isMusicMuted = true;
			}
			if (PlayerPrefs.GetInt ("Muted SFX") > 0)
			{
				isSFXMuted = true;
			}
		}

		StartCoroutine ("TransitionIn");
	}

	void Update ()
	{
        Touch[] myTouches = Input.touches;
        // Only touch index 0 is used; further fingers are ignored.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (i == 0)
            {
                mainTouchObject.position = GameObject.Find ("Camera").GetComponent<Camera> ().ScreenToWorldPoint (myTouches[i].position);
                // The point is taken through the object named "Camera", then shifted by 40 plus
                // the rig's x and by this camera's y, so it lands in the space the ship moves in.
                mainTouchLocation = new Vector2 (mainTouchObject.position.x + 40f + cameraRig.position.x, mainTouchObject.position.y + transform.position.y);
                if (myTouches[i].phase == TouchPhase.Began)
                {
                    mainTouchState = "Began";
                }
                if (myTouches[i].phase == TouchPhase.Moved)
                {
                    mainTouchState = "Moved";
                }
                if (myTouches[i].phase == TouchPhase.Stationary)
                {
                    mainTouchState = "Stationary";
                }
                if (myTouches[i].phase == TouchPhase.Ended)
                {
                    mainTouchState = "Ended";
                }
            }
        }
		if (!started && !isMenu && !gameOver)
		{
			tutorialHand = GameObject.Find ("Tutorial_Hand").transform;
			tutorialHandPos += 2 * Time.deltaTime;
			// Before the run starts, the hand swings as a cosine of amplitude 5.5 at 2 radians per
			// second, so one full swing takes about 3.14 s.
			tutorialHand.position = new Vector3 (Mathf.Cos (tutorialHandPos) * 5.5f, -11f, 0f);
		}
		else if (!isMenu)
		{
			// Once play starts or the run ends, the hand is hidden and the instructions are
			// removed; both are searched by name each frame.
			if (GameObject.Find ("Tutorial_Hand").GetComponent<SpriteRenderer> ().enabled)
			{
				GameObject.Find ("Tutorial_Hand").GetComponent<SpriteRenderer> ().enabled = false;
			}
			if (GameObject.Find ("Instructions"))
			{
				Destroy (GameObject.Find ("Instructions"));
			}
		}

    // Testing controls in editor
		if (Input.GetKey (KeyCode.Mouse0))
		{
			mainTouchObject.position = GameObject.Find ("Camera").GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);
			mainTouchLocation = new Vector2 (mainTouchObject.position.x + 40f + cameraRig.position.x, mainTouchObject.position.y + transform.position.y);
			mainTouchObject.position = mainTouchLocation;
			if (Input.GetKeyDown (KeyCode.Mouse0))
			{
				mainTouchState = "Began";
			}
			// GetKey is also true on the press frame, so while the button is held the state ends
			// as "Moved".
			if (Input.GetKey (KeyCode.Mouse0))
			{
				mainTouchState = "Moved";
			}
		}

		if (Input.GetKeyUp (KeyCode.Mouse0))
		{
			mainTouchState = "Ended";
		}

		// && binds tighter than ||, so this reads (playing and finger up) or (playing and touch
		// above heightMax + 9). For example, at 60 fps one frame eases the time scale from 1 to
		// about 0.85. Time.deltaTime is itself scaled, so the easing slows as time slows.
		if (!isMenu && !gameOver && started && mainTouchState == "Ended" || !isMenu && !gameOver && started && (mainTouchLocation.y > heightMax + 9))
		{
			Time.timeScale = Mathf.Lerp (Time.timeScale, 0.1f, 10 * Time.deltaTime);
			paused = true;
		}
		else
		{
			Time.timeScale = Mathf.Lerp (Time.timeScale, 1f, 10 * Time.deltaTime);
			paused = false;
		}

		if (!isMenu)
		{
			if (started && !gameOver)
			{
				// The rig chases heightMax + 2, which MoveUp raises.
				cameraRig.position = Vector2.Lerp (cameraRig.position, new Vector2 (0f, heightMax + 2), 4 * Time.deltaTime);
				cooldown -= 1 * Time.deltaTime;
			}

			// The threshold is 20 points for ship 0 and 5 more for each later ship, and ship 4
			// never gets a boss. The boss waits until no "Enemy"-tagged object remains, and
			// regular waves stop meanwhile.
			if (score > 19 + (5 * playerShip) && !hasSpawnedBoss && playerShip != 4)
			{
				needsToSpawnBoss = true;
				if (GameObject.FindWithTag ("Enemy") == null)
				{
					hasSpawnedBoss = true;
          // The boss prefab and boss track are indexed by the chosen ship; the integer range gives
          // x offsets from -2 to 2.
          Instantiate(bosses[playerShip], transform.position + new Vector3 (Random.Range (-2, 3), 18f), Quaternion.identity);
          gameplayMusic.clip = bossTracks[playerShip];
  			  gameplayMusic.volume = 0.1f;
          gameplayMusic.Play();
				}
			}
			else if (started && !gameOver && GameObject.FindWithTag ("Boss") == null && needsToSpawnBoss == false && hasSpawnedBoss == false || started && !gameOver && GameObject.FindWithTag ("Boss") == null && needsToSpawnBoss && hasSpawnedBoss)
			{
				// Regular waves run while playing with no boss present, either before the
				// threshold or after the boss has spawned.
				if (cooldown < 0f)
				{
					// The upper bound is exclusive, so ship 0 never draws the last four
					// formations, and each later ship adds one to the pool.
					int sfmt = Random.Range (0, SFMT.Length - 4 + playerShip);
					Instantiate (SFMT[sfmt], transform.position + new Vector3 (Random.Range (-2, 3), 20.5f + SFMT[sfmt].GetComponent<EnemyAI> ().height), Quaternion.identity);
          // The gap is midway between the formation's height and 3, scaled by ship, weight and
          // 1.4. For example, height 1, ship 0 and weight 1 give 2 × 1.5 × 1.4 = 4.2 s.
          cooldown = Mathf.Lerp (SFMT[sfmt].GetComponent<EnemyAI> ().height, 3f, 0.5f) * (1.5f - (0.15f * playerShip))*cooldownWeight*1.4f;
          // The weight keeps shrinking only while the base gap for height 3 is above 2 s. For ship
          // 0 that base is 6.3 × weight, which drops below 2 after about 52 spawns.
          if (3f * (1.5f - (0.15f * playerShip))*cooldownWeight*1.4f > 2f)
            cooldownWeight *= 0.978f;
				}
			}

			if (GameObject.FindWithTag ("Boss") != null)
			{
				EnemyAI boss = GameObject.FindWithTag ("Boss").GetComponent<EnemyAI> ();
				if (boss.hp > 0)
				{
					// The bar is 8 units wide, scaled by boss.hp over boss.size.
					bossHp.size = new Vector2 (8f * (boss.hp / boss.size), 1f);
				}
				else
				{
					bossHp.size = new Vector2 (0f, 1f);
				}
				// The boss bar slides down to y 10 while a boss exists and parks at 15 otherwise.
				bossHpSlide.localPosition = Vector3.Lerp (bossHpSlide.localPosition, new Vector3 (0f, 10f, 0f), 4 * Time.deltaTime);
			}
			else
			{
				bossHpSlide.localPosition = Vector3.Lerp (bossHpSlide.localPosition, new Vector3 (0f, 15f, 0f), 4 * Time.deltaTime);
			}

			if (hasSpawnedBoss || playerShip == 4)
			{
				// Time.fixedDeltaTime does not shrink with timeScale, so these slides keep their
				// pace during slow motion.
				bossProgress.transform.localPosition = Vector3.Lerp (bossProgress.transform.localPosition, new Vector3 (0f, 11.5f, 10f), 4 * Time.fixedDeltaTime);
			}
			else
			{
				bossProgress.transform.localPosition = Vector3.Lerp (bossProgress.transform.localPosition, new Vector3 (0f, 7f, 10f), 4 * Time.fixedDeltaTime);
				if (needsToSpawnBoss)
				{
					progressIndicator.localPosition = Vector3.Lerp (progressIndicator.localPosition, new Vector3 (0f, 3.5f, 0f), 3 * Time.fixedDeltaTime);
				}
				else
				{
					// Maps score onto the bar from -3.5 to 3.5. For example, ship 0 at score 10
					// gives 10/20 × 7 − 3.5 = 0, the middle of the bar.
					float percentage = score / (20f + (5f * playerShip));
					percentage *= 7;
					percentage -= 3.5f;
					progressIndicator.localPosition = Vector3.Lerp (progressIndicator.localPosition, new Vector3 (0f, percentage, 0f), 3 * Time.fixedDeltaTime);
				}
			}

			if (needsToSpawnBoss)
			{
				bossWarning.enabled = true;
			}
			else
			{
				bossWarning.enabled = false;
			}

			// The font size is raised elsewhere and shrinks here one point every 0.05 s back down
			// to 16.
			if (scoreText.fontSize > 16)
			{
				fontLerp -= 1 * Time.deltaTime;
				if (fontLerp < 0f)
				{
					scoreText.fontSize--;
					fontLerp += 0.05f;
				}
			}

			if (started || gameOver)
			{
				if (!isMusicMuted)
				{
					menuMusic.volume = Mathf.Lerp (menuMusic.volume, 0f, 3 * Time.deltaTime);
					gameplayMusic.volume = Mathf.Lerp (gameplayMusic.volume, 1f, 2 * Time.deltaTime);
				}
				if (score > highScore)
				{
					// A "!" marks a run that is beating the record; '$' below stands in for a line
					// break and is replaced with '\n'.
					scoreText.text = score + "m!";
				}
				else
				{
					scoreText.text = score + "m";
				}

				if (gameOver)
				{
					scoreText.text += "$GameOver";
					scoreText.text = scoreText.text.Replace ('$', '\n');
				}
			}
			else
			{
				scoreText.text = highScore + "m$Record";
				scoreText.text = scoreText.text.Replace ('$', '\n');
				if (!isMusicMuted)
				{
					menuMusic.volume = Mathf.Lerp (menuMusic.volume, 0.75f, 3 * Time.deltaTime);
				}
			}

			// The end of a run is detected only by the "Player"-tagged ship no longer existing;
			// while it exists and no transition runs, gameOver is cleared.
			if (GameObject.FindWithTag ("Player") != null)
      {


				if (!isTransitioning)
				{
					gameOver = false;
				}
				Vector3 playerPos = GameObject.FindWithTag ("Player").transform.position;
				foreach (SpriteRenderer border in borders)
				{
					// The border frame depends on horizontal distance to the player: (distance -
					// 0.25) * 3, rounded. Past 4 the border hides, so a distance of more than 1.75
					// clears it.
					int border_sprite = Mathf.RoundToInt ((Mathf.Abs (border.transform.position.x - playerPos.x) - 0.25f) * 3);
					if (border_sprite > 4)
					{
						border.sprite = null;
					}
					else
					{
						// Each border is stretched back to 1 by 30 after its sprite changes.
						border.sprite = borderSprites[border_sprite];
						border.size = new Vector2 (1f, 30);
					}
				}
			}
			else
			{
				gameOver = true;
			}

			if (gameOver || paused)
			{
				// The step shrinks with distance to (0, 2), so the slide eases in rather than
				// moving at a fixed speed.
				gameOverSlide.localPosition = Vector2.MoveTowards (gameOverSlide.localPosition, new Vector2 (0f, 2f), 4 * Vector2.Distance (gameOverSlide.localPosition, new Vector2 (0f, 2f)) * Time.fixedDeltaTime);
			}
			else
			{
				// With play running and not paused, the panel eases back up to y 5.25.
				gameOverSlide.localPosition = Vector2.MoveTowards (gameOverSlide.localPosition, new Vector2 (0f, 5.25f), 4 * Vector2.Distance (gameOverSlide.localPosition, new Vector2 (0f, 5.25f)) * Time.fixedDeltaTime);
			}

			// R reloads the current scene through the curtain transition, and Escape quits.
			if (Input.GetKeyDown (KeyCode.R))
			{
				levelToLoad = SceneManager.GetActiveScene ().name;
				StartCoroutine ("TransitionOut");
			}

			if (Input.GetKeyDown (KeyCode.Escape))
			{
				Application.Quit ();
			}

			// Any touch, or X, starts the run once and starts the gameplay track.
			if ((Input.GetKeyDown (KeyCode.X) && !started) || (mainTouchState != "Ended" && !started))
			{
				started = true;
                gameplayMusic.Play();
                StartCoroutine ("Begin");
			}

			// Eases this camera back to its local rest point, which undoes ShakeScreen offsets
			// over a few frames.
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (0f, 0f, -10f), 4 * Time.deltaTime);

			// Each layer follows the rig at its own fraction of its height, so the 0.9 layer
			// shifts least on screen and reads as farthest. For example, with the rig at 100, the
			// terrain sits at 50.
			terrain.position = new Vector3 (0f, cameraRig.position.y * 0.5f, 0f);
			moon.position = new Vector3 (0f, cameraRig.position.y * 0.625f, 0f);
			planetsNear.position = new Vector3 (0f, cameraRig.position.y * 0.77f, 0f);
			planetsFar.position = new Vector3 (0f, cameraRig.position.y * 0.9f, 0f);

			starCooldown -= 1 * Time.deltaTime;

			if (starCooldown < 0f)
			{
				// Stars appear within the area around the rig every 0.25 to 1 s. They are parented
				// to the rig and snapped to the 1/8 grid.
				GameObject star_ = Instantiate (star, new Vector3 (Random.Range (-7.5f, 7.5f), Random.Range (-11.5f, 11.5f), 0) + cameraRig.position, Quaternion.identity);
				star_.transform.parent = cameraRig;
        star_.transform.position = SnapToGrid (star_.transform.position);
				starCooldown = Random.Range (0.25f, 1f);
			}

		}
		else
		{
			// Menu panels are reached by moving the rig to targetPos, which Hangar, Options and
			// Back set.
			cameraRig.position = Vector3.Lerp (cameraRig.position, targetPos, 5 * Time.deltaTime);
			shipInfo.rectTransform.position = new Vector2 (0f, -31f);
			

			// progress counts bosses beaten, so ships 0 through progress are unlocked.
			if (playerShip <= progress)
				shipInfo.text = shipDescription[playerShip];
			else
				shipInfo.text = "Beat previous boss to unlock!";

			if (!isMusicMuted)
			{
				menuMusic.volume = Mathf.Lerp (menuMusic.volume, 0.75f, 2 * Time.deltaTime);
			}

			for (int i = 0; i < shipLock.Length; i++)
			{
				if (i <= progress)
				{
					shipLock[i].enabled = false;
				}
				else
				{
					shipLock[i].enabled = true;
				}
			}

			cooldown -= 1 * Time.deltaTime;

			if (cooldown < 0f)
			{
				// Background formations spawn every 2 to 2.5 s, but only if the line across y 20
				// touches nothing on the "Level" layer, so they don't stack. Their x is an even
				// value from -8 to 6.
				if (!Physics2D.Linecast(new Vector2(-9, 20f), new Vector2(9, 20f), 1 << LayerMask.NameToLayer ("Level")))
				{
					Instantiate (SFMT[Random.Range (0, SFMT.Length)], new Vector3 ((Random.Range (-4, 4) * 2), 20f, 0f), Quaternion.identity);
				}
				cooldown = Random.Range (2f, 2.5f);
			}

			// Ships sit 5 units apart in the hangar row, so shifting the row by -5 × playerShip
			// centres the chosen one.
			ships.transform.position = Vector3.Lerp (ships.transform.position, new Vector3 (playerShip * -5f, -27f, 0f), 10 * Time.deltaTime);
			titleBreathe += 1.5f * Time.deltaTime;
			title.position = new Vector3 (0f, 4f + Mathf.Sin (titleBreathe), 0f);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			progress++;
		}
		
		if (isMusicMuted)
		{
      
			// Mute is reapplied every frame from the static flag, so a toggle takes effect at
			// once.
			gameplayMusic.mute = true;
			menuMusic.mute = true;
		}
		else
		{
			gameplayMusic.mute = false;
			menuMusic.mute = false;
		}
    
  } // Update Method Closure

	/// <summary>
	/// Both bounds move together, keeping their gap, and the camera target in Update follows
	/// heightMax.
	/// </summary>
	public void MoveUp (int difference)
	{
		heightMax += difference;
		heightMin += difference;
	}

	/// <summary>
	/// Achievements unlock only when crossing a threshold, judged against the old record, so
	/// highScore must be overwritten after the checks.
	/// </summary>
	public void SaveScore ()
	{
		if (score > highScore)
		{
			if (score >= 10 && highScore < 10)
			{
				GameServices.UnlockAchievement ("Liftoff!");
			}
			if (score >= 40 && highScore < 40)
			{
				GameServices.UnlockAchievement ("Interstellar");
			}
			if (score >= 100 && highScore < 100)
			{
				GameServices.UnlockAchievement ("Far from home");
			}
			highScore = score;
			PlayerPrefs.SetInt ("Highscore", highScore);
			GameServices.ReportScore (score, "Main Leaderboard");
		}

		// Kill tiers compare against the stored total before it is overwritten at the end.
		// Unfinished tiers report a percentage: for example, 20 kills report 40 for "Daring".
		int previousKills = PlayerPrefs.GetInt ("Kills");
		if (previousKills < 50)
		{
			if (kills >= 50)
			{
				GameServices.UnlockAchievement ("Daring");
			}
			else
			{
				GameServices.ReportAchievementProgress ("Daring", (float)kills / 50 * 100);
			}
		}
		if (previousKills < 100)
		{
			if (kills >= 100)
			{
				GameServices.UnlockAchievement ("Courage");
			}
			else
			{
				GameServices.ReportAchievementProgress ("Courage", (float)kills / 100 * 100);
			}
		}
		if (previousKills < 250)
		{
			if (kills >= 250)
			{
				GameServices.UnlockAchievement ("Defiance");
			}
			else
			{
				GameServices.ReportAchievementProgress ("Defiance", (float)kills / 250 * 100);
			}
		}
		if (previousKills < 500)
		{
			if (kills >= 500)
			{
				GameServices.UnlockAchievement ("Legend");
			}
			else
			{
				GameServices.ReportAchievementProgress ("Legend", (float)kills / 500 * 100);
			}
		}

		PlayerPrefs.SetInt ("Kills", kills);
	}

	public void SetProgress ()
	{
		// Progress advances only when the newest unlocked ship beat its boss with the player still
		// alive. Each level 0 to 3 unlocks its own achievement before the count is raised and
		// stored.
		if (playerShip == progress && !gameOver)
		{
			if (progress == 0)
			{
				GameServices.UnlockAchievement ("One down");
			}
			else if (progress == 1)
			{
				GameServices.UnlockAchievement ("Making headway");
			}
			else if (progress == 2)
			{
				GameServices.UnlockAchievement ("Dropping like flies");
			}
			else if (progress == 3)
			{
				GameServices.UnlockAchievement ("Victorious");
			}

			progress++;
			PlayerPrefs.SetInt ("Progress", progress);
		}
		// The regular track resumes quietly after the boss, and Update fades it back up to 1.
		gameplayMusic.clip = gameplayTracks[track];
		gameplayMusic.volume = 0.1f;
		gameplayMusic.Play ();
	}

	public float GetDifficulty ()
	{
		// Returns the midpoint of the spawn weight and 1: weight 1 gives 1, and weight 0.5 gives
		// 0.75.
		return Mathf.Lerp (cooldownWeight, 1f, 0.5f);
	}

	/// <summary>
	/// Looks from the target, placed at z -10, toward aimFrom with world forward as up. It returns
	/// the resulting z angle plus 90 degrees.
	/// </summary>
	public static float Aim2D (Vector2 aimTo, Vector3 aimFrom)
	{
		Vector3 targetPos = new Vector3 (aimTo.x, aimTo.y, -10);
		Quaternion cannonRotation = Quaternion.LookRotation (aimFrom - targetPos, Vector3.forward);
		return cannonRotation.eulerAngles.z + 90;
	}

	public static void PlaySound (AudioClip sound, float volume)
	{
		// Sound effects play at the main camera at 70% of the given volume, and not at all while
		// effects are muted.
		if (!DinoGame.isSFXMuted)
		{
			AudioSource.PlayClipAtPoint (sound, Camera.main.transform.position, volume * 0.7f);
		}
	}

	/// <summary>
	/// Rounds x and y to the nearest 1/8 unit and leaves z alone; for example, 1.3 becomes 10.4,
	/// then 10, then 1.25.
	/// </summary>
	public static Vector3 SnapToGrid (Vector3 position)
  {
    float xPos = position.x;
		float yPos = position.y;

    xPos *= 8f;
    yPos *= 8f;
    xPos = Mathf.RoundToInt (xPos);
    yPos = Mathf.RoundToInt (yPos);
    xPos /= 8;
    yPos /= 8;
    position = new Vector3 (xPos, yPos, position.z); 

    return position;
  }

  /// <summary>
  /// Both shakes only offset this camera; Update's easing toward (0, 0, -10) brings it back.
  /// </summary>
  public void ShakeScreen (float amount)
  {
    transform.position += Random.insideUnitSphere * amount * 1.5f;
  }
  public void ShakeScreenDirectional(float amount, Vector3 direction)
  {
    transform.position += direction * amount * 1.5f;
  }

  /// <summary>
  /// After 0.2 s the curtains open over about 0.77 s, with the curve value scaled by 11 and pushed
  /// out from ±5. The time scale is forced to 1 meanwhile, and isTransitioning clears only at the
  /// end.
  /// </summary>
  IEnumerator TransitionIn ()
  {
    yield return new WaitForSeconds (0.2f);
    float i = 0f;
    while (i < 1f)
    {
      i += Time.deltaTime * 1.3f;
      Time.timeScale = 1f;
      curtainA.localPosition = new Vector2 ((transition.Evaluate (i) * 11) + 5f, 0f);
      curtainB.localPosition = new Vector2 (-(transition.Evaluate (i) * 11) - 5f, 0f);
      yield return new WaitForEndOfFrame ();
    }
    isTransitioning = false;
  }
	
	/// <summary>
	/// Runs the curtains back from 1 to 0 and caps both music volumes at the remaining fraction, so
	/// the audio fades with the curtains. It then loads levelToLoad, which callers must set first.
	/// </summary>
	IEnumerator TransitionOut ()
	{
		isTransitioning = true;
		float i = 1f;
		while (i > 0f)
		{
			i -= Time.deltaTime * 1.3f;
			if (gameplayMusic.volume > i)
			{
				gameplayMusic.volume = i;
			}
			if (menuMusic.volume > i)
			{
				menuMusic.volume = i;
			}
			curtainA.localPosition = new Vector2 ((transition.Evaluate (i) * 11) + 5f, 0f);
      curtainB.localPosition = new Vector2 (-(transition.Evaluate (i) * 11) - 5f, 0f);
			yield return new WaitForEndOfFrame ();
		}
		SceneManager.LoadScene (levelToLoad);
	}
	
	IEnumerator Begin ()
	{
		float i = 0f;
		while (i < 1f)
		{
			i += Time.deltaTime * 1;
			yield return new WaitForEndOfFrame ();
		}
		while (i > 0f)
		{
			i -= Time.deltaTime * 1;
			yield return new WaitForEndOfFrame ();
		}
	}

	public void Restart ()
	{
		if (!isTransitioning)
		{
			// Restart stores a beaten record directly, without the achievement reporting that
			// SaveScore does.
			gameOver = true;
			started = false;
			if (score > highScore)
			{
				highScore = score;
				PlayerPrefs.SetInt ("Highscore", highScore);
			}
			levelToLoad = SceneManager.GetActiveScene ().name;
			StartCoroutine ("TransitionOut");
		}
	}
	public void Menu ()
	{
		if (!isTransitioning)
		{
			gameOver = true;
			started = false;
			levelToLoad = "Menu";
			StartCoroutine ("TransitionOut");
		}
	}
	public void Play ()
	{
		// Starts the play scene only if the selected ship is unlocked.
		if (playerShip <= progress && !isTransitioning)
		{
			levelToLoad = "Play";
			StartCoroutine ("TransitionOut");
		}
	}
	public void Hangar ()
	{
		targetPos = new Vector2 (0f, -28f);
	}
	public void NextShip ()
	{
		// Keeps the choice within the ship descriptions; LastShip stops at 0.
		if (playerShip < shipDescription.Length - 1)
		{
			playerShip++;
		}
	}
	public void LastShip ()
	{
		if (playerShip > 0)
		{
			playerShip--;
		}
	}
	public void Options ()
	{
		targetPos = new Vector2 (20f, 0f);
	}
	public void MuteSFX ()
	{
		// Mute toggles are stored as 1 or 0, and the menu's Start reads them back.
		isSFXMuted = !isSFXMuted;
		if (isSFXMuted)
		{
			PlayerPrefs.SetInt ("Muted SFX", 1);
		}
		else
		{
			PlayerPrefs.SetInt ("Muted SFX", 0);
		}
	}
	public void MuteMusic ()
	{
		isMusicMuted = !isMusicMuted;
		if (isMusicMuted)
		{
			PlayerPrefs.SetInt ("Muted Music", 1);
		}
		else
		{
			PlayerPrefs.SetInt ("Muted Music", 0);
		}
	}
	public void Back ()
	{
		targetPos = new Vector2 (0f, 0f);
	}

	public void ShowLeaderboards ()
	{
		GameServices.ShowLeaderboardUI();
	}

	public void ShowAchievements ()
	{
		GameServices.ShowAchievementsUI();
	}

	public void GalleDex ()
	{
		Application.OpenURL ("https://www.studio.example/");
	}
}
