using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts a scene from a clean slate as the example does, runs frames and keeps what was printed.
static class Host
{
	public static StringWriter output;

	static Host ()
	{
		SceneManager.sceneLoaded += Scenes.Build;
	}

	public static DinoGame Start (string scene, bool clean = true)
	{
		if (clean)
		{
			PlayerPrefs.DeleteAll ();
			DinoGame.highScore = DinoGame.progress = DinoGame.playerShip = 0;
			DinoGame.isMusicMuted = DinoGame.isSFXMuted = false;
		}
		Time.timeScale = 1;
		Input.finger = null;
		Input.held.Clear ();
		System.Console.SetOut (output = new StringWriter ());
		SceneManager.LoadScene (scene);
		Run (0);
		return Game;
	}

	public static DinoGame Game => GameObject.Find ("Main Camera").GetComponent<DinoGame> ();

	public static void Run (float seconds)
	{
		for (int i = 0; i <= seconds * 60; i++) Engine.Frame ();
	}
}
