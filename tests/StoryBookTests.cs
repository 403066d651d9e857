/*
 * Exercises the story screen: page text, turning pages with the buttons, a swipe and Escape, the
 * gallery and game button on the last page, which pages stay loaded, physics that runs only on the
 * current page, and reusable props. OpenWith replaces Engine.SceneLoader so that one named page is
 * built in code on a blank page while all other pages load normally. This lets tests place
 * rigidbodies and components whose state shows whether a page is current.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryBookTests : World
{
	static string Text() { return StoryScreen.instance.textBubble.textMesh.text; }
	/// <summary>
	/// Sorted by name, so the loaded pages can be compared as a fixed array.
	/// </summary>
	static string[] Pages() { return UnityEngine.Object.FindObjectsOfType<StoryPage>().Select(p => p.name).OrderBy(n => n).ToArray(); }
	static void Next() { Player.Tap("NextButton"); Player.Wait(3f); }

	// Opens the Oops story with the page scene `page` built by `build` on a blank page.
	void OpenWith(string page, Action<Transform> build)
	{
		// The first Start sets up the engine; the loader is swapped afterwards and StoryScreen is
		// loaded again, so its pages go through the replacement loader.
		Unlock("Oops");
		StoryScreen.currentCharacter = StoryCharacter.Oops;
		Start("StoryScreen");
		Engine.SceneLoader = n =>
		{
			if (n != page)
				return Scenes.Load(n);
			build(Scenes.BlankPage(n).transform);
			return true;
		};
		Application.LoadLevel("StoryScreen");
		Player.Wait(2.5f);
	}

	/// <summary>
	/// Places an object at (0, y) on the page with a polygon collider and returns its new
	/// Rigidbody2D.
	/// </summary>
	static Rigidbody2D Body(Transform page, string name, float y)
	{
		GameObject go = Scenes.Obj(name, page, 0f, y);
		go.AddComponent<PolygonCollider2D>();
		return go.AddComponent<Rigidbody2D>();
	}

	[Fact]
	public void ReadAStory()
	{
		OpenStory(StoryCharacter.Art, 1);
		Assert.Equal("Art page 1", Text());
		Assert.Contains("Remmy_page_1", Player.Lines);
		Assert.Contains("GA: screen Art_Story_1", Player.Lines);
		Transform bubble = Player.Find("TextBubble").transform;
		// The bubble starts offset to the right, and a tap slides it back to x 0 within 1 s.
		Assert.True(bubble.localPosition.x > 0f);
		Player.Tap("TextBubble");
		Player.Wait(1f);
		Assert.Equal(0f, bubble.localPosition.x, 1);

		// A 1600-unit leftward drag turns to the next page, and Escape goes back one page.
		Player.Drag("NextButton", -1600f, 0f);
		Player.Wait(3f);
		Assert.Equal("Art page 2", Text());
		Assert.Contains("Remmy_page_2", Player.Lines);
		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		Assert.Equal("Art page 1", Text());
		Next();
		Player.Tap("PrevButton");
		Player.Wait(3f);
		Assert.Equal("Art page 1", Text());

		// Six more pages from page 1 reach the last page, 7, which has no NextButton; GameButton
		// shows only after GalleryWall is dragged.
		for (int i = 0; i < 6; i++)
			Next();
		Assert.Equal("Art page 7", Text());
		Assert.Null(GameObject.Find("NextButton"));
		Assert.Null(GameObject.Find("GameButton"));
		Player.Drag("GalleryWall", -1000f, 0f);
		Player.Wait(3f);
		Player.Tap("GameButton");
		Player.Wait(1f);
		Assert.Equal("ArtGame", ScreenFader.loadedScreen);
	}

	[Fact]
	public void KeepsThreePagesAndRunsPhysicsOnlyOnTheCurrentPage()
	{
		Rigidbody2D ball = null;
		OpenWith("OopsStory2", page => ball = Body(page, "Ball", 0f));
		// Opened at page 1, only that page and the next are loaded, and the ball on page 2 is
		// frozen with its collider off.
		Assert.Equal(new[] { "OopsStory1", "OopsStory2" }, Pages());
		Assert.True(ball.isKinematic);
		Assert.False(ball.GetComponent<Collider2D>().enabled);
		float y = ball.transform.position.y;

		// On page 2 the ball is simulated and falls more than 100 units during the 3 s turn wait,
		// while pages 1 to 3 are loaded.
		Next();
		Assert.Equal(new[] { "OopsStory1", "OopsStory2", "OopsStory3" }, Pages());
		Assert.False(ball.isKinematic);
		Assert.True(ball.GetComponent<Collider2D>().enabled);
		Assert.True(ball.transform.position.y < y - 100f);

		// On page 3 the loaded pages move on to 2 to 4, and the ball on page 2 is frozen again.
		Next();
		Assert.Equal(new[] { "OopsStory2", "OopsStory3", "OopsStory4" }, Pages());
		Assert.True(ball.isKinematic);
		Assert.False(ball.GetComponent<Collider2D>().enabled);

		Player.Tap("HomeButton");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
	}

	[Fact]
	public void StoryPropsOnTheirPages()
	{
		// Pet page 1: the ball hangs on a bendy rope; the page's click reaches it and a swipe swings it out and back.
		OpenStory(StoryCharacter.Pet, 1);
		Transform ball = Player.Find("PetStory1_Dangleball").transform, rope = Player.Find("BendyRope").transform;
		int clicks = 0;
		// Counts OnClick so the test can check that a 20-frame swipe fires exactly one click.
		ball.GetComponent<tk2dUIItem>().OnClick += () => clicks++;
		Vector3 start = ball.position;
		Move(start, new Vector3(300f, 0f), 20);
		Assert.Equal(1, clicks);
		Player.Release();
		// Over 90 frames after release, the ball has to stay within 510 units of the rope and
		// swing more than 250 right and 200 left of its start.
		float left = start.x, right = start.x;
		for (int i = 0; i < 90; i++)
		{
			Engine.Step(Player.Frame);
			left = Mathf.Min(left, ball.position.x);
			right = Mathf.Max(right, ball.position.x);
			Assert.True(Vector3.Distance(ball.position, rope.position) < 510f);
		}
		Assert.True(right > start.x + 250f && left < start.x - 200f);
		// The ball has to settle within 20 units of the rope's end cap, which sits at spline point
		// 6.
		Transform end = rope.Find("Segment3/RightEndCap");
		Assert.True(Vector3.Distance(ball.position, end.position) < 20f);
		Assert.Equal(end.position, rope.GetComponent<RageSpline>().GetPositionWorldSpace(6));

		// Goobert page 4: a berry flung off the bottom comes back to its spot.
		OpenStory(StoryCharacter.Goobert, 4);
		Transform berry = Player.Find("Berry1").transform;
		Vector3 spot = berry.position;
		// A berry pulled down 300 units and released is below y -800 after 0.5 s, then back at its
		// exact spot with no velocity after another 0.5 s.
		Move(spot, new Vector3(0f, -300f), 10);
		Player.Release();
		Player.Wait(0.5f);
		Assert.True(berry.position.y < -800f);
		Player.Wait(0.5f);
		Assert.Equal(spot, berry.position);
		Assert.Equal(Vector2.zero, berry.rigidbody2D.velocity);

		// Art page 5: holding Art sparkles the pencil.
		OpenStory(StoryCharacter.Art, 5);
		Player.Press(Player.PointOf(Player.Find("ArtBlast")));
		Assert.NotNull(Player.Find("PencilSparkles").transform.Find("Sparkles(Clone)").GetComponent<ParticleSystem>());
	}

	[Fact]
	public void TapToPlayAndFreezeOffscreenProps()
	{
		Rigidbody2D chunk = null;
		OpenWith("OopsStory1", page =>
		{
			// The tube gets a 200 by 200 tap area, a UI item, an animator with a Squirt sequence
			// and tap-to-play with its own sound.
			GameObject tube = Scenes.Obj("Tube", page, -600f, 300f);
			tube.AddComponent<BoxCollider2D>().size = new Vector2(200f, 200f);
			tube.AddComponent<tk2dUIItem>();
			Scenes.Fate(tube, "Squirt:30");
			StoryFateTapToPlay tap = tube.AddComponent<StoryFateTapToPlay>();
			tap.sfx = "sfx_tube";
			tap.sfxID = "Oops";
			// The chunk starts off the page at y -1000 with FreezeOffscreen.
			chunk = Body(page, "Chunk", -1000f);
			chunk.gameObject.AddComponent<FreezeOffscreen>();
		});

		FateAnimator tube = Player.Find("Tube").GetComponent<FateAnimator>();
		// A second tap at 0.3 s does not restart the sequence, since its time keeps rising, and
		// the sound plays once. The sequence stops within a further 1 s, and a new tap plays it
		// again.
		Player.Tap("Tube");
		Assert.True(tube.IsPlaying());
		Player.Wait(0.3f);
		float t = tube.currentSequenceTime;
		Player.Tap("Tube");
		Assert.True(tube.currentSequenceTime > t);
		Assert.Single(Player.Lines, l => l.Contains("SFX/Oops/sfx_tube"));
		Player.Wait(1f);
		Assert.False(tube.IsPlaying());
		Player.Tap("Tube");
		Assert.True(tube.IsPlaying());

		// The chunk has fallen below y -1200 before freezing: kinematic, at rest, collider off and
		// FreezeOffscreen itself disabled.
		Assert.True(chunk.isKinematic);
		Assert.Equal(Vector2.zero, chunk.velocity);
		Assert.False(chunk.GetComponent<Collider2D>().enabled);
		Assert.False(chunk.GetComponent<FreezeOffscreen>().enabled);
		Assert.True(chunk.transform.position.y < -1200f);
	}
}
