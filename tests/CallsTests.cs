/*
 * Checks DinoGame's static helpers and Depth alone. Every test class shares static state
 * (DinoGame's statics, Input, the PlayerPrefs file), so test parallelization is turned off for the
 * assembly.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The calls DinoGame and Depth offer to other scripts.
public class CallsTests
{
	[Fact]
	public void Aim2DTurnsTheAngleTowardTheTarget ()
	{
		Assert.Equal (360f, DinoGame.Aim2D (new Vector2 (1, 0), Vector3.zero), 3);
		Assert.Equal (90f, DinoGame.Aim2D (new Vector2 (0, 1), Vector3.zero), 3);
	}

	[Fact]
	public void SnapToGridRoundsToEighthsAndKeepsZ ()
	{
		// -0.0625 lies halfway between 0 and -0.125 and is expected to snap to 0; 1.30 goes to the
		// nearest eighth, 1.25.
		Vector3 snapped = DinoGame.SnapToGrid (new Vector3 (1.30f, -0.0625f, 0.7f));
		Assert.Equal (1.25f, snapped.x);
		Assert.Equal (0f, snapped.y);
		Assert.Equal (0.7f, snapped.z);
	}

	[Fact]
	public void DifficultyStartsAtOne ()
	{
		Assert.Equal (1f, new GameObject ("Main Camera").AddComponent<DinoGame> ().GetDifficulty ());
	}

	[Fact]
	public void DepthSortsByHeight ()
	{
		// Cleared first, so the lone sprite is the only object in the frame.
		Engine.Clear ();
		GameObject sprite = new GameObject ("Sprite");
		sprite.transform.localPosition = new Vector3 (3, 250);
		sprite.AddComponent<Depth> ().offset = 0.5f;
		Engine.Frame ();
		Assert.Equal (3f, sprite.transform.position.z, 4);
	}
}
