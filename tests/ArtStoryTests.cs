/*
 * Tests cover seven pages of Art's story, each opened at a page number through OpenStory. They
 * drive presses, drags and taps through Player and check FateAnimator sequences, sprite names and
 * transforms. Two tests leave a page with NextButton and come back with Escape to check what a
 * page resets on return.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArtStoryTests : World
{
	void Open(int page) { OpenStory(StoryCharacter.Art, page); }

	[Fact]
	public void Page1PressingTheTubeSquirtsPaintUntilReleased()
	{
		Open(1);
		FateAnimator tube = Fate("PaintTube"), flow = tube.transform.Find("PaintFlow").GetComponent<FateAnimator>();
		// The press is held, not tapped. The squirt and splash loops last only until Release,
		// after which the tube plays End and the flow is hidden.
		Player.Press(Player.PointOf(tube.gameObject));
		Player.Wait(1.5f);
		Assert.True(tube.IsPlayingSequence("SquirtingLoop"));
		Assert.True(flow.IsPlayingSequence("SplashLoop"));
		Assert.Contains(Player.Find("Ripples").transform.Cast<Transform>(), r => r.gameObject.activeSelf);
		Player.Release();
		Player.Wait(1f);
		Assert.Equal("End", tube.currentSequence.name);
		Assert.False(flow.gameObject.activeSelf);
	}

	[Fact]
	public void Page2PullingTheTailFlingsPaint()
	{
		Open(2);
		Player.Drag("Tail", -500f, 0f);
		Player.Wait(2f);
		FateAnimator[] splats = Player.Find("Wall").GetComponentsInChildren<FateAnimator>();
		Assert.NotEmpty(splats);
		// Every paint splat on the wall is tinted red, blue, yellow or green.
		Assert.All(splats, s => Assert.Contains(s.tintColor, new[] { Color.red, Color.blue, Color.yellow, Color.green }));
	}

	[Fact]
	public void Page3TurningBrushesAndTappingHiddenArt()
	{
		Open(3);
		Transform brush = Player.Find("Brush1").transform;
		Player.Drag("Brush1", 300f, 0f);
		// Dragging 300 to the right turns the brush to 330 degrees, which is minus 30.
		Assert.Equal(330f, brush.localEulerAngles.z, 1);
		// Single throws unless exactly one hidden art exists on the page.
		ArtStory3_HiddenArt art = Object.FindObjectsOfType<ArtStory3_HiddenArt>().Single();
		Player.Tap(art.name);
		Assert.True(Fate("Burst").IsPlayingSequence("Burst"));
		Assert.True(art.art.IsPlayingSequence("BrushPose"));
		Player.Wait(1.5f);
		// After the burst, every brush not holding the art rests at 30 or 330 degrees, once
		// rounded.
		foreach (ArtStory3_Brush b in Object.FindObjectsOfType<ArtStory3_Brush>().Where(b => b.transform != art.transform.parent))
			Assert.Contains(Mathf.Round(b.transform.localEulerAngles.z), new[] { 30f, 330f });
	}

	[Fact]
	public void Page4TappingArtMakesHimGlitterJumpToAnotherSpot()
	{
		Open(4);
		ArtStory4_ArtSpot spot = Object.FindObjectsOfType<ArtStory4_ArtSpot>().Single();
		bool sparkled = false;
		// Steps 120 single frames, checking each one, so a short-lived sparkle is caught on
		// whatever frame it exists.
		for (int i = 0; i < 120; i++)
		{
			Engine.Step(Player.Frame);
			sparkled |= Object.FindObjectsOfType<ArtStory4_Sparkle>().Length > 0;
		}
		Assert.True(sparkled);
		Player.Tap(spot.name);
		Player.Wait(0.5f);
		Assert.Equal("GlitterJump", spot.art.currentSequence.name);
		Player.Wait(3f);
		// After the jump there is still exactly one spot, but a different one.
		Assert.NotEqual(spot, Object.FindObjectsOfType<ArtStory4_ArtSpot>().Single());
	}

	[Fact]
	public void Page5HoldingArtSharpensThePencilThenANewOneComes()
	{
		Open(5);
		ArtStory5_Pencil pencil = Player.Find("Pencil").GetComponent<ArtStory5_Pencil>();
		// Saves the dull shaft's colour, so the end can check that the new pencil has another
		// colour.
		Color color = pencil.dullShaft.color;
		Player.Press(Player.PointOf(Player.Find("ArtBlast")));
		Player.Wait(1f);
		Assert.True(Fate("ArtBlast").IsPlayingSequence("BlastLoop"));
		Assert.Contains(Player.Find("Shavings").transform.Cast<Transform>(), s => s.gameObject.activeSelf);
		Player.Release();
		Player.Wait(1f);
		Assert.True(pencil.sharp.activeSelf);
		Player.Tap("ArtBlast");
		Assert.False(Fate("ArtBlast").IsPlayingSequence("BlastLoop"));
		Player.Wait(3f);
		Assert.True(pencil.dull.activeSelf);
		Assert.Equal(0f, pencil.states.localPosition.y);
		Assert.NotEqual(color, pencil.dullShaft.color);
	}

	[Fact]
	public void Page6ArtJumpsIntoATappedPuddleWhichGrows()
	{
		Open(6);
		Transform puddle = Player.Find("Puddle3").transform;
		Player.Tap("Puddle3");
		Player.Wait(3f);
		// Art ends in front of the tapped puddle, one unit nearer on z.
		Assert.Equal(puddle.localPosition - Vector3.forward, Player.Find("Art6").transform.localPosition);
		Assert.Equal("Puddle2", puddle.GetComponent<tk2dSprite>().CurrentSprite.name);
	}

	[Fact]
	public void Page7GalleryShowsDrawingsAndArtWalksAlong()
	{
		Directory.CreateDirectory(dataFolder);
		// A 4 by 3 PNG saved as a drawing named Dragon becomes a gallery frame whose photo texture
		// is 4 pixels wide.
		File.WriteAllBytes(Path.Combine(dataFolder, "Crumbsters_Art_Dragon.png"), new Texture2D(4, 3).EncodeToPNG());
		Open(7);
		Assert.StartsWith("Apples_Gallery", Player.Find("Apples").transform.Find("Photo").GetComponent<tk2dSpriteFromTexture>().texture.name);
		Assert.Equal(4, Player.Find("Dragon").transform.Find("Photo").GetComponent<tk2dSpriteFromTexture>().texture.width);

		Transform walker = Player.Find("ArtWalker").transform;
		Player.Drag("GalleryWall", -1000f, 0f);
		Player.Wait(3f);
		// The walker's x equals 1024 minus Content's x. For example, Content at -900 puts the
		// walker at 1924.
		Assert.Equal(1024f - Player.Find("Content").transform.localPosition.x, walker.localPosition.x, 1);
		Assert.True(walker.localPosition.x > 1900f);
		Assert.NotNull(GameObject.Find("GameButton"));

		Transform frame = Player.Find("Dragon").transform;
		float tilt = frame.localEulerAngles.z;
		Player.Drag("Dragon", 300f, 0f);
		// DeltaAngle compares the angles across the 0/360 wrap.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(frame.localEulerAngles.z, tilt)) > 10f);
		tk2dSprite lamp = Player.Find("Lamp2").GetComponent<tk2dSprite>();
		string lit = lamp.CurrentSprite.name;
		Player.Tap("Lamp2");
		Assert.NotEqual(lit, lamp.CurrentSprite.name);
		Player.Tap("MrScarfyNeck");
		Assert.True(Player.Find("MrScarfyNeck").GetComponent<ArtStory7_Monster>().fateAnimator.IsPlayingSequence("Tap"));
	}

	[Fact]
	public void Page3ArtFoundBeforeCanBeFoundAgainWhenThePageComesBack()
	{
		Open(3);
		HashSet<string> found = new HashSet<string>();
		while (true)
		{
			ArtStory3_HiddenArt art = Object.FindObjectsOfType<ArtStory3_HiddenArt>().Single();
			Player.Tap(art.name);
			Assert.True(Fate("Burst").IsPlayingSequence("Burst"));
			// The loop ends when a hidden art that was found before turns up again after leaving
			// the page and coming back.
			if (!found.Add(art.name))
				break;
			Player.Tap("NextButton");
			Player.Wait(3f);
			Player.Key(KeyCode.Escape);
			Player.Wait(3f);
		}
	}

	[Fact]
	public void Page6PuddleGrowsUpToPuddle5AndIsResetWhenThePageComesBack()
	{
		Open(6);
		tk2dSprite puddle = Player.Find("Puddle2").GetComponent<tk2dSprite>();
		// Six taps grow the puddle no further than Puddle5. Coming back resets it to Puddle1 and
		// moves Art to Puddle1's spot.
		for (int i = 0; i < 6; i++)
		{
			Player.Tap("Puddle2");
			Player.Wait(1.5f);
		}
		Assert.Equal("Puddle5", puddle.CurrentSprite.name);
		Player.Tap("NextButton");
		Player.Wait(3f);
		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		Assert.Equal("Puddle1", puddle.CurrentSprite.name);
		Assert.Equal(Player.Find("Puddle1").transform.localPosition - Vector3.forward, Player.Find("Art6").transform.localPosition);
	}
}
