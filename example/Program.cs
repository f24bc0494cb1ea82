// The host: loads "Menu", reads one command a line from standard input, runs frames and prints
// what a player would see after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Set from Application.quitting, so a quit raised during any frame stops the rest of that
// command's frames, skips its status line and ends the read loop.
bool quit = false;
Application.quitting += () => quit = true;
// Subscribed before the first LoadScene, because LoadScene clears the engine and raises
// sceneLoaded at once, so Build must already be listening to fill the new scene.
SceneManager.sceneLoaded += Scenes.Build;
SceneManager.LoadScene ("Menu");
Engine.Frame ();

string line;
while (!quit && (line = Console.ReadLine ()) != null)
{
	string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	// Looked up again for each command, since loading a scene clears every object and Build makes
	// a new camera and DinoGame.
	DinoGame game = GameObject.Find ("Main Camera").GetComponent<DinoGame> ();
	// One frame per command unless wait asks for more: seconds times 60, at least one, so "wait
	// 0.5" runs 30 frames and "wait 0" runs one.
	int frames = 1;
	KeyCode? key = null;
	// A public, parameterless method declared on DinoGame itself and named by the second word, so
	// "click Hangar" calls game.Hangar (); only click uses it.
	MethodInfo button = words.Length > 1 ? typeof (DinoGame).GetMethod (words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) : null;
	if (words[0] == "click" && button != null) button.Invoke (game, null);
	else if (words[0] == "touch" && words.Length == 3) Input.finger = new Vector2 (Number (words[1]), Number (words[2]));
	else if (words[0] == "lift") Input.finger = null;
	else if (words[0] == "mouse" && words.Length == 3)
	{
		// Mouse0 stays held across later commands until mouseup removes it.
		Input.mousePosition = new Vector3 (Number (words[1]), Number (words[2]));
		Input.held.Add (KeyCode.Mouse0);
	}
	else if (words[0] == "mouseup") Input.held.Remove (KeyCode.Mouse0);
	else if (words[0] == "key" && words.Length == 2 && Enum.TryParse (words[1], out KeyCode pressed)) Input.held.Add ((key = pressed).Value);
	else if (words[0] == "wait" && words.Length == 2) frames = Math.Max (1, (int)(Number (words[1]) * 60));
	else
	{
		// An unknown or malformed command runs no frame and prints no status.
		Console.WriteLine ("unknown command: " + line);
		continue;
	}
	for (int i = 0; i < frames && !quit; i++)
	{
		Engine.Frame ();
		// A key from the key command is released after its single frame, so each key command gives
		// exactly one press.
		if (key.HasValue) Input.held.Remove (key.Value);
	}
	if (!quit) Console.WriteLine (Status ());
}

// Parses with the invariant culture, so a decimal point is always "."; text that is not a number
// throws.
static float Number (string word) => float.Parse (word, CultureInfo.InvariantCulture);

static string Status ()
{
	DinoGame game = GameObject.Find ("Main Camera").GetComponent<DinoGame> ();
	string scene = SceneManager.GetActiveScene ().name;
	// Only enemies whose hp is above zero are counted.
	int enemies = UnityEngine.Object.FindObjectsOfType<EnemyAI> ().Count (e => e.hp > 0);
	if (game.isMenu)
		return $"[{scene}] view {game.cameraRig.position} | ship {DinoGame.playerShip}: {GameObject.Find ("Ship Info").GetComponent<UnityEngine.UI.Text> ().text}"
			+ $" | music {(DinoGame.isMusicMuted ? "muted" : "on")}, effects {(DinoGame.isSFXMuted ? "muted" : "on")} | enemies {enemies}";
	// paused is a non-public instance field, so it is read through reflection.
	bool paused = (bool)typeof (DinoGame).GetField ("paused", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (game);
	// Game over outranks paused, and paused outranks started.
	string state = game.gameOver ? "game over" : paused ? "paused" : game.started ? "started" : "waiting";
	GameObject player = GameObject.FindWithTag ("Player");
	string ship = player ? $"player {player.transform.position} hp {player.GetComponent<Character> ().hp}" : "no player";
	// Newlines in the score text become " | " so each status stays on one line.
	return $"[{scene}] {game.scoreText.text.Replace ("\n", " | ")} | {state} | enemies {enemies} | {ship}";
}
