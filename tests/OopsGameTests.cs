// The Oops game's jobs (G4): a mishap and the tool menu, the nine fixes, progress and the next mishap, round over (A6), and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class OopsGameTests : World
{
	// Opens the game with the Oops sounds loaded (as the select screen loads them), the next mishap set, and waits for its tool bubbles.
	OopsGame Open(string mishap = null)
	{
		Unlock("Oops");
		Start("OopsGame");
		return Ready(mishap);
	}

	static OopsGame Ready(string mishap)
	{
		// Setting CurrentEvent before the wait picks the mishap under test. The wait polls up to
		// 600 frames until every tool bubble's collider is on. Because All is true for an empty
		// set, it also ends at once when no bubbles exist yet.
		if (mishap != null)
			OopsGame.instance.CurrentEvent = mishap;
		for (int i = 0; i < 600 && !Object.FindObjectsOfType<OopsGame_MenuItem>().All(b => b.item.collider2D.enabled); i++)
			Player.Wait(Player.Frame);
		return OopsGame.instance;
	}

	static OopsGame_MenuItem Bubble(string tool) { return Object.FindObjectsOfType<OopsGame_MenuItem>().First(b => b.itemName == tool); }
	static FateAnimator EventFate(string path) { return Player.Find("OopsGame/Event/" + path).GetComponent<FateAnimator>(); }

	static void Pick(string tool)
	{
		// Scrolls the menu until the bubble is within 700 of centre. It drags by -300 when the
		// bubble sits right of centre and by +300 when it sits left, waiting 1.5 s for each scroll
		// to settle. Then it taps the bubble where it is and allows a second for the tool to
		// arrive.
		OopsGame_MenuItem b = Bubble(tool);
		while (Mathf.Abs(b.transform.position.x) > 700f)
		{
			Player.Drag("Menu", b.transform.position.x > 0f ? -300f : 300f, 0f);
			Player.Wait(1.5f);
		}
		Player.Press(Player.PointOf(b.gameObject));
		Player.Release();
		Player.Wait(1f);
	}

	// A drag of the tool by dx over `seconds`, then the tool flies back.
	static void Stroke(string tool, float dx, float seconds = 0.34f)
	{
		Vector3 start = Player.PointOf(Player.Find(tool));
		Player.Press(start);
		for (float t = 0f; t < seconds; t += Player.Frame)
		{
			// The pointer moves linearly: after time t it is dx * t / seconds from the start, so a
			// -700 stroke over 0.34 s is at -350 halfway.
			Player.PointerAt(start + Vector3.right * dx * (t / seconds));
			Player.Wait(Player.Frame);
		}
		Player.Release();
		// Waiting 0.6 s lets the tool fly back before the next stroke or assert.
		Player.Wait(0.6f);
	}

	// The fix is over: its payoff played out and its progress added.
	static void Fixed(OopsGame game)
	{
		Player.Wait(1.5f);
		// Precision 3 rounds both sides to three decimals, so progress from about 0.0375 to 0.0385
		// passes.
		Assert.Equal(0.038f, game.gameComplete, 3);
	}

	[Fact]
	public void AMishapComesTheMenuScrollsAndOnlyTheRightToolIsHandedOut()
	{
		OopsGame game = Open();
		string mishap = game.CurrentEvent;
		Assert.NotNull(Player.Find("OopsGame/Event").GetComponent("OopsGame_Event_" + mishap));
		Assert.EndsWith("_Crumbsters", SoundManager.instance.currentVoiceOver.clip.name);
		Assert.True(Bubble("Dryer").transform.position.x > Bubble("Toothbrush").transform.position.x);
		Player.Drag("Menu", 300f, 0f);
		Player.Wait(1.5f);
		Player.Drag("Menu", 300f, 0f);
		Player.Wait(1.5f);
		Assert.True(Bubble("Clipper").transform.position.x > 800f);
		// After two scrolls Dryer is left of Toothbrush, where it was right of it before. So the
		// bubbles change order as the menu scrolls rather than sliding as a block.
		Assert.True(Bubble("Dryer").transform.position.x < Bubble("Toothbrush").transform.position.x);
		// a short quick drag to the left on a bubble right of the middle: the menu glides on to the left
		Transform toothbrush = Bubble("Toothbrush").transform;
		Move(toothbrush.position, new Vector3(-40f, 0f), 2);
		Player.Release();
		for (int i = 0; i < 10; i++)
		{
			float x = toothbrush.position.x;
			Engine.Step(Player.Frame);
			Assert.True(toothbrush.position.x < x);
		}

		// Spray and Sponge take each other's place, so the wrong tool can never be the mishap's
		// own.
		string wrong = mishap == "Spray" ? "Sponge" : "Spray";
		Pick(wrong);
		Assert.False(Bubble(wrong).icon.gameObject.activeSelf);
		Assert.Empty(Object.FindObjectsOfType<OopsGame_Item>());
		// A wrong tool is refused: its icon is hidden, no item is spawned, and its bubble drops
		// below local y -400.
		Assert.True(Bubble(wrong).transform.localPosition.y < -400f);
		Pick(mishap);
		Assert.Single(Object.FindObjectsOfType<OopsGame_Item>());
		// Once the right tool is handed out, other bubbles drop out of the menu too, as the
		// Clipper check shows.
		Assert.True(Bubble("Clipper").transform.localPosition.y < -400f);
	}

	[Fact]
	public void TheRollerRollsOffTheLintItTouches()
	{
		OopsGame game = Open("Roller");
		Pick("Roller");
		Stroke("ItemRoller", -700f);
		FateAnimator oops = EventFate("FateOops");
		// One -700 stroke clears the lint it passed over, the left leg, but not the body. The
		// longer -1400 stroke then finishes it and starts LintPayoff.
		Assert.False(oops.GetLayerVisibility("-LINT leg L"));
		Assert.True(oops.GetLayerVisibility("-LINT body 1"));
		Stroke("ItemRoller", -1400f);
		Assert.Equal("LintPayoff", oops.currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheHairbrushFlattensTheSpikes()
	{
		OopsGame game = Open("Hairbrush");
		Pick("Hairbrush");
		Stroke("ItemBrush", -700f);
		FateAnimator oops = EventFate("FateOops");
		Assert.False(oops.GetLayerVisibility("spiky16"));
		Assert.True(oops.GetLayerVisibility("spiky1"));
		Stroke("ItemBrush", -1400f);
		Assert.Equal("HairPayoff", oops.currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheToothbrushScrubsTheTeeth()
	{
		OopsGame game = Open("Toothbrush");
		Pick("Toothbrush");
		Player.Press(Player.PointOf(Player.Find("ItemToothbrush")));
		for (int i = 0; i < 24; i++)
		{
			// The pointer starts at x 120, then moves to 370 on even steps and -130 on odd ones,
			// 0.2 s apart, scrubbing for 4.8 s in all. Foam must already be running at the fourth
			// position.
			Player.PointerAt(new Vector3(120f + (i == 0 ? 0f : i % 2 == 0 ? 250f : -250f), -100f, 0f));
			Player.Wait(0.2f);
			if (i == 3)
				Assert.True(EventFate("FateFoam").IsPlayingSequence("FoamBrushing"));
		}
		Player.Release();
		Player.Wait(0.6f);
		Assert.Equal("ToothPayoff", EventFate("Oops/FateOops").currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheSpongeSoaksUpTheLiquidIntoThePuddle()
	{
		OopsGame game = Open("Sponge");
		Pick("Sponge");
		Stroke("ItemSponge", -700f);
		FateAnimator oops = EventFate("FateOops");
		Assert.False(oops.GetLayerVisibility("liquid body 1"));
		Assert.True(oops.GetLayerVisibility("liquid lip"));
		Assert.NotEqual("oopsgame_oops_sponge-puddle-0001", Player.Find("OopsGame/Event/FateOops/37-puddle").GetComponent<FateSprite>().overrideSpriteName);
		Stroke("ItemSponge", -1400f);
		Assert.Equal("SpongePayoff", oops.currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheRazorShavesTheBeardBitByBit()
	{
		OopsGame game = Open("Razor");
		Pick("Razor");
		Stroke("ItemRazor", -1400f, 2f);
		FateAnimator oops = EventFate("FateOops");
		Assert.Equal("oopsgame_oops_razor-a-brow-r-1-0002", Player.Find("OopsGame/Event/FateOops/5-Brow_R_1").GetComponent<FateSprite>().GetCurrentSpriteDef().name);
		// Shaving is partial per stroke, so up to three more two-second strokes are allowed before
		// BeardPayoff must show.
		for (int i = 0; i < 3 && oops.currentSequence.name != "BeardPayoff"; i++)
			Stroke("ItemRazor", -1400f, 2f);
		Assert.Equal("BeardPayoff", oops.currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheClipperTrimsEachNailOneStepATouch()
	{
		OopsGame game = Open("Clipper");
		Pick("Clipper");
		Stroke("ItemClipper", -1400f);
		Assert.Equal("oopsgame-nailL4-0002", Player.Find("OopsGame/Event/FateOops/7-Fingernail_L4").GetComponent<FateSprite>().GetCurrentSpriteDef().name);
		Assert.Equal(8, Object.FindObjectsOfType<Transform>().Count(t => t.name == "NailParticle"));
		Stroke("ItemClipper", -1400f);
		Assert.Equal("NailsPayoff", EventFate("FateOops").currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void TheBlowDryerHeldAndAimedDriesOops()
	{
		OopsGame game = Open("Dryer");
		Pick("Dryer");
		Vector3 dryer = Player.PointOf(Player.Find("ItemDryer"));
		Player.Press(dryer);
		Player.PointerAt(dryer + Vector3.up * 400f);
		Player.Wait(3f);
		// Held and dragged 400 up, the dryer follows the pointer to more than 300 above where it
		// started and tilts away from zero.
		Assert.True(Player.Find("OopsGame/Event/ItemDryer").transform.position.y > dryer.y + 300f);
		Assert.NotEqual(0f, Player.Find("OopsGame/Event/ItemDryer/FateDryer").transform.localEulerAngles.z);
		Assert.Equal("BlowLoop", EventFate("Oops/FateOops").currentSequence.name);
		Assert.Equal("oopsgame_oops_dryer-puddle-0006", Player.Find("OopsGame/Event/Oops/FateOops/19-puddle rain").GetComponent<FateSprite>().overrideSpriteName);
		Player.Wait(3f);
		Player.Release();
		// Releasing after six seconds of blowing gives EndPayoff, and the drip sound has stopped.
		Assert.Equal("EndPayoff", EventFate("Oops/FateOops").currentSequence.name);
		Assert.False(SoundManager.instance.isPlayingSound("SFX/Oops/drip"));
		Fixed(game);
	}

	[Fact]
	public void ATapOfTheLotionCoversOops()
	{
		OopsGame game = Open("Lotion");
		Pick("Lotion");
		Player.Tap("ItemLotion");
		Player.Wait(0.5f);
		Assert.True(EventFate("FateOverlay").currentSequenceTime > 0f);
		Player.Wait(0.8f);
		Assert.Equal("LotionPayoff", EventFate("FateOops").currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void HoldingTheFootSprayCuresTheFungus()
	{
		OopsGame game = Open("Spray");
		Pick("Spray");
		Player.Hold("ItemSpray", 2f);
		// After two seconds of spray the fungus puddle shows one of its frames, but the payoff has
		// not begun. A further 3.5 s hold, 5.5 s in all, finishes it.
		Assert.StartsWith("oopsgame_oops_spray-fungus-puddle-00", Player.Find("OopsGame/Event/FateOops/25-Fungus Puddle").GetComponent<FateSprite>().overrideSpriteName);
		Assert.NotEqual("EndPayoff", EventFate("FateOops").currentSequence.name);
		Player.Hold("ItemSpray", 3.5f);
		Assert.Equal("EndPayoff", EventFate("FateOops").currentSequence.name);
		Fixed(game);
	}

	[Fact]
	public void AFullBarShowsTheTrophyHomeGoesToTheSelectScreenAndReplayReloads()
	{
		Unlock("Oops");
		OpenSelect();
		for (int i = 0; i < 3; i++)
		{
			Player.Drag("GameScrollArea", -2048f, 0f);
			Player.Wait(0.3f);
		}
		for (int round = 1; round <= 2; round++)
		{
			// Progress is preset to 0.97 each round, so one fix (0.97 + 0.038 = 1.008) fills the
			// bar.
			PlayerPrefs.SetFloat("OopsGame_Progress", 0.97f);
			Player.Tap("PlayGame");
			Player.Wait(1f);
			OopsGame game = Ready("Lotion");
			Assert.Equal(0.97f, game.gameComplete, 3);
			Pick("Lotion");
			Player.Tap("ItemLotion");
			Player.Wait(3.5f);
			Assert.NotNull(GameObject.Find("RoundOver_Trophy(Clone)/OopsTrophy(Clone)"));
			Assert.Equal(1, PlayerPrefs.GetInt("OopsTrophy"));
			// The trophy count equals the round number, 1 then 2, and progress is reset to 0 after
			// each trophy.
			Assert.Equal(round, PlayerPrefs.GetInt("OopsTrophyCount"));
			Assert.Equal(0f, PlayerPrefs.GetFloat("OopsGame_Progress"));
			// Round 1 leaves by Home, back to the select screen for the next PlayGame tap. Round 2
			// uses Replay, which reloads OopsGame with an empty bar.
			Player.Tap("RoundOver_Trophy(Clone)/" + (round == 1 ? "Home" : "Replay"));
			Player.Wait(1f);
		}
		Assert.Equal("OopsGame", ScreenFader.loadedScreen);
		Assert.Null(GameObject.Find("RoundOver_Trophy(Clone)"));
		Assert.Equal(0f, OopsGame.instance.gameComplete);
	}

	[Fact]
	public void AtThirtyTrophiesAFullBarEarnsNoMoreAndTheMishapsGoOn()
	{
		Application.persistentDataPath = dataFolder;
		PlayerPrefs.SetInt("OopsTrophyCount", 30);
		PlayerPrefs.SetFloat("OopsGame_Progress", 0.99f);
		OopsGame game = Open("Lotion");
		Pick("Lotion");
		Player.Tap("ItemLotion");
		Player.Wait(2.5f);
		Assert.Equal(1f, game.gameComplete);
		// The bar tops out at 1 without a trophy screen, and the later wait checks that the game
		// carries on with an event.
		Assert.Null(GameObject.Find("RoundOver_Trophy(Clone)"));
		Assert.Equal(30, PlayerPrefs.GetInt("OopsTrophyCount"));
		Player.Wait(3f);
		Assert.NotNull(GameObject.Find("OopsGame/Event"));
	}

	[Fact]
	public void WhenFewBubblesAreLeftTheMenuStopsScrollingAndCentresThem()
	{
		Open("Lotion");
		foreach (string wrong in new[] { "Clipper", "Dryer", "Hairbrush", "Razor", "Roller" })
			Pick(wrong);
		// A percentVisible of 1 keeps only fully shown bubbles. Nine tools less the five wrong
		// ones picked leaves four.
		float[] xs = Object.FindObjectsOfType<OopsGame_MenuItem>().Where(b => b.percentVisible == 1f).Select(b => b.transform.position.x).ToArray();
		Assert.Equal(4, xs.Length);
		// A min plus max of zero means the four sit symmetrically about x 0, as -300, -100, 100
		// and 300 would.
		Assert.Equal(0f, xs.Min() + xs.Max(), 0);
		Player.Drag("Menu", 300f, 0f);
		Player.Wait(1f);
		Assert.Equal(xs, Object.FindObjectsOfType<OopsGame_MenuItem>().Where(b => b.percentVisible == 1f).Select(b => b.transform.position.x).ToArray());
	}
}
