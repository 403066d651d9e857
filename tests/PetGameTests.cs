// The Pet game's jobs (G5): the wheel menu, brush, dog toys, treats, carrot stick, cat toys, round over (A6), and the rules they rest on.
using UnityEngine;
using Xunit;

public class PetGameTests : World
{
	/// <summary>
	/// The pointer's last position, set by Press and moved by Move, so each Move starts where the
	/// previous one left off.
	/// </summary>
	Vector3 finger;

	void Open(float progress = 0f, int trophies = 0)
	{
		// Unlock and Start come first. The saved progress and trophy count are written before
		// fading to PetGame, and the screen that loads reads them, as Open(0.995f) giving 0.995
		// progress shows.
		Unlock("Pet");
		Start("PetGame");
		PlayerPrefs.SetFloat("PetGame_Progress", progress);
		PlayerPrefs.SetInt("PetTrophyCount", trophies);
		ScreenFader.FadeToScreen("PetGame", false);
		Player.Wait(1f);
	}

	static GameObject Pick(string item)
	{
		Player.Tap(item);
		Player.Wait(0.5f);
		// The tapped menu entry spawns a copy, found here by its (Clone) name.
		return Player.Find(item + "(Clone)");
	}

	void Press(GameObject go)
	{
		finger = Player.PointOf(go);
		Player.Press(finger);
	}

	void Move(float x, float y, int frames = 10)
	{
		Vector3 from = finger;
		finger = new Vector3(x, y, from.z);
		// Starting at 1 makes the last frame land exactly on the target. With 10 frames, each step
		// covers a tenth of the way.
		for (int i = 1; i <= frames; i++)
		{
			Player.PointerAt(Vector3.Lerp(from, finger, i / (float)frames));
			Engine.Step(Player.Frame);
		}
	}

	void Feed()
	{
		// A treat adds 0.01, so from 0.995 one feed gives 1.005 and fills the bar.
		Press(Pick("CrackerTreat"));
		Move(50f, -300f, 30);
		Player.Wait(1.5f);
		Player.Release();
		Player.Wait(0.5f);
	}

	static string Anim() { return Pet.animator.currentSequence.name; }
	static float Progress() { return PetGame.instance.gameComplete; }

	[Fact]
	public void WheelMenuSpinsAndSpawnsTheItemPicked()
	{
		Open();
		Assert.True(PetGame.menuExpanded);
		Transform wheel = Player.Find("WheelMenu").transform;
		finger = wheel.position + new Vector3(500f, 0f, 0f);
		Player.Press(finger);
		Move(wheel.position.x, wheel.position.y + 500f);
		Player.Release();
		float angle = wheel.eulerAngles.z;
		Player.Wait(0.2f);
		// The wheel is still turning 0.2 s after release, so a swipe keeps it spinning.
		Assert.NotEqual(angle, wheel.eulerAngles.z);
		Assert.Null(PetGame.onScreenItem);

		GameObject brush = Pick("DogBrush");
		Assert.False(PetGame.menuExpanded);
		Assert.Equal(Player.Find("ItemSpawn").transform.position, brush.transform.position);
		Player.Tap("MenuTab");
		Player.Wait(0.5f);
		Assert.True(PetGame.menuExpanded);
		Pick("CatBrush");
		// Picking a second item replaces the first: the dog brush is destroyed with a smoke puff.
		Assert.True(brush == null);
		Assert.True(Player.Find("SmokePFX(Clone)").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void BrushThePet()
	{
		Open();
		Press(Pick("DogBrush"));
		Move(300f, -450f, 20);
		for (int i = 0; i < 8; i++)
			Move(i % 2 == 0 ? 450f : 150f, -450f);
		Assert.Equal("DogBrushLoop", Anim());
		Assert.True(Progress() > 0f);
		Player.Release();
		Player.Wait(2.5f);
		Assert.Equal("Default", Anim());
	}

	[Fact]
	public void DogToyBegBiteTugAndSpin()
	{
		Open();
		GameObject duck = Pick("DuckToy");
		Press(duck);
		Player.Wait(0.1f);
		Assert.Equal("DogToySelected", Anim());
		Player.Wait(1.5f);
		Move(-100f, -275f);
		Player.Wait(0.5f);
		// Brought near the mouth, the duck is parented to the pet. Pulling it 300 further left
		// then stretches it.
		Assert.Equal(Pet.instance.transform, duck.transform.parent);
		Move(-400f, -275f);
		Assert.True(duck.GetComponent<DogToy>().stretch > 1f);
		Player.Wait(5f);
		Assert.True(duck == null);
		// Only the spin layer of the toy used, the duck, is shown.
		Assert.True(Pet.animator.GetLayerVisibility("Duck Toy Spin"));
		Assert.False(Pet.animator.GetLayerVisibility("Bone Toy Spin"));
		Player.Release();
		Player.Wait(2f);
		Assert.Equal("Default", Anim());
	}

	[Fact]
	public void TreatMakesThePetSadFarAndEatsItNear()
	{
		Open();
		GameObject treat = Pick("BoneTreat");
		Press(treat);
		Move(-900f, 500f);
		Player.Wait(1.5f);
		// Held far off at (-900, 500), the treat makes the pet sad. Brought to the mouth, it is
		// eaten.
		Assert.Equal("HoldSad", Anim());
		Move(50f, -300f, 30);
		Player.Wait(1.5f);
		Assert.True(treat == null);
		Assert.Equal(0.01f, Progress(), 4);
	}

	[Fact]
	public void CarrotStickMakesThePetFly()
	{
		Open();
		Press(Pick("CarrotStick").transform.Find("Stick").gameObject);
		float sky = Player.Find("Sky").transform.position.x;
		Move(-200f, 500f);
		Player.Wait(1.2f);
		Assert.Equal("FlyLoop", Anim());
		for (int i = 0; i < 6; i++)
			Move(i % 2 == 0 ? -700f : -400f, 700f);
		Assert.True(Pet.instance.transform.position.y > -450f);
		// Swaying the stick keeps the pet in the air and scrolls the sky.
		Assert.NotEqual(sky, Player.Find("Sky").transform.position.x);
		Assert.True(Progress() > 0f);
		Player.Release();
		Player.Wait(1.5f);
		// Released, the pet drops back to the ground at y -450.
		Assert.Equal(-450f, Pet.instance.transform.position.y);
	}

	[Fact]
	public void CatToyOnAStringGetsBatted()
	{
		Open();
		Press(Pick("MouseToy"));
		Move(-200f, 100f);
		for (int i = 0; i < 8; i++)
			Move(-200f, i % 2 == 0 ? 300f : 100f, 5);
		Assert.Equal("CatToyLoop", Anim());
		Assert.True(Progress() > 0f);
		Assert.True(PlayedSound("SFX/Pet/toy_jingle_loop"));
		Player.Release();
	}

	[Fact]
	public void RoundOverSavesTheTrophyAndReplayReloads()
	{
		Open(0.995f);
		Assert.Equal(0.995f, Progress());
		Feed();
		Player.Wait(2.5f);
		RoundOver roundOver = Object.FindObjectOfType<RoundOver>();
		Assert.NotNull(roundOver.transform.Find("PetTrophy(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("PetTrophy"));
		Assert.Equal(1, PlayerPrefs.GetInt("PetTrophyCount"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("PetGame_Progress"));
		PetGame game = PetGame.instance;
		Player.Press(Player.PointOf(roundOver.transform.Find("Replay").gameObject));
		Player.Release();
		Player.Wait(1f);
		// Replay builds a new PetGame instance that starts at 0 progress.
		Assert.NotSame(game, PetGame.instance);
		Assert.Equal(0f, Progress());
		Assert.Null(Object.FindObjectOfType<RoundOver>());

		Open(0.995f, 1);
		Feed();
		Player.Wait(2.5f);
		// The second round starts from one trophy and ends with two.
		Assert.Equal(2, PlayerPrefs.GetInt("PetTrophyCount"));
		Player.Press(Player.PointOf(Object.FindObjectOfType<RoundOver>().transform.Find("Home").gameObject));
		Player.Release();
		Player.Wait(0.5f);
		Assert.Equal("SelectScreen", Application.loadedLevelName);

		// Opened as the player's first scene, with no screen fader, the round over saves under the key the game loads.
		Engine.Reset();
		PlayerPrefs.SetFloat("PetGame_Progress", 0.995f);
		Engine.Build(Scenes.Services);
		Application.LoadLevel("PetGame");
		Player.Wait(1f);
		Feed();
		Player.Wait(2.5f);
		// The count goes from 2 to 3, so earlier prefs survive Engine.Reset and the launch without
		// a fader saves under the same keys.
		Assert.Equal(3, PlayerPrefs.GetInt("PetTrophyCount"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("PetGame_Progress"));
	}

	[Fact]
	public void RulesOfTrophiesAndProgress()
	{
		// At 30 trophies a full bar earns nothing.
		Open(0.995f, 30);
		Feed();
		Player.Wait(2.5f);
		// With 30 trophies, the full bar brings no round-over screen.
		Assert.Null(Object.FindObjectOfType<RoundOver>());
		Assert.Equal(30, PlayerPrefs.GetInt("PetTrophyCount"));

		// A brush held still on the pet adds nothing; progress only grows while it moves.
		Open();
		Press(Pick("CatBrush"));
		Move(300f, -450f, 20);
		Player.Wait(1f);
		Assert.Equal("CatBrushLoop", Anim());
		float progress = Progress();
		Player.Wait(1f);
		// Progress is unchanged after a still second, and a 150 move raises it.
		Assert.Equal(progress, Progress());
		Move(450f, -450f);
		Assert.True(Progress() > progress);
		Player.Release();

		// Home saves the progress of this screen.
		progress = Progress();
		Player.Tap("Home");
		Player.Wait(0.5f);
		Assert.Equal(progress, PlayerPrefs.GetFloat("PetGame_Progress"));
		Assert.Equal("SelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void RulesOfLettingGo()
	{
		// A treat dropped far away is not eaten and the pet stays sad; dropped at the mouth it is.
		Open();
		GameObject treat = Pick("FishTreat");
		Press(treat);
		Move(-900f, 500f);
		Player.Release();
		Player.Wait(2f);
		Assert.Equal("HoldSad", Anim());
		// Not eaten, the treat object still exists and can be pressed again.
		Assert.NotNull(treat);
		Press(treat);
		Move(50f, -300f);
		Player.Release();
		Player.Wait(0.5f);
		Assert.True(treat == null);
		Assert.Equal(0.01f, Progress(), 4);

		// A dog toy let go before the bite: the pet gives up.
		Press(Pick("BoneToy"));
		Player.Wait(0.5f);
		// Let go half a second in, the toy is dropped before the pet bites, and the pet returns to
		// Default.
		Player.Release();
		Player.Wait(2.5f);
		Assert.Equal("Default", Anim());

		// The carrot stick stays within the stick bounds; let go, the pet lands.
		GameObject stick = Pick("CarrotStick").transform.Find("Stick").gameObject;
		Press(stick);
		Move(-2000f, 2000f);
		// The drag to (-2000, 2000) is clamped, leaving the stick at (-1000, 750).
		Assert.Equal(new Vector2(-1000f, 750f), (Vector2)stick.transform.position);
		Player.Wait(1.2f);
		Player.Release();
		Player.Wait(1.5f);
		Assert.Equal("FlyLand", Anim());
		Assert.Equal(-450f, Pet.instance.transform.position.y);
	}
}
