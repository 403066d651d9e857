// Art's story pages ArtStory1..7 and the Art sounds they play: blank placeholders with the objects, colliders, Fate sequences/triggers and fields the page scripts use.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The Art sounds the app keeps under Resources/Sounds/SFX/Art and VoiceOver/Art; loaded as the select screen's LoadCharacter would, once SoundManager is up.
	public static void ArtSounds()
	{
		// Registers Art's sound effects with the shared Sounds helper under SFX/Art, taking one
		// list whose entries are separated by '|'.
		Sounds("SFX/Art", "char_art_Fire_0#3|sfx_art_2_splat_0#2|char_art_EmergeWave_0#3|char_art_WaveMix|char_art_BrushPose|sfx_art_3_found|sfx_art_3_brushes_loop|sfx_art_4_popup|sfx_art_4_jump_01"
			+ "|char_art_GlitterJump_0#3|sfx_art_5_blast_loop_01|sfx_art_5_blast_01|sfx_art_5_up|sfx_art_5_down|sfx_art_6_jump_02|char_art_JumpUp_0#5|sfx_art_7_walk_loop_01|sfx_art_7_croc_0#2|sfx_art_7_fall_01"
			+ "|sfx_art_7_slug_01|char_art_TailWag|char_art_Look|char_art_IdleNod_0#3|char_art_IdleLaugh_0#3|sfx_eraser_hit|sfx_pick_paint|sfx_pick_marker|sfx_pick_sparkles|char_art_NodMix|sfx_Arty_erase_board_01"
			+ "|sfx_tool_select_01");
		// The voice-over lines go under VoiceOver/Art in a separate call from the effects.
		Sounds("VoiceOver/Art", "Remmy_page_#7");
	}

	/// <summary>
	/// Gives an Art object the idle set every Art page shares: breathe, tail wag, wave, look, nod,
	/// laugh, and the '#' entries for the eyes, blinks and tail tip. The page's own specs are
	/// appended after these. The FateAnimator this leaves on the object is what ArtStory2, 5, 6 and
	/// 7 read back with GetComponent.
	/// </summary>
	static ArtStory_ArtIdler ArtFate(GameObject go, params string[] specs)
	{
		Fate(go, new[] { "IdleBreathe:60", "TailWag", "Wave", "Look", "IdleNod", "IdleLaugh", "#EyeR", "#EyeL", "#BlinkR", "#BlinkL", "#TailTip" }.Concat(specs).ToArray());
		return Add<ArtStory_ArtIdler>(go);
	}

	static void ArtStory1()
	{
		// The root here comes from BlankPage rather than Page<T>. Every reference this page sets
		// up is stored on the nozzle script on the tube.
		Transform page = BlankPage("ArtStory1").transform;
		GameObject tube = Box("PaintTube", page, 0f, 400f, 500f, 300f, true);
		ArtStory1_Nozzle n = Add<ArtStory1_Nozzle>(tube);
		n.button = tube.GetComponent<tk2dUIItem>();
		n.paintTube = Fate(tube, "Start:15", "SquirtingLoop:20", "End:15");
		// The paint flow is a child of the tube, 400 below it, so it moves with the tube while
		// keeping its own Fate animation.
		n.paintFlow = Fate(Obj("PaintFlow", tube.transform, 0f, -400f), "Descend:15", "SplashLoop:20", "End:15");
		n.rippleHolder = Obj("Ripples", page, 0f, -600f).transform;
		GameObject ripple = Obj("Ripple");
		// The ripple is built with no parent and handed to Engine.Prefab after its Fate setup, as
		// the splat, shaving, bubble and stretching Goobert are on the other pages.
		n.ripplePrefab = Fate(ripple, "Ripple:30@10=Next");
		Engine.Prefab(ripple);
	}

	static void ArtStory2()
	{
		ArtStory2 p = Page<ArtStory2>("ArtStory2");
		GameObject art = Obj("Art2", p.transform, -400f, -200f);
		p.artIdler = ArtFate(art, "Aim", "Fire:20@8=Fire");
		p.art = art.GetComponent<FateAnimator>();
		// This relies on the Fate setup having made a child named "4-TailTip" that carries a
		// FateSprite; ArtFate's list holds a "#TailTip" entry. If Find returns null, the
		// GetComponent call throws.
		p.tailTip = art.transform.Find("4-TailTip").GetComponent<FateSprite>();
		p.tailButton = Box("Tail", p.transform, 0f, -300f, 200f, 200f, true).GetComponent<tk2dUIItem>();
		p.splatHolder = Obj("Wall", p.transform, 500f, 200f).transform;
		GameObject splat = Obj("Splat");
		p.splatPrefab = Fate(splat, "Splat:15");
		Engine.Prefab(splat);
		// There are four splat colours, indexed in the order red, blue, yellow, green.
		p.splatColors = new[] { Color.red, Color.blue, Color.yellow, Color.green };
	}

	static void ArtStory3()
	{
		ArtStory3 p = Page<ArtStory3>("ArtStory3");
		p.burst = Fate(Obj("Burst", p.transform), "Burst:15", "Loop:10");
		p.brushes = new ArtStory3_Brush[3];
		p.hiddenArts = new ArtStory3_HiddenArt[3];
		for (int i = 0; i < 3; i++)
		{
			// The three brushes sit at x -500, 0 and 500, each 120 by 700.
			GameObject brush = Box("Brush" + (i + 1), p.transform, -500f + 500f * i, -600f, 120f, 700f, true);
			// Moving the collider's centre up 350 makes the touch area run from the brush's origin
			// up to 700, not from -350 to 350.
			brush.GetComponent<BoxCollider2D>().center = new Vector2(0f, 350f);
			ArtStory3_Brush b = p.brushes[i] = Add<ArtStory3_Brush>(brush);
			b.page = p;
			b.minAngle = -30;
			// Each brush is given a range of -30 to 30.
			b.maxAngle = 30;
			// Each hidden art is a child of its brush, 170 right, 400 up and 1 nearer the camera,
			// so it moves with the brush. Brush i and art i share index i in the page's two
			// arrays.
			GameObject art = Box("HiddenArt" + (i + 1), brush.transform, 170f, 400f, 200f, 250f, true, -1f);
			ArtStory3_HiddenArt h = p.hiddenArts[i] = Add<ArtStory3_HiddenArt>(art);
			h.item = art.GetComponent<tk2dUIItem>();
			h.art = Fate(art, "BrushPose");
			h.burstPos = Obj("BurstPos", art.transform).transform;
		}
	}

	static void ArtStory4()
	{
		ArtStory4 p = Page<ArtStory4>("ArtStory4");
		p.artSpots = new ArtStory4_ArtSpot[3];
		for (int i = 0; i < 3; i++)
		{
			// Spots sit at x -600, 0 and 600. The i % 2 term lifts only the middle one by 250,
			// giving y -300, -50 and -300.
			GameObject spot = Box("Spot" + (i + 1), p.transform, -600f + 600f * i, -300f + 250f * (i % 2), 300f, 300f, true);
			ArtStory4_ArtSpot s = p.artSpots[i] = Add<ArtStory4_ArtSpot>(spot);
			s.item = spot.GetComponent<tk2dUIItem>();
			s.artHolder = Obj("ArtHolder", spot.transform).transform;
			s.art = Fate(Obj("Art4", s.artHolder), "Emerge:20", "Jump:10", "EmergeWave", "GlitterJump:10", "#EyeR", "#EyeL", "#BlinkR", "#BlinkL");
			// The path points are children of the spot, so their coordinates are relative to it.
			// The landing particles sit at (400, 0), the same place as B2, the end of path B.
			s.pathPointsA = new[] { Obj("A1", spot.transform, 100f, 300f).transform, Obj("A2", spot.transform, 200f, 500f).transform };
			s.pathPointsB = new[] { Obj("B1", spot.transform, 300f, 400f).transform, Obj("B2", spot.transform, 400f, 0f).transform };
			s.landingParticles = new[] { Add<ParticleSystem>(Obj("Landing", spot.transform, 400f, 0f)) };
		}
		for (int i = 0; i < 4; i++)
			Add<ArtStory4_Sparkle>(Obj("Sparkle" + (i + 1), p.transform, -750f + 500f * i, 500f));
	}

	static void ArtStory5()
	{
		ArtStory5 p = Page<ArtStory5>("ArtStory5");
		GameObject art = Box("ArtBlast", p.transform, -500f, -200f, 400f, 500f, true);
		p.artButton = art.GetComponent<tk2dUIItem>();
		// One object carries the tap item, the idler with the BlastLoop sequence, and the
		// FateAnimator the page reads back.
		p.artIdler = ArtFate(art, "BlastLoop:20");
		p.art = art.GetComponent<FateAnimator>();
		p.rainbowBarf = Fate(Obj("RainbowBarf", p.transform, 0f, -100f), "RainbowEnter:10", "RainbowLoop:20");
		ArtStory5_Pencil pen = p.pencil = Add<ArtStory5_Pencil>(Obj("Pencil", p.transform, 500f, -300f));
		pen.shadow = Obj("Shadow", pen.transform).transform;
		pen.states = Obj("States", pen.transform).transform;
		// Dull and Sharp are siblings under States, each holding its own shaft sprite, so the
		// pencil can show either state by switching one object.
		pen.dull = Obj("Dull", pen.states);
		pen.sharp = Obj("Sharp", pen.states);
		pen.dullShaft = Add<tk2dSprite>(Obj("DullShaft", pen.dull.transform));
		pen.sharpShaft = Add<tk2dSprite>(Obj("SharpShaft", pen.sharp.transform));
		pen.colors = new[] { Color.red, Color.blue, Color.green, Color.magenta };
		// The shaving is built unparented, stored in the Shavings script as a sprite, and then
		// passed to Engine.Prefab.
		GameObject shaving = Obj("Shaving");
		p.shavings = Add<ArtStory5_Shavings>(Obj("Shavings", p.transform, 400f, -200f));
		p.shavings.shavingPrefab = Add<tk2dSprite>(shaving);
		Engine.Prefab(shaving);
		p.rays = Obj("Rays", pen.transform);
		p.sparkles = Obj("PencilSparkles", pen.transform);
		Add<Glitter>(p.sparkles);
	}

	static void ArtStory6()
	{
		ArtStory6 p = Page<ArtStory6>("ArtStory6");
		GameObject art = Obj("Art6", p.transform);
		p.art = art.transform;
		p.artIdler = ArtFate(art, "JumpUpAndDown:45");
		p.artAnim = art.GetComponent<FateAnimator>();
		p.puddles = new ArtStory6_Puddle[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject pud = Box("Puddle" + (i + 1), p.transform, -600f + 600f * i, -400f + 150f * i, 400f, 200f, true);
			// The puddles shrink as they climb: scale 1, 0.8 and 0.6 at y -400, -250 and -100.
			pud.transform.localScale = Vector3.one * (1f - 0.2f * i);
			ArtStory6_Puddle pp = p.puddles[i] = Add<ArtStory6_Puddle>(pud);
			pp.item = pud.GetComponent<tk2dUIItem>();
			pp.puddle = Add<tk2dSprite>(pud);
			GameObject splash = Obj("Splash", pud.transform, 0f, 0f, -2f);
			Add<tk2dSprite>(splash);
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip("PuddleSplash", 30f, 15, tk2dSpriteAnimationClip.WrapMode.Once);
			// The puddle splash uses a tk2d clip rather than Fate. Frame 5 is flagged with
			// triggerEvent, so the animator raises its event on that frame while the clip plays
			// once.
			clip.frames[5].triggerEvent = true;
			pp.splash = Add<tk2dSpriteAnimator>(splash);
			pp.splash.Library = new tk2dSpriteAnimation { clips = new[] { clip } };
		}
	}

	static void ArtStory7()
	{
		ArtStory7 p = Page<ArtStory7>("ArtStory7");
		Add<ArtGame_AssetBundleManager>(Obj("ArtGame_AssetBundleManager", p.transform));
		GameObject gallery = Obj("Gallery", p.transform, -1024f);
		tk2dUIScrollableArea scroll = p.scrollArea = Add<tk2dUIScrollableArea>(gallery);
		// The content is 6144 long with 2048 visible, which gives a scroll range of 4096.
		scroll.ContentLength = 6144f;
		scroll.VisibleAreaLength = 2048f;
		// The gallery root sits at x -1024 and the wall 1024 right of it, so the wall is centred
		// on the page. It is pushed 50 back, behind everything in the content.
		scroll.backgroundUIItem = Box("GalleryWall", gallery.transform, 1024f, 0f, 2048f, 1536f, true, 50f).GetComponent<tk2dUIItem>();
		Transform content = (scroll.contentContainer = Obj("Content", gallery.transform)).transform;
		// The walker parent sits at (1024, -550) inside the content, so Art's button and animator
		// scroll with the gallery.
		GameObject art = Box("Art7", Obj("ArtWalker", content, 1024f, -550f).transform, 0f, 0f, 300f, 400f, true, -5f);
		p.artButton = art.GetComponent<tk2dUIItem>();
		p.artIdler = ArtFate(art, "JumpUpAndDown", "Walk:20");
		p.art = art.GetComponent<FateAnimator>();
		string[] names = { "Apples", "Dragon", "Flower", "Rainbow", "Supplies" };
		Transform[] frames = new Transform[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Frames are placed every 1200 from x 500: 500, 1700, 2900, 4100 and 5300. Each lamp
			// sits 400 right of and 150 above its frame.
			float x = 500f + 1200f * i;
			GameObject frame = Box(names[i], content, x, 450f, 500f, 400f, true);
			// The collider's centre is moved down 200, over the photo child that also sits 200
			// below the frame.
			frame.GetComponent<BoxCollider2D>().center = new Vector2(0f, -200f);
			Add<tk2dSprite>(frame).SetSprite("Frame1");
			Add<ArtStory7_Frame>(frame);
			// Each photo starts inactive inside its frame.
			Obj("Photo", frame.transform, 0f, -200f, -1f).AddComponent<tk2dSpriteFromTexture>().gameObject.SetActive(false);
			frames[i] = frame.transform;
			GameObject light = Box("Lamp" + (i + 1), content, x + 400f, 600f, 150f, 120f, true);
			Add<tk2dSprite>(light).SetSprite("LightOn");
			Add<ArtStory7_Light>(light);
		}
		// The frames reach ArtStory7_Frames in the order of names.
		Add<ArtStory7_Frames>(content.gameObject).frames = frames;
		string[] monsters = { "MrScarfyNeck", "MrEyeballSlug", "MrDragonBall" };
		for (int i = 0; i < monsters.Length; i++)
		{
			// The monsters stand at x 1700, 3200 and 4700 on y -200, below the frame row at y 450.
			GameObject m = Box(monsters[i], content, 1700f + 1500f * i, -200f, 300f, 250f, true);
			Add<tk2dSprite>(m);
			ArtStory7_Monster monster = Add<ArtStory7_Monster>(m);
			monster.item = m.GetComponent<tk2dUIItem>();
			monster.fateAnimator = Fate(Obj("Body", m.transform), "Idle", "Walk", "Tap:20");
		}
	}
}
