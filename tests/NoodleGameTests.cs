// The Noodle bakery game's jobs (G2) and its round over (A6), played with the steps a child makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class NoodleGameTests : World
{
	/// <summary>
	/// Matches log lines that name one ingredient, along with its amount suffix. PrepareFood treats
	/// the last such line as the current ingredient.
	/// </summary>
	static readonly Regex foodLine = new Regex("^(Butter(Halves|Thirds)|Oil(Half)?|Sugar(Half)?|Flour(Two)?|Eggs(Two|Three)|ChocolateChips|Cinnamon|Coconut|Cocoa)$");
	/// <summary>
	/// Cut indexes this with i % 4, so six cookies are cut with Heart, Star, Butterfly, Mustache,
	/// Heart, Star.
	/// </summary>
	static readonly string[] cutters = { "Cutter_Heart", "Cutter_Star", "Cutter_Butterfly", "Cutter_Mustache" };
	/// <summary>
	/// Record the chalkboard sprite before and after each ingredient step. These are instance
	/// fields, so each test starts with them empty.
	/// </summary>
	readonly List<string> chalkShown = new List<string>(), chalkAfter = new List<string>();

	static GameObject Active(string name) { return GameObject.Find(name); }
	static BakeObject Baker(string name) { return Active(name).GetComponent<BakeObject>(); }
	static string Chalk() { return Active("Chalk").GetComponent<tk2dSprite>().CurrentSprite.name; }
	static string Noodle() { return Noodleneck.instance.GetComponent<FateAnimator>().currentSequence.name; }
	/// <summary>
	/// A rise in this count means a new voice line has played. PrepareFood uses it to tell that the
	/// next ingredient has been presented.
	/// </summary>
	static int Presented() { return Player.Lines.Count(l => l.StartsWith("Play VO: ")); }

	static void WaitFor(Func<bool> done, float seconds = 10f)
	{
		// Polls every 0.1 s up to the time limit. It returns without failing when time runs out,
		// so callers check the result themselves.
		for (float t = 0f; t < seconds && !done(); t += 0.1f)
			Player.Wait(0.1f);
	}

	// Opens the game; with `special`, its scene offers only the recipe with that special ingredient.
	void Open(string special = null)
	{
		Start("NoodleGame");
		if (special == null)
			return;
		// Hooks scene loading so the freshly loaded BakeryGame keeps only the recipes whose
		// special ingredient matches. If no recipe matches, the array becomes empty.
		Engine.SceneLoader = n =>
		{
			bool built = Scenes.Load(n);
			BakeryGame game = UnityEngine.Object.FindObjectOfType<BakeryGame>();
			game.doughRecipe = game.doughRecipe.Where(r => r.specIngredient == special).ToArray();
			return built;
		};
		// Reloads the level so the hook above runs on it.
		Application.LoadLevel("NoodleGame");
		Player.Wait(0.1f);
	}

	// Holds the object and moves the pointer `strokes` times between its place and `d` away, `step` units a frame.
	static void Rub(GameObject go, Vector3 d, int strokes, float step = 60f)
	{
		Vector3 start = Player.PointOf(go), end = start + d;
		// Frames per stroke are the stroke length divided by step, with at least 1. For example,
		// 400 units at step 60 gives 6 frames, and 80 units at step 80 gives 1.
		int frames = Mathf.Max(1, (int)(d.magnitude / step));
		Player.Press(start);
		for (int s = 0; s < strokes; s++)
			for (int i = 1; i <= frames; i++)
			{
				// Even strokes go from start to end and odd strokes come back, so an even stroke
				// count leaves the pointer at start. It stays pressed throughout.
				Player.PointerAt(Vector3.Lerp(s % 2 == 0 ? start : end, s % 2 == 0 ? end : start, i / (float)frames));
				Engine.Step(Player.Frame);
			}
		Player.Release();
	}

	/// <summary>
	/// Sets step to a twentieth of the distance, so every drag takes about 20 frames, however far
	/// it goes.
	/// </summary>
	static void DragTo(GameObject go, Vector3 to) { Rub(go, to - Player.PointOf(go), 1, (to - Player.PointOf(go)).magnitude / 20f); }

	static void TapAt(GameObject go)
	{
		// Press and release fall on the same frame point, so this is a tap on the object's own
		// spot.
		Player.Press(Player.PointOf(go));
		Player.Release();
		Player.Wait(0.1f);
	}

	// Reads the chalkboard, does the step of the ingredient it shows as a child would, and waits for the next one.
	string PrepareFood()
	{
		// The suffix is stripped to give the base step: "FlourTwo" becomes "Flour" and "EggsThree"
		// becomes "Eggs", while "ButterHalves" is left unchanged. Last throws if no ingredient
		// line has been logged.
		string food = Player.Lines.Last(l => foodLine.IsMatch(l)), name = Regex.Replace(food, "Half$|Two$|Three$", "");
		// The voice count is taken before the step, so a rise afterwards shows this step finished.
		int presented = Presented();
		WaitFor(() => Chalk() == "Chalk_" + food, 5f);
		chalkShown.Add(Chalk());
		// Butter is swiped down 500 units and Cocoa left 500 units. ButterThirds gets two swipes;
		// the others get one.
		if (name.StartsWith("Butter") || name == "Cocoa")
			for (int i = 0; i < (name == "ButterThirds" ? 2 : 1); i++)
			{
				Player.Drag("GestureArea", name == "Cocoa" ? -500f : 0f, name == "Cocoa" ? 0f : -500f);
				Player.Wait(0.2f);
			}
		else if (name == "Flour")
			for (int i = 0; i < (food == "FlourTwo" ? 2 : 1); i++)
			{
				// Each flour drag waits for the bag to accept a press again, so FlourTwo's second
				// drag is not lost.
				WaitFor(() => Baker("Flour").canPress);
				Player.Drag("Flour", -700f, 0f);
			}
		else if (name == "Sugar" || name == "Oil")
		{
			WaitFor(() => Baker(name).canPress);
			Player.Hold(name, 5f);
		}
		else if (name == "Eggs")
		{
			Player.Wait(1.2f);
			// Taps every egg under Eggs three times.
			foreach (Transform egg in Active("Eggs").transform)
				for (int i = 0; i < 3; i++)
					TapAt(egg.gameObject);
		}
		else
		{
			// ChocolateChips, Cinnamon and Coconut end up here. Coconut is rubbed with its grater,
			// and the others with the object of their own name, over 120 up-and-down strokes.
			string shaker = name == "Coconut" ? "CoconutGrater" : name;
			Player.Wait(1f);
			Rub(Active(shaker), new Vector3(0f, 80f, 0f), 120, 80f);
		}
		// The step is done once a new voice line plays, or once Noodleneck starts blending after
		// the last ingredient.
		WaitFor(() => Presented() > presented || Noodle().StartsWith("Blend"), 12f);
		Player.Wait(1f);
		chalkAfter.Add(Chalk());
		return food;
	}

	List<string> PrepareAll()
	{
		List<string> foods = new List<string>();
		// The cap of five keeps the loop finite if blending never starts. The theory expects four
		// ingredients.
		while (!Noodle().StartsWith("Blend") && foods.Count < 5)
			foods.Add(PrepareFood());
		return foods;
	}

	static void Mix()
	{
		Player.Tap("MixBowl");
		Player.Wait(5f);
	}

	static void Roll(float step = 60f)
	{
		// Rolls in passes of four strokes, up to 20 passes, until the pin goes above 1000. The
		// tests expect it to settle at 1300.
		for (int i = 0; i < 20 && Active("RollingPin").transform.position.y < 1000f; i++)
		{
			Rub(Active("RollingPin"), new Vector3(0f, -400f, 0f), 4, step);
			Player.Wait(0.5f);
		}
		Player.Wait(1.5f);
	}

	/// <summary>
	/// Lays out six cut points in two rows of three, 125 apart. For example, i = 4 gives x = 2727 +
	/// 1 × 125 = 2852 and y = −187.
	/// </summary>
	static Vector3 Spot(int i) { return new Vector3(2727f + i % 3 * 125f, i < 3 ? -113f : -187f, 0f); }

	static void Cut()
	{
		for (int i = 0; i < 6; i++)
		{
			DragTo(Active(cutters[i % 4]), Spot(i));
			Player.Wait(0.3f);
		}
		Player.Wait(1.5f);
	}

	// Drags the spatula across the dough row by row, releasing after each row.
	static void Scrape(int rows = 6)
	{
		// Stops early once the spatula has been sent below −1000.
		for (int row = 0; row < rows && Active("Spatula").transform.position.y > -1000f; row++)
		{
			GameObject spatula = Active("Spatula");
			// Rows alternate direction and each sits 25 units above the one before: row 0 at −362
			// through to row 5 at −237.
			Vector3 from = spatula.transform.position, a = new Vector3(row % 2 == 0 ? 2590f : 3060f, -362f + row * 25f, 0f), b = new Vector3(row % 2 == 0 ? 3060f : 2590f, a.y, 0f);
			Player.Press(from);
			for (int i = 1; i <= 40; i++)
			{
				// Moves 10 frames from the spatula to the row's start, then 30 frames across the
				// row.
				Player.PointerAt(i <= 10 ? Vector3.Lerp(from, a, i / 10f) : Vector3.Lerp(a, b, (i - 10) / 30f));
				Engine.Step(Player.Frame);
			}
			Player.Release();
			Player.Wait(0.5f);
		}
	}

	static BakeObject[] Cookies() { return Active("CookiePlate").GetComponentsInChildren<BakeObject>(); }

	static void FeedAll()
	{
		while (Cookies().Length > 0)
		{
			// Always feeds the first cookie still on the plate, until the plate is empty.
			DragTo(Cookies()[0].gameObject, Active("Noodleneck/MouthRef").transform.position);
			Player.Wait(2f);
		}
	}

	static void PlayRound()
	{
		Mix();
		Roll();
		Cut();
		Scrape();
		// The 8 s wait covers the oven. The oven test sees the timer run from 3 to 0 and then the
		// plate arrive.
		Player.Wait(8f);
		FeedAll();
	}

	// Opens the game after saving its progress and trophy count, as a later visit finds them.
	void Reopen(float progress, int trophies)
	{
		Start("NoodleGame");
		PlayerPrefs.SetFloat("NoodleGame_Progress", progress);
		PlayerPrefs.SetInt("NoodleTrophyCount", trophies);
		// The prefs are saved before the fade, so the game loads with them.
		PlayerPrefs.Save();
		ScreenFader.FadeToScreen("NoodleGame", false);
		Player.Wait(0.1f);
	}

	// A round picks three different basic ingredients and the recipe's special one, and the chalkboard shows each; the seeds give recipes that together hold every basic ingredient.
	[Theory]
	[InlineData("ChocolateChips", 0)]
	[InlineData("Coconut", 4)]
	[InlineData("Cocoa", 12)]
	public void EachIngredientStepPutsItIntoTheBowlAndThenNoodleneckMixes(string special, int seed)
	{
		// Seeding before Open makes the choice of ingredients repeat from run to run.
		UnityEngine.Random.seed = seed;
		Open(special);
		float progress = BakeryGame.instance.gameComplete;
		List<string> foods = PrepareAll();

		Assert.Equal(4, foods.Count);
		// The first three ingredients must have three different bases.
		Assert.Equal(3, foods.Take(3).Select(f => Regex.Match(f, "^(Butter|Oil|Sugar|Flour|Eggs)").Value).Where(f => f != "").Distinct().Count());
		Assert.Equal(foods.Select(f => "Chalk_" + f), chalkShown);
		Assert.All(chalkAfter, c => Assert.StartsWith("Chalk_Reward", c));
		Assert.Equal(special, foods.Last());
		// Four ingredients at 0.01 each add 0.04.
		Assert.Equal(progress + 0.04f, BakeryGame.instance.gameComplete, 3);
		Assert.StartsWith("Blend", Noodle());
		Player.Wait(3f);
		// After blending, no BakeObject is left with physics on or still in the bowl.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<BakeObject>(), b => b.physicsOn || b.inBowl);
	}

	[Fact]
	public void NoodleneckMixesTheBowlAndTheDoughHasTheRecipeColours()
	{
		Open("Cocoa");
		Mix();

		Assert.True(BakeryGame.bowlObj.transform.Find("BowlSplash").gameObject.activeSelf);
		Assert.Equal(2852f, Camera.main.transform.position.x, 1);
		Assert.Null(Active("Bowl"));
		Assert.Equal(new Vector3(2046f, -1622f, -20f), Active("Noodleneck").transform.position);
		BakeryGame.DoughRecipe recipe = BakeryGame.instance.doughRecipe[0];
		Assert.Equal(recipe.doughColor, Active("Dough/Dough0").GetComponent<tk2dSprite>().color);
		Assert.Equal(recipe.doughColor, Dough.instance.doughMaterial.color);
		Assert.All(Active("Dough/Chips").GetComponentsInChildren<tk2dSprite>(), c => Assert.Equal(recipe.chipColor, c.color));
	}

	[Fact]
	public void RollTheDoughCutSixCookiesAndScrapeOffTheRest()
	{
		Open();
		Mix();
		// The cutters start at −1100 and rise to −560 once the dough is rolled.
		Assert.Equal(-1100f, Active("Cutter_Heart").transform.position.y);
		Roll();
		Assert.All(new[] { "Dough0", "Dough1", "Dough2" }, n => Assert.Equal(1f, Active("Dough/" + n).transform.localScale.x));
		Assert.Equal(1300f, Active("RollingPin").transform.position.y, 1);
		Assert.Equal(-560f, Active("Cutter_Heart").transform.position.y, 1);

		Cut();
		// Six cookies go on the tray, after which the cutters go back down and the spatula comes
		// up.
		Assert.Equal(6, Active("CookieTray").transform.childCount);
		Assert.Equal(-1100f, Active("Cutter_Heart").transform.position.y, 1);
		Assert.Equal(-450f, Active("Spatula").transform.position.y, 1);
		Assert.Contains(Player.Lines, l => l.StartsWith("pixels: "));

		Scrape();
		Assert.True(DoughWipe.percentClear >= 0.9f);
		// Scraping logs the cleared share as a percentage, and this must reach at least 90%.
		Assert.Contains(Player.Lines, l => l == DoughWipe.percentClear * 100f + "%");
		Player.Wait(1f);
		Assert.Equal(-1100f, Active("Spatula").transform.position.y, 1);
		Assert.Equal(-1400f, Active("CookieTray").transform.position.y, 1);
	}

	[Fact]
	public void TheOvenBakesTheCookiesAndFeedingThemAllToNoodleneckEndsTheRound()
	{
		Open();
		Mix();
		Roll();
		Cut();
		Scrape();
		Player.Wait(1f);
		Assert.Equal("3", Active("Oven/Timer").GetComponent<tk2dTextMesh>().text);
		Player.Wait(3.5f);
		Assert.Equal("0", Active("Oven/Timer").GetComponent<tk2dTextMesh>().text);
		Player.Wait(2f);
		Assert.Equal(-250f, Active("CookiePlate").transform.position.y, 1);
		Assert.Equal(6, Cookies().Length);
		Assert.All(Cookies(), c => Assert.StartsWith("Cookie3D_", c.transform.Find("Cookie").GetComponent<tk2dSprite>().CurrentSprite.name));

		float progress = BakeryGame.instance.gameComplete;
		BakeObject first = Cookies()[0];
		DragTo(first.gameObject, Active("Noodleneck/MouthRef").transform.position);
		// For example, a cookie named "Cookie_Star" makes Noodleneck play "EatStar".
		Assert.Equal("Eat" + first.name.Replace("Cookie_", ""), Noodle());
		Player.Wait(2f);
		Assert.False(first.gameObject.activeSelf);
		// Each cookie eaten adds 0.03.
		Assert.Equal(progress + 0.03f, BakeryGame.instance.gameComplete, 3);
		FeedAll();
		Assert.NotNull(Active("RoundOver_Trophy(Clone)/RoundOver_Cookies(Clone)"));
		Assert.Equal(BakeryGame.instance.gameComplete, PlayerPrefs.GetFloat("NoodleGame_Progress"));
		Assert.DoesNotContain(Player.Lines, l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void FullProgressAtTheRoundsEndEarnsTheTrophyAndHomeGoesToTheSelectScreen()
	{
		Reopen(0.99f, 0);
		// Starting at 0.99, one round reaches full progress. The trophy is given and the saved
		// progress is reset to 0.
		Assert.Equal(0.99f, BakeryGame.instance.gameComplete, 3);
		PlayRound();
		Assert.NotNull(Active("RoundOver_Trophy(Clone)/NoodleTrophy(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("NoodleTrophy"));
		Assert.Equal(1, PlayerPrefs.GetInt("NoodleTrophyCount"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("NoodleGame_Progress"));

		Player.Wait(1.5f);
		Player.Tap("RoundOver_Trophy(Clone)/Home");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
	}

	[Fact]
	public void NoTrophyBelowFullProgressOrAtThirtyTrophiesAndLeavingMidRoundKeepsTheProgress()
	{
		// At 30 trophies no trophy is given, even at full progress.
		Reopen(1f, 30);
		PlayRound();
		Assert.NotNull(Active("RoundOver_Trophy(Clone)/RoundOver_Cookies(Clone)"));
		Assert.Null(Active("RoundOver_Trophy(Clone)/NoodleTrophy(Clone)"));
		Assert.Equal(30, PlayerPrefs.GetInt("NoodleTrophyCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoodleTrophy"));

		Reopen(0.5f, 0);
		PrepareFood();
		// 0.5 plus one ingredient's 0.01 gives 0.51. Replay keeps this value and saves it, and so
		// does Home.
		Assert.Equal(0.51f, BakeryGame.instance.gameComplete, 3);
		Player.Tap("Replay");
		Player.Wait(0.5f);
		Assert.Equal(0.51f, BakeryGame.instance.gameComplete, 3);
		Assert.Equal(0.51f, PlayerPrefs.GetFloat("NoodleGame_Progress"), 3);
		Player.Tap("Home");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
		Assert.Equal(0.51f, PlayerPrefs.GetFloat("NoodleGame_Progress"), 3);
	}

	[Fact]
	public void CuttersCutOnlyFullyOnTheRolledDoughAndNotOverACookieAndScrapingMeasuresTheClearedPixels()
	{
		// Setting percentClear to 1 first ensures the value read after Scrape(1) comes from this
		// scrape.
		DoughWipe.percentClear = 1f; // as the round before leaves it
		Open();
		Mix();
		Roll();
		// A cutter dropped at x 3040, not fully on the dough, cuts nothing.
		DragTo(Active("Cutter_Heart"), new Vector3(3040f, -113f, 0f));
		Player.Wait(0.3f);
		Assert.Equal(0, BakeryGame.cookieCount);
		DragTo(Active("Cutter_Heart"), Spot(0));
		Player.Wait(0.3f);
		Assert.Equal(1, BakeryGame.cookieCount);
		Assert.NotNull(Active("CookieTray").GetComponentInChildren<Chip>());
		// The star dropped 20 units beside the heart's cookie overlaps it, so no cookie is cut.
		DragTo(Active("Cutter_Star"), Spot(0) + new Vector3(20f, 0f, 0f));
		Player.Wait(0.3f);
		Assert.Equal(1, BakeryGame.cookieCount);
		for (int i = 1; i < 6; i++)
		{
			DragTo(Active(cutters[i % 4]), Spot(i));
			Player.Wait(0.3f);
		}
		Assert.Equal(6, BakeryGame.cookieCount);
		Player.Wait(1.5f);

		float progress = BakeryGame.instance.gameComplete;
		Scrape(1);
		Assert.InRange(DoughWipe.percentClear, 0.1f, 0.5f);
		// A single row clears 10–50%, and progress grows by a twentieth of that share. For
		// example, 0.3 cleared adds 0.015.
		Assert.Equal(progress + DoughWipe.percentClear * 0.05f, BakeryGame.instance.gameComplete, 4);
		Assert.Equal(-450f, Active("Spatula").transform.position.y, 1);
		// After a partial scrape the spatula stays up and the tray sits at −150, not the −1400
		// seen after a full scrape.
		Assert.Equal(-150f, Active("CookieTray").transform.position.y, 1);
	}

	[Fact]
	public void FromTheSelectScreenQuickStrokesRollTheDoughTappedCookiesAreBittenAndReplayRollsAgain()
	{
		OpenSelect();
		Player.Tap("PlayGame");
		Player.Wait(1f);
		Mix();
		// Step 40 gives 400 / 40 = 10 frames per stroke, making quicker strokes.
		Roll(40f);
		Assert.Equal(1300f, Active("RollingPin").transform.position.y, 1);
		Cut();
		Scrape();
		Player.Wait(8f);

		BakeObject first = Cookies()[0];
		float progress = BakeryGame.instance.gameComplete;
		TapAt(first.gameObject);
		// Tapping a cookie bites it and adds 0.01.
		Assert.Equal(progress + 0.01f, BakeryGame.instance.gameComplete, 3);
		while (Cookies().Length > 0)
		{
			TapAt(Cookies()[0].gameObject);
			Player.Wait(0.5f);
		}
		Assert.False(first.gameObject.activeSelf);
		Player.Wait(1.5f);
		Player.Tap("RoundOver_Trophy(Clone)/Replay");
		Player.Wait(1f);
		Mix();
		Roll(40f);
		Assert.Equal(1300f, Active("RollingPin").transform.position.y, 1);
	}
}
