/*
 * Tests drive the art game with Player taps and drags. They check the results on the painting
 * RenderTexture, on the PaintCanvas statics and ArtGame.instance, in PlayerPrefs, and in PNG files
 * in dataFolder. Open writes the saved progress and trophy count before fading into the scene.
 * Pixels turns any texture into colors, and Count measures how much of one color is drawn.
 * Progress shows in gameComplete, which grows by 0.02 for each stroke or sticker placed.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ArtGameTests : World
{
	// Opens the game the way the select screen does (through the fader), with the saved progress and trophies given.
	void Open(float progress = 0f, int trophies = 0)
	{
		Unlock("Art");
		Start("ArtGame");
		// The prefs are written after Start loads a scene and before the fade loads ArtGame again.
		// The fresh scene therefore starts from these values.
		PlayerPrefs.SetFloat("ArtGame_Progress", progress);
		PlayerPrefs.SetInt("ArtTrophyCount", trophies);
		ScreenFader.FadeToScreen("ArtGame", false);
		Player.Wait(1f);
	}

	/// <summary>
	/// Opens a tool's tray, taps one of its choices, and waits half a second after each tap.
	/// </summary>
	static void Pick(string tool, string choice)
	{
		Player.Tap(tool);
		Player.Wait(0.5f);
		Player.Tap(choice);
		Player.Wait(0.5f);
	}

	/// <summary>
	/// A Texture2D is read directly. Anything else is cast to RenderTexture, made active, copied
	/// with ReadPixels into a new Texture2D of the same size, and then made inactive again.
	/// </summary>
	static Color[] Pixels(Texture source)
	{
		Texture2D t = source as Texture2D;
		if (t == null)
		{
			RenderTexture.active = (RenderTexture)source;
			t = new Texture2D(source.width, source.height);
			t.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
			RenderTexture.active = null;
		}
		return t.GetPixels();
	}

	/// <summary>
	/// Counts pixels with alpha over 0.5 whose summed RGB distance from c is under 0.1. For
	/// example, (0.02, 0.03, 0.98) matches blue: 0.02 + 0.03 + 0.02 = 0.07.
	/// </summary>
	static int Count(Texture t, Color c) { return Pixels(t).Count(p => p.a > 0.5f && Mathf.Abs(p.r - c.r) + Mathf.Abs(p.g - c.g) + Mathf.Abs(p.b - c.b) < 0.1f); }
	/// <summary>
	/// Counts only the direct children of PaintCanvas.textureObject with the given name, such as
	/// placed stickers and glitter.
	/// </summary>
	static int Clones(string name) { return PaintCanvas.textureObject.transform.Cast<Transform>().Count(t => t.name == name); }
	static RenderTexture Canvas { get { return ArtGame.instance.paintTexture; } }

	[Fact]
	public void PickATool()
	{
		Open();
		Player.Tap("Paint");
		Player.Wait(0.5f);
		Assert.True(Player.Find("Paint3").activeSelf);
		// The tool arrow sits at x -450 under Paint and at x 50 under Glitter.
		Assert.Equal(-450f, Player.Find("ToolArrow").transform.position.x, 1);
		Player.Tap("Paint1");
		Player.Wait(0.5f);
		// Picking a colour closes the tray. Paint1 is blue, so the tool sprite becomes Paint-Blue
		// and the brush is tinted blue.
		Assert.Null(GameObject.Find("Paint3"));
		Assert.Equal("Paint-Blue", Player.Find("Paint").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal(Color.blue, PaintCanvas.paintBrush.GetComponent<tk2dSprite>().color);
		Pick("Markers", "Marker1");
		Assert.Equal(Color.magenta, PaintCanvas.paintBrush.GetComponent<tk2dSprite>().color);
		Pick("Glitter", "Glitter2");
		Assert.Equal("Glitter2", PaintCanvas.glitterObject.GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal(50f, Player.Find("ToolArrow").transform.position.x, 1);
	}

	[Fact]
	public void PaintAndGlitter()
	{
		Open();
		Pick("Paint", "Paint1");
		Player.Drag("Canvas", 300f, 100f);
		// A 300 by 100 drag leaves more than 1000 blue pixels and adds 0.02 to progress. The
		// glitter stroke brings it to 0.04.
		Assert.True(Count(Canvas, Color.blue) > 1000);
		Assert.Equal(0.02f, ArtGame.instance.gameComplete, 3);
		Pick("Glitter", "Glitter3");
		Player.Drag("Canvas", -400f, -200f);
		Assert.True(Clones("GlitterClone") >= 5);
		Assert.Equal(0.04f, ArtGame.instance.gameComplete, 3);
	}

	[Fact]
	public void Stickers()
	{
		Open();
		Player.Tap("Stickers");
		Player.Wait(0.5f);
		Vector3 at = Player.Find("Sticker5").transform.position;
		Player.Tap("Sticker5");
		GameObject sticker = Player.Find("StickerClone");
		Assert.Equal("Sticker5", sticker.GetComponent<tk2dSprite>().CurrentSprite.name);
		// A sticker appears at the position of its tray icon. Placing it counts as progress, but
		// moving it does not.
		Assert.Equal(new Vector2(at.x, at.y), (Vector2)sticker.transform.position);
		Assert.Equal(0.02f, ArtGame.instance.gameComplete, 3);
		Player.Wait(0.5f);
		Player.Drag("StickerClone", 200f, -300f);
		Assert.Equal(new Vector2(at.x + 200f, at.y - 300f), (Vector2)sticker.transform.position);
		Assert.Equal(0.02f, ArtGame.instance.gameComplete, 3);
	}

	[Fact]
	public void EraserClearsOnArtsTrigger()
	{
		Open();
		// Paint0 draws in yellow, which the eraser assertions count.
		Pick("Paint", "Paint0");
		Player.Drag("Canvas", 300f, 100f);
		Pick("Stickers", "Sticker2");
		Player.Tap("Eraser");
		FateAnimator art = Player.Find("ArtGuy").GetComponent<FateAnimator>();
		// While Art plays JumpDraw the yellow is still there. After 1.5 seconds the canvas and
		// stickers are cleared and the game is ready again.
		Assert.True(art.IsPlayingSequence("JumpDraw"));
		Assert.True(Count(Canvas, Color.yellow) > 0);
		Player.Wait(1.5f);
		Assert.Equal(0, Count(Canvas, Color.yellow));
		Assert.Equal(0, Clones("StickerClone"));
		Assert.True(ArtGame.isReady);
	}

	[Fact]
	public void NextSavesTheDrawingAndLoadsTheNextSketch()
	{
		Open();
		string sketch = ArtGame.CurrentSketchName();
		Pick("Paint", "Paint1");
		Player.Drag("Canvas", 300f, 100f);
		Player.Tap("NextPage");
		// Tapping NextPage writes the drawing as Crumbsters_Art_<sketch>.png, before any wait.
		string file = Path.Combine(dataFolder, "Crumbsters_Art_" + sketch + ".png");
		Assert.True(File.Exists(file));
		// LoadImage resizes the 2 by 2 texture to the PNG's size.
		Texture2D png = new Texture2D(2, 2);
		Assert.True(png.LoadImage(File.ReadAllBytes(file)));
		Assert.True(Count(png, Color.blue) > 1000);
		Player.Wait(1.5f);
		Assert.NotEqual(sketch, ArtGame.CurrentSketchName());
		// The sketch object under textureObject, named after the sketch, is swapped for the new
		// one.
		Assert.NotNull(PaintCanvas.textureObject.transform.Find(ArtGame.CurrentSketchName()));
		Assert.Null(PaintCanvas.textureObject.transform.Find(sketch));
		Assert.Equal(0, Count(Canvas, Color.blue));
	}

	[Fact]
	public void ArtIdlesBesideTheCanvas()
	{
		Open();
		FateAnimator art = Player.Find("ArtGuy").GetComponent<FateAnimator>();
		Assert.True(art.IsPlayingSequence("Wave"));
		Player.Wait(5.5f);
		Assert.Equal("TailWag", art.currentSequence.name);
	}

	[Fact]
	public void RoundOverAwardsTheTrophy()
	{
		// 0.99 plus one stroke's 0.02 passes 1, which ends the round.
		Open(0.99f);
		Assert.Equal(0.99f, ArtGame.instance.gameComplete, 3);
		Player.Drag("Canvas", 300f, 100f);
		Player.Wait(3.5f);
		Assert.NotNull(GameObject.Find("RoundOver_Trophy(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("ArtTrophy"));
		Assert.Equal(1, PlayerPrefs.GetInt("ArtTrophyCount"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("ArtGame_Progress"));
		ArtGame first = ArtGame.instance;
		Player.Tap("Replay");
		Player.Wait(1f);
		// Replay reloads the scene, giving a new ArtGame.instance that starts at zero progress.
		Assert.NotEqual(first, ArtGame.instance);
		Assert.Equal(0f, ArtGame.instance.gameComplete);
		Assert.Null(GameObject.Find("RoundOver_Trophy(Clone)"));

		Open(0.99f, 1);
		Player.Drag("Canvas", 300f, 100f);
		Player.Wait(3.5f);
		Assert.Equal(2, PlayerPrefs.GetInt("ArtTrophyCount"));
		// The popup's own Home child is found by path and pressed at its screen point.
		Player.Press(Player.PointOf(Player.Find("RoundOver_Trophy(Clone)").transform.Find("Home").gameObject));
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal("SelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void RulesOfSavingAndTrophies()
	{
		// At 30 trophies a full bar earns nothing.
		Open(0.99f, 30);
		Player.Drag("Canvas", 100f, 100f);
		Player.Wait(2.5f);
		Assert.Null(GameObject.Find("RoundOver_Trophy(Clone)"));
		Assert.Equal(30, PlayerPrefs.GetInt("ArtTrophyCount"));

		// Erasing leaves nothing to save; a second Next while Art is still erasing is ignored.
		Player.Tap("Eraser");
		Player.Wait(1.5f);
		string[] list = ArtGame.instance.sketchImageList;
		// After the one Next that counts, the sketch is the following entry in sketchImageList,
		// and the index wraps to 0 past the end.
		int sketch = System.Array.IndexOf(list, ArtGame.CurrentSketchName());
		Player.Tap("NextPage");
		Player.Tap("NextPage");
		Player.Wait(1.5f);
		Assert.Equal(list[(sketch + 1) % list.Length], ArtGame.CurrentSketchName());
		Assert.Empty(Directory.GetFiles(dataFolder, "Crumbsters_*"));

		// At most 10 drawings are kept: the oldest goes.
		for (int i = 0; i < 10; i++)
		{
			// Ten empty old drawings are written 20 ms apart, so their file times order them with
			// Old0 oldest. The new drawing makes eleven, so one file must go.
			File.WriteAllText(Path.Combine(dataFolder, "Crumbsters_Art_Old" + i + ".png"), "");
			Thread.Sleep(20);
		}
		Player.Drag("Canvas", 100f, 100f);
		Player.Tap("NextPage");
		string[] kept = Directory.GetFiles(dataFolder, "Crumbsters_*").Select(Path.GetFileName).ToArray();
		Assert.Equal(10, kept.Length);
		Assert.DoesNotContain("Crumbsters_Art_Old0.png", kept);
		Assert.Contains("Crumbsters_Art_Old1.png", kept);

		// Home saves the drawing too.
		Player.Drag("Canvas", 100f, 100f);
		Player.Tap("Home");
		Player.Wait(0.5f);
		Assert.True(File.Exists(Path.Combine(dataFolder, "Crumbsters_Art_" + ArtGame.CurrentSketchName() + ".png")));
		Assert.Equal("SelectScreen", Application.loadedLevelName);
	}
}
