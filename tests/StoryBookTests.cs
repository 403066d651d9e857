using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryBookTests : World
{
	static string Text() { return StoryScreen.instance.textBubble.textMesh.text; }
	static string[] Pages() { return UnityEngine.Object.FindObjectsOfType<StoryPage>().Select(p => p.name).OrderBy(n => n).ToArray(); }
	static void Next() { Player.Tap("NextButton"); Player.Wait(3f); }

	// Opens the Oops story with the page scene `page` built by `build` on a blank page.
	void OpenWith(string page, Action<Transform> build)
	{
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

	static Rigidbody2D Body(Transform page, string name, float y)
	{
		GameObject go = Scenes.Obj(name, page, 0f, y);
		go.AddComponent<PolygonCollider2D>();
		return go.AddComponent<Rigidbody2D>();
	}

	[Fact]
	public void ReadAStory()
	{
		Unlock("Art");
		StoryScreen.currentCharacter = StoryCharacter.Art;
		Start("StoryScreen");
		Player.Wait(2.5f);
		Assert.Equal("Art page 1", Text());
		Assert.Contains("Remmy_page_1", Player.Lines);
		Assert.Contains("GA: screen Art_Story_1", Player.Lines);
		Transform bubble = Player.Find("TextBubble").transform;
		Assert.True(bubble.localPosition.x > 0f);
		Player.Tap("TextBubble");
		Player.Wait(1f);
		Assert.Equal(0f, bubble.localPosition.x, 1);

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
		Assert.Equal(new[] { "OopsStory1", "OopsStory2" }, Pages());
		Assert.True(ball.isKinematic);
		Assert.False(ball.GetComponent<Collider2D>().enabled);
		float y = ball.transform.position.y;

		Next();
		Assert.Equal(new[] { "OopsStory1", "OopsStory2", "OopsStory3" }, Pages());
		Assert.False(ball.isKinematic);
		Assert.True(ball.GetComponent<Collider2D>().enabled);
		Assert.True(ball.transform.position.y < y - 100f);

		Next();
		Assert.Equal(new[] { "OopsStory2", "OopsStory3", "OopsStory4" }, Pages());
		Assert.True(ball.isKinematic);
		Assert.False(ball.GetComponent<Collider2D>().enabled);

		Player.Tap("HomeButton");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", ScreenFader.loadedScreen);
	}

	[Fact]
	public void StoryProps()
	{
		Rigidbody2D chunk = null, falling = null, weight = null;
		BendyRope rope = null;
		OpenWith("OopsStory1", page =>
		{
			GameObject tube = Scenes.Obj("Tube", page, -600f, 300f);
			tube.AddComponent<BoxCollider2D>().size = new Vector2(200f, 200f);
			tube.AddComponent<tk2dUIItem>();
			Scenes.Fate(tube, "Squirt:30");
			StoryFateTapToPlay tap = tube.AddComponent<StoryFateTapToPlay>();
			tap.sfx = "sfx_tube";
			tap.sfxID = "Oops";

			GameObject ropeGo = Scenes.Obj("Rope", page, 400f, 600f);
			ropeGo.AddComponent<RageSpline>();
			ropeGo.AddComponent<Rigidbody2D>().isKinematic = true;
			rope = ropeGo.AddComponent<BendyRope>();
			rope.segments = 4;
			rope.EndPoint = Scenes.Obj("End", ropeGo.transform).transform;
			rope.AttachedBody = weight = Scenes.Obj("Weight", page, 400f, 200f).AddComponent<Rigidbody2D>();

			Scenes.Obj("Star", page, 0f, 500f).AddComponent<Glitter>();
			chunk = Body(page, "Chunk", -1000f);
			chunk.gameObject.AddComponent<FreezeOffscreen>();
			falling = Body(page, "Falling", -1000f);
			falling.gameObject.AddComponent<ResetOffscreen>();
			Scenes.Fate(falling.gameObject, "Idle", "Spin");
		});

		FateAnimator tube = Player.Find("Tube").GetComponent<FateAnimator>();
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

		Assert.Equal(4, rope.transform.Cast<Transform>().Count(c => c.name.StartsWith("Segment")));
		RageSpline spline = rope.GetComponent<RageSpline>();
		Assert.Equal(12, spline.GetPointCount());
		weight.velocity = new Vector2(2000f, 0f);
		Player.Wait(1f);
		Transform lastSegment = rope.transform.Find("Segment3");
		Assert.True(Vector3.Distance(weight.transform.position, lastSegment.Find("RightEndCap").position) < 20f);
		Assert.True(Vector3.Distance(lastSegment.Find("RightEndCap").position, spline.GetPositionWorldSpace(6)) < 0.01f);

		Assert.NotNull(Player.Find("Star").transform.Find("Sparkles(Clone)").GetComponent<ParticleSystem>());

		Assert.True(chunk.isKinematic);
		Assert.Equal(Vector2.zero, chunk.velocity);
		Assert.False(chunk.GetComponent<Collider2D>().enabled);
		Assert.False(chunk.GetComponent<FreezeOffscreen>().enabled);
		Assert.True(chunk.transform.position.y < -1200f);

		falling.GetComponent<FateAnimator>().Play("Spin");
		falling.gravityScale = 1f;
		Player.Wait(1.5f);
		Assert.Equal(-1000f, falling.transform.position.y, 0);
		Assert.Equal(0f, falling.gravityScale);
		Assert.Equal("Idle", falling.GetComponent<FateAnimator>().currentSequence.name);
	}
}
