// The host's part of loading a scene: builds the objects of "Menu" and "Play" and their prefabs
// that the scripts find by name or through DinoGame's fields, with blank placeholder art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Build is subscribed to sceneLoaded by the host and by the tests, so every load of a scene makes
/// all of these objects anew.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indexes line up across both arrays: shipNames[i] names hangar entry i and player ship prefab
	/// i, and its description is at the same place.
	/// </summary>
	static readonly string[] shipNames = { "Sparrow", "Hornet", "Falcon", "Raven", "Dragon" };
	static readonly string[] shipDescriptions = { "Sparrow: a light starter ship.", "Hornet: more enemy types come.", "Falcon: tougher formations.",
		"Raven: the last boss waits.", "Dragon: fires a laser; no boss, no end." };
	/// <summary>
	/// One shader shared by every prefab's material; the tests read its name, "Sprites-Default", to
	/// see that a hurt flash has ended.
	/// </summary>
	static readonly Shader spriteShader = new Shader { name = "Sprites-Default" };
	/// <summary>
	/// Collects the prefabs made during BuildObjects; Build clears the list after handing them to
	/// Engine.Prefab, so the next scene does not pass the old ones again.
	/// </summary>
	static List<GameObject> prefabs = new List<GameObject> ();

	public static void Build (Scene scene)
	{
		BuildObjects (scene);
		// Taken out of the scene once they are whole, so that their parts go with them.
		foreach (GameObject prefab in prefabs) Engine.Prefab (prefab);
		prefabs.Clear ();
	}

	static void BuildObjects (Scene scene)
	{
		// The rig is the parent of the main camera, which sits at z -10; the second camera, named
		// "Camera", is placed at x -40 outside the rig.
		Transform rig = Make ("Camera Rig").transform;
		GameObject mainCamera = Make ("Main Camera", rig, 0, 0, "MainCamera");
		mainCamera.transform.localPosition = new Vector3 (0, 0, -10);
		mainCamera.AddComponent<Camera> ();
		Make ("Camera", null, -40).AddComponent<Camera> ();
		DinoGame game = mainCamera.AddComponent<DinoGame> ();
		// Only the name "Menu" gives the menu; any other scene name is built as a run.
		game.isMenu = scene.name == "Menu";
		game.cameraRig = rig;
		game.heightMax = -2;
		game.heightMin = -12;
		game.mainTouchObject = Make ("Touch").transform;
		game.curtainA = Make ("Curtain A", rig).transform;
		game.curtainB = Make ("Curtain B", rig).transform;
		game.transition = AnimationCurve.EaseInOut (0, 0, 1, 1);
		game.gameplayMusic = Make ("Gameplay Music").AddComponent<AudioSource> ();
		game.menuMusic = Make ("Menu Music").AddComponent<AudioSource> ();
		// Three gameplay tracks and four boss tracks; a test expects the first boss to play
		// bossTracks[0].
		game.gameplayTracks = Enumerable.Range (0, 3).Select (i => new AudioClip { name = "Gameplay Track " + i }).ToArray ();
		game.bossTracks = Enumerable.Range (0, 4).Select (i => new AudioClip { name = "Boss Track " + i }).ToArray ();
		game.hurtFrame = new Shader { name = "Hurt" };
		game.scoreText = Make ("Score", rig).AddComponent<Text> ();

		// Fire and smoke prefabs are made once here and shared by every enemy and boss ship.
		Transform fire = Prefab ("Fire"), smoke = Prefab ("Smoke");
		Transform enemyBullet = Bullet ("Enemy Bullet", false, 7);
		// Formation i gets hp 2 + i and height 4 + i % 4, so formation 0 has hp 2 and height 4,
		// and formation 7 has hp 9 and height 7.
		game.SFMT = Enumerable.Range (0, 8).Select (i => Ship ("Formation " + i, "Enemy", 2 + i, 4 + i % 4, enemyBullet, fire, smoke)).ToArray ();
		// Bosses have hp 20, 25, 30 and 35; through Ship's 1 + hp / 5 they fire bursts of 5, 6, 7
		// and 8 bullets.
		game.bosses = Enumerable.Range (0, 4).Select (i => Ship ("Boss " + i, "Boss", 20 + 5 * i, 8, enemyBullet, fire, smoke)).ToArray ();
		// Only the first boss gets a laser: a trigger child tagged Bullet, 0.5 wide and 20 tall,
		// 10.5 below the boss.
		EnemyAI laserBoss = game.bosses[0].GetComponent<EnemyAI> ();
		laserBoss.laser = Make ("Boss Laser", laserBoss.transform, 0, -10.5f, "Bullet");
		laserBoss.laser.AddComponent<Bullet> ().isLaser = true;
		Box (laserBoss.laser, 0.5f, 20, true);
		laserBoss.laser.AddComponent<SpriteRenderer> ().sprite = Art ("Boss Laser");

		// A solid wall on layer 9 at x -9.5 and at x 9.5, tall enough to cover the whole climb.
		foreach (int side in new[] { -1, 1 })
			Box (Make ("Side", null, 9.5f * side), 4, 1000, false).gameObject.layer = 9;
		// In a run, the ground is put under Terrain Layer, which the tests see moving at half the
		// rig's height; in the menu it has no parent.
		Transform terrain = game.isMenu ? null : Make ("Terrain Layer").transform;
		Box (Make ("Ground", terrain, 0, -12), 40, 4, false).gameObject.layer = 8;

		// The menu needs only its title, ship info and hangar, so it returns before any object
		// made for a run.
		if (game.isMenu)
		{
			game.title = Make ("Title").transform;
			Make ("Ship Info").AddComponent<Text> ();
			Transform hangar = Make ("Hangar Ships").transform;
			// Hangar ships stand 5 units apart, each with a Lock renderer child; shipLock[i]
			// belongs to shipNames[i].
			game.shipLock = Enumerable.Range (0, 5).Select (i => Make ("Lock", Make (shipNames[i], hangar, 5 * i).transform).AddComponent<SpriteRenderer> ()).ToArray ();
			game.shipDescription = shipDescriptions;
			return;
		}

		Transform playerBullet = Bullet ("Player Bullet", true, 16);
		// The laser does not move (speed 0); its collider, 24 tall and offset 12, reaches upward
		// from where it is fired.
		Transform laser = Bullet ("Laser_Player", true, 0);
		laser.GetComponent<Bullet> ().isLaser = true;
		laser.GetComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 24);
		laser.GetComponent<BoxCollider2D> ().offset = new Vector2 (0, 12);
		laser.gameObject.AddComponent<Animator> ().frames = Arts ("Laser_Player_", 3);
		// Ships 0 to 3 fire the plain bullet with a 0.3 cooldown; ship 4 fires the laser with a
		// 0.6 cooldown.
		game.playerShipTransform = Enumerable.Range (0, 5).Select (i => PlayerShip (shipNames[i], i < 4 ? playerBullet : laser, i < 4 ? 0.3f : 0.6f)).ToArray ();

		game.record = Make ("Record", null, 0, -10).transform;
		game.bossProgress = Make ("Boss Progress", rig, 0, 7).transform;
		game.progressIndicator = Make ("Progress Indicator", game.bossProgress, 0, -3.5f).transform;
		game.bossWarning = Make ("Boss Warning", rig).AddComponent<SpriteRenderer> ();
		game.gameOverSlide = Make ("Game Over", rig, 0, 5.25f).transform;
		game.bossHpSlide = Make ("Boss Hp", rig, 0, 15).transform;
		Make ("Boss Hp Bar", game.bossHpSlide).AddComponent<SpriteRenderer> ();
		game.bg = Make ("Background", rig).AddComponent<SpriteRenderer> ();
		game.bgSprites = Arts ("Background ", 2);
		game.borderSprites = Arts ("Border ", 5);
		// One border on each side, at x -6.85 and x 6.85 on the rig.
		game.borders = new[] { -1, 1 }.Select (side => Make ("Border", rig, 6.85f * side).AddComponent<SpriteRenderer> ()).ToArray ();
		game.star = Prefab ("Star").gameObject;
		game.planetRenderer = Prefab ("Planet").gameObject;
		game.planetsSpritesNear = Arts ("Planet Near ", 2);
		game.planetsSpritesFar = Arts ("Planet Far ", 2);
		// Made only so that they can be found by name; "Moon" sits under "Moon Layer".
		Make ("Moon", Make ("Moon Layer").transform);
		Make ("Planets Near Layer");
		Make ("Planets Far Layer");
		Make ("Tutorial_Hand").AddComponent<SpriteRenderer> ();
		Make ("Instructions");
	}

	/// <summary>
	/// The parent is set before the position, so x and y are local to the parent when there is one.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
	{
		GameObject g = new GameObject (name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3 (x, y);
		return g;
	}

	static Sprite Art (string name) => new Sprite { name = name };

	/// <summary>
	/// Numbers follow the name directly, so Arts ("Background ", 2) gives "Background 0" and
	/// "Background 1".
	/// </summary>
	static Sprite[] Arts (string name, int count) => Enumerable.Range (0, count).Select (i => Art (name + i)).ToArray ();

	static BoxCollider2D Box (GameObject g, float width, float height, bool trigger)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (width, height);
		box.isTrigger = trigger;
		return box;
	}

	// A prefab with a sprite renderer showing placeholder art of its own name.
	static Transform Prefab (string name, string tag = "Untagged")
	{
		// The sprite is named name + "_0", so "Fire" shows "Fire_0".
		GameObject g = Make (name, null, 0, 0, tag);
		SpriteRenderer renderer = g.AddComponent<SpriteRenderer> ();
		renderer.sprite = Art (name + "_0");
		renderer.sharedMaterial.shader = spriteShader;
		// Listed so that Build takes it out of the scene with all of its children once the scene
		// is built.
		prefabs.Add (g);
		return g.transform;
	}

	static Transform Bullet (string name, bool isPlayer, float speed)
	{
		Transform t = Prefab (name, "Bullet");
		Bullet bullet = t.gameObject.AddComponent<Bullet> ();
		bullet.isPlayer = isPlayer;
		bullet.speed = new Vector3 (0, speed);
		// Each call makes its own "Hit" prefab, so every bullet kind has a separate hit effect.
		bullet.hitEffect = Prefab ("Hit");
		Box (t.gameObject, 0.3f, 0.3f, true);
		return t;
	}

	static Transform Ship (string name, string tag, int hp, float height, Transform bullet, Transform fire, Transform smoke)
	{
		Transform t = Prefab (name, tag);
		EnemyAI ship = t.gameObject.AddComponent<EnemyAI> ();
		// Only the "Boss" tag marks a boss.
		ship.isBoss = tag == "Boss";
		ship.hp = hp;
		ship.height = height;
		ship.speed = 1.5f;
		ship.movementCooldownSet = 0.6f;
		ship.cooldownSet = 0.7f;
		// Integer division: hp 2 gives 1 bullet, hp 9 gives 2, hp 20 gives 5.
		ship.burstBullets = 1 + hp / 5;
		ship.colliders = new[] { Box (t.gameObject, 2, 1, true) };
		// Floor points sit at x -0.75 and 0.75, 0.5 below the centre; wall points at x 1.5 and
		// -1.5; the bullet point 0.7 below; thrust 0.6 above.
		ship.floorPoints = new[] { -0.75f, 0.75f }.Select (x => Make ("Floor Point", t, x, -0.5f).transform).ToArray ();
		ship.wallPoints = new[] { 1.5f, -1.5f }.Select (x => Make ("Wall Point", t, x).transform).ToArray ();
		ship.bulletPoint = new[] { Make ("Bullet Point", t, 0, -0.7f).transform };
		ship.thrust = new[] { Make ("Thrust", t, 0, 0.6f).AddComponent<SpriteRenderer> () };
		ship.bullet = bullet;
		ship.fire = fire;
		ship.smoke = smoke;
		// A single clip, named after the ship, serves for landing, dying and shooting.
		ship.land = ship.die = ship.shoot = new AudioClip { name = name };
		return t;
	}

	static Transform PlayerShip (string name, Transform bullet, float cooldownSet)
	{
		Transform t = Prefab (name, "Player");
		Character ship = t.gameObject.AddComponent<Character> ();
		// Every player ship starts with 3 hp and speed 15; only the bullet and the cooldown
		// differ.
		ship.hp = 3;
		ship.speed = 15;
		ship.bullet = bullet;
		ship.cooldownSet = cooldownSet;
		t.gameObject.AddComponent<Depth> ();
		Box (t.gameObject, 1, 1, true);
		return t;
	}
}
