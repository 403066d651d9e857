/*
 * Drives each page of the Noodle story through the World base and the simulated Player, then
 * checks the sounds, particle systems, positions and animator sequences that result. Sounds are
 * checked by their start time in the SoundManager, where a negative time means not started. Watch
 * steps the engine frame by frame and collects which animator sequences ran, so several asserts
 * only require that a sequence other than the resting one appeared within a window. Asserts after
 * a Wait or Watch depend on the simulated time those calls advance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NoodleStoryTests : World
{
	void Open(int page) { OpenStory(StoryCharacter.Noodle, page); }

	// When the Noodle sound last began (negative if it has not played since the test began).
	static float Heard(string sound) { return SoundManager.instance.timePlaying["SFX/Noodle/" + sound]; }

	/// <summary>
	/// Zero counts as played, so a sound started on the very first frame still passes.
	/// </summary>
	static bool Played(string sound) { return Heard(sound) >= 0f; }

	// Runs the frames of `seconds`, noting every "object:sequence" the animators play.
	static HashSet<string> Watch(float seconds, params FateAnimator[] fates)
	{
		// A set keeps each object:sequence pair once, so the result shows which sequences ran in
		// the window but not their order or how often.
		HashSet<string> seen = new HashSet<string>();
		for (float t = 0f; t < seconds; t += Player.Frame)
		{
			Engine.Step(Player.Frame);
			foreach (FateAnimator f in fates.Where(f => f.IsPlaying()))
				seen.Add(f.name + ":" + f.currentSequence.name);
		}
		return seen;
	}

	[Fact]
	public void Page1DraggingOverThePansBangsEachAndTappingTheFlourPoofsIt()
	{
		Open(1);
		Assert.True(PlayedSound("Music/All/NoodleStory"));
		Player.Drag("Stove", 800f, 0f);
		Assert.True(Played("sfx_noodle_1_pan_01") && Played("sfx_noodle_1_pan_02") && Played("sfx_noodle_1_pan_03"));
		Player.Tap("Flour");
		Assert.True(Player.Find("Flour").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Played("sfx_noodle_1_flour_poof_01"));
		// Passes when the Noodle1 animator played anything besides Default at some frame in the
		// four seconds after the tap.
		Assert.Contains(Watch(4f, Fate("Noodle1")), s => s != "Noodle1:Default");
	}

	[Fact]
	public void Page2TappingARisenBubblePopsIt()
	{
		Open(2);
		NoodleStory2_Bubble[] bubbles = Object.FindObjectsOfType<NoodleStory2_Bubble>();
		FateAnimator bubble = null;
		// Polls up to 600 frames and stops at the first frame where some bubble is in IdleLoop,
		// the risen state the tap needs. The bubbles were gathered once before the loop, so ones
		// spawned later are not searched.
		for (int i = 0; i < 600 && bubble == null; i++)
		{
			Engine.Step(Player.Frame);
			bubble = bubbles.Select(b => b.GetComponent<FateAnimator>()).FirstOrDefault(b => b.IsPlayingSequence("IdleLoop"));
		}
		Player.Tap(bubble.name);
		Assert.True(bubble.IsPlayingSequence("Tap"));
		Assert.True(Played("sfx_noodle_2_bubble_pop_01"));
		Player.Wait(1f);
		Assert.Equal("Default", bubble.currentSequence.name);
		Assert.Contains(Watch(2f, Fate("Noodle2")), s => s != "Noodle2:Idle");
	}

	[Fact]
	public void Page3PulledOutOfTheBowlNoodleFliesSplashesAndLands()
	{
		Open(3);
		FateAnimator noodle = Fate("Noodle3");
		Player.Drag("Noodle3", 0f, 600f);
		Assert.Contains(Enumerable.Range(1, 4), i => Played("char_noodle_3_Whee_0" + i));
		Player.Wait(0.4f);
		Assert.True(noodle.transform.position.y > 400f);
		HashSet<string> seen = Watch(2f, noodle, Fate("Salad"), Fate("Splash1"));
		Assert.Subset(seen, new HashSet<string> { "Noodle3:Land", "Salad:Splash", "Splash1:Splash" });
		// Precision 0 rounds both sides to whole units, so the noodle must rest within about half
		// a unit of y -300.
		Assert.Equal(-300f, noodle.transform.position.y, 0);
		Assert.True(Played("sfx_noodle_3_splash_01"));
	}

	[Fact]
	public void Page4DraggingTheTrotterRollsTheDough()
	{
		Open(4);
		FateAnimator dough = Fate("DoughSheet");
		Player.Drag("Trot", 600f, 0f);
		Assert.Equal(200f, Player.Find("Trot").transform.position.x, 0);
		Assert.Equal(0.625f, dough.currentSequenceTime / dough.currentSequence.duration, 2);
		// The 2000 drag overshoots. The trotter is held at x 800 and the dough at the end of its
		// sequence, so neither runs past its limit.
		Player.Drag("Trot", 2000f, 0f);
		Assert.Equal(800f, Player.Find("Trot").transform.position.x, 0);
		Assert.Equal(1f, dough.currentSequenceTime / dough.currentSequence.duration, 2);
	}

	[Fact]
	public void Page5NoodleTossesTheDoughWithHisHead()
	{
		Open(5);
		NoodleStory5_Dough dough = Object.FindObjectOfType<NoodleStory5_Dough>();
		FateAnimator noodle = dough.bulge.GetComponentInParent<FateAnimator>();
		Assert.True(dough.touching);
		Player.Drag("Grab", 0f, 600f);
		Player.Wait(0.5f);
		Assert.True(dough.transform.position.y > 600f);
		Assert.False(dough.touching);
		RageSpline spline = dough.rageSpline;
		Assert.Equal(dough.middle.transform.position.y + 50f, spline.GetPositionWorldSpace(0).y, 1);
		Assert.Equal(dough.right.transform.position, spline.GetPositionWorldSpace(1));
		HashSet<string> seen = Watch(2.5f, noodle);
		Assert.Contains("Noodle:Still", seen);
		Assert.True(dough.touching);
		Assert.True(noodle.IsPlayingSequence("Wobble"));
		Assert.Equal(-100f, dough.transform.position.y, 0);
		Assert.True(Played("char_noodle_5_Toss") && Played("dough_down"));
		string[] landing = { "char_noodle_5_Toss", "dough_hit_face_1", "dough_hit_face_2", "dough_hit_face_3" };
		// Start times of the toss and the three face hits are kept here so the later compare can
		// tell whether any of them restarted.
		float[] heard = landing.Select(Heard).ToArray();
		Assert.Contains(landing.Skip(1), Played);
		// For five more seconds Wobble is the only sequence seen on Noodle, and the unchanged
		// start times show that no landing sound played again.
		Assert.Equal(new[] { "Noodle:Wobble" }, Watch(5f, noodle));
		Assert.Equal(heard, landing.Select(Heard));
	}

	[Fact]
	public void Page5TappingTheSpinnerPlaysItsTapThenWobblesAgain()
	{
		Open(5);
		FateAnimator spinner = Fate("Spinner");
		Player.Tap("Spinner");
		Assert.True(spinner.IsPlayingSequence("Tap"));
		Player.Wait(1f);
		Assert.True(spinner.IsPlayingSequence("Wobble"));
	}

	[Fact]
	public void Page6SmokePuffsDriftAndATappedOneGoes()
	{
		Open(6);
		Transform holder = Player.Find("SmokeHolder").transform;
		// Cast walks the holder's direct children. At least one puff must sit more than 10 units
		// off centre.
		Assert.Contains(holder.Cast<Transform>(), s => Mathf.Abs(s.localPosition.x) > 10f);
		NoodleStory6_Smoke puff = holder.GetComponentsInChildren<NoodleStory6_Smoke>().First(s => s.animator.IsPlayingSequence("Idle"));
		Player.Press(Player.PointOf(puff.gameObject));
		Player.Release();
		NoodleStory6_Smoke tapped = holder.GetComponentsInChildren<NoodleStory6_Smoke>().Single(s => s.animator.IsPlayingSequence("Tap"));
		Assert.True(Played("sfx_noodle_6_smoke"));
		Player.Wait(0.6f);
		// Unity's == reports a destroyed object as null, so this passes once the tapped puff is
		// destroyed.
		Assert.True(tapped == null);
	}

	[Fact]
	public void Page7ACookieThrownIntoNoodlesMouthIsEaten()
	{
		Open(7);
		FateAnimator noodle = Fate("Noodle7");
		Player.Drag("CookiePile", 800f, 500f);
		Assert.NotNull(Player.Find("GameButton"));
		HashSet<string> seen = Watch(1f, noodle);
		Assert.Contains("Noodle7:Bite", seen);
		Assert.Contains(seen, s => s == "Noodle7:OpenBrows" || s == "Noodle7:OpenNod" || s == "Noodle7:Burp");
		Assert.Equal(0, Player.Find("Cookies").transform.childCount);
		Assert.True(Player.Find("Blast").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void Page7AMissedCookieIsRemovedAndNoodleClosesHisMouth()
	{
		Open(7);
		FateAnimator noodle = Fate("Noodle7");
		Player.Drag("CookiePile", 0f, -200f);
		HashSet<string> seen = Watch(2f, noodle);
		Assert.Equal(0, Player.Find("Cookies").transform.childCount);
		// A missed throw still opens the mouth and then closes it, without the Bite sequence.
		Assert.Subset(seen, new HashSet<string> { "Noodle7:OpenIdle", "Noodle7:Close" });
		Assert.DoesNotContain("Noodle7:Bite", seen);
	}
}
