// The Goobert blender game (G3) and its round over (A6): pick the fruit Goobert thinks of, slice or peel it into the blender, lid, Mix, drink, trophy.
using System.Linq;
using UnityEngine;
using Xunit;

public class GoobertGameTests : World
{
	/// <summary>
	/// The point every prepared piece is dropped on, both in Fruit and in the banana test, so all
	/// pieces land in the same place.
	/// </summary>
	static readonly Vector3 blenderTop = new Vector3(0f, 350f, 0f);

	// Opens the game the way the select screen does (through the fader), with the saved progress and trophies given.
	void Open(float progress = 0f, int trophies = 0, int seed = 0)
	{
		// The saved progress and trophy count are written before the fader opens the game, so the
		// values are already in place when it loads. The later test that opens at 0.85 and reads
		// back 0.85 depends on this order.
		Unlock("Goobert");
		Start("GoobertGame");
		PlayerPrefs.SetFloat("GoobertGame_Progress", progress);
		PlayerPrefs.SetInt("GoobertTrophyCount", trophies);
		// A seed of 0 leaves Random.seed untouched. The banana test therefore counts its seeds up
		// from 1.
		if (seed != 0)
			Random.seed = seed;
		ScreenFader.FadeToScreen("GoobertGame", false);
		// Gives the fade time to finish before any test touches the scene.
		Player.Wait(1.5f);
	}

	public override void Dispose()
	{
		// These BlenderGame flags are static, so they outlive a test unless cleared. Resetting
		// them to false gives each later test a fresh game.
		base.Dispose();
		BlenderGame.goobertDone = BlenderGame.playerDone = BlenderGame.fruitOnBoard = BlenderGame.playerDrink = false;
	}

	/// <summary>
	/// The fruit Goobert wants is the first child of ThoughtCloud whose name lacks "Cloud". First
	/// throws if there is no such child. Once three fruits are in, the lid test expects this to
	/// read "LittleBlender(Clone)".
	/// </summary>
	static string Thought() { return Player.Find("ThoughtCloud").transform.Cast<Transform>().Select(t => t.name).First(n => !n.Contains("Cloud")); }
	static Vector3 Board { get { return Player.Find("CuttingBoard").transform.position; } }
	static FruitObject Table(string name) { return Player.Find("/" + name).GetComponent<FruitObject>(); }
	static string Anim(string name) { return Player.Find(name).GetComponent<FateAnimator>().currentSequence.name; }
	static int InBlender() { return Player.Find("Blender").GetComponentsInChildren<FruitObject>().Length; }

	/// <summary>
	/// Player.Drag takes an offset, not a target, so the offset is worked out from the object's
	/// current point. The z value is ignored.
	/// </summary>
	static void DragTo(string name, Vector3 to)
	{
		Vector3 from = Player.PointOf(Player.Find(name));
		Player.Drag(name, to.x - from.x, to.y - from.y);
	}

	/// <summary>
	/// Gives the number of downward slicing swipes for each fruit. Orange takes 6, Carrot 4, and
	/// Apple, Pear, Avocado and Kiwi 1 each. Any other fruit takes 0; Banana, for example, is
	/// peeled by the sideways drag in Fruit instead.
	/// </summary>
	static int Swipes(string fruit) { return fruit == "Orange" ? 6 : fruit == "Carrot" ? 4 : "Apple Pear Avocado Kiwi".Contains(fruit) ? 1 : 0; }

	// Goobert's fruit from the table to the board, sliced or peeled, and its pieces into the blender.
	static void Fruit()
	{
		string fruit = Thought();
		DragTo("/" + fruit, Board);
		Player.Wait(1.5f);
		if (fruit == "Banana")
			Player.Drag("GestureArea", 500f, 0f);
		for (int i = 0; i < Swipes(fruit); i++)
		{
			Player.Drag("GestureArea", 0f, -400f);
			Player.Wait(0.4f);
		}
		Player.Wait(1.5f);
		// Kiwi, for example, gives "/Kiwi_Prepared(Clone)", and its pieces are then ".../Slice1"
		// and ".../Slice2".
		string prepared = "/" + fruit + "_Prepared(Clone)";
		// Banana and Orange come out as one prepared object, so the empty suffix drags that object
		// itself. Every other fruit is split into two slices.
		foreach (string piece in fruit == "Banana" || fruit == "Orange" ? new[] { "" } : new[] { "/Slice1", "/Slice2" })
		{
			DragTo(prepared + piece, blenderTop);
			Player.Wait(1f);
		}
		Player.Wait(1.5f);
	}

	static void Blend()
	{
		// Three fruits fill the recipe. The lid test expects lidReady to be set only after this.
		for (int i = 0; i < 3; i++)
			Fruit();
		DragTo("BlenderLid", new Vector3(0f, 313f, 0f));
		// The lid test finds the Mix button's collider enabled only after about 2.5 s, so this
		// wait must come before the hold.
		Player.Wait(3f);
		// A 2.5 s hold takes juiceSaturation to 1. The lid test shows that 1 s reaches 0.5.
		Player.Hold("BlendButton", 2.5f);
		Player.Wait(10f);
	}

	static void Round()
	{
		Blend();
		// 3.5 s is the 1 s plus 2.5 s that the drink test holds before the trophy appears.
		Player.Hold("Glass_Right", 3.5f);
		Player.Wait(3f);
	}

	[Fact]
	public void GoobertThinksOfAFruitAndDraggingItToTheBoardPlacesIt()
	{
		Open();
		FruitObject[] table = Object.FindObjectsOfType<FruitObject>().Where(f => f.onTable).ToArray();
		string fruit = Thought();
		// The table must hold five different fruits.
		Assert.Equal(5, table.Select(f => f.name).Distinct().Count());
		// The recipe chosen so far, together with the current thought, must name exactly three of
		// the table's fruits.
		Assert.Equal(3, BlenderGame.curRecipeList.Append(fruit).Distinct().Count(n => table.Any(f => f.name == n)));

		FruitObject picked = Table(fruit);
		DragTo("/" + fruit, Board);
		Player.Wait(1.5f);
		Assert.Equal(Board.x, picked.transform.position.x, 1);
		Assert.True(BlenderGame.fruitOnBoard);
		// Once the fruit is on the board, the thought cloud no longer holds a FruitObject for it.
		Assert.Null(Player.Find("ThoughtCloud/" + fruit).GetComponentInChildren<FruitObject>());
	}

	[Fact]
	public void AWrongFruitOrAFruitDroppedOffTheBoardGoesBackAndGoobertShakesHisHead()
	{
		Open();
		string fruit = Thought();
		FruitObject wrong = Object.FindObjectsOfType<FruitObject>().First(f => f.onTable && f.name != fruit);
		Vector3 spot = wrong.transform.position;
		DragTo("/" + wrong.name, Board);
		// The short wait catches WrongSelect while it is still playing. After 1 s the rejected
		// fruit must be back at its exact starting spot.
		Player.Wait(0.1f);
		Assert.Equal("WrongSelect", Anim("/Goobert"));
		Player.Wait(1f);
		Assert.Equal(spot, wrong.transform.position);

		spot = Table(fruit).transform.position;
		// The right fruit is rejected too when it is dropped off the board. Goobert keeps thinking
		// of the same fruit.
		DragTo("/" + fruit, Vector3.zero);
		Player.Wait(0.1f);
		Assert.Equal("WrongSelect", Anim("/Goobert"));
		Player.Wait(1f);
		Assert.Equal(spot, Table(fruit).transform.position);
		Assert.False(BlenderGame.fruitOnBoard);
		Assert.Equal(fruit, Thought());
	}

	[Fact]
	public void ASwipeSlicesOrPeelsTheFruitAndThePiecesGoIntoTheBlender()
	{
		Open();
		string fruit = Thought();
		Fruit();
		// Kiwi, for example, gives 2 pieces. The round opened at progress 0, so the expected
		// gameComplete is 2 × 0.01 = 0.02.
		int pieces = fruit == "Banana" || fruit == "Orange" ? 1 : 2;
		Assert.Equal(pieces, InBlender());
		Assert.Equal(0.01f * pieces, BlenderGame.instance.gameComplete, 4);
		Assert.NotEqual(fruit, Thought());
		Assert.Single(BlenderGame.curRecipeList);
	}

	[Fact]
	public void TheBananaPeelsOnlyWithALongEnoughDragToTheRightAndLeavesItsSkin()
	{
		// The seed == 1 condition makes sure the game is opened once before Thought is read. Later
		// seeds reopen the game until Goobert wants the banana.
		for (int seed = 1; seed == 1 || Thought() != "Banana"; seed++)
			Open(seed: seed);
		DragTo("/Banana", Board);
		Player.Wait(1.5f);
		Player.Drag("GestureArea", 0f, -400f);
		// The downward swipe and the 40-unit drag both leave the banana in "Place". A 300-unit
		// drag starts "Prepare" but does not yet produce the prepared clone; another 200 units
		// does.
		Player.Drag("GestureArea", 40f, 0f);
		Player.Wait(1f);
		Assert.Equal("Place", Anim("/Banana"));
		Player.Drag("GestureArea", 300f, 0f);
		Player.Wait(1f);
		Assert.Equal("Prepare", Anim("/Banana"));
		Assert.Null(GameObject.Find("/Banana_Prepared(Clone)"));
		Player.Drag("GestureArea", 200f, 0f);
		Player.Wait(1.5f);
		Assert.Null(GameObject.Find("/Banana"));

		DragTo("/Banana_Prepared(Clone)", blenderTop);
		Player.Wait(1f);
		// Only the peeled banana goes into the blender. The skin stays on the board.
		Assert.Equal(Board.x, Player.Find("/Skin").transform.position.x, 1);
		Assert.Equal(1, InBlender());
		Assert.NotEqual("Banana", Thought());
	}

	[Fact]
	public void TheLidGoesOnTheBlenderAndHoldingMixBlendsTheJuiceUntilReleased()
	{
		Open();
		for (int i = 0; i < 3; i++)
			Fruit();
		Assert.True(BlenderGame.lidReady);
		Assert.Equal("LittleBlender(Clone)", Thought());
		Vector3 lid = Player.Find("BlenderLid").transform.position;
		// A lid dropped away from the blender goes back to where it was.
		DragTo("BlenderLid", Vector3.zero);
		Player.Wait(0.5f);
		Assert.Equal(lid, Player.Find("BlenderLid").transform.position);

		DragTo("BlenderLid", new Vector3(0f, 313f, 0f));
		Player.Wait(0.5f);
		Assert.Equal("Blender Jump", Anim("/Goobert"));
		// After the lid goes on, every fruit left on the table has its physics turned on.
		Assert.All(Object.FindObjectsOfType<FruitObject>().Where(f => f.onTable), f => Assert.True(f.physicsOn));
		Player.Wait(2f);
		Assert.True(Player.Find("BlendButton").GetComponent<Collider2D>().enabled);

		float progress = BlenderGame.instance.gameComplete;
		Player.Hold("BlendButton", 1f);
		Player.Wait(1f);
		// A 1 s hold gives half saturation and adds 0.03 progress. After release the button shows
		// "Off".
		Assert.Equal(0.5f, BlenderGame.juiceSaturation, 1);
		Assert.Equal(progress + 0.03f, BlenderGame.instance.gameComplete, 2);
		Assert.Equal("Off", Anim("BlendButton"));
		// Another 1.5 s takes saturation to exactly 1, and the button shows "Lower".
		Player.Hold("BlendButton", 1.5f);
		Assert.Equal(1f, BlenderGame.juiceSaturation);
		Assert.Equal("Lower", Anim("BlendButton"));
		Color top = Player.Find("Blender/0-Liquid Top").GetComponent<tk2dSprite>().color;
		// The liquid top's green channel is 80% of the way from 1 to the juice's green. For a
		// juice green of 0.5 this is 1 + (0.5 − 1) × 0.8 = 0.6.
		Assert.Equal(Mathf.Lerp(1f, BlenderGame.juiceColor.g, 0.8f), top.g, 3);
	}

	[Fact]
	public void HoldingTheGlassDrinksThroughTheStrawAndTheFullRoundGivesTheTrophy()
	{
		// Starting at 0.85, this one round ends with the trophy and resets the saved progress to
		// 0, as the asserts below expect.
		Open(0.85f);
		Assert.Equal(0.85f, BlenderGame.instance.gameComplete, 3);
		Blend();
		Assert.Equal("Drink", Anim("Glass_Left"));
		Assert.True(Player.Find("Glass_Right").GetComponent<Collider2D>().enabled);
		float progress = BlenderGame.instance.gameComplete;
		Player.Hold("Glass_Right", 1f);
		Assert.True(Player.Find("Straw").GetComponent<FateAnimator>().IsPlaying());
		Assert.True(BlenderGame.instance.gameComplete > progress);
		Player.Hold("Glass_Right", 2.5f);
		Player.Wait(2f);
		Assert.NotNull(GameObject.Find("RoundOver_Trophy(Clone)/GoobertTrophy(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("GoobertTrophy"));
		Assert.Equal(1, PlayerPrefs.GetInt("GoobertTrophyCount"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("GoobertGame_Progress"));

		BlenderGame game = BlenderGame.instance;
		Player.Tap("Replay");
		Player.Wait(2f);
		// Replay builds a new BlenderGame and a fresh table of five fruits.
		Assert.NotEqual(game, BlenderGame.instance);
		Assert.Equal(5, Object.FindObjectsOfType<FruitObject>().Count(f => f.onTable));
	}

	[Fact]
	public void NoTrophyPastThirtyTheProgressIsSavedAndHomeGoesToTheSelectScreen()
	{
		// Starts at 0.95 with 30 trophies. The full round then shows the fruits screen instead of
		// a trophy, keeps the count at 30, and saves progress as exactly 1 rather than resetting
		// it.
		Open(0.95f, 30);
		Round();
		Assert.NotNull(GameObject.Find("RoundOver_Trophy(Clone)/RoundOver_Fruits(Clone)"));
		Assert.Null(GameObject.Find("GoobertTrophy(Clone)"));
		Assert.Equal(30, PlayerPrefs.GetInt("GoobertTrophyCount"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("GoobertGame_Progress"));
		Player.Tap("RoundOver_Trophy(Clone)/Home");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
	}

	[Fact]
	public void HomeMidRoundSavesTheProgressAndGoesToTheSelectScreen()
	{
		Open(0.5f);
		Fruit();
		float progress = BlenderGame.instance.gameComplete;
		Assert.True(progress > 0.5f);
		Player.Tap("Home");
		Player.Wait(1f);
		// Home in the middle of a round saves the progress as it stands.
		Assert.Equal(progress, PlayerPrefs.GetFloat("GoobertGame_Progress"));
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
	}
}
