/*
 * Plays each interactive page of the Goobert story by tapping, dragging and stepping frames, then
 * checks the page's animators, sounds and state. Open<T> opens the story at a page and returns the
 * page component that is active. Percent turns an animator's time into a fraction of its current
 * sequence. StepUntil advances the engine frame by frame until a condition holds, so a test can
 * wait for random or timed events. The last test turns pages away mid-play and expects the pages
 * it left to reset.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GoobertStoryTests : World
{
	T Open<T>(int page) where T : StoryPage
	{
		OpenStory(StoryCharacter.Goobert, page);
		// Picks the active page of type T. First throws if none is active.
		return UnityEngine.Object.FindObjectsOfType<T>().First(p => p.isActivePage);
	}

	/// <summary>
	/// The 3 s wait covers the page turn before the next page is used.
	/// </summary>
	static void Next() { Player.Tap("NextButton"); Player.Wait(3f); }
	/// <summary>
	/// Looks up the page's sound source under the Sound Manager's SFX/Goobert group.
	/// </summary>
	static AudioSource Sound(string name) { return GameObject.Find("Sound Manager").transform.Find("SFX/Goobert/" + name).GetComponent<AudioSource>(); }
	/// <summary>
	/// Time 0.5 into a 2 s sequence gives 0.25. A zero duration gives a non-finite float.
	/// </summary>
	static float Percent(FateAnimator a) { return a.currentSequenceTime / a.currentSequence.duration; }

	static void StepUntil(Func<bool> done)
	{
		// Stops after 600 frames even if the condition is still false. The assert below then fails
		// the test.
		for (int i = 0; i < 600 && !done(); i++)
			Engine.Step(Player.Frame);
		Assert.True(done());
	}

	[Fact]
	public void Page1TappingATubeFlowsSlimeInARandomColourPair()
	{
		GoobertStory1 page = Open<GoobertStory1>(1);
		Assert.True(PlayedSound("Music/All/GoobertStory"));
		FateAnimator tube = Fate("Tube2");
		Player.Tap("Tube2");
		Player.Wait(0.5f);
		// Half a second after the tap, the tube's flow is somewhere in its middle.
		Assert.InRange(Percent(tube), 0.3f, 0.7f);
		Assert.True(Sound("sfx_goobert_1_tubes").isPlaying);
		Func<string, FateSprite> layer = name => tube.transform.Find(name).GetComponent<FateSprite>();
		// The fill colour must be one of tubeColors. The bubble and cap must then use the entry at
		// the same index, so each tube gets a matching colour pair.
		int n = Array.IndexOf(page.tubeColors, layer("1-Fill").color);
		Assert.True(n >= 0);
		Assert.Equal(page.bubbleColors[n], layer("0-Bubble").color);
		Assert.Equal(page.tubeColors[n], layer("2-Cap").color);
		Assert.Equal(FateSpriteColorMode.OverrideColor, layer("1-Fill").colorMode);

		float flowing = Percent(tube);
		// A second tap while the tube is flowing does not restart it: the progress stays within
		// 0.1 of where it was.
		Player.Tap("Tube2");
		Assert.InRange(Percent(tube), flowing - 0.1f, flowing + 0.1f);
		Player.Wait(0.6f);
		Assert.False(page.tubes[1].isFlowing);
		// Once the flow is over, the animator rests at one end of its sequence.
		Assert.True(Percent(tube) == 0f || Percent(tube) == 1f);
	}

	[Fact]
	public void Page2StirringThePotAndPoppingABubbleMakeGoobertReact()
	{
		GoobertStory2 page = Open<GoobertStory2>(2);
		FateAnimator goobert = page.goobertIdler.GetComponent<FateAnimator>(), stir = Fate("Pot");
		// Moving the handle 300 units left turns the stir animation 12–20% of the way and raises
		// the slime loop above half volume.
		Move(Player.Find("Handle").transform.position, new Vector3(-300f, 0f), 20);
		Assert.InRange(Percent(stir), 0.12f, 0.2f);
		Assert.True(Sound("sfx_goobert_3_slime_loop_01").volume > 0.5f);
		// Steps until Goobert leaves IdleGlasses. Whatever he plays next must be one of his
		// reactions.
		StepUntil(() => !goobert.IsPlayingSequence("IdleGlasses"));
		Player.Release();
		Assert.Contains(goobert.currentSequence.name, page.goobertIdler.reactions);

		GoobertStory2_Bubble[] bubbles = page.GetComponentsInChildren<GoobertStory2_Bubble>();
		Func<GoobertStory2_Bubble> risen = () => bubbles.FirstOrDefault(b => b.GetComponent<FateAnimator>().IsPlayingSequence("IdleLoop"));
		// Waits for Goobert to be back in IdleBreathe with a bubble risen, so the reaction after
		// the tap can only come from that tap.
		StepUntil(() => goobert.IsPlayingSequence("IdleBreathe") && risen() != null);
		FateAnimator bubble = risen().GetComponent<FateAnimator>();
		Player.Tap(bubble.name);
		Assert.True(bubble.IsPlayingSequence("Tap"));
		Assert.True(Sound("sfx_goobert_2_pop_01").isPlaying);
		Assert.Contains(goobert.currentSequence.name, page.goobertIdler.reactions);
	}

	[Fact]
	public void Page3DraggingTheBallRunsGoobertDownTheLoopingCourse()
	{
		GoobertStory3 page = Open<GoobertStory3>(3);
		GameObject pieceA = page.content.Find("PieceA").gameObject, pieceB = page.content.Find("PieceB").gameObject;
		Move(page.ball.transform.position, new Vector3(0f, -500f), 20);
		Player.Wait(2f);
		// Dragging the ball down 500 units scrolls the course far up. Goobert's animator then
		// follows the ball's targetPercent to one decimal place.
		Assert.True(page.content.localPosition.y > 3500f);
		Assert.InRange(page.ball.targetPercent, 0.4f, 0.85f);
		Assert.Equal(page.ball.targetPercent, Percent(page.gooberts[0]), 1);
		Assert.True(Sound("sfx_goobert_3_slime_loop_01").volume > 0.1f);
		// At this point PieceB is the visible section. As the ball rolls back below 0.2, the two
		// pieces swap.
		Assert.False(pieceA.activeSelf);
		Assert.True(pieceB.activeSelf);
		StepUntil(() => page.ball.targetPercent < 0.2f);
		Assert.InRange(page.content.localPosition.y, 1800f, 6320f);
		Assert.True(pieceA.activeSelf);
		Assert.False(pieceB.activeSelf);
		Player.Release();
		// Releasing the ball makes its body kinematic.
		Assert.True(page.ball.rigidbody2D.isKinematic);
	}

	[Fact]
	public void Page4StretchingGoobertsHeadAndFlingingABerryAtHim()
	{
		GoobertStory4 page = Open<GoobertStory4>(4);
		GoobertStory4_Draw goobert = page.goobertHolder.GetComponentInChildren<GoobertStory4_Draw>();
		Transform head = goobert.head.transform;
		Vector3 rest = head.position;
		Move(rest, new Vector3(300f, 400f), 20);
		Player.Wait(0.3f);
		// The head follows the pointer exactly. The spline point at index necks.Length sits on the
		// head's Right anchor.
		Assert.Equal(rest + new Vector3(300f, 400f), head.position);
		Assert.Equal(head.Find("Right").position, goobert.rageSpline.GetPositionWorldSpace(goobert.necks.Length));
		Assert.Equal(0.65f, Percent(goobert.face), 2);
		Assert.Equal(1f, Sound("sfx_goobert_3_slime_loop_01").volume);
		Player.Release();
		Player.Wait(2f);
		// After release the head springs back to within 5 units of rest, and the slime loop goes
		// silent.
		Assert.True(Vector3.Distance(rest, head.position) < 5f);
		Assert.Equal(0f, Sound("sfx_goobert_3_slime_loop_01").volume);

		Transform berry = Player.Find("Berry1").transform;
		Move(berry.position, new Vector3(500f, -250f), 20);
		Player.Release();
		Player.Wait(0.3f);
		Assert.True(berry.position.x > 0f);
		// A berry flung to the right must start one of the four wall-hit sounds.
		Assert.Contains(Enumerable.Range(1, 4), i => Sound("sfx_goobert_4_wallhit_0" + i).isPlaying);
	}

	[Fact]
	public void Page5GoobertMovedUnderTheDripCatchesItAndMissedDripsFall()
	{
		GoobertStory5 page = Open<GoobertStory5>(5);
		FateAnimator water = null;
		// The assignment inside the lambda keeps the first water found dripping.
		StepUntil(() => (water = page.waters.FirstOrDefault(w => w.IsPlayingSequence("Drip"))) != null);
		// Moves Goobert sideways by the x gap between him and the drip, putting him under it.
		Player.Drag("GoobertBody", water.transform.position.x - page.goobert.transform.position.x, 0f);
		StepUntil(() => page.goobert.IsPlayingSequence("Catch"));
		Assert.True(Sound("sfx_goobert_5_splash_02").isPlaying);
		Assert.Equal("Default", water.currentSequence.name);

		FateAnimator other = page.waters.First(w => w != water);
		// A drip with no Goobert under it falls and then returns to Default.
		StepUntil(() => other.IsPlayingSequence("Fall"));
		Assert.False(page.goobert.IsPlayingSequence("Catch"));
		Player.Wait(1f);
		Assert.Equal("Default", other.currentSequence.name);
	}

	[Fact]
	public void Page6ScrollingTheShelfWalksGoobertToTheCentredBottle()
	{
		GoobertStory6 page = Open<GoobertStory6>(6);
		Player.Drag("ShelfBackground", -600f, 0f);
		// The shelf content moves by exactly the drag.
		Assert.Equal(-600f, page.scrollArea.contentContainer.transform.localPosition.x, 0);
		Player.Wait(0.5f);
		Assert.True(page.goobert.IsPlayingSequence("Walk"));
		Player.Wait(2.5f);
		// Goobert walks the opposite way to the drag, to +600, and bottles[1] ends at half its
		// sequence.
		Assert.Equal(600f, page.goobert.transform.localPosition.x, 0);
		Assert.Equal(0.5f, Percent(page.bottles[1]), 2);
		Assert.StartsWith("Idle", page.goobert.currentSequence.name);

		Player.Drag("ShelfBackground", 600f, 0f);
		Player.Wait(0.5f);
		// Dragging back flips Goobert's x scale to −1 and walks him back to 0.
		Assert.Equal(-1f, page.goobert.transform.localScale.x);
		Player.Wait(2.5f);
		Assert.Equal(0f, page.goobert.transform.localPosition.x, 0);
	}

	[Fact]
	public void Page7MirrorShowsTheFrontCameraUntilThePageIsLeft()
	{
		GoobertStory7 page = Open<GoobertStory7>(7);
		WebCamTexture camera = page.webCamPlane.renderer.material.mainTexture as WebCamTexture;
		Assert.True(page.webCamPlane.activeSelf);
		// On this page the mirror plane is shown and the front camera texture is playing.
		Assert.True(camera.isPlaying);
		Player.Wait(1f);
		Assert.NotNull(GameObject.Find("GameButton"));
		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		Assert.False(page.webCamPlane.activeSelf);
		Assert.False(camera.isPlaying);
		// Unity's overloaded == reports the texture as null once it is destroyed. Leaving the page
		// therefore stops the camera and destroys its texture.
		Assert.True(camera == null);
	}

	[Fact]
	public void TurningAwayResetsThePage()
	{
		GoobertStory4 page = Open<GoobertStory4>(4);
		GoobertStory4_Draw goobert = page.goobertHolder.GetComponentInChildren<GoobertStory4_Draw>();
		Transform berry = Player.Find("Berry1").transform;
		Vector3 start = berry.localPosition;
		Player.Drag("Berry1", 600f, 0f);
		Next();
		GoobertStory5 next = UnityEngine.Object.FindObjectOfType<GoobertStory5>();
		Player.Drag("GoobertBody", 500f, 0f);
		Player.Key(KeyCode.Escape);
		Player.Wait(3f);
		// Leaving page 4 destroys its drawn Goobert and leaves exactly one new one in its place.
		Assert.True(goobert == null);
		Assert.Single(page.goobertHolder.GetComponentsInChildren<GoobertStory4_Draw>());
		// The berry goes back to its start with no velocity, and page 5's Goobert goes back to x
		// 0.
		Assert.Equal(start, berry.localPosition);
		Assert.Equal(Vector2.zero, berry.rigidbody2D.velocity);
		Assert.Equal(0f, next.goobert.transform.localPosition.x);
	}
}
