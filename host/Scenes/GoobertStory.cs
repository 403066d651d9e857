// Goobert's story pages GoobertStory1..7 and the Goobert sounds they play: blank placeholders with the objects, colliders, joints, Fate sequences/triggers and fields the page scripts use.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The Goobert sounds the app keeps under Resources/Sounds/SFX/Goobert and VoiceOver/Goobert; loaded as the select screen's LoadCharacter would, once SoundManager is up.
	public static void GoobertStorySounds()
	{
		// Registers Goobert's story sound effects with the Sounds helper under SFX/Goobert, taking
		// one list whose entries are separated by '|'.
		Sounds("SFX/Goobert", "sfx_goobert_1_tubes|sfx_goobert_2_pot_loop_01|sfx_goobert_2_pop_01|sfx_goobert_3_slime_loop_01|char_goobert_Blink|sfx_goobert_4_wallhit_0#4|sfx_goobert_5_nozzle_0#2"
			+ "|sfx_goobert_5_drip_01|sfx_goobert_5_splash_02|char_goobert_5_Catch_0#3|sfx_goobert_6_walk_loop|sfx_goobert_6_blink_01|char_goobert_IdleBreathe|char_goobert_IdleGlasses_0#3|char_goobert_Excited"
			+ "|char_goobert_Nod|goobert_game_blender_finish|sfx_blender_button_click_01|sfx_blender_spin_01|char_goobert_PointHint|sfx_player_drinks_01|sfx_goobert_drinks_01|sfx_fruit_toss_0#2|Dull thud"
			+ "|food_in_blender_dropsplat_0#2|sfx_chop_fruit_01|sfx_peel_fruit_01|char_goobert_LookLeft|char_goobert_Scratch|char_goobert_WrongSelect|char_goobert_BlenderJump|char_goobert_GetDrink"
			+ "|char_goobert_Dizzy|char_goobert_ReturnJump|sfx_glass_clink_01|goobert_straw_extend01|sfx_cup_fill_01|goobert_straw_retract02|sfx_goobert_burp_01|char_goobert_Burp|sfx_lid_pop_01|goobert_foodput_down");
		// The voice-over lines, both page narration and spoken prompts, go under
		// VoiceOver/Goobert.
		Sounds("VoiceOver/Goobert", "Goobert_page_#7|Were Ready To Blend_NEW_3_Goobert|Woah What A Ride_3_Crumbsters|Now Were Ready to Put The Cap_1_Crumbsters|Grab The Apple_2_Crumbsters"
			+ "|Grab The Avocado_1_Crumbsters|Grab The Banana_2_Crumbsters|Grab The Blueberries_1_Crumbsters|Grab The Carrot_1_Crumbsters|Grab The Grapes_2_Crumbsters|Grab The Kiwi_1_Crumbsters"
			+ "|Grab The Orange_2_Crumbsters|Grab The Pear_1_Crumbsters|Grab The Strawberries_3_Crumbsters|Now Put It On_2_Crumbsters|Now Slice It Up_2_Crumbsters|Now Peel It_1_Crumbters"
			+ "|Now Drop It In The_2_Crumbsters|Touch The Glass To_3_Crumbsters");
	}

	/// <summary>
	/// Adds the shared Goobert idle set, appends the page's specs, and configures GoobertIdler with
	/// the sequence names used in that set. Joined to the prefix, "IdleGlasses" gives
	/// "char_goobert_IdleGlasses", a name that also appears in GoobertStorySounds' list.
	/// </summary>
	static GoobertIdler GoobertFate(GameObject go, params string[] specs)
	{
		Fate(go, new[] { "IdleBreathe:60", "IdleGlasses:60", "Excited:30", "Nod:30", "#EyeR", "#EyeL", "#BlinkR", "#BlinkL" }.Concat(specs).ToArray());
		GoobertIdler idler = Add<GoobertIdler>(go);
		idler.idleBreatheName = "IdleBreathe";
		idler.idles = new[] { "IdleGlasses" };
		idler.reactions = new[] { "Excited", "Nod" };
		idler.charSoundPrefix = "char_goobert_";
		return idler;
	}

	static void GoobertStory1()
	{
		GoobertStory1 page = Page<GoobertStory1>("GoobertStory1");
		page.tubeColors = new[] { Color.green, Color.magenta, Color.cyan };
		page.bubbleColors = new[] { Color.yellow, Color.white, Color.blue };
		// Three tubes at x -600, 0 and 600, each 300 by 700. The script array keeps that order, so
		// tube i lines up with tubeColors[i] and bubbleColors[i].
		page.tubes = Enumerable.Range(0, 3).Select(i =>
		{
			GameObject tube = Box("Tube" + (i + 1), page.transform, i * 600f - 600f, 0f, 300f, 700f, true);
			Fate(tube, "Tap:30", "#Bubble", "#Fill", "#Cap");
			return Add<GoobertStory1_Tube>(tube);
		}).ToArray();
	}

	static void GoobertStory2()
	{
		GoobertStory2 page = Page<GoobertStory2>("GoobertStory2");
		Transform root = page.transform;
		page.stir = Fate(Obj("Pot", root, -200f, -100f), "Stir:60");
		page.dragButton = Box("Handle", root, 0f, -450f, 200f, 200f, true).GetComponent<tk2dUIItem>();
		// Left and Right sit 400 to each side of the drag handle, at the handle's height of -450.
		page.left = Obj("Left", root, -400f, -450f).transform;
		page.right = Obj("Right", root, 400f, -450f).transform;
		page.goobertIdler = GoobertFate(Obj("GoobertFate", root, 700f, -200f));
		for (int i = 0; i < 3; i++)
		{
			// The bubbles are children of the pot at x -300, 0 and 300, 250 up and 10 nearer the
			// camera. A radius 80 circle collider with a tk2dUIItem makes each one tappable.
			GameObject bubble = Obj("Bubble" + (i + 1), page.stir.transform, i * 300f - 300f, 250f, -10f);
			Add<CircleCollider2D>(bubble).radius = 80f;
			Add<tk2dUIItem>(bubble);
			Fate(bubble, "Default:1", "Rise:30", "IdleLoop:30", "Tap:15");
			Add<GoobertStory2_Bubble>(bubble);
		}
	}

	static void GoobertStory3()
	{
		GoobertStory3 page = Page<GoobertStory3>("GoobertStory3");
		// The content starts 2000 up, while the dragger and ball sit at -2000 inside it. That puts
		// them at the page origin at first, with the rest of the course further down.
		Transform content = page.content = Obj("Content", page.transform, 0f, 2000f).transform;
		Rigidbody2D dragger = Add<Rigidbody2D>(Obj("Dragger", content, 0f, -2000f));
		dragger.isKinematic = true;
		page.dragger = dragger.transform;
		GameObject ball = Obj("Ball", content, 0f, -2000f, -10f);
		Add<CircleCollider2D>(ball).radius = 80f;
		Add<Rigidbody2D>(ball).isKinematic = true;
		// The ball hangs on a hinge from the kinematic dragger. Both bodies are kinematic, so the
		// physics engine moves neither one by itself.
		Add<HingeJoint2D>(ball).connectedBody = dragger;
		page.dragButton = Add<tk2dUIItem>(ball);
		page.ball = Add<GoobertStory3_Ball>(ball);
		// The two Gooberts sit at content y -2500 and -5000, which is page y -500 and -3000 before
		// the content moves.
		page.gooberts = new[] { -2500f, -5000f }.Select((y, i) =>
		{
			GameObject goobert = Obj("Goobert" + (i + 1), content, 500f, y);
			Fate(goobert, "Slide:120", "#FaceOpen", "#FaceBlink");
			Add<GoobertStory3_Goobert>(goobert);
			return goobert.GetComponent<FateAnimator>();
		}).ToArray();
		// The course the path creator baked: trigger points named by their percent, one loop of 4520 down from -1800.
		Transform path = Obj("Path", content).transform;
		for (int i = 0; i < 100; i++)
		{
			// Point i is named i / 100 with four decimals and placed 45.2 * i below -1800. For
			// example, i = 25 gives "0.2500" at -2930, and the last point, i = 99, gives "0.9900"
			// at -6274.8.
			CircleCollider2D point = Add<CircleCollider2D>(Obj((i / 100f).ToString("0.0000"), path, 0f, -1800f - 45.2f * i));
			point.radius = 100f;
			point.isTrigger = true;
		}
		GameObject pieceA = Obj("PieceA", content, 0f, -3000f), pieceB = Obj("PieceB", content, 0f, -5000f);
		// PieceB starts hidden, so PieceA is the piece shown on the first run down.
		pieceB.SetActive(false);
		GoobertStory3_Trigger[] switches = { GoobertSwitch("Switch1", content, -3500f), GoobertSwitch("Switch2", content, -5800f) };
		// Switch1 (y -3500) turns PieceB on and PieceA off, and Switch2 (y -5800) does the
		// reverse. The chained assignments share one array between the two switches.
		switches[0].ons = switches[1].offs = new[] { pieceB };
		switches[0].offs = switches[1].ons = new[] { pieceA };
		GoobertStory3_Bubbles bubbles = Add<GoobertStory3_Bubbles>(Obj("Bubbles", content, 600f, -3000f));
		GameObject bubble = Obj("Bubble");
		Add<tk2dSprite>(Obj("Sprite", bubble.transform)).SetSprite("Bubble");
		bubbles.bubblePrefab = Engine.Prefab(bubble);
		// Four bubbles use a path of three points at 0, 800 and 1600 above the Bubbles object.
		bubbles.numBubbles = 4;
		bubbles.pathPoints = Obj("BubblePath", bubbles.transform).transform;
		for (int i = 0; i < 3; i++)
			Obj("Point" + i, bubbles.pathPoints, 0f, 800f * i);
	}

	/// <summary>
	/// Makes a 400 by 100 trigger box at (0, y) under parent, carrying the switch script whose ons
	/// and offs the caller fills in.
	/// </summary>
	static GoobertStory3_Trigger GoobertSwitch(string name, Transform parent, float y)
	{
		GameObject go = Obj(name, parent, 0f, y);
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(400f, 100f);
		box.isTrigger = true;
		return Add<GoobertStory3_Trigger>(go);
	}

	static void GoobertStory4()
	{
		GoobertStory4 page = Page<GoobertStory4>("GoobertStory4");
		Transform root = page.transform;
		// Only the holder belongs to the page. The stretching Goobert is built unparented and
		// becomes a prefab below, and the page keeps its Draw script.
		page.goobertHolder = Obj("GoobertHolder", root, 0f, -450f).transform;
		GameObject goobert = Obj("GoobertStretch");
		Rigidbody2D body = Add<Rigidbody2D>(goobert);
		body.isKinematic = true;
		Add<BoxCollider2D>(Obj("Body", goobert.transform, 0f, -100f)).size = new Vector2(500f, 200f);
		GoobertStory4_Draw draw = Add<GoobertStory4_Draw>(goobert);
		draw.controlDistance = 40;
		// The three neck segments sit at y 50, 150 and 250, and GoobertSides gives each one Right
		// and Left points. The head at 350 also gets a Bottom point.
		draw.necks = new[] { 50f, 150f, 250f }.Select(y => GoobertSides(Obj("Neck", goobert.transform, 0f, y).transform, "Right", "Left")).ToArray();
		GameObject head = GoobertSides(Obj("Head", goobert.transform, 0f, 350f).transform, "Right", "Bottom", "Left").gameObject;
		Add<CircleCollider2D>(head).radius = 150f;
		draw.head = Add<tk2dUIItem>(head);
		Rigidbody2D headBody = Add<Rigidbody2D>(head);
		// The head ignores gravity and keeps its rotation.
		headBody.gravityScale = 0f;
		headBody.fixedAngle = true;
		SpringJoint2D spring = Add<SpringJoint2D>(head);
		spring.connectedBody = body;
		// The spring joins the head to the kinematic base body with anchor (0, 350), the head's
		// own resting height. Frequency 2 and damping 0.3 let it bounce back after a pull.
		spring.connectedAnchor = new Vector2(0f, 350f);
		spring.frequency = 2f;
		spring.dampingRatio = 0.3f;
		draw.face = Fate(Obj("Face", head.transform), "Look:30", "#EyeR", "#EyeL", "#BlinkR", "#BlinkL");
		draw.rageSpline = Add<RageSpline>(Obj("Outline", goobert.transform));
		draw.dragger = Obj("Dragger", goobert.transform, 0f, 350f);
		Add<Rigidbody2D>(draw.dragger).isKinematic = true;
		// The dragger is kinematic and hinged to the head body, so moving the dragger pulls the
		// head against the spring.
		Add<HingeJoint2D>(draw.dragger).connectedBody = headBody;
		page.goobertPrefab = Engine.Prefab(goobert).GetComponent<GoobertStory4_Draw>();
		for (int i = 0; i < 2; i++)
		{
			// The berries sit at x -700 and 700, 200 up and 10 nearer the camera. With zero
			// gravity and drag 0.5 they drift and slow down rather than fall.
			GameObject berry = Obj("Berry" + (i + 1), root, i * 1400f - 700f, 200f, -10f);
			Add<CircleCollider2D>(berry).radius = 100f;
			Rigidbody2D rb = Add<Rigidbody2D>(berry);
			rb.gravityScale = 0f;
			rb.drag = 0.5f;
			GoobertStory4_Berry b = Add<GoobertStory4_Berry>(berry);
			b.page = page;
			b.item = Add<tk2dUIItem>(berry);
			Add<ResetOffscreen>(berry);
		}
	}

	/// <summary>
	/// Adds one child per side name: "Right" at (100, 0), "Left" at (-100, 0), "Bottom" at (0,
	/// -100), and any other name at the origin. It returns t so calls can be chained.
	/// </summary>
	static Transform GoobertSides(Transform t, params string[] sides)
	{
		for (int i = 0; i < sides.Length; i++)
			Obj(sides[i], t, sides[i] == "Right" ? 100f : sides[i] == "Left" ? -100f : 0f, sides[i] == "Bottom" ? -100f : 0f);
		return t;
	}

	static void GoobertStory5()
	{
		GoobertStory5 page = Page<GoobertStory5>("GoobertStory5");
		Transform root = page.transform;
		// One 300 by 400 object carries the drag item, the idler (extended with Walk and Catch)
		// and the FateAnimator that the page reads back.
		GameObject goobert = Box("GoobertBody", root, 0f, -300f, 300f, 400f, true);
		page.goobertIdler = GoobertFate(goobert, "Walk:30", "Catch:30");
		page.goobert = goobert.GetComponent<FateAnimator>();
		page.dragButton = goobert.GetComponent<tk2dUIItem>();
		// Water and nozzle i share the same x, -400 or 400. The water is at y 0 and its nozzle
		// above at 400, so each index pairs one side.
		page.waters = new[] { -400f, 400f }.Select((x, i) => Fate(Obj("Water" + (i + 1), root, x, 0f), "Default:1", "Drip:30@20=Drip", "Fall:20")).ToArray();
		page.sprays = new[] { -400f, 400f }.Select((x, i) => Add<ParticleSystem>(Obj("Nozzle" + (i + 1), root, x, 400f))).ToArray();
		// Left and Right are at x -800 and 800, the same height as the Goobert body.
		page.left = Obj("Left", root, -800f, -300f).transform;
		page.right = Obj("Right", root, 800f, -300f).transform;
	}

	static void GoobertStory6()
	{
		GoobertStory6 page = Page<GoobertStory6>("GoobertStory6");
		tk2dUIScrollableArea scroll = page.scrollArea = Add<tk2dUIScrollableArea>(Obj("ScrollArea", page.transform));
		Transform shelf = (scroll.contentContainer = Obj("Shelf", scroll.transform)).transform;
		scroll.backgroundUIItem = Box("ShelfBackground", scroll.transform, 0f, -500f, 2048f, 400f, true).GetComponent<tk2dUIItem>();
		// The shelf is 3848 long with 2048 visible, a scroll range of 1800. That is exactly the x
		// of the last bottle, with the bottles at 0, 600, 1200 and 1800.
		scroll.ContentLength = 3848f;
		scroll.VisibleAreaLength = 2048f;
		page.bottleButtons = Enumerable.Range(0, 4).Select(i => Add<tk2dUIItem>(Obj("Bottle" + (i + 1), shelf, i * 600f, 150f))).ToArray();
		// Each bottle's Fate goes on a BottleFate child of its button, so bottles[i] belongs to
		// bottleButtons[i].
		page.bottles = page.bottleButtons.Select(b => Fate(Obj("BottleFate", b.transform), "Morph:30", "#face", "#blink")).ToArray();
		page.goobert = Fate(Obj("GoobertFate", shelf, 0f, -200f), "Idle:60@30=Blink1@36=Face", "IdleBlink:20@5=Blink1@12=Face", "TransitionToWalk:10", "Walk:20", "TransitionToIdle:10");
	}

	static void GoobertStory7()
	{
		GoobertStory7 page = Page<GoobertStory7>("GoobertStory7");
		page.goobertIdler = GoobertFate(Obj("GoobertFate", page.transform, 500f, -200f));
		page.goobert = page.goobertIdler.GetComponent<FateAnimator>();
		// The web cam plane sits 300 left of centre and 10 behind the page, carrying only a
		// MeshRenderer.
		page.webCamPlane = Obj("WebCamPlane", page.transform, -300f, 0f, 10f);
		Add<MeshRenderer>(page.webCamPlane);
	}
}
