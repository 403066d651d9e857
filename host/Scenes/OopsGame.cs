// The Oops game's screen (OopsGame), its sounds, and the prefabs of the OopsGame add-on bundle its events load: blank Fate animators with the sequences, layers and colliders the scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static partial class Scenes
{
	static void OopsGame()
	{
		// OopsBundle only registers factory delegates, so none of the bundle's objects are built
		// here; each is built when its entry is called.
		Camera();
		RoundOverPrefabs();
		OopsBundle();
		// The status bar sits at y 650 with a Fill child carrying a tk2dSprite, and the Home
		// button is at x -900 on the same row.
		StatusBar bar = Add<StatusBar>(Obj("StatusBar", null, 0f, 650f, -5f));
		bar.fill = Obj("Fill", bar.transform).transform;
		Add<tk2dSprite>(bar.fill.gameObject);
		Add<Button_Home>(ShellItem("Home", null, -900f, 650f, -5f));
		Add<OopsGame_AssetBundleManager>(Obj("OopsGame_AssetBundleManager"));
		GameObject root = Obj("OopsGame");
		OopsGame game = Add<OopsGame>(root);
		game.SnapPoint = Obj("SnapPoint", root.transform, 700f, -300f).transform;
		// Nothing keeps a reference to DefaultOops; it lives only as a child of the game root, 300
		// below it.
		Fate(Obj("DefaultOops", root.transform, 0f, -300f), "Idle1", "Idle2", "Idle3", "#blink R", "#blink L", "#Eye Oval");

		GameObject menu = ShellItem("Menu", null, 0f, -600f, -10f, 2048f, 300f);
		// With registerPressFromChildren set, presses on colliders of the menu's children are also
		// counted by the menu's own tk2dUIItem.
		menu.GetComponent<tk2dUIItem>().registerPressFromChildren = true;
		// Menu and game hold references to each other. LeftBound and RightBound are empty markers
		// at x -1000 and 1000, and Container sits at the menu's origin.
		OopsGame_Menu m = game.MenuManager = Add<OopsGame_Menu>(menu);
		m.GameManager = game;
		m.LeftBound = Obj("LeftBound", menu.transform, -1000f).transform;
		m.RightBound = Obj("RightBound", menu.transform, 1000f).transform;
		m.Container = Obj("Container", menu.transform, 0f, 0f, -1f).transform;
		// The menu item is made without a parent and handed to Engine.Prefab only at the end,
		// after its bubble animator, clip and icon collection are wired.
		GameObject bubble = ShellItem("MenuItem", null, 0f, 0f, 0f, 300f, 300f);
		OopsGame_MenuItem item = m.MenuItemPrefab = Add<OopsGame_MenuItem>(bubble);
		item.item = bubble.GetComponent<tk2dUIItem>();
		item.bubble = Add<tk2dSpriteAnimator>(Obj("Bubble", bubble.transform));
		Add<tk2dSprite>(item.bubble.gameObject);
		item.bubble.Library = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip("Pop", 30f, 6, tk2dSpriteAnimationClip.WrapMode.Once) } };
		item.icon = Add<tk2dSprite>(Obj("Icon", bubble.transform, 0f, 0f, -1f));
		// The icon sprite names are the nine tool names with Icon appended, such as ClipperIcon
		// and ToothbrushIcon. The same nine prefixes name the tool prefabs in OopsBundle.
		item.icon.Collection = tk2dSpriteCollectionData.Create("OopsIcons", "Clipper,Dryer,Hairbrush,Lotion,Razor,Roller,Sponge,Spray,Toothbrush".Split(',').Select(t => t + "Icon").ToArray());
		Engine.Prefab(bubble);
	}

	// The Oops game sounds and the Oops voice-overs the app keeps under Resources/Sounds (SoundManager.LoadSFX/LoadVoiceOver("Oops") load them).
	public static void OopsSounds()
	{
		Sounds("SFX/Oops", "lintpayoff|sfx_game_squeaker_cat_purr|sfx_game_squeaker_cat_purr_loop|Oops_lint_#4|Spider reaction|lightning reaction|balloons|Hair payoff|Oops_brush_#3|Tooth start|Tooth payoff"
			+ "|Oops_toothbrush|splat_uh-oh|white splat|sponge payoff|sponge_loop|Sneeze#2|beardpayoff|sfx_Squeaker_shave0#3|Nailstart|Nailpayoff|Oops_clipper_#7|deluge_start|deluge_fish|deluge_fishend|deluge"
			+ "|deluge_end|drip|blow dryer endpayoff|Oops_blow_dryer|drystart|lotionpayoff|sfx_lotion_cap|fungusgrow|fungus endpayoff|Oops_foot_spray_loop|sfx_game_bubble_pop");
		Sounds("VoiceOver/Oops", "Squeaker_page_#7|Fuzzy Lets Find_1_Crumbsters|Looks Like That Poor_1_Crumbsters|Yikes Thats Some_1_Crumbsters|Gross Lets Get That_1_Crumbsters|Whoa Hes A Hairy_2_Crumbsters"
			+ "|My Those Are some_1_Crumbsters|That Poor Little Guy_2_Crumbsters|Squeaker Is Looking_3_Crumbsters|Whoa There Squeaker Feet_1_Crumbsters|Thats Better_3_Crumbsters");
	}

	// Each prefab of the OopsGame bundle (host/Content/.../OopsGame_1_0_0.unity3d lists their names), built when the bundle loads it.
	static void OopsBundle()
	{
		// p aliases AssetBundle.prefabs, and each indexer assignment adds or replaces the entry
		// for its key. The lambdas run only when an entry is invoked, so every call builds a fresh
		// object tree.
		Dictionary<string, Func<GameObject>> p = AssetBundle.prefabs;
		// Eight body layers plus four limbs give 12 named layers, and the 'Oops' in the name adds
		// three eye layers, for 15 slots. Children whose names contain LINT get trigger colliders
		// 80 apart.
		p["Roller_FateOops"] = () => OopsFate("Roller_FateOops", "LintIdle|LintPayoff", string.Join("|", Enumerable.Range(1, 8).Select(i => "-LINT body " + i)) + "|-LINT Arm r|-LINT arm l|-LINT leg R|-LINT leg L", "LINT", 80f);
		// OopsTool returns the Fate child, so the collider script lands on that child and
		// .transform.parent.gameObject hands back the item above it. The other tool entries take
		// the same step.
		p["Roller_ItemRoller"] = () => OopsTool("Roller_ItemRoller", "FateRoller", "StaticIcon|RollingLoop").AddComponent<OopsGame_Event_Roller_Collider>().transform.parent.gameObject;
		p["Roller_FateMonstercat"] = () => OopsFate("Roller_FateMonstercat", "CrawlStart|Crawl|CrawlStop|Purr");
		// spiky1 to spiky16 plus the three eye layers make 19 slots, and the matching colliders
		// sit 55 apart.
		p["Hairbrush_FateOops"] = () => OopsFate("Hairbrush_FateOops", "ReactionSpider|ReactionLightning|ReactionBalloons|HairIdle|HairPayoff", string.Join("|", Enumerable.Range(1, 16).Select(i => "spiky" + i)), "spiky", 55f);
		p["Hairbrush_ItemBrush"] = () => OopsTool("Hairbrush_ItemBrush", "FateBrush", "StaticIcon|Hairbrushing").AddComponent<OopsGame_Event_Hairbrush_Collider>().transform.parent.gameObject;
		p["Hairbrush_FateSpider"] = () => OopsFate("Hairbrush_FateSpider", "SpiderDrop");
		p["Hairbrush_FateLightning"] = () => OopsFate("Hairbrush_FateLightning", "TravellingLoop|Strike");
		p["Hairbrush_FateBalloons"] = () => OopsFate("Hairbrush_FateBalloons", "Balloons");
		p["Toothbrush_Bubble"] = () => Add<ParticleSystem>(Obj("Toothbrush_Bubble")).gameObject;
		// The wrapped Fate object is named FateOops, which still contains 'Oops' and so gets the
		// eye layers. The holder adds an empty BrushStart marker 200 above it.
		p["Toothbrush_Oops"] = () => OopsHolder("Toothbrush_Oops", OopsFate("FateOops", "ToothStart|ToothIdle|ToothPayoff|ToothBrushSpectrum|ToothBrushingIdle"), "BrushStart", 0f, 200f);
		p["Toothbrush_ItemToothbrush"] = () =>
		{
			GameObject item = OopsTool("Toothbrush_ItemToothbrush", "FateToothbrush", "StaticIcon|Static|ToothBrushingScrub").transform.parent.gameObject;
			// BrushPoint is an empty marker 120 to the left on the item, not on its Fate child.
			Obj("BrushPoint", item.transform, -120f);
			return item;
		};
		p["Toothbrush_FateFoam"] = () => OopsFate("Toothbrush_FateFoam", "FoamIdle|FoamBrushing");
		// Explicit indices place body 1 at slot 33 down to body 12 at slot 22 (34 - i), and the
		// highest index, 37, makes 38 slots. All 18 layers are indexed, so the eyes fill the first
		// free slots 2, 3 and 4 and the rest become blank5 and onward. 'liquid [lb]' matches
		// 'liquid lip', 'liquid leg R' and 'liquid body 3', but not 'liquid stream'.
		p["Sponge_FateOops"] = () => OopsFate("Sponge_FateOops", "HearSound|LiquidIdle|SpongePayoff",
			"0:liquid splatter|1:liquid stream|10:liquid lip|16:liquid leg R|19:liquid leg L|" + string.Join("|", Enumerable.Range(1, 12).Select(i => (34 - i) + ":liquid body " + i)) + "|37:puddle", "liquid [lb]", 60f);
		p["Sponge_ItemSponge"] = () => OopsTool("Sponge_ItemSponge", "FateSponge", "Static|DragLoop").AddComponent<OopsGame_Event_Sponge_Collider>().transform.parent.gameObject;
		// Each layer is 'name=symbol', so with 2 frames the sprite names come from the part after
		// '=', e.g. oopsgame_oops_razor-a-stache-l-1-0001 and -0002. The unanchored regex '_1'
		// matches any child name containing _1.
		p["Razor_FateOops"] = () => OopsFate("Razor_FateOops", "Grow_A|Grow_B|Grow_C|Idle_A|Idle_B|Idle_C|BeardPayoff", "Stache_L_1=oopsgame_oops_razor-a-stache-l-1|Stache_R_1=oopsgame_oops_razor-a-stache-r-1|Beard_R_1=oopsgame_oops_razor-a-beard-r-1|Beard_L_1=oopsgame_oops_razor-a-beard-l-1|Brow_L_1=oopsgame_oops_razor-a-brow-l-1|Brow_R_1=oopsgame_oops_razor-a-brow-r-1", "_1", 150f, 2);
		p["Razor_ItemRazor"] = () =>
		{
			GameObject fate = OopsTool("Razor_ItemRazor", "FateRazor", "StaticIcon|ShavingLoop");
			fate.AddComponent<OopsGame_Event_Razor_Collider>();
			// The hair particle goes under the item, beside the Fate child rather than inside it.
			Add<ParticleSystem>(Obj("HairParticle", fate.transform.parent));
			return fate.transform.parent.gameObject;
		};
		// This builds 'Fingernail_R1=oopsgame-nailR1' and the like for eight nails. With the three
		// eye layers that makes 11 slots, and 22 sprites at 2 frames each.
		p["Clipper_FateOops"] = () => OopsFate("Clipper_FateOops", "NailsStart|NailsIdle|NailsPayoff", string.Join("|", "R1,R2,R3,R4,L1,L2,L3,L4".Split(',').Select(n => "Fingernail_" + n + "=oopsgame-nail" + n)), "Fingernail", 110f, 2);
		p["Clipper_ItemClipper"] = () => OopsTool("Clipper_ItemClipper", "FateClipper", "Static|Tap").AddComponent<OopsGame_Event_Clipper_Collider>().transform.parent.gameObject;
		p["Clipper_NailParticle"] = () => Add<ParticleSystem>(Obj("Clipper_NailParticle")).gameObject;
		p["Dryer_Oops"] = () =>
		{
			// Only slots 19 and 20 are given, so there are 21 slots: the eyes take 0 to 2, and
			// blank3 to blank18 fill the gap.
			GameObject oops = OopsHolder("Dryer_Oops", OopsFate("FateOops", "Deluge|WetIdle|StartBlow:15|BlowLoop|EndStillWet:15|EndPayoff", "19:puddle rain|20:puddle sneeze"), "HairContainer", 0f, 0f);
			Add<ParticleSystem>(Obj("BlowParticle", oops.transform));
			Add<ParticleSystem>(Obj("DripParticle", oops.transform));
			// Find relies on OopsHolder naming its empty child HairContainer. Five hair sprites go
			// in a row at x -80, -40, 0, 40 and 80 and y 150, each with a looping Blow clip.
			Transform hair = oops.transform.Find("HairContainer");
			for (int i = 0; i < 5; i++)
				Add<tk2dSprite>(Obj("Hair" + i, hair, i * 40f - 80f, 150f)).gameObject.AddComponent<tk2dSpriteAnimator>().Library = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip("Blow", 30f, 5, tk2dSpriteAnimationClip.WrapMode.Loop) } };
			// The container starts inactive, and with it all five hairs.
			hair.gameObject.SetActive(false);
			return oops;
		};
		p["Dryer_ItemDryer"] = () => OopsTool("Dryer_ItemDryer", "FateDryer", "StaticIcon|Transition:10|DryingHold|TransitionOut:10").transform.parent.gameObject;
		p["Dryer_FateSquirtFish"] = () => OopsFate("Dryer_FateSquirtFish", "Enter|Stream");
		p["Dryer_FateRainCloud"] = () => OopsFate("Dryer_FateRainCloud", "Travelling|Rain|RainLoop|RainEnd");
		p["Dryer_FateSneeze"] = () => OopsFate("Dryer_FateSneeze", "Sneeze");
		p["Lotion_FateOops"] = () => OopsFate("Lotion_FateOops", "Start|DryIdle|LotionPayoff");
		p["Lotion_ItemLotion"] = () =>
		{
			GameObject fate = OopsTool("Lotion_ItemLotion", "FateLotion", "End:10|TapSqueeze:20@6=BeginCover|Lock2ScreenTop|SqueezeStart|HoldLoop");
			// Moves the item's BoxCollider2D centre to 600 below the item, so its touch area lies
			// under the tool rather than around it.
			fate.transform.parent.GetComponent<BoxCollider2D>().center = new Vector2(0f, -600f);
			return fate.transform.parent.gameObject;
		};
		p["Lotion_FateDesert"] = () => OopsFate("Lotion_FateDesert", "Enter|Exit");
		p["Lotion_FateOverlay"] = () => OopsFate("Lotion_FateOverlay", "LotionSequence");
		// '25:Fungus Puddle' makes 26 slots: the eyes take 0 to 2, and blank3 to blank24 come
		// before the puddle.
		p["Spray_FateOops"] = () => OopsFate("Spray_FateOops", "FungusGrow|Fungus Idle|StartCure|CureLoop|EndStillFungus|EndPayoff", "25:Fungus Puddle");
		p["Spray_ItemSpray"] = () => OopsTool("Spray_ItemSpray", "FateSpray", "SprayEnd:10|Trans2Hold:10|SprayLoop").transform.parent.gameObject;
	}

	// An Oops Fate animator: sequences "A|B:frames|...", layers "name" or "index:name" (at that index, blank fillers between) or "name=symbol", plus his eyes if it is an Oops;
	// the layers whose name matches `spot` get trigger colliders in a row `gap` apart; with `frames`, a closed sprite collection holding that many frames of each layer.
	static GameObject OopsFate(string name, string sequences, string layers = "", string spot = null, float gap = 0f, int frames = 0)
	{
		// Empty entries are dropped, so the default empty layers string yields no named layers.
		List<string> named = layers.Split('|').Where(l => l != "").ToList();
		// The slot count is the larger of two values: the highest explicit index plus one (0 if no
		// layer is indexed), and the number of named layers plus three for names containing
		// 'Oops'. For Hairbrush_FateOops that is max(0, 16 + 3) = 19.
		string[] slots = new string[Math.Max(named.Where(l => l.Contains(':')).Select(l => int.Parse(l.Split(':')[0]) + 1).DefaultIfEmpty(0).Max(), named.Count + (name.Contains("Oops") ? 3 : 0))];
		// Indexed layers are placed first, taking the text between the first and second ':'. A
		// repeated index overwrites the earlier entry.
		foreach (string l in named.Where(l => l.Contains(':')))
			slots[int.Parse(l.Split(':')[0])] = l.Split(':')[1];
		// Unindexed layers, followed by the three eye layers for Oops names, queue up in order to
		// fill the free slots from the lowest index upward.
		Queue<string> rest = new Queue<string>(named.Where(l => !l.Contains(':')).Concat(name.Contains("Oops") ? new[] { "BLINK R", "BLINK L", "Eye Oval" } : new string[0]));
		// Any slot still empty once the queue runs out is named blank plus its index, such as
		// blank7, so every slot ends up with a name.
		for (int i = 0; i < slots.Length; i++)
			slots[i] = slots[i] ?? (rest.Count > 0 ? rest.Dequeue() : "blank" + i);
		GameObject go = Obj(name);
		// Only with frames above 0 does the object get a FateAnimator with a sprite collection
		// here. For each slot in order, the collection holds frames names: the text after the last
		// '=' (the whole name if there is none) plus a four-digit frame number.
		// 'Fingernail_R1=oopsgame-nailR1' with 2 frames gives oopsgame-nailR1-0001 and
		// oopsgame-nailR1-0002.
		if (frames > 0)
			Add<FateAnimator>(go).spriteCollectionData = tk2dSpriteCollectionData.Create(name, slots.SelectMany(l => Enumerable.Range(1, frames).Select(f => l.Split('=').Last() + "-" + f.ToString("0000"))).ToArray());
		// The sequences come first, then every slot prefixed with '#', in slot order.
		Fate(go, sequences.Split('|').Concat(slots.Select(l => "#" + l)).ToArray());
		// Only direct children are searched, and Regex.IsMatch matches anywhere in the name. A
		// null spot selects nothing, so no colliders are added.
		Transform[] spots = go.transform.Cast<Transform>().Where(t => spot != null && Regex.IsMatch(t.name, spot)).ToArray();
		for (int i = 0; i < spots.Length; i++)
		{
			BoxCollider2D c = Add<BoxCollider2D>(spots[i].gameObject);
			c.isTrigger = true;
			// Each trigger is 80% of gap wide and 100 tall, offset so the row is centred: with 4
			// matches and a gap of 80 the centres are -120, -40, 40 and 120, each relative to its
			// own child.
			c.size = new Vector2(gap * 0.8f, 100f);
			c.center = new Vector2((i - (spots.Length - 1) * 0.5f) * gap, 0f);
		}
		return go;
	}

	// A tool: a tk2dUIItem with a kinematic body, holding its Fate child (returned) that carries a trigger collider.
	static GameObject OopsTool(string name, string fateName, string sequences)
	{
		// The item carries the tk2dUIItem, a 300 by 300 trigger and a kinematic body, so it can be
		// dragged and can sense overlaps without being moved by physics.
		GameObject item = Obj(name);
		Add<tk2dUIItem>(item);
		BoxCollider2D box = Add<BoxCollider2D>(item);
		box.size = new Vector2(300f, 300f);
		box.isTrigger = true;
		Add<Rigidbody2D>(item).isKinematic = true;
		// None of the fate names callers pass in contain 'Oops', and no spot is given, so tools
		// get neither eye layers nor row colliders.
		GameObject fate = OopsFate(fateName, sequences);
		// Passing false keeps the Fate object's local position, so it sits at the item's origin.
		fate.transform.SetParent(item.transform, false);
		BoxCollider2D c = Add<BoxCollider2D>(fate);
		c.isTrigger = true;
		c.size = new Vector2(200f, 200f);
		// The Fate child is returned instead of the item, which is why callers climb back up
		// through transform.parent.
		return fate;
	}

	/// <summary>
	/// Reparents child with its local position kept and adds one empty marker, named by empty, at
	/// (x, y). Callers then find that marker by name, as Dryer_Oops does.
	/// </summary>
	static GameObject OopsHolder(string name, GameObject child, string empty, float x, float y)
	{
		GameObject go = Obj(name);
		child.transform.SetParent(go.transform, false);
		Obj(empty, go.transform, x, y);
		return go;
	}
}
