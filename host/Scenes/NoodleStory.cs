// Noodle's story pages NoodleStory1..7 and the Noodle sounds they play: blank placeholders with the objects, bodies, colliders, Fate sequences/triggers and fields the page scripts use.
using UnityEngine;

public static partial class Scenes
{
	// The Noodle sounds the app keeps under Resources/Sounds/SFX/Noodle and VoiceOver/Noodle (Noodle has no download); loaded as the select screen's LoadCharacter would, once SoundManager is up.
	static void NoodleSounds()
	{
		Sounds("SFX/Noodle", "sfx_noodle_1_flour_poof_01|sfx_noodle_1_pan_0#3|sfx_noodle_2_soup_loop_01|sfx_noodle_2_bubble_pop_01|char_noodle_2_Idle|char_noodle_2_Nod|char_noodle_2_Spin"
			+ "|char_noodle_3_Whee_0#4|sfx_noodle_3_splash_01|salad_#5|sfx_noodle_4_dough_loop_01|char_noodle_5_Spin_0#4|sfx_noodle_5_pizza_twirl_loop_01|dough_hit_face_#3|char_noodle_5_Toss|dough_down"
			+ "|char_noodle_6_Oven_0#6|sfx_noodle_6_smoke_loop|sfx_noodle_6_smoke|char_noodle_7_Idle1|char_noodle_7_Idle2|char_noodle_7_OpenNod|char_noodle_7_OpenBrows|char_noodle_7_Open_0#6"
			+ "|char_noodle_7_Burp_0#4|sfx_noodle_7_cookie_toss_01|sfx_noodle_7_munch_01|pickup_cookie_#3|sfx_shake_chocolates_01|cinnamon-shaking-02|coconut_0#2|chomp-0#4|sfx_noodle_game_flour_putdown_02"
			+ "|scrape_pan_loop|sfx_noodle_game_flour_pickup_01|flour scoop drop|sugar bag up|oil pitcher up|sfx_spin_eggs_01|sfx_crack_eggs_01|rolling_pin_loop|sfx_smallcrack_eggs_01|sugar bag down"
			+ "|oil pitcher down|baking chocolate slide|sfx_sugar_pour_01|sugar bag slide|sfx_oil_pour_01|oil Drop to bowl|oil pitcher slide in|baking chocolate scrape|baking chocolate scoop drop"
			+ "|sfx_noodleneck_game_cookie_cutter_swish|pan_swipe_transition|sfx_cookie_cutter_01|sfx_oven_bell_01|sfx_plate_knock_01|oven_beep|char_noodle_Game_idle#3|sfx_swallow|sfx_lick_chops|jug_hit"
			+ "|char_noodle_Game_nod|char_noodle_Game_dance|sfx_mustache_mixer_01|sfx_noodleneck_game_splorty_splort_|screen_splat_#2");
		Sounds("VoiceOver/Noodle", "Noodleneck_page_#7|Cut The Butter At_3_Crumbsters|Pour The Flour Into_1_Crumbsters|Pour The Oil Into_2_Crumbsters|Shake The Bag of_2_Crumbsters"
			+ "|Shake The Cinammon_NEW_1_Sir Noodleneck|Tap The Eggs To Crack_2_Crumbsters|Pour The Sugar Into_1_Crumbsters|Shave The Coconut_2_Crumbsters|Place The Cookie Cutters_1_Crumbsters"
			+ "|Scrape The Extra Dough_1_Crumbsters|Roll The Rolling Pin_2_Crumbsters");
	}

	// Noodle standing on the floor (his page lets him fall once it is played): a body with a box, the floor under him stopping his fall.
	static GameObject NoodleBody(string name, Transform page, bool item, params string[] fate)
	{
		// Noodle's box is 300 by 300 at y -300, and the item flag goes straight to Box. The Fate
		// sequences go onto the same object, so the returned object carries the box, the body and
		// the animator together.
		GameObject noodle = Box(name, page, 0f, -300f, 300f, 300f, item);
		// Kinematic, so gravity leaves him in place until something switches the body to dynamic.
		Add<Rigidbody2D>(noodle).isKinematic = true;
		Fate(noodle, fate);
		// Each call makes its own ground as a page child, so pages 3 and 5 each get one. If Box
		// centres its size on the given point, the ground's top edge (-500 + 50) meets Noodle's
		// bottom edge (-300 - 150) at -450. He therefore starts already touching it.
		Add<RestingFloor>(Box("Ground", page, 0f, -500f, 2048f, 100f));
		return noodle;
	}

	/// <summary>
	/// Only the flour keeps its script on its own object without being stored on the page; every
	/// other object here ends up in a page field.
	/// </summary>
	static void NoodleStory1()
	{
		NoodleStory1 p = Page<NoodleStory1>("NoodleStory1");
		p.noodle = Fate(Obj("Noodle1", p.transform, -600f, -300f), "Default", "Idle1:60", "Idle2:60", "Idle3:60", "Dance:60", "Nod:30");
		p.dragButton = Box("Stove", p.transform, 0f, 0f, 2048f, 1536f, true, 10f).GetComponent<tk2dUIItem>();
		// The finger starts at y -2000, far below the 1536-tall stove area, so its collider
		// touches nothing until it is moved. Being kinematic, it pushes the dynamic pans without
		// being pushed back.
		GameObject finger = Obj("Finger", p.transform, 0f, -2000f);
		Add<CircleCollider2D>(finger).radius = 60f;
		Add<Rigidbody2D>(finger).isKinematic = true;
		p.finger = finger.transform;
		p.pans = new NoodleStory1_Pan[3];
		// Pans sit in a row at x = 200 + 250·i, which gives 200, 450 and 700. panNum counts from
		// 1, so Pan1 has panNum 1 and Pan3 has panNum 3.
		for (int i = 0; i < 3; i++)
		{
			GameObject pan = Obj("Pan" + (i + 1), p.transform, 200f + 250f * i, 0f);
			Add<CircleCollider2D>(pan).radius = 100f;
			// With zero gravity the dynamic pans hover where they are placed, while collisions
			// such as the finger's can still move them.
			Add<Rigidbody2D>(pan).gravityScale = 0f;
			p.pans[i] = Add<NoodleStory1_Pan>(pan);
			p.pans[i].panNum = i + 1;
		}
		GameObject flour = Box("Flour", p.transform, -200f, -400f, 300f, 200f, true, -1f);
		Add<ParticleSystem>(flour);
		Add<NoodleStory1_Flour>(flour);
	}

	static void NoodleStory2()
	{
		NoodleStory2 p = Page<NoodleStory2>("NoodleStory2");
		p.noodle = Fate(Obj("Noodle2", p.transform, -500f, 0f), "Idle:60", "Nod:30", "Spin:45");
		// There are three bubbles at y -300 and x = 100 + 300·i, giving 100, 400 and 700. Each has
		// its own collider, tk2dUIItem and script for separate taps, and the page stores none of
		// them.
		for (int i = 0; i < 3; i++)
		{
			GameObject bubble = Obj("Bubble" + (i + 1), p.transform, 100f + 300f * i, -300f);
			Add<CircleCollider2D>(bubble).radius = 80f;
			Add<tk2dUIItem>(bubble);
			Fate(bubble, "Default", "Rise:20", "IdleLoop:30", "Tap:15");
			Add<NoodleStory2_Bubble>(bubble);
		}
	}

	static void NoodleStory3()
	{
		NoodleStory3 p = Page<NoodleStory3>("NoodleStory3");
		// Noodle is built with item true, like each Box here that is read for a tk2dUIItem, so the
		// next line finds one. That one object serves as drag button, animator and host of
		// NoodleStory3_Noodle.
		GameObject noodle = NoodleBody("Noodle3", p.transform, true, "Idle:30", "Fall:30", "Land:15");
		p.dragButton = noodle.GetComponent<tk2dUIItem>();
		p.noodle = noodle.GetComponent<FateAnimator>();
		p.noodler = Add<NoodleStory3_Noodle>(noodle);
		// The salad sits below Noodle at y -400, between the two splashes at x -300 and 300 (y
		// -350).
		p.salad = Fate(Obj("Salad", p.transform, 0f, -400f, -1f), "Idle:30", "Start:15", "Splash:20");
		p.splashes = new[] { Fate(Obj("Splash1", p.transform, -300f, -350f), "Start", "Splash:15"), Fate(Obj("Splash2", p.transform, 300f, -350f), "Start", "Splash:15") };
	}

	static void NoodleStory4()
	{
		NoodleStory4 p = Page<NoodleStory4>("NoodleStory4");
		GameObject trot = Box("Trot", p.transform, -400f, -200f, 300f, 400f, true);
		p.dragButton = trot.GetComponent<tk2dUIItem>();
		p.trot = Fate(trot, "Trot:20:loop");
		p.dough = Fate(Obj("DoughSheet", p.transform, 0f, -400f), "Roll:60");
		// These are two empty markers with no colliders, giving the page script the ends of the
		// trot at x -800 and 800.
		p.left = Obj("LeftEnd", p.transform, -800f, -200f).transform;
		p.right = Obj("RightEnd", p.transform, 800f, -200f).transform;
	}

	static void NoodleStory5()
	{
		NoodleStory5 p = Page<NoodleStory5>("NoodleStory5");
		// Built with item false here, so the drag button comes from the Grab child below rather
		// than from Noodle's own box.
		GameObject noodle = NoodleBody("Noodle", p.transform, false, "Wobble:30", "Still:30", "#Bulge");
		p.noodle = noodle.GetComponent<FateAnimator>();
		GameObject grab = Box("Grab", noodle.transform, 0f, 0f, 300f, 300f, true);
		// As a trigger, the Grab box senses touches without colliding with Noodle's own box, which
		// it overlaps exactly as a 300 by 300 child at his centre.
		grab.collider2D.isTrigger = true;
		p.dragButton = grab.GetComponent<tk2dUIItem>();
		// Noodle gets a RestingFloor of his own besides the Ground below him. The dough body
		// starts above him at y -100.
		Add<RestingFloor>(noodle);
		GameObject dough = Obj("Dough", p.transform, 0f, -100f);
		Add<Rigidbody2D>(dough);
		Add<RageSpline>(dough);
		NoodleStory5_Dough d = p.dough = Add<NoodleStory5_Dough>(dough);
		d.rageSpline = dough.GetComponent<RageSpline>();
		// Three colliders split the dough: a 300-wide, 100-tall middle, and two thinner 200-wide,
		// 60-tall ends 270 to either side. All are children, so they move with the dough's body.
		d.left = Box("Left", dough.transform, -270f, 0f, 200f, 60f).GetComponent<BoxCollider2D>();
		d.middle = Box("Middle", dough.transform, 0f, 0f, 300f, 100f).GetComponent<BoxCollider2D>();
		d.right = Box("Right", dough.transform, 270f, 0f, 200f, 60f).GetComponent<BoxCollider2D>();
		d.spin = Add<tk2dSprite>(Obj("Spin", noodle.transform, 0f, 200f));
		// Passing true lets this find a FateSprite under Noodle even when it sits on an inactive
		// child.
		d.bulge = noodle.GetComponentInChildren<FateSprite>(true);
		GameObject spinner = Obj("Spinner", p.transform, 700f, 400f);
		Add<CircleCollider2D>(spinner).radius = 150f;
		Add<tk2dUIItem>(spinner);
		Fate(spinner, "Wobble:30", "Tap:20");
		Add<NoodleStory5_Spinning>(spinner);
	}

	static void NoodleStory6()
	{
		NoodleStory6 p = Page<NoodleStory6>("NoodleStory6");
		p.oven = Fate(Obj("Oven", p.transform, 0f, -300f), "OvenLoop:30");
		p.smokeHolder = Obj("SmokeHolder", p.transform, 0f, 200f).transform;
		// The smoke is made without a page parent and handed to Engine.Prefab only after its item
		// and animator are set. The page keeps its NoodleStory6_Smoke as smokePrefab, while
		// smokeHolder is a separate marker 200 above the page centre.
		GameObject smoke = Obj("Smoke");
		Add<CircleCollider2D>(smoke).radius = 100f;
		NoodleStory6_Smoke s = p.smokePrefab = Add<NoodleStory6_Smoke>(smoke);
		s.item = Add<tk2dUIItem>(smoke);
		s.animator = Fate(smoke, "Spawn:15", "Idle:30", "Tap:15");
		Engine.Prefab(smoke);
	}

	static void NoodleStory7()
	{
		NoodleStory7 p = Page<NoodleStory7>("NoodleStory7");
		GameObject noodle = Obj("Noodle7", p.transform, 500f, 0f);
		p.noodle = Fate(noodle, "Idle1:60", "Idle2:60", "OpenNod:30", "OpenBrows:30", "Burp:30@15=Burp", "Open:10", "OpenIdle:30", "Close:10", "Bite:15");
		// particles is a one-element array. Both particle systems are Noodle's children 100 above
		// his centre, so they move with him.
		p.particles = new[] { Add<ParticleSystem>(Obj("BurpParticles", noodle.transform, 0f, 100f)) };
		p.blast = Add<ParticleSystem>(Obj("Blast", noodle.transform, 0f, 100f));
		// The bite area is a 300 by 300 trigger at the same spot, and its script is given the page
		// directly.
		GameObject bite = Box("BiteArea", noodle.transform, 0f, 100f, 300f, 300f);
		p.biteArea = bite.GetComponent<Collider2D>();
		p.biteArea.isTrigger = true;
		Add<NoodleStory7_BiteArea>(bite).page = p;
		p.cookiePile = Box("CookiePile", p.transform, -700f, -500f, 400f, 300f, true).GetComponent<tk2dUIItem>();
		p.cookieHolder = Obj("Cookies", p.transform).transform;
		// The cookie starts with its collider disabled and a kinematic body, so it neither
		// collides nor falls until a script changes it.
		GameObject cookie = Obj("Cookie");
		Add<CircleCollider2D>(cookie).radius = 60f;
		cookie.collider2D.enabled = false;
		Add<Rigidbody2D>(cookie).isKinematic = true;
		Add<NoodleStory7_Cookie>(cookie);
		p.cookiePrefab = Engine.Prefab(cookie);
	}
}
