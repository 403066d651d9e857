// Pet's story pages 1-7: each page root with its page script, the pet and props its fields and look-ups name, blank Fate animators with the sequences and triggers the scripts play.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The Pet sounds of the story and the game the app keeps under Resources/Sounds/SFX/Pet and VoiceOver/Pet; loaded as the select screen's LoadCharacter would, once SoundManager is up.
	static void PetSounds()
	{
		// Each folder's sound names are passed to Sounds as one '|'-joined string.
		Sounds("SFX/Pet", "sfx_story_snore_loop|sfx_petstory_shortspring01|sfx_petstory_puff ball_thud|sfx_game_food_pickup|sfx_game_toy_menu_in|sfx_game_toy_menu_out|sfx_game_aah_0#3"
			+ "|sfx_game_ chew_n_swallow|sfx_game_food_throw_0#3|sfx_game_dig_swipe_0#4|sfx_Dig_toysqueak_0#4|sfx_hangtoy_chewie_01|sfx_story_hanging_toy_thump_0#4|flap_#4|sfx_slide whistle_up"
			+ "|sfx_slide whistle_down|sfx_chewie_splash_0#2|sfx_bathbubble_pop_0#4|cloud_pop_#4|toy_hit_#4|toy_squeak_#2|toy_jingle|toy_jingle_loop|growl_#7|sfx_chewie_beg|sfx_game_sad_chewie|pet_nom_0#3"
			+ "|sfx_game_dog_pant_loop|stomp_#3|mdenuwheel_tick");
		Sounds("VoiceOver/Pet", "Chewie_page_#7|Chewie Is A Playful Little_2_Crumbsters|He Loves His Squeaky_1_Crumbsters|Hes Having So Much_3_Crumbsters|I Bet He Would Love_3_Crumbsters"
			+ "|He Even Likes To Chase_1_Crumbsters");
	}

	/// <summary>
	/// Like Box, but this helper adds only a BoxCollider2D of the given size, solid unless trigger
	/// is set. It is used for the spring, the mouth, the two head hit areas and the page 6 ground.
	/// </summary>
	static GameObject PetBox(string name, Transform parent, float x, float y, float w, float h, bool trigger = false)
	{
		GameObject go = Obj(name, parent, x, y);
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return go;
	}

	// The invisible body that follows the finger, its trigger named as PetStory1_Toy looks for it.
	static Rigidbody2D PetFinger(Transform page)
	{
		// The body starts 2000 below the page origin. Being kinematic, it is not moved by gravity
		// or forces.
		Rigidbody2D body = Add<Rigidbody2D>(Obj("MouseBody", page, 0f, -2000f));
		body.isKinematic = true;
		Add<CircleCollider2D>(Obj("MouseCollider", body.transform)).radius = 60f;
		// The body's own object has no collider, so GetComponentInChildren finds the MouseCollider
		// child and makes it the trigger.
		body.GetComponentInChildren<Collider2D>().isTrigger = true;
		return body;
	}

	/// <summary>
	/// Page 1 holds the sleeping pet and an anchor where SleepyZ prefabs appear. It also has the
	/// finger body with PetStoryFingerPush, a ball hanging from a four-segment BendyRope, and a
	/// spring.
	/// </summary>
	static void PetStory1()
	{
		PetStory1 page = Page<PetStory1>("PetStory1");
		Transform root = page.transform;
		page.PetFate = Fate(Obj("PetStory1_Pet", root, 0f, -300f), "SleepLoop:60:loop");
		page.SleepyZAnchor = Obj("SleepyZAnchor", root, 150f, -100f).transform;
		tk2dSprite z = Add<tk2dSprite>(Obj("SleepyZ"));
		z.SetSprite("SleepyZ");
		// The Z sprite is built unparented and only its prefab is kept on the page.
		page.SleepyZPrefab = Engine.Prefab(z.gameObject);
		page.MouseBody = PetFinger(root);
		Add<PetStoryFingerPush>(page.MouseBody.gameObject);
		GameObject ball = Box("PetStory1_Dangleball", root, -500f, 300f, 200f, 200f, true);
		Add<PetStory1_Toy>(ball);
		GameObject rope = Obj("BendyRope", root, -500f, 800f);
		Add<RageSpline>(rope);
		Add<Rigidbody2D>(rope).isKinematic = true;
		BendyRope bendy = Add<BendyRope>(rope);
		bendy.segments = 4;
		bendy.EndPoint = Obj("EndPoint", rope.transform).transform;
		// The ball's non-kinematic Rigidbody2D, created here, is what the rope's end holds.
		bendy.AttachedBody = Add<Rigidbody2D>(ball);
		GameObject spring = PetBox("Spring", root, 500f, 200f, 200f, 400f);
		// The spring is a solid 200×400 box with three sequences: drag down, hold and launch.
		Fate(spring, "DragDown:30", "HoldLoop:30", "Launch:30");
		Add<PetStory1_Spring>(spring);
	}

	/// <summary>
	/// Page 2 has a bowl tapped to fling food prefabs, food kept between bounds at x = ±1100, and a
	/// mouth zone that eats food. Two head areas react to hits, and every food-handling part shares
	/// one particle prefab.
	/// </summary>
	static void PetStory2()
	{
		PetStory2 page = Page<PetStory2>("PetStory2");
		Transform root = page.transform;
		GameObject bowl = Box("Bowl", root, -600f, -350f, 400f, 200f, true);
		page.Bowl = bowl.GetComponent<tk2dUIItem>();
		page.FateBowl = Fate(bowl, "Idle", "FlingL:15", "FlingR:15");
		GameObject pet = Obj("PetStory2_Pet", root, 500f, -100f);
		page.FatePet = Fate(pet, "Default", "Idle1:60", "Idle2:60", "MouthOpen:10", "OpenIdle:30", "Catch:10", "Chew:20", "Swallow:10", "MouthClose:10");
		page.FoodParticlePrefab = Engine.Prefab(Add<ParticleSystem>(Obj("FoodParticles")).gameObject);
		GameObject food = Obj("Food");
		Add<tk2dSprite>(food);
		Add<CircleCollider2D>(food).radius = 40f;
		Add<Rigidbody2D>(food);
		Add<PetStory2_Food>(food);
		page.FoodPrefab = Engine.Prefab(food);
		page.LeftBound = Obj("LeftBound", root, -1100f).transform;
		page.RightBound = Obj("RightBound", root, 1100f).transform;
		PetStory2_Eat mouth = Add<PetStory2_Eat>(PetBox("Mouth", pet.transform, -150f, 50f, 300f, 300f, true));
		// The mouth uses the same pet animator and particle prefab as the page, so eating plays on
		// the page's pet.
		mouth.PetFate = page.FatePet;
		mouth.FoodParticlePrefab = page.FoodParticlePrefab;
		// HeadClosed is 600×400 on the head's centre and HeadOpen is 300×500, 150 to the right.
		// Each is a trigger with its own PetStory2_Hit.
		page.PetHits = new[] { PetBox("HeadClosed", pet.transform, 0f, 50f, 600f, 400f, true), PetBox("HeadOpen", pet.transform, 150f, 0f, 300f, 500f, true) };
		foreach (GameObject hit in page.PetHits)
			Add<PetStory2_Hit>(hit).FoodParticlePrefab = page.FoodParticlePrefab;
	}

	static void PetStory3()
	{
		PetStory3 page = Page<PetStory3>("PetStory3");
		GameObject pet = Box("PetStory3_Pet", page.transform, 0f, -200f, 500f, 400f, true);
		page.PetItem = pet.GetComponent<tk2dUIItem>();
		// Only Idle is marked to loop here. The dig sequences play by length alone (15, 20 and
		// 15).
		page.PetFate = Fate(pet, "Idle:30:loop", "DigStart:15", "DigLoop:20", "DigStop:15");
		page.StartPoint = Obj("StartPoint", page.transform, 0f, -300f).transform;
		GameObject toy = Obj("Toy");
		Add<tk2dSprite>(toy);
		Add<Rigidbody2D>(toy);
		Add<ToyScuttle>(toy);
		page.Toy = Engine.Prefab(toy);
	}

	/// <summary>
	/// Makes a 250×250 tappable trigger with idle and tap sequences and PetStory4_FateTap. It
	/// returns the FateAnimator found on it, which page 4 uses both for the pet and, through its
	/// gameObject, for each toy.
	/// </summary>
	static FateAnimator PetTapFate(string name, Transform parent, float x, float y)
	{
		GameObject go = Box(name, parent, x, y, 250f, 250f, true);
		Fate(go, "Idle:30:loop:play", "Tap:15");
		Add<PetStory4_FateTap>(go);
		return go.GetComponent<FateAnimator>();
	}

	static void PetStory4()
	{
		PetStory4 page = Page<PetStory4>("PetStory4");
		Transform root = page.transform;
		page.MouseBody = PetFinger(root);
		Add<PetStory4_Mouse>(page.MouseBody.gameObject);
		page.PetFate = PetTapFate("PetStory4_Pet", root, 0f, -350f);
		string[] toys = { "PetStory4_ToyPink", "PetStory4_ToyOrange", "PetStory4_ToyTeal" };
		for (int i = 0; i < toys.Length; i++)
		{
			// Toy i sits at x = 600·i − 600, which gives −600, 0 and 600, all at y = 300.
			GameObject toy = PetTapFate(toys[i], root, i * 600f - 600f, 300f).gameObject;
			Rigidbody2D body = Add<Rigidbody2D>(toy);
			body.gravityScale = 0f;
			// With no gravity and a drag of 3, a pushed toy drifts and slows to a stop instead of
			// falling.
			body.drag = 3f;
			Add<PetStory4_Toy>(toy);
		}
	}

	static void PetStory5()
	{
		PetStory5 page = Page<PetStory5>("PetStory5");
		GameObject pet = Box("PetStory5_Pet", page.transform, 100f, 0f, 400f, 400f, true);
		page.PetItem = pet.GetComponent<tk2dUIItem>();
		Add<Rigidbody2D>(pet).isKinematic = true;
		// Select runs once per name, so FacingLeft and FacingRight each get their own "Fate" child
		// with the same sequences. ToArray keeps that left-then-right order.
		page.PetFates = new[] { "FacingLeft", "FacingRight" }.Select(n => Fate(Obj("Fate", Obj(n, pet.transform).transform), "FlyLoop:30:loop@10=Flap", "Hover:30")).ToArray();
		page.PetMiddle = Obj("PetMiddle", pet.transform);
		page.DangleLegs = new[] { Fate(Obj("Leg", pet.transform, 0f, -200f), "DangleLeg:30") };
		page.DangleArms = new[] { Fate(Obj("Arm", pet.transform, 100f, -100f), "DangleArm:30") };
		// Both lists point to the same empty array.
		page.FrontItems = page.BackItems = new Collider2D[0];
	}

	static void PetStory6()
	{
		PetStory6 page = Page<PetStory6>("PetStory6");
		Transform root = page.transform;
		GameObject pet = Box("PetStory6_Pet", root, 0f, -300f, 400f, 400f, true);
		page.dragButton = pet.GetComponent<tk2dUIItem>();
		page.pet = Fate(pet, "Idle:30:loop", "Fall:30", "Land:15");
		Add<Rigidbody2D>(pet);
		page.petPhysics = Add<PetStory6_Pet>(pet);
		page.petWing = Fate(Obj("Wing", pet.transform, 0f, 100f), "Idle:30", "Flap:10@5=Flap", "Land:10");
		page.tub = Fate(Obj("Tub", root, 0f, -500f), "Idle:30", "Splash:20");
		// The 1200×100 ground sits at y = −550, so its top is at −500. It has no Rigidbody2D, so
		// RestingFloor only ever lifts bodies on it and is never pushed down itself.
		Add<RestingFloor>(PetBox("Ground", root, 0f, -550f, 1200f, 100f));
		// There are two splash animators, placed at ±300 above the tub.
		page.splashes = new[] { Fate(Obj("Splash1", root, -300f, -350f), "Splash:15"), Fate(Obj("Splash2", root, 300f, -350f), "Splash:15") };
		page.bubbleHolder = Obj("Bubbles", root, 0f, -400f).transform;
		GameObject bubble = Obj("Bubble");
		Add<CircleCollider2D>(bubble).radius = 80f;
		Add<tk2dUIItem>(bubble);
		Fate(Obj("BubbleFate", bubble.transform), "Pop:10");
		// bubblePrefab is the PetStory6_Bubble component on the bubble object itself.
		page.bubblePrefab = Add<PetStory6_Bubble>(bubble);
		Engine.Prefab(bubble);
	}

	static void PetStory7()
	{
		PetStory7 page = Page<PetStory7>("PetStory7");
		Transform root = page.transform;
		GameObject pet = Box("PetStory7_Pet", root, 0f, -200f, 300f, 300f, true);
		page.PetItem = pet.GetComponent<tk2dUIItem>();
		Add<Rigidbody2D>(pet).gravityScale = 0f;
		page.PetFate = Fate(Obj("PetFate", pet.transform), "Loop:30:loop@10=Flap");
		PetStory7_Wrap wrap = Add<PetStory7_Wrap>(pet);
		// The two bounds are opposite corners of a 2000×1200 box around the page origin.
		wrap.LeftBound = Obj("LeftBound", root, -1000f, -600f).transform;
		wrap.RightBound = Obj("RightBound", root, 1000f, 600f).transform;
		page.FrontItems = page.BackItems = new Collider2D[0];
		GameObject cloud = Obj("Cloud");
		Fate(cloud, "Idle:30:loop:play", "Hit:10");
		Add<PetStory7_Cloud>(cloud);
		// The single cloud object becomes a one-entry prefab array.
		page.CloudPrefabs = new[] { Engine.Prefab(cloud) };
		// The anchors sit at x = ±900, 1000 below the page origin.
		page.Anchors = new[] { Obj("AnchorL", root, -900f, -1000f).transform, Obj("AnchorR", root, 900f, -1000f).transform };
	}
}

// Stands in for the contact response of Unity's 2D physics (the Physics2D stand-in reports contacts but pushes nothing apart): while the finger is down, its body on Pet page 1 carries a solid body it runs through at the finger's speed.
class PetStoryFingerPush : MonoBehaviour
{
	/// <summary>
	/// last is the finger body's position at the end of the previous frame. speed is its velocity
	/// in units per second.
	/// </summary>
	Vector2 last, speed;

	void LateUpdate()
	{
		// On the press frame, last still holds the old position and would give a jump, so both the
		// press frame and a released button give zero speed. For example, a move of 12 units in
		// 0.02 s gives 600 units/s.
		speed = Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) ? ((Vector2)transform.position - last) / Time.deltaTime : Vector2.zero;
		last = transform.position;
	}

	/// <summary>
	/// While the finger is moving, any non-kinematic, non-trigger body overlapping its trigger has
	/// its velocity set to the finger's speed. A still finger (zero speed) leaves the body alone.
	/// </summary>
	void OnTriggerStay2D(Collider2D c)
	{
		Rigidbody2D b = c.attachedRigidbody;
		if (b && !b.isKinematic && !c.isTrigger && speed != Vector2.zero)
			b.velocity = speed;
	}
}
