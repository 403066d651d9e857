// The Noodle bakery game (NoodleGame): bowl, chalkboard, Noodleneck, the ingredient prefabs, and to the right the dough, its render texture, cutters, spatula, oven and plate.
using System.Linq;
using UnityEngine;
using TouchScript.Gestures;

public static partial class Scenes
{
	/// <summary>
	/// These four shapes name Noodleneck's Eat sequences, the cutters and the CookieBites prefabs.
	/// </summary>
	static readonly string[] bakeryShapes = { "Heart", "Star", "Butterfly", "Mustache" };

	static PolygonCollider2D BakeryBox(GameObject go, float w, float h, bool on = true)
	{
		PolygonCollider2D c = Add<PolygonCollider2D>(go);
		c.points = new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
		// Passing on = false leaves the collider disabled, as for Flour, Sugar, Oil and
		// ChocolateChips.
		c.enabled = on;
		return c;
	}

	/// <summary>
	/// Every baker gets a sprite and an empty pourMask; a collider and a UI item are added only
	/// when a positive width is given.
	/// </summary>
	static BakeObject Baker(GameObject go, float w = 0f, float h = 0f, bool on = true)
	{
		Add<tk2dSprite>(go);
		if (w > 0f)
		{
			BakeryBox(go, w, h, on);
			Add<tk2dUIItem>(go);
		}
		BakeObject b = Add<BakeObject>(go);
		b.pourMask = new PourMask[0];
		return b;
	}

	static PositionAssistant BakeryPlaces(GameObject go, float onX, float onY, float offX, float offY)
	{
		PositionAssistant p = Add<PositionAssistant>(go);
		// Both positions keep the object's own z, so moving between them never changes draw order.
		p.onscreenPos = new Vector3(onX, onY, go.transform.localPosition.z);
		p.offscreenPos = new Vector3(offX, offY, go.transform.localPosition.z);
		return p;
	}

	static void BakeryBody(GameObject go) { Add<Rigidbody2D>(go).isKinematic = true; }

	static GameObject BakeryPiece(string name)
	{
		GameObject go = Obj(name);
		Baker(go);
		BakeryBody(go);
		// Each loose piece gets a 20 by 20 collider on a child named Piece.
		Add<BoxCollider2D>(Obj("Piece", go.transform)).size = new Vector2(20f, 20f);
		return go;
	}

	static void BakeryShaker(BakeObject b, int amount, int spawnPoints)
	{
		// A single spawn point is named plain "SpawnPoint" at (-40, -100); five give SpawnPoint0
		// to SpawnPoint4 at x -40, -20, 0, 20 and 40.
		b.hover = b.canGrab = true;
		b.prepAmount = amount;
		for (int i = 0; i < spawnPoints; i++)
			Obj(spawnPoints > 1 ? "SpawnPoint" + i : "SpawnPoint", b.transform, (i - 2) * 20f, -100f);
	}

	static void NoodleGame()
	{
		Camera cam = Camera();
		RoundOverPrefabs();
		int doughLayer = LayerMask.NameToLayer("Dough"), cookieLayer = LayerMask.NameToLayer("Cookie");

		GameObject root = Obj("BakeryGame");
		BakeryGame game = Add<BakeryGame>(root);
		PrefabManager prefabs = Add<PrefabManager>(root);
		game.doughRecipe = new[] {
			new BakeryGame.DoughRecipe { recipName = "Chocolate Chip", doughColor = new Color(0.9f, 0.75f, 0.5f), chipColor = new Color(0.35f, 0.2f, 0.1f), specIngredient = "ChocolateChips" },
			new BakeryGame.DoughRecipe { recipName = "Snickerdoodle", doughColor = new Color(0.95f, 0.85f, 0.6f), chipColor = new Color(0.6f, 0.35f, 0.2f), specIngredient = "Cinnamon" },
			new BakeryGame.DoughRecipe { recipName = "Coconut", doughColor = new Color(1f, 0.95f, 0.85f), chipColor = Color.white, specIngredient = "Coconut" },
			new BakeryGame.DoughRecipe { recipName = "Double Chocolate", doughColor = new Color(0.45f, 0.3f, 0.2f), chipColor = new Color(0.2f, 0.1f, 0.05f), specIngredient = "Cocoa" } };
		game.frostingColor = new[] { Color.magenta, Color.cyan, Color.yellow };
		game.biteMaterial = new Material(Shader.Find("Particles/Alpha Blended"));
		// As a camera child at local z 990 with the camera at z -1000, the bar ends up at world z
		// -10 and moves with the camera.
		StatusBar bar = Add<StatusBar>(Obj("StatusBar", cam.transform, -600f, 680f, 990f));
		bar.fill = Obj("Fill", bar.transform).transform;

		// The left half: where the ingredients go into the bowl.
		GameObject bowl = Obj("Bowl", null, 0f, -350f, 0f);
		Add<tk2dSprite>(bowl);
		// BowlMask is a 600 by 400 trigger 100 units below the bowl's centre.
		Add<BoxCollider2D>(Obj("BowlMask", bowl.transform, 0f, -100f)).size = new Vector2(600f, 400f);
		bowl.transform.Find("BowlMask").GetComponent<Collider2D>().isTrigger = true;
		Obj("BowlSplash", bowl.transform).SetActive(false);
		Add<tk2dSprite>(Obj("Chalk", null, -650f, 450f, 5f)).SetSprite("Chalk_Blank");
		GameObject gesture = Obj("GestureArea", null, 0f, 0f, -1f);
		gesture.layer = LayerMask.NameToLayer("Gesture");
		// The gesture area is 2048 by 1536 and sits in front of the scene at z -1.
		Add<BoxCollider2D>(gesture).size = new Vector2(2048f, 1536f);
		Add<FlickGesture>(gesture);
		Add<TapGesture>(gesture);
		Add<GestureArea>(gesture);
		GameObject trail = Obj("SwipeTrail", null, 0f, 0f, -30f);
		Add<TrailRenderer>(trail);
		Add<SwipeTrail>(trail);

		string[] buttons = { "Home", "Replay", "MixBowl" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// Home sits at (-960, 700) and Replay at (-840, 700); MixBowl gets x 960 and y 860 -
			// 80 * 2 = 700, all on the camera.
			GameObject button = Obj(buttons[i], cam.transform, i < 2 ? -960f + 120f * i : 960f, i < 2 ? 700f : 860f - 80f * i, 980f);
			BakeryBox(button, 60f, 60f);
			Add<tk2dUIItem>(button);
		}
		// Home is found again through the camera's children to get its Button_Home.
		Add<Button_Home>(cam.transform.Find("Home").gameObject);
		GameObject noodle = Obj("Noodleneck", null, 700f, -600f, -10f);
		string[] noodleSeqs = { "Default", "Idle1", "Idle2", "Idle3", "FeedOpen:15", "Tease:20", "DroolLoop", "Nod:20", "Dance", "BlendDown:20", "BlendLoop", "BlendUp:20" };
		// Each shape adds a 45-frame Eat sequence that fires Chomp at frame 20, for example
		// "EatHeart:45@20=Chomp".
		Fate(noodle, noodleSeqs.Concat(bakeryShapes.Select(s => "Eat" + s + ":45@20=Chomp")).ToArray());
		Add<Noodleneck>(noodle);
		Obj("MouthRef", noodle.transform, 100f, 1300f);
		Obj("CookieRef", noodle.transform, 100f, 1250f);
		Add<ParticleSystem>(Obj("Crumbs", noodle.transform, 100f, 1250f));

		// The grater starts off screen at x 1400; its on-screen spot is (250, 250).
		BakeObject grater = Baker(Obj("CoconutGrater", null, 1400f, 250f, -6f), 150f, 250f);
		BakeryPlaces(grater.gameObject, 250f, 250f, 1400f, 250f);
		BakeryShaker(grater, 6, 1);

		// The right half, shown when the camera pans: dough, its render texture, rolling pin, cutters, spatula, oven, plate.
		GameObject dough = Obj("Dough", null, 2852f, -150f, 0f);
		Dough doughScript = Add<Dough>(dough);
		doughScript.doughMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		// Three lumps sit at x -125, 0 and 125 on the Dough layer, each a 125 by 150 trigger
		// scaled to 0.9.
		for (int i = 0; i < 3; i++)
		{
			GameObject lump = Obj("Dough" + i, dough.transform, (i - 1) * 125f, 0f);
			lump.layer = doughLayer;
			lump.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			Add<BoxCollider2D>(lump).size = new Vector2(125f, 150f);
			lump.GetComponent<Collider2D>().isTrigger = true;
			Baker(lump);
		}
		GameObject chips = Obj("Chips", dough.transform);
		for (int i = 0; i < 4; i++)
		{
			// The four chips run along x -140, -50, 40 and 130, alternating y 35 and -30, one step
			// in front of the dough.
			GameObject chip = Obj("Chip", chips.transform, -140f + i * 90f, i % 2 == 0 ? 35f : -30f, -1f);
			chip.layer = doughLayer;
			Add<tk2dSprite>(chip);
			BakeryBox(chip, 8f, 8f);
			Add<Chip>(chip);
		}
		RenderTexture rt = new RenderTexture(280, 180, 0);
		GameObject wipe = Obj("DoughWipe", null, 2852f, -150f, -2f);
		Add<DoughWipe>(wipe).renderTexture = rt;
		MeshRenderer shown = Add<MeshRenderer>(Obj("DoughWipe_RT", wipe.transform));
		// The shown quad is 392 by 252, 1.4 times the 280 by 180 texture, and DoughCamera's
		// orthographic size 126 is half of 252, so the camera's view matches the quad's height.
		shown.localBounds = new Bounds(Vector3.zero, new Vector3(392f, 252f, 0f));
		shown.material.mainTexture = rt;
		GameObject wiper = Obj("Wiper", null, 0f, 0f, -4f);
		wiper.layer = doughLayer;
		Add<MeshRenderer>(wiper).localBounds = new Bounds(Vector3.zero, new Vector3(80f, 30f, 0f));
		// The wiper draws with the Custom/Erase shader on the Dough layer; Spatula later takes it
		// as its wipeObject.
		wiper.renderer.sharedMaterial = new Material(Shader.Find("Custom/Erase"));
		GameObject doughCam = Obj("DoughCamera", null, 2852f, -150f, -500f);
		Camera rtCam = Add<Camera>(doughCam);
		rtCam.orthographic = true;
		rtCam.orthographicSize = 126f;
		rtCam.targetTexture = rt;
		// Clearing only depth keeps earlier colour in the render texture, so the wiper's marks
		// stay; the camera renders just the Dough layer.
		rtCam.clearFlags = CameraClearFlags.Depth;
		rtCam.cullingMask = 1 << doughLayer;
		Add<DoughPixels>(doughCam);

		// The rolling pin can be grabbed, follows the drag direction, and hides at y 1300 above
		// the dough.
		BakeObject pin = Baker(Obj("RollingPin", null, 2852f, 250f, -6f), 400f, 50f);
		pin.canGrab = pin.followDragDirection = true;
		BakeryPlaces(pin.gameObject, 2852f, 250f, 2852f, 1300f);
		BakeryBody(pin.gameObject);
		BakeObject spatula = Baker(Obj("Spatula", null, 3300f, -1100f, -6f), 200f, 200f);
		spatula.canGrab = true;
		spatula.wipeObject = wiper;
		BakeryPlaces(spatula.gameObject, 3300f, -450f, 3300f, -1100f);
		Add<ParticleSystem>(Obj("SplatterPFX", spatula.transform, 0f, 150f));
		GameObject sensor = Obj("DoughSensor", spatula.transform, 30f, 150f);
		Baker(sensor);
		Add<BoxCollider2D>(sensor).size = new Vector2(60f, 60f);
		BakeryBody(sensor);

		BakeryPlaces(Obj("CookieTray", null, 2852f, -150f, 0f), 2852f, -150f, 2852f, -1400f);
		for (int i = 0; i < bakeryShapes.Length; i++)
		{
			// The cutters sit at x 2400, 2700, 3000 and 3300, off screen at y -1100, and rise to y
			// -560 when shown.
			GameObject cutter = Obj("Cutter_" + bakeryShapes[i], null, 2400f + i * 300f, -1100f, -3f);
			Add<tk2dSprite>(cutter);
			BakeryBox(cutter, 60f, 60f);
			Add<tk2dUIItem>(cutter);
			BakeryBody(cutter);
			// With no parent, the world x read here equals the x just set, so each cutter moves
			// only up and down.
			BakeryPlaces(cutter, cutter.transform.position.x, -560f, cutter.transform.position.x, -1100f);
			Add<CookieCutter>(cutter);
		}
		GameObject oven = Obj("Oven", null, 2852f, 0f, 20f);
		BakeryPlaces(oven, 2852f, 0f, 2852f, 1500f);
		Add<tk2dTextMesh>(Obj("Timer", oven.transform, 0f, 200f, -1f));
		Add<ParticleSystem>(Obj("SmokePFX", oven.transform));
		Add<ParticleSystem>(Obj("Smoke2PFX", oven.transform));
		Add<OvenTimer>(oven);
		GameObject plate = Obj("CookiePlate", null, 2852f, -1500f, -3f);
		BakeryPlaces(plate, 2852f, -250f, 2852f, -1500f);
		// The six placeholders form two rows of three at x -250, 0 and 250, the top row at y 100
		// and the bottom at y -150.
		for (int i = 0; i < 6; i++)
			Add<tk2dSprite>(Obj("Placeholder" + i, plate.transform, (i % 3 - 1) * 250f, i < 3 ? 100f : -150f));
		Add<tk2dSprite>(Obj("PlateCrumbs", plate.transform, 0f, 0f, 1f));

		// The prefabs the game and its objects instantiate by name.
		GameObject outline = Obj("CookieOutline");
		// The outline is a trigger on the Cookie layer, with the cookie sprite on a child.
		outline.layer = cookieLayer;
		Baker(outline, 60f, 60f);
		outline.GetComponent<Collider2D>().isTrigger = true;
		BakeryBody(outline);
		Add<PositionAssistant>(outline);
		Add<tk2dSprite>(Obj("Cookie", outline.transform));
		prefabs.prefabs.Add(outline);
		foreach (string shape in bakeryShapes)
		{
			GameObject bites = Obj("CookieBites_" + shape);
			Add<tk2dSprite>(bites);
			BakeryBox(bites, 60f, 60f);
			for (int i = 0; i < 3; i++)
				Add<tk2dSprite>(Obj("Bite" + i, bites.transform, (i - 1) * 20f, 20f));
			prefabs.prefabs.Add(bites);
		}
		prefabs.prefabs.Add(Add<tk2dSprite>(Obj("StaticCrumbs")).gameObject);
		prefabs.prefabs.Add(Add<ParticleSystem>(Obj("CrumbsPFX")).gameObject);
		prefabs.prefabs.Add(Add<ParticleSystem>(Obj("CinnamonCloud")).gameObject);
		GameObject trigger = Obj("DoughTrigger");
		Add<BoxCollider2D>(trigger).size = new Vector2(30f, 30f);
		trigger.GetComponent<Collider2D>().isTrigger = true;
		prefabs.prefabs.Add(trigger);
		foreach (string piece in new[] { "Chip", "Flake", "CinnamonParticle" })
			prefabs.prefabs.Add(BakeryPiece(piece));

		foreach (string kind in new[] { "Halves", "Thirds" })
		{
			GameObject butter = Obj("Butter" + kind, null, 0f, -50f, -5f);
			BakeryPlaces(Baker(butter).gameObject, 0f, -50f, -1400f, -50f);
			int n = kind == "Halves" ? 2 : 3;
			for (int i = 1; i <= n; i++)
			{
				// The parts are centred: (i - (n + 1) / 2) * 100 gives x -50 and 50 for halves and
				// -100, 0 and 100 for thirds.
				GameObject part = Obj("Butter_" + (n == 2 ? "Half" : "Third") + i, butter.transform, (i - (n + 1) / 2f) * 100f, 0f);
				Baker(part);
				Add<BoxCollider2D>(part).size = new Vector2(90f, 80f);
				BakeryBody(part);
			}
			prefabs.prefabs.Add(butter);
		}
		// Flour starts with its collider off, and prepObjectName names the FlourScoop object built
		// next.
		BakeObject flour = Baker(Obj("Flour", null, 350f, 150f, -5f), 300f, 350f, false);
		flour.prepObjectName = "FlourScoop";
		Fate(flour.gameObject, "Enter:20", "Complete1:20");
		BakeObject scoop = Baker(Obj("FlourScoop", null, 0f, 150f, -6f));
		Fate(scoop.gameObject, "Enter:20", "Scoop", "Dump:20", "Return:20", "Complete1:20", "Pour:20");
		BakeObject sugar = Baker(Obj("Sugar", null, 300f, 250f, -5f), 300f, 350f, false);
		sugar.prepObjectName = "SugarCup";
		// SugarUp fires LayerBack at frame 5 of 10; OilUp below does the same.
		Fate(sugar.gameObject, "Enter:20", "SugarUp:10@5=LayerBack", "SugarPour:10", "SugarLoop:15", "SugarDown:10", "Complete1:20");
		GameObject mask = Obj("PourMask", sugar.transform, 0f, 0f, -1f);
		Add<MeshRenderer>(mask);
		PourMask pour = Add<PourMask>(mask);
		// The pour mask takes its two reference points from children of the sugar, PourTop at
		// (-100, 50) and PourBottom at (-200, -250).
		pour.angleRef1 = Obj("PourTop", sugar.transform, -100f, 50f);
		pour.angleRef2 = Obj("PourBottom", sugar.transform, -200f, -250f);
		sugar.pourMask = new[] { pour };
		BakeObject sugarCup = Baker(Obj("SugarCup", null, 0f, -100f, -4f));
		// The sugar cup gets two shown layers, so both its sequences include "Measure Pitcher
		// Full" and "Measure Pitcher Half" drawings.
		Fate(sugarCup.gameObject, "Enter:20", "SugarFill:45", "CompleteHalf:20", "CompleteFull:20", "#Measure Pitcher Full", "#Measure Pitcher Half");
		BakeObject oil = Baker(Obj("Oil", null, 300f, 250f, -5f), 300f, 350f, false);
		oil.prepObjectName = "OilCup";
		Fate(oil.gameObject, "Enter:20", "OilUp:10@5=LayerBack", "OilPour:10", "OilLoop:15", "OilDown:10", "Complete1:20");
		BakeObject oilCup = Baker(Obj("OilCup", null, 0f, -100f, -4f));
		Fate(oilCup.gameObject, "Enter:20", "OilFill:20", "Complete1:20", "Complete2:20", "#Cup Front Full", "#Cup Front Half");
		GameObject eggs = Obj("Eggs", null, 0f, 0f, -5f);
		Baker(eggs);
		BakeObject egg = Baker(Obj("Egg", eggs.transform), 150f, 200f);
		Fate(egg.gameObject, "Default", "Crack1:10", "Crack2:10", "Crack3:15", "Open:15");
		BakeryPlaces(egg.gameObject, 0f, 0f, -1400f, 0f);
		Add<ParticleSystem>(Obj("ShellChips", egg.transform));
		BakeObject bag = Baker(Obj("ChocolateChips", null, 150f, 250f, -6f), 200f, 250f, false);
		Fate(bag.gameObject, "Enter:20");
		BakeryPlaces(bag.gameObject, 150f, 250f, 1080f, 250f);
		BakeryShaker(bag, 8, 1);
		BakeObject cinnamon = Baker(Obj("Cinnamon", null, 1400f, 250f, -6f), 120f, 250f);
		BakeryPlaces(cinnamon.gameObject, 150f, 250f, 1400f, 250f);
		// Cinnamon pours from five spawn points with amount 10, while the grater and the chips bag
		// use one spawn point.
		BakeryShaker(cinnamon, 10, 5);
		BakeObject coconut = Baker(Obj("Coconut", null, -1400f, 250f, -5f));
		BakeryPlaces(coconut.gameObject, -300f, 250f, -1400f, 250f);
		BakeObject cocoa = Baker(Obj("Cocoa", null, 0f, 150f, -5f));
		Fate(cocoa.gameObject, "Enter:20", "Scoop:20", "Level:20", "Complete1:20");
		foreach (GameObject p in new[] { flour.gameObject, scoop.gameObject, sugar.gameObject, sugarCup.gameObject, oil.gameObject, oilCup.gameObject, eggs, bag.gameObject, cinnamon.gameObject, coconut.gameObject, cocoa.gameObject })
			prefabs.prefabs.Add(p);
		// Every collected object, including the outline, bites, crumbs and butter made earlier,
		// goes through Engine.Prefab only after the whole list is built, unlike GoobertGame, which
		// prefabs each fruit as it is made.
		foreach (GameObject p in prefabs.prefabs)
			Engine.Prefab(p);
	}
}
