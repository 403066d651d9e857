/*
 * Drives each page of the Pet story through the shared World harness: every test opens the story
 * at one page, simulates taps, drags, holds and waits through Player, then checks animation
 * sequences, positions, spawned or destroyed objects and played sounds. Completed lists gather
 * sequence names as animations finish, so a test can assert the exact order of completed
 * sequences. Open and Asked bind the Pet character and its sound folder to the harness calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PetStoryTests : World
{
	/// <summary>
	/// Page 1 needs no Next taps; page n taps Next n-1 times with a 3 s wait after each.
	/// </summary>
	void Open(int page) { OpenStory(StoryCharacter.Pet, page); }

	/// <summary>
	/// True for a one-shot that played since the test began or for a loop that is still playing.
	/// </summary>
	static bool Asked(string sound) { return PlayedSound("SFX/Pet/" + sound); }

	[Fact]
	public void Page1SleepingPetToysAndSpring()
	{
		Open(1);
		Assert.True(Fate("PetStory1_Pet").IsPlayingSequence("SleepLoop"));
		Assert.True(Asked("sfx_story_snore_loop"));
		// At least one SleepyZ child under the anchor must already have risen above local y 100,
		// so the snore effect is moving when the page opens.
		Assert.Contains(Player.Find("SleepyZAnchor").transform.Cast<Transform>(), z => z.name == "SleepyZ" && z.localPosition.y > 100f);
		Player.Drag("PetStory1_Dangleball", 300f, 0f);
		// The drag has to register on the ball's mouse collider, which shows up in the logged
		// lines.
		Assert.Contains("HIT: PetStory1_Dangleball, MouseCollider", Player.Lines);
		Assert.True(Asked("sfx_petstory_puff ball_thud"));

		FateAnimator spring = Fate("Spring");
		// A 600-unit downward pull is enough to launch the spring; after 1.5 s it is back in
		// DragDown.
		Player.Drag("Spring", 0f, -600f);
		Assert.True(spring.IsPlayingSequence("Launch"));
		Assert.True(Asked("sfx_petstory_shortspring01"));
		Player.Wait(1.5f);
		Assert.Equal("DragDown", spring.currentSequence.name);
	}

	[Fact]
	public void Page1SpringLaunchesOnlyWhenPulledDownFarEnough()
	{
		Open(1);
		FateAnimator spring = Fate("Spring");
		// An upward drag leaves the spring in DragDown, so it does not launch.
		Player.Drag("Spring", 0f, 600f);
		Assert.Equal("DragDown", spring.currentSequence.name);
		Player.Wait(0.5f);
		// The 300-unit downward move, half the pull that launched in the first test, leaves
		// DragDown at 0.6 of its duration, checked to one decimal, so the sequence time follows
		// the pull.
		Move(Player.PointOf(spring.gameObject), new Vector3(0f, -300f), 10);
		Assert.Equal(0.6f, spring.currentSequenceTime / spring.currentSequence.duration, 1);
		// Released short of a launch, the spring returns to time 0 of DragDown within 0.5 s and
		// plays no spring sound.
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal("DragDown", spring.currentSequence.name);
		Assert.Equal(0f, spring.currentSequenceTime);
		Assert.False(Asked("sfx_petstory_shortspring01"));
	}

	[Fact]
	public void Page2FlungKibbleIsCaughtAndChewed()
	{
		Open(2);
		FateAnimator pet = Fate("PetStory2_Pet");
		List<string> seen = Completed(pet);
		// A rightward fling plays FlingR on the bowl.
		Player.Drag("Bowl", 900f, 450f);
		Assert.True(Fate("Bowl").IsPlayingSequence("FlingR"));
		// A second one, flung while it chews, bursts on the closed head.
		Player.Drag("Bowl", 900f, 450f);
		Assert.Null(GameObject.Find("FoodDead"));
		Player.Wait(2f);
		// After 2 s the pet must have completed exactly Catch, Chew and Swallow in that order,
		// with no second cycle from the kibble that burst.
		Assert.Equal(new[] { "Catch", "Chew", "Swallow" }, seen);
		Assert.Null(GameObject.Find("Food"));
		Assert.True(Asked("sfx_game_ chew_n_swallow"));
	}

	[Fact]
	public void Page2KibbleFollowsTheFingerAndADroppedOneCrunches()
	{
		Open(2);
		FateAnimator pet = Fate("PetStory2_Pet");
		List<string> seen = Completed(pet);
		// Moving the held bowl 100 left and 50 up over 5 frames must put the kibble at exactly
		// (-700, -300).
		Move(Player.PointOf(Player.Find("Bowl")), new Vector3(-100f, 50f), 5);
		Assert.Equal(new Vector2(-700f, -300f), (Vector2)Player.Find("Food").transform.position);
		// While the kibble is still held, the pet waits with an open mouth.
		Player.Wait(0.4f);
		Assert.True(pet.IsPlayingSequence("OpenIdle"));
		// Releasing after the leftward move flings to the left.
		Player.Release();
		Assert.True(Fate("Bowl").IsPlayingSequence("FlingL"));
		Player.Wait(1.5f);
		Assert.Null(GameObject.Find("Food"));
		// The dropped kibble is gone and its particles remain; the pet only opened and closed its
		// mouth, and there was no Catch.
		Assert.NotNull(GameObject.Find("FoodParticles(Clone)"));
		Assert.Equal(new[] { "MouthOpen", "MouthClose" }, seen);
		// Any sequence whose name begins with Idle passes.
		Assert.StartsWith("Idle", pet.currentSequence.name);
	}

	[Fact]
	public void Page3HoldingThePetDigsUpToys()
	{
		Open(3);
		FateAnimator pet = Fate("PetStory3_Pet");
		// A 1.5 s hold digs up more than four toys.
		Player.Hold("PetStory3_Pet", 1.5f);
		ToyScuttle[] toys = Object.FindObjectsOfType<ToyScuttle>();
		Assert.True(toys.Length > 4);
		// Each toy's sprite name is parsed as an integer after its first three characters and must
		// be between 1 and 15.
		Assert.All(toys, t => Assert.InRange(int.Parse(t.GetComponent<tk2dSprite>().CurrentSprite.name.Substring(3)), 1, 15));
		// At least one toy has to be above y 0 at z -1.
		Assert.Contains(toys, t => t.transform.position.y > 0f && t.transform.position.z == -1f);
		Assert.True(pet.IsPlayingSequence("DigStop"));
		// After 4 s the pet is idle again and no ToyScuttle is left.
		Player.Wait(4f);
		Assert.True(pet.IsPlayingSequence("Idle"));
		Assert.Empty(Object.FindObjectsOfType<ToyScuttle>());
	}

	[Fact]
	public void Page4SwipePushesToysAndTapsPlayTap()
	{
		Open(4);
		Transform pink = Player.Find("PetStory4_ToyPink").transform;
		// Swiping the pink toy 400 units right must carry it past x -500 within 0.5 s.
		Player.Drag("PetStory4_ToyPink", 400f, 0f);
		Player.Wait(0.5f);
		Assert.True(pink.position.x > -500f);
		// Separate taps on the teal toy and on the pet each start that object's Tap sequence; the
		// pet is idle again after 1 s.
		Player.Tap("PetStory4_ToyTeal");
		Player.Tap("PetStory4_Pet");
		Assert.True(Fate("PetStory4_ToyTeal").IsPlayingSequence("Tap"));
		Assert.True(Fate("PetStory4_Pet").IsPlayingSequence("Tap"));
		Assert.True(Asked("sfx_hangtoy_chewie_01"));
		Player.Wait(1f);
		Assert.True(Fate("PetStory4_Pet").IsPlayingSequence("Idle"));
	}

	[Fact]
	public void Page5DraggedPetFacesTheWayItMovesAndHovers()
	{
		Open(5);
		Transform pet = Player.Find("PetStory5_Pet").transform;
		// A 600-unit rightward drag moves the pet past x 200 and turns on only the FacingRight
		// child.
		Player.Drag("PetStory5_Pet", 600f, 0f);
		Assert.True(pet.position.x > 200f);
		Assert.True(pet.Find("FacingRight").gameObject.activeSelf);
		Assert.False(pet.Find("FacingLeft").gameObject.activeSelf);
		// With precision 0, both values are rounded to whole units, so the hover has to move y by
		// enough to change the rounded value within 0.5 s.
		float y = pet.position.y;
		Player.Wait(0.5f);
		Assert.NotEqual(y, pet.position.y, 0);
		Assert.True(pet.Find("FacingRight/Fate").GetComponent<FateAnimator>().IsPlayingSequence("FlyLoop"));
		// Dragging back to the left switches to the FacingLeft child.
		Player.Drag("PetStory5_Pet", -600f, 0f);
		Assert.True(pet.Find("FacingLeft").gameObject.activeSelf);
	}

	[Fact]
	public void Page6LiftedPetFallsSplashesAndBubblesPop()
	{
		Open(6);
		FateAnimator pet = Fate("PetStory6_Pet");
		// Both lists are hooked up before the lift, so they record only sequences that finish
		// afterwards.
		List<string> seen = Completed(pet), splash = Completed(Fate("Splash1"));
		// Lifts the pet 700 units over 60 frames, pressing at its transform position.
		Move(pet.transform.position, new Vector3(0f, 700f), 60);
		Assert.True(pet.transform.position.y > 300f);
		// After release and 2.5 s the pet has splashed, landed and gone idle at y -300, rounded to
		// whole units.
		Player.Release();
		Player.Wait(2.5f);
		Assert.Contains("Splash", splash);
		Assert.Contains("Land", seen);
		Assert.True(pet.IsPlayingSequence("Idle"));
		Assert.Equal(-300f, pet.transform.position.y, 0);
		Assert.True(Asked("sfx_slide whistle_down"));
		// The landing leaves four bubbles.
		PetStory6_Bubble[] bubbles = Object.FindObjectsOfType<PetStory6_Bubble>();
		Assert.Equal(4, bubbles.Length);

		// A tapped bubble pops within 0.5 s, and the other three are gone within 10 s more without
		// any taps.
		Player.Tap(bubbles[0].name);
		Player.Wait(0.5f);
		Assert.Equal(3, Object.FindObjectsOfType<PetStory6_Bubble>().Length);
		Player.Wait(10f);
		Assert.Empty(Object.FindObjectsOfType<PetStory6_Bubble>());
	}

	[Fact]
	public void Page7PetPopsTheCloudItTouches()
	{
		Open(7);
		// GameButton is absent when the page opens and appears after a 0.1 s hold on the pet.
		Assert.Null(GameObject.Find("GameButton"));
		Player.Wait(1.2f);
		// Picks the cloud nearest (-450, -100), then drags the pet by (-450, 100).
		Vector3 target = new Vector3(-450f, -100f);
		PetStory7_Cloud cloud = Object.FindObjectsOfType<PetStory7_Cloud>().OrderBy(c => Vector3.Distance(c.transform.position, target)).First();
		Player.Hold("PetStory7_Pet", 0.1f);
		Assert.NotNull(GameObject.Find("GameButton"));
		Player.Drag("PetStory7_Pet", -450f, 100f);
		Player.Wait(0.5f);
		// The == operator of UnityEngine.Object reports a destroyed object as null, so this passes
		// once the cloud is popped.
		Assert.True(cloud == null);
		// Any of the four numbered pop sounds counts.
		Assert.Contains(Enumerable.Range(1, 4), i => Asked("cloud_pop_" + i));
	}

	[Fact]
	public void Page7ReleasedPetDriftsBackAndATapDoesNotFlingIt()
	{
		Open(7);
		Transform pet = Player.Find("PetStory7_Pet").transform;
		// After being dragged 600 units right and released, the pet has drifted back to (0, -200)
		// within 5 s.
		Player.Drag("PetStory7_Pet", 600f, 0f);
		Assert.True(pet.position.x > 200f);
		Player.Wait(5f);
		Assert.Equal(new Vector2(0f, -200f), (Vector2)pet.position);
		// A tap must leave the pet at that spot.
		Player.Tap("PetStory7_Pet");
		Player.Wait(0.5f);
		Assert.Equal(new Vector2(0f, -200f), (Vector2)pet.position);
		Assert.True(Object.FindObjectsOfType<PetStory7_Cloud>().Length < 6);
	}
}
