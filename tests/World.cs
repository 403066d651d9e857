// Each test starts from a clean world, a fresh PlayerPrefs folder and the same random seed; the engine is one static world, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
	/// <summary>
	/// A folder unique to this test instance, deleted in Dispose.
	/// </summary>
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));

	protected World() { UnityEngine.Random.seed = 1; }

	protected void Start(string screen) { Player.Start(screen, dataFolder); }

	// Unlocks a character as the select screen saves it, so that its story or game opens directly.
	protected void Unlock(string character)
	{
		// The data path is set first so the unlock is written into this test's folder.
		Application.persistentDataPath = dataFolder;
		PlayerPrefs.SetString("Crumbster locked: " + character, "False");
	}

	// Taps from HomeScreen through to the select screen, as a child begins.
	protected static void ToSelect(float wait = 0.4f)
	{
		Player.Wait(wait);
		Player.Tap("HomeScreen");
		Player.Wait(0.7f);
	}

	protected void OpenSelect()
	{
		Start("HomeScreen");
		ToSelect();
	}

	protected void OpenStory(StoryCharacter character, int page)
	{
		Unlock(character.ToString());
		StoryScreen.currentCharacter = character;
		Start("StoryScreen");
		Player.Wait(2.5f);
		// Pages are 1-based: page 1 or less taps nothing.
		for (int i = 1; i < page; i++)
		{
			Player.Tap("NextButton");
			Player.Wait(3f);
		}
	}

	// The clip under Sound Manager/<holder>/<id>/<name> played since the test began (a one-shot) or is playing (a loop).
	protected static bool PlayedSound(string path) { return SoundManager.instance.timePlaying[path] >= 0f || SoundManager.instance.soundObject.Find(path).audio.isPlaying; }

	protected static FateAnimator Fate(string name) { return Player.Find(name).GetComponent<FateAnimator>(); }

	protected static List<string> Completed(FateAnimator fate)
	{
		List<string> seen = new List<string>();
		// Only animations completed after this call are recorded, and the list fills as they
		// finish.
		fate.AnimationCompleted += (a, s) => seen.Add(s.name);
		return seen;
	}

	protected static void Move(Vector3 from, Vector3 by, int frames)
	{
		Player.Press(from);
		// Starts at 1, so the first frame already moves and the last lands exactly on from + by.
		// For example, 300 over 20 frames is 15 units a frame.
		for (int i = 1; i <= frames; i++)
		{
			Player.PointerAt(from + by * ((float)i / frames));
			Engine.Step(Player.Frame);
		}
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataFolder))
			Directory.Delete(dataFolder, true);
	}
}
