/*
 * Loads the menu through Host and checks loading it, its view buttons, stepping through the ships,
 * starting a run, the mute settings and the service calls. Host.Start wipes the prefs unless it is
 * passed false, which lets a test save something and then load again to see it read back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu: its views, ships, settings and services.
public class MenuTests
{
	static string ShipInfo => GameObject.Find ("Ship Info").GetComponent<Text> ().text;

	[Fact]
	public void MenuReadsProgressSetsUpServicesOnceAndDropsFormations ()
	{
		Host.Start ("Menu");
		// Saved between the two starts; the second keeps the file, and its fresh output writer
		// holds only what that second load prints.
		PlayerPrefs.SetInt ("Progress", 2);
		DinoGame game = Host.Start ("Menu", false);
		Assert.DoesNotContain ("initialized", Host.output.ToString ());
		Assert.Equal (2, DinoGame.progress);
		Assert.Equal ("Sparrow: a light starter ship.", ShipInfo);
		// With progress 2 only ships 3 and 4 stay locked.
		Assert.Equal (new[] { false, false, false, true, true }, System.Array.ConvertAll (game.shipLock, l => l.enabled));
		Host.Run (5);
		EnemyAI formation = Object.FindObjectsOfType<EnemyAI> ()[0];
		Assert.InRange (formation.transform.position.y, 10f, 19.9f);
	}

	[Fact]
	public void ButtonsMoveTheViewAndStepThroughTheShips ()
	{
		DinoGame game = Host.Start ("Menu");
		game.Hangar ();
		Host.Run (2);
		// Hangar moves the rig down to y -28, Options over to x 20, and Back returns it to x 0.
		Assert.Equal (-28f, game.cameraRig.position.y, 1);
		game.Options ();
		Host.Run (2);
		Assert.Equal (20f, game.cameraRig.position.x, 1);
		game.Back ();
		Host.Run (2);
		Assert.Equal (0f, game.cameraRig.position.x, 1);
		// Six steps from ship 0 stop at 4 without wrapping; six steps back stop at 0.
		for (int i = 0; i < 6; i++) game.NextShip ();
		Host.Run (0);
		Assert.Equal (4, DinoGame.playerShip);
		Assert.Equal ("Beat previous boss to unlock!", ShipInfo);
		Assert.True (game.shipLock[4].enabled);
		for (int i = 0; i < 6; i++) game.LastShip ();
		Assert.Equal (0, DinoGame.playerShip);
	}

	[Fact]
	public void PlayLoadsTheRunOnlyForAnUnlockedShip ()
	{
		DinoGame game = Host.Start ("Menu");
		Host.Run (1);
		// Ship 1 is locked at progress 0, so Play must leave the menu in place.
		game.NextShip ();
		game.Play ();
		Host.Run (2);
		Assert.Equal ("Menu", SceneManager.GetActiveScene ().name);
		game.LastShip ();
		game.Play ();
		Host.Run (0.5f);
		// Within half a second the curtain has moved in, below x 10.
		Assert.True (game.curtainA.localPosition.x < 10);
		Host.Run (1);
		Assert.Equal ("Play", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void MuteSettingsAreSavedAndReadBack ()
	{
		DinoGame game = Host.Start ("Menu");
		game.MuteMusic ();
		game.MuteSFX ();
		Host.Run (0);
		Assert.True (game.menuMusic.mute && game.gameplayMusic.mute);
		// Cleared so that only the saved prefs can set them again on the next load.
		DinoGame.isMusicMuted = DinoGame.isSFXMuted = false;
		game = Host.Start ("Menu", false);
		Assert.True (DinoGame.isMusicMuted && DinoGame.isSFXMuted && game.menuMusic.mute);
		game.MuteMusic ();
		// Unmuting music saves 0.
		Assert.Equal (0, PlayerPrefs.GetInt ("Muted Music"));
	}

	[Fact]
	public void ServicesAndTheStudioLinkAreShown ()
	{
		DinoGame game = Host.Start ("Menu");
		game.ShowLeaderboards ();
		game.ShowAchievements ();
		game.GalleDex ();
		Assert.EndsWith ("GameServices: leaderboards shown\nGameServices: achievements shown\nOpenURL: https://www.studio.example/\n", Host.output.ToString ());
	}
}
