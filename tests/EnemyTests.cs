/*
 * Runs the Play scene through Host and checks what the enemy ships do: move, fire, take hits, land
 * and stack, the boss and its unlock, and the game-over panel. Host.Start wipes the saved prefs
 * and DinoGame's statics, then Host.Run drives whole frames, so each test begins at a fresh run.
 * Enemies are searched for again at each use, because ships are created and destroyed as frames
 * pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Enemy formations, their hits and landings, the boss and the game-over panel.
public class EnemyTests
{
	static EnemyAI[] Enemies => Object.FindObjectsOfType<EnemyAI> ();

	// Starts a run with the finger at the left edge, where the ship fires past the formations.
	static DinoGame StartRun ()
	{
		DinoGame game = Host.Start ("Play");
		Input.finger = new Vector2 (30, 100);
		// The player is found only after these two seconds have run, once its ship exists; its hp
		// is raised so that long runs keep it alive.
		Host.Run (2);
		GameObject.FindWithTag ("Player").GetComponent<Character> ().hp = 1000;
		return game;
	}

	static EnemyAI Spawn (DinoGame game, float x, float y)
	{
		EnemyAI ship = Object.Instantiate (game.SFMT[0], new Vector3 (x, y), Quaternion.identity).GetComponent<EnemyAI> ();
		// Run (0) still runs one frame, because its loop goes to seconds * 60 inclusive; Run (2)
		// runs 121.
		Host.Run (0);
		return ship;
	}

	[Fact]
	public void FormationsComeFasterStepBetweenTheWallsAndFire ()
	{
		DinoGame game = StartRun ();
		float lowest = 0, highest = 0;
		bool fired = false;
		// 30 * 60 = 1800 single frames, half a minute of play.
		for (int i = 0; i < 30 * 60; i++)
		{
			Host.Run (0);
			foreach (EnemyAI ship in Enemies)
			{
				lowest = System.Math.Min (lowest, ship.transform.position.x);
				highest = System.Math.Max (highest, ship.transform.position.x);
			}
			fired |= Object.FindObjectsOfType<Bullet> ().Any (b => !b.isPlayer);
		}
		// Ships turn at the walls, so they cross the field and stay about 6 units from the middle.
		Assert.InRange (lowest, -6.5f, -3f);
		Assert.InRange (highest, 3f, 6.5f);
		Assert.True (fired);
		// Difficulty starts at 1 and is expected to have fallen below it.
		Assert.True (game.GetDifficulty () < 1);
	}

	[Fact]
	public void HitShipFlashesBurnsFallsAndStacks ()
	{
		DinoGame game = StartRun ();
		// The run's own formations are cleared, so that only the ships here stack.
		foreach (EnemyAI formation in Enemies) Object.Destroy (formation.gameObject);
		Transform playerBullet = GameObject.FindWithTag ("Player").GetComponent<Character> ().bullet;
		// Formation 0 has hp 2, so the bullet placed just below it leaves it at 1.
		EnemyAI ship = Spawn (game, 0, -1.6f);
		Object.Instantiate (playerBullet, new Vector3 (0, -2.5f), Quaternion.identity);
		Host.Run (0.05f);
		SpriteRenderer look = ship.GetComponent<SpriteRenderer> ();
		Assert.Equal (game.hurtFrame, look.material.shader);
		Assert.Equal (1, ship.hp);
		Assert.NotNull (GameObject.Find ("Fire"));
		Host.Run (0.1f);
		Assert.Equal ("Sprites-Default", look.material.shader.name);
		Object.Instantiate (playerBullet, ship.transform.position + new Vector3 (0, -1), Quaternion.identity);
		Host.Run (2);
		Assert.Equal (new Vector2 (0, -9), (Vector2)ship.transform.position);
		Assert.Equal (8, ship.gameObject.layer);
		// After one landing the score text reads "1m!".
		Assert.Equal ("1m!", game.scoreText.text);
		for (int k = 0; k < 7; k++)
		{
			// Seven more ships with no hp, each dropped 5 above heightMax; with the first landing
			// that makes a score of 8.
			Spawn (game, 0, game.heightMax + 5).hp = 0;
			Host.Run (2.5f);
		}
		Assert.Equal (8, game.score);
		Assert.Equal (0, game.heightMax);
		Assert.True (game.cameraRig.position.y > 0.5f);
		// The terrain layer is expected at exactly half of the rig's height.
		Assert.Equal (game.cameraRig.position.y * 0.5f, GameObject.Find ("Terrain Layer").transform.position.y);
		Assert.NotNull (GameObject.Find ("Star"));
	}

	[Fact]
	public void BossComesWhenTheFormationsAreGoneAndUnlocksTheNextShip ()
	{
		DinoGame game = StartRun ();
		game.score = 25;
		Host.Run (1);
		Assert.True (game.bossWarning.enabled);
		Assert.Null (GameObject.FindWithTag ("Boss"));
		// The boss is expected only after every formation is gone, even though the warning shows
		// first.
		foreach (EnemyAI ship in Enemies) Object.Destroy (ship.gameObject);
		Host.Run (1);
		EnemyAI boss = GameObject.FindWithTag ("Boss").GetComponent<EnemyAI> ();
		Assert.Equal (game.bossTracks[0], game.gameplayMusic.clip);
		Assert.True (game.progressIndicator.localPosition.y > 0);
		Assert.True (game.bossHpSlide.localPosition.y < 11);
		GameObject laser = GameObject.Find ("Boss Laser");
		// Matches the laser's local offset of -10.5 set in Scenes.
		Assert.Equal (boss.transform.position.y - 10.5f, laser.transform.position.y, 3);
		boss.hp = 0;
		Host.Run (4);
		Assert.False (laser);
		Assert.Equal (1, DinoGame.progress);
		Assert.Equal (1, PlayerPrefs.GetInt ("Progress"));
		Assert.Contains ("GameServices: achievement unlocked: One down", Host.output.ToString ());
	}

	[Fact]
	public void OneLandingCountsOnce ()
	{
		DinoGame game = Host.Start ("Play");
		// No StartRun here: the ship is spawned near the ground, and one second later kills and
		// score must each be exactly 1.
		Spawn (game, 4, -8.5f);
		Host.Run (1);
		Assert.Equal (1, game.kills);
		Assert.Equal (1, game.score);
	}

	[Fact]
	public void GameOverPanelComesToRestWhereItIsSent ()
	{
		DinoGame game = Host.Start ("Play");
		Object.Destroy (GameObject.FindWithTag ("Player"));
		Host.Run (5);
		Assert.Equal (2f, game.gameOverSlide.localPosition.y, 2);
	}
}
