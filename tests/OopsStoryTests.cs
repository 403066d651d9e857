/*
 * Plays each page of the Oops story through the World base and the simulated Player. It checks
 * physics, animator sequences and the AudioSources the Sound Manager keeps under SFX/Oops. Paste
 * is tracked by its OopsStory1_PasteLink objects named Link_ plus an index. The list from
 * Completed is read after the actions to check the order of sequences.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OopsStoryTests : World
{
	void Open(int page) { OpenStory(StoryCharacter.Oops, page); }

	/// <summary>
	/// Reads the AudioSource directly, so a test can check isPlaying or volume of a looping sound
	/// while it runs.
	/// </summary>
	static AudioSource Sound(string name) { return GameObject.Find("Sound Manager").transform.Find("SFX/Oops/" + name).GetComponent<AudioSource>(); }
	static int Links() { return Object.FindObjectsOfType<OopsStory1_PasteLink>().Count(l => l.name.StartsWith("Link_")); }

	[Fact]
	public void Page1HoldingTheTubeSquirtsPasteThatLandsAndIsFlungAway()
	{
		Open(1);
		Player.Press(Player.PointOf(Player.Find("Tube")));
		Player.Wait(1f);
		Assert.True(Sound("squirt_loop").isPlaying);
		Player.Release();
		Assert.Same(Player.Find("Link_0").GetComponent<Rigidbody2D>(), Player.Find("Link_1").GetComponent<HingeJoint2D>().connectedBody);
		Player.Wait(3f);
		int count = Links();
		Assert.True(count > 5);
		Assert.Contains(Player.Lines, l => l.StartsWith("VOL: "));
		// Every link is still above -700 after three seconds, so the paste has landed rather than
		// fallen through.
		Assert.All(Object.FindObjectsOfType<OopsStory1_PasteLink>(), l => Assert.True(l.transform.position.y > -700f));

		Player.Drag("Link_5", 1500f, 0f);
		Assert.True(Sound("sfx_oops_story_toothpaste_throw_01").isPlaying);
		Player.Wait(1f);
		// A fast 1500 drag of Link_5 flings the paste, and within a second some links are gone.
		Assert.True(Links() < count);
	}

	[Fact]
	public void Page1ReleaseStopsTheSquirtAndTheOldestPasteShrinksAway()
	{
		Open(1);
		Player.Hold("Tube", 10f);
		Player.Wait(0.5f);
		// Link_ is five characters long, so Substring(5) leaves the index: Link_137 gives 137. The
		// highest index is compared with the live count to show that older links were removed.
		int last = Object.FindObjectsOfType<OopsStory1_PasteLink>().Max(l => int.Parse(l.name.Substring(5)));
		Assert.True(last > 100);
		Assert.True(Links() < last);
		Assert.Null(GameObject.Find("Link_0"));
		Player.Wait(1f);
		Assert.Equal("Unsquish", Fate("Tube").currentSequence.name);
		// Once released the tube unsquishes and no link past the last one appears, so squirting
		// has stopped.
		Assert.Null(GameObject.Find("Link_" + (last + 1)));
	}

	[Fact]
	public void Page2SwipesRockTheHammockBothWaysOnItsPivotAndATapSpinsIt()
	{
		Open(2);
		FateAnimator hammock = Fate("Hammock");
		Transform rocker = Player.Find("Rocker").transform;
		Vector3 pivot = rocker.position;
		Move(new Vector3(-300f, -200f), new Vector3(600f, 0f), 20);
		Player.Release();
		Assert.Null(GameObject.Find("Finger"));
		// A rightward swipe tilts the rocker to between 10 and 90 degrees. The leftward one then
		// gives 270 to 350, that is -90 to -10.
		Assert.InRange(rocker.eulerAngles.z, 10f, 90f);
		Assert.Equal("Swing", hammock.currentSequence.name);
		Assert.True(hammock.currentSequenceTime > hammock.currentSequence.duration * 0.5f);
		Player.Wait(1f);
		Move(new Vector3(300f, -200f), new Vector3(-600f, 0f), 20);
		Player.Release();
		Assert.InRange(rocker.eulerAngles.z, 270f, 350f);
		Assert.True(Vector3.Distance(pivot, rocker.position) < 1f);

		List<string> seen = Completed(hammock);
		Player.Tap("Hammock");
		Assert.True(hammock.IsPlayingSequence("FullSwing"));
		Assert.True(Sound("Oops_hammock_spin").isPlaying);
		Player.Wait(3f);
		Assert.Equal(new[] { "FullSwing", "FullSwing", "FullSwing", "FullSwingEndCW" }, seen);
	}

	[Fact]
	public void Page2RockingHammockCreaksAtBothEnds()
	{
		Open(2);
		Move(new Vector3(-600f, -200f), new Vector3(1200f, 0f), 20);
		Player.Release();
		AudioSource[] creaks = { Sound("Oops_swing_creak_1"), Sound("Oops_swing_creak_2") };
		float left = 0f, right = 0f, z;
		for (int i = 0; i < 180; i++)
		{
			Engine.Step(Player.Frame);
			// DeltaAngle maps 0 to 360 onto -180 to 180, so a tilt read as 330 becomes -30 and the
			// min and max capture both sides.
			z = Mathf.DeltaAngle(0f, Player.Find("Rocker").transform.eulerAngles.z);
			left = Mathf.Min(left, z);
			right = Mathf.Max(right, z);
			Assert.All(creaks, c => Assert.True(c.volume > 0.1f));
		}
		Assert.True(left < -30f && right > 30f);
	}

	[Fact]
	public void Page3HammockSnoresZsAndTheAlarmBouncesOopsAround()
	{
		Open(3);
		Player.Tap("FateHammock");
		Player.Wait(3.2f);
		Assert.Equal(3, Player.Find("SleepyZAnchor").transform.childCount);

		Player.Tap("FateClock");
		Player.Wait(2f);
		Transform spaz = Player.Find("BodySpaz").transform;
		Assert.True(Fate("FateClock").IsPlayingSequence("RingLoop"));
		Assert.True(Sound("char_oops_3_holler_loop").isPlaying);
		// The bouncing body is more than 100 from the origin yet inside ±1024 by ±768.
		Assert.True(spaz.position.magnitude > 100f && Mathf.Abs(spaz.position.x) < 1024f && Mathf.Abs(spaz.position.y) < 768f);

		Player.Tap("FateClock");
		Player.Wait(1.5f);
		Assert.Null(GameObject.Find("BodySpaz"));
		Assert.True(Fate("FateHammock").IsPlayingSequence("ContinuousIdle"));
		Assert.Equal("Default", Fate("FateClock").currentSequence.name);
		// The second clock tap ends it: the body is removed, the hammock idles and the holler loop
		// stops.
		Assert.False(Sound("char_oops_3_holler_loop").isPlaying);
	}

	[Fact]
	public void Page3TappingTheHammockWhileOopsBouncesMakesNoZs()
	{
		Open(3);
		Player.Tap("FateClock");
		Player.Wait(1f);
		Player.Tap("FateHammock");
		Player.Tap("FateClock");
		Player.Wait(3f);
		Assert.Equal(0, Player.Find("SleepyZAnchor").transform.childCount);
	}

	[Fact]
	public void Page4FoodDraggedToTheMouthIsEatenAndRespawns()
	{
		Open(4);
		FateAnimator oops = Fate("Oops4");
		List<string> seen = Completed(oops);
		Transform apple = Player.Find("Apple").transform;
		Move(apple.position, new Vector3(1300f, 400f), 30);
		Player.Wait(0.3f);
		Player.Release();
		Assert.Equal(Vector3.zero, apple.localScale);
		Assert.Equal(Color.red, Player.Find("Chomp1").GetComponent<ParticleSystem>().startColor);
		Player.Wait(4f);
		Assert.Equal(new[] { "MouthOpen", "MouthCloseFull", "Chew1", "Chew2", "Swallow" }, seen.Take(5));
		// Eating runs open, close full, two chews and swallow in that order, then any one of three
		// payoffs.
		Assert.Contains(seen[5], new[] { "PayoffHiccup", "PayoffTummyRub", "PayoffBurp" });
		Assert.Equal(new Vector3(-900f, -500f), apple.position);
		Player.Wait(2f);
		Assert.Equal(Vector3.zero, apple.Find("Food").localPosition);
		// The apple first returns to its spot at (-900, -500), and two seconds later it is fully
		// restored at scale one.
		Assert.Equal(Vector3.one, apple.localScale);
	}

	[Fact]
	public void Page4FoodDroppedAwayFromTheMouthGoesBack()
	{
		Open(4);
		FateAnimator oops = Fate("Oops4");
		List<string> seen = Completed(oops);
		Transform cheese = Player.Find("Cheese").transform;
		Move(cheese.position, new Vector3(300f, 600f), 30);
		Player.Release();
		Player.Wait(2f);
		// Dropped away from the mouth, the cheese returns to (-600, -500), the mouth closes empty,
		// and Oops goes back to Idle1.
		Assert.Equal(new Vector3(-600f, -500f), cheese.position);
		Assert.Contains("MouthCloseEmpty", seen);
		Assert.DoesNotContain("MouthCloseFull", seen);
		Assert.Equal("Idle1", oops.currentSequence.name);
	}

	[Fact]
	public void Page5PushedDownTheBottleLeaksAndReleasedOopsBouncesUp()
	{
		Open(5);
		FateAnimator oops = Fate("Oops5"), bottle = Fate("Bottle");
		Move(Vector3.zero, new Vector3(0f, -250f), 30);
		Player.Wait(0.5f);
		Assert.All(Object.FindObjectsOfType<OopsStory5_Leak>(), l => Assert.True(l.GetComponent<FateAnimator>().IsPlayingSequence("Loop")));
		Assert.True(Sound("Oops_rubber_water_bottle").isPlaying);
		Assert.True(Player.Find("BottleBox").transform.position.y < -450f);
		Player.Release();
		Player.Wait(0.6f);
		// A 250 push leaks, and on release Oops is thrown above 300 and is falling.
		Assert.True(oops.transform.position.y > 300f);
		Assert.Equal("Fall", oops.currentSequence.name);
		Assert.False(bottle.GetLayerVisibility("bottle mask"));
		Assert.All(Object.FindObjectsOfType<OopsStory5_Leak>(), l => Assert.Equal("Stop", l.GetComponent<FateAnimator>().currentSequence.name));
		Player.Wait(2f);
		Assert.Contains(Player.Lines, l => l.StartsWith("VOL: "));
		Assert.True(oops.IsPlayingSequence("Idle"));
		Assert.InRange(oops.transform.position.y, -60f, 0f);
	}

	[Fact]
	public void Page5AGentlePushNeitherLeaksNorLaunches()
	{
		Open(5);
		Move(Vector3.zero, new Vector3(0f, -80f), 20);
		Player.Release();
		Assert.True(PlayedSound("SFX/Oops/sfx_petstory_shortspring01"));
		Player.Wait(1f);
		Assert.All(Object.FindObjectsOfType<OopsStory5_Leak>(), l => Assert.Equal("Default", l.GetComponent<FateAnimator>().currentSequence.name));
		// An 80 push only plays the short spring sound. The leaks stay at Default and Oops stays
		// below 150.
		Assert.True(Player.Find("Oops5").transform.position.y < 150f);
	}
}
