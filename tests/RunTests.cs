/*
 * Plays runs with the player's ship through Host: the start and the tutorial hand, finger and
 * mouse control, the laser ship, the game over with its saved score, restart, quit and back to the
 * menu, and SaveScore's milestones. Statics set before Host.Start with false survive into the run;
 * otherwise Start resets them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A run with the player's ship.
public class RunTests
{
	static GameObject Player => GameObject.FindWithTag ("Player");

	[Fact]
	public void RunStartsWithTheChosenShipAfterTheTutorialHand ()
	{
		// Set before Start with false, so the run uses ship 2, "Falcon", and a high score of 12.
		DinoGame.highScore = 12;
		DinoGame.progress = DinoGame.playerShip = 2;
		DinoGame game = Host.Start ("Play", false);
		Host.Run (1);
		GameObject hand = GameObject.Find ("Tutorial_Hand");
		Assert.NotEqual (0f, hand.transform.position.x);
		Assert.Equal ("Falcon", Player.name);
		Assert.Equal (2f, game.record.position.y);
		Assert.NotNull (game.bg.sprite);
		// X stays held from here on; pressing it starts the run and hides the hand.
		Input.held.Add (KeyCode.X);
		Host.Run (0.1f);
		Assert.True (game.started);
		Assert.False (hand.GetComponent<SpriteRenderer> ().enabled);
		Assert.Null (GameObject.Find ("Instructions"));
	}

	[Fact]
	public void ShipFollowsTheFingerAndFiresAndALiftPauses ()
	{
		DinoGame game = Host.Start ("Play");
		// A finger at screen (400, 300) is expected to bring the ship to (3.25, -4.5).
		Input.finger = new Vector2 (400, 300);
		Host.Run (1);
		Assert.Equal (new Vector2 (3.25f, -4.5f), (Vector2)Player.transform.position);
		Assert.True (game.started);
		Assert.Contains (Object.FindObjectsOfType<Bullet> (), b => b.isPlayer);
		// Lifting the finger is expected to slow time below half speed and start the game-over
		// panel sliding in.
		Input.finger = null;
		Host.Run (1);
		Assert.True (Time.timeScale < 0.5f);
		Assert.True (game.gameOverSlide.localPosition.y < 4);
		// A held mouse at screen x 100 steers the ship to x -4.25.
		Input.mousePosition = new Vector3 (100, 300);
		Input.held.Add (KeyCode.Mouse0);
		Host.Run (1);
		Assert.Equal (-4.25f, Player.transform.position.x, 2);
	}

	[Fact]
	public void LastShipFiresTheLaser ()
	{
		// Ship 4 is the one Scenes gives the laser.
		DinoGame.progress = DinoGame.playerShip = 4;
		Host.Start ("Play", false);
		Input.finger = new Vector2 (270, 200);
		while (Object.FindObjectsOfType<Bullet> ().Length == 0) Host.Run (0);
		Bullet laser = Object.FindObjectsOfType<Bullet> ().Single (b => b.isLaser);
		Host.Run (0.05f);
		Assert.Equal ("Laser_Player_1", laser.GetComponent<SpriteRenderer> ().sprite.name);
		Host.Run (0.1f);
		Assert.False (laser);
	}

	[Fact]
	public void EnemyFireEndsTheRunAndSavesTheScore ()
	{
		DinoGame game = Host.Start ("Play");
		game.score = 12;
		game.kills = 30;
		// The toughest formation is dropped right next to the player with 30 kills already
		// counted.
		Object.Instantiate (game.SFMT[7], new Vector3 (0, -2), Quaternion.identity);
		Host.Run (4);
		Assert.False (Player);
		Assert.True (game.gameOver);
		Assert.Equal ("12m\nGameOver", game.scoreText.text);
		// The kill line reads Daring at 60% for the 30 kills.
		Assert.Contains ("achievement unlocked: Liftoff!\nGameServices: score 12 reported to Main Leaderboard\nGameServices: achievement progress: Daring 60%", Host.output.ToString ());
		Assert.Equal (new[] { 12, 30 }, new[] { PlayerPrefs.GetInt ("Highscore"), PlayerPrefs.GetInt ("Kills") });
		game.Restart ();
		Host.Run (1);
		Assert.True (Player);
		// The kills carry over into the new run's DinoGame, fetched again through Host.Game.
		Assert.Equal (30, Host.Game.kills);
		// Escape is expected to call Application.Quit, which raises quitting.
		Input.held.Add (KeyCode.Escape);
		bool quit = false;
		Application.quitting += () => quit = true;
		Host.Run (1);
		Assert.True (quit);
		Host.Game.Menu ();
		Host.Run (1);
		Assert.Equal ("Menu", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void SaveScoreUnlocksOnlyTheMilestonesThisRunCrosses ()
	{
		DinoGame game = Host.Start ("Play");
		// Earlier saves hold 60 kills and a high score of 30; this run has 45 and 120 kills.
		PlayerPrefs.SetInt ("Kills", 60);
		DinoGame.highScore = 30;
		game.score = 45;
		game.kills = 120;
		game.SaveScore ();
		game.score = 20;
		// A lower score on the second save reports no score and unlocks nothing, yet the kill
		// progress lines are printed again.
		game.SaveScore ();
		Assert.Equal ("GameServices: achievement unlocked: Interstellar\nGameServices: score 45 reported to Main Leaderboard\n"
			+ "GameServices: achievement unlocked: Courage\nGameServices: achievement progress: Defiance 48%\nGameServices: achievement progress: Legend 24%\n"
			+ "GameServices: achievement progress: Defiance 48%\nGameServices: achievement progress: Legend 24%\n", Host.output.ToString ());
		Assert.Equal (45, PlayerPrefs.GetInt ("Highscore"));
	}
}
