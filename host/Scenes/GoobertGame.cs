// The Goobert blender game (GoobertGame): status bar and Home, Goobert, his thought cloud, the table spots, cutting board, swipe area, blender with lid and Mix button, glasses and straw, and the fruit prefabs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The cutting board's centre; the board zone, the swipe area and every fruit's prep and drop
	/// positions are measured from it.
	/// </summary>
	static readonly Vector3 blenderBoard = new Vector3(600f, -300f, 0f);

	static GameObject BlenderItem(string name, Transform parent, float x, float y, float z, float w, float h)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<tk2dUIItem>(go);
		// The polygon is a w by h rectangle centred on the object, corners at plus and minus w/2
		// and h/2.
		Add<PolygonCollider2D>(go).points = new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
		return go;
	}

	static BoxCollider2D BlenderZone(string name, Transform parent, float x, float y, float z, float w, float h, bool trigger)
	{
		BoxCollider2D zone = Add<BoxCollider2D>(Obj(name, parent, x, y, z));
		zone.size = new Vector2(w, h);
		zone.isTrigger = trigger;
		return zone;
	}

	static FruitObject BlenderFruit(GameObject go, bool prepared)
	{
		FruitObject fruit = Add<FruitObject>(go);
		Add<Rigidbody2D>(go).isKinematic = true;
		fruit.isPrepared = prepared;
		// prepPosition is (600, -280, -2), just above the board, and dropPosition mirrors the
		// board's x to (-600, 700, 0).
		fruit.prepPosition = blenderBoard + new Vector3(0f, 20f, -2f);
		fruit.dropPosition = new Vector3(-blenderBoard.x, 400f - blenderBoard.y, 0f);
		return fruit;
	}

	// A table fruit: berries and grapes need no cutting, the orange peels in 6 swipes, the carrot cuts in 4, the others slice in one (the banana peels by a drag).
	static GameObject BlenderFruitPrefab(string name, Color juice)
	{
		GameObject go = BlenderItem(name, null, 0f, 0f, 0f, 160f, 160f);
		FruitObject fruit = BlenderFruit(go, false);
		fruit.juiceColor = juice;
		// Auto-prepared fruit gets no Fate animator (see the check below), so only the other seven
		// fruits are built with sequences.
		fruit.autoPrepare = name == "Strawberries" || name == "Blueberries" || name == "Grapes";
		fruit.prepareSequence = name == "Orange" ? "Peel" : name == "Carrot" ? "Cut" : "";
		List<string> specs = new List<string> { "Place:15" };
		// The loop runs only when there is a prepare sequence: Orange gets Peel1 to Peel6 and
		// Carrot gets Cut1 to Cut4, each 10 frames; every other fruit gets one "Prepare" sequence
		// instead.
		for (int i = 1; i <= (name == "Orange" ? 6 : 4) && fruit.prepareSequence != ""; i++)
			specs.Add(fruit.prepareSequence + i + ":10");
		if (fruit.prepareSequence == "")
			specs.Add("Prepare");
		if (!fruit.autoPrepare)
			Fate(go, specs.ToArray());
		if (name == "Carrot")
		{
			Add<ParticleSystem>(Obj("CarrotBits", go.transform));
			// Three particle spots run across the carrot at x -40, 0 and 40, one step in front of
			// it.
			fruit.particlePosition = new[] { new Vector3(-40f, 0f, -1f), new Vector3(0f, 0f, -1f), new Vector3(40f, 0f, -1f) };
		}
		Add<ThoughtObject>(go);
		return Engine.Prefab(go);
	}

	// The fruit once cut: two slices, or (banana, orange) the peeled fruit that leaves its skin on the board when grabbed.
	static GameObject BlenderPreparedPrefab(string name)
	{
		// Banana and Orange become a grabbable item with a hidden Peeled child and a hidden Skin;
		// every other fruit becomes an empty parent.
		bool peel = name == "Banana" || name == "Orange";
		GameObject go = peel ? BlenderItem(name + "_Prepared", null, 0f, 0f, 0f, 160f, 160f) : Obj(name + "_Prepared");
		Add<ThoughtObject>(go);
		if (peel)
		{
			FruitObject fruit = BlenderFruit(go, true);
			fruit.peeledObject = BlenderItem("Peeled", go.transform, 0f, 0f, 0f, 140f, 140f);
			BlenderFruit(fruit.peeledObject, true);
			fruit.peeledObject.SetActive(false);
			fruit.skinObject = Obj("Skin", go.transform);
			fruit.skinObject.SetActive(false);
		}
		else
			for (int i = 1; i <= 2; i++)
				BlenderFruit(BlenderItem("Slice" + i, go.transform, i * 160f - 240f, 0f, 0f, 120f, 120f), true);
		return Engine.Prefab(go);
	}

	static void GoobertGame()
	{
		Camera();
		RoundOverPrefabs();
		StatusBar bar = Add<StatusBar>(Obj("StatusBar", null, 0f, 680f, -10f));
		bar.fill = Obj("Fill", bar.transform).transform;
		Add<Button_Home>(ShellItem("Home", null, -900f, 650f, -10f));

		GameObject goobert = Obj("Goobert", null, -700f, 0f, -1f);
		// Default loops and plays from the start; Blender Jump fires BlenderButton at frame 30 of
		// 45 and GetDrink fires Drink at frame 20 of 45.
		Fate(goobert, "Default:30:loop:play", "LookLeft", "Scratch", "Excited", "Nod:20", "WrongSelect:20", "Point Hint", "Blender Jump:45@30=BlenderButton",
			"Blend", "Dizzy", "ReturnJump", "GetDrink:45@20=Drink", "Burp", "WalkBack");
		Add<Goobert>(goobert).defaultColor = new Color(0.55f, 0.85f, 0.35f);
		Transform cloud = Obj("ThoughtCloud", null, -350f, 450f, -6f).transform;
		for (int i = 1; i <= 3; i++)
			Obj("Cloud" + i, cloud, i * 70f - 280f, i * 70f - 280f);

		GameObject blender = Obj("Blender");
		Fate(blender, "Empty", "BlendUp:15", "BlendLoop:15", "BlendDown:15", "Pour", "Drain", "PourEnd", "#Liquid Top", "#Bubbles").tint = true;
		Blender b = Add<Blender>(blender);
		// These lookups use the child names the rebuilt animator gives its layers, index then
		// name, so they depend on "#Liquid Top" and "#Bubbles" staying first and second in the
		// specs.
		b.liquidTops = new[] { blender.transform.Find("0-Liquid Top").GetComponent<FateSprite>() };
		b.bubbles = new[] { blender.transform.Find("1-Bubbles").GetComponent<FateSprite>() };
		BlenderZone("DropZone", blender.transform, 0f, 350f, 0f, 500f, 300f, true);

		GameObject button = BlenderItem("BlendButton", null, 0f, -300f, -2f, 200f, 120f);
		Fate(button, "Raise:15", "On", "Off", "Lower:15", "#Button Mix");
		// The Mix button and, below, both glasses start with their colliders off, so they take no
		// input yet.
		button.GetComponent<Collider2D>().enabled = false;
		BlendButton mix = Add<BlendButton>(button);
		mix.glowColor = new Color(1f, 1f, 0.6f);
		mix.downColor = new Color(0.7f, 0.7f, 0.7f);

		for (int i = 0; i < 2; i++)
		{
			// Glass_Left sits at x -300 and Glass_Right at x 300, below the blender.
			GameObject glass = BlenderItem(i == 0 ? "Glass_Left" : "Glass_Right", null, i * 600f - 300f, -350f, -2f, 200f, 300f);
			glass.GetComponent<Collider2D>().enabled = false;
			FateAnimator fill = Fate(glass, "SlideIn", "Fill", "Drink", "UserDrink:45");
			fill.visible = false;
			fill.tint = true;
		}
		FateAnimator straw = Fate(Obj("Straw", null, 300f, -150f, -3f), "SipDown", "SipUp:15", "DrinkLoop:30@25=StrawStop");
		straw.visible = false;
		straw.tint = true;
		Add<MeshRenderer>(Obj("ArmsMask", null, -300f, -350f, -3f)).enabled = false;

		Transform spots = Obj("FoodPlaceholders").transform;
		for (int i = 0; i < 5; i++)
			Obj("Spot" + i, spots, i * 250f - 900f, -620f, -2f);

		Add<BlenderObject>(BlenderZone("CuttingBoard", null, blenderBoard.x, blenderBoard.y, blenderBoard.z, 600f, 300f, true).gameObject);
		// The swipe area covers the board exactly but sits at z -0.5, in front of the board at z
		// 0, and is not a trigger, on the Gesture layer.
		GameObject swipe = BlenderZone("GestureArea", null, blenderBoard.x, blenderBoard.y, -0.5f, 600f, 300f, false).gameObject;
		swipe.layer = LayerMask.NameToLayer("Gesture");
		Add<tk2dUIItem>(swipe);
		Add<TouchScript.Gestures.FlickGesture>(swipe);
		Add<TouchScript.Gestures.TapGesture>(swipe);
		Add<GestureArea>(swipe);
		GameObject trail = Obj("SwipeTrail", null, 0f, 0f, -20f);
		Add<TrailRenderer>(trail);
		Add<SwipeTrail>(trail);
		// The lid starts far below the screen at y -1000, with a kinematic body and a trigger
		// collider.
		GameObject lid = BlenderItem("BlenderLid", null, 0f, -1000f, -3f, 300f, 120f);
		Add<Rigidbody2D>(lid).isKinematic = true;
		lid.GetComponent<Collider2D>().isTrigger = true;
		Add<BlenderObject>(lid);
		Add<LidObject>(lid);

		GameObject root = Obj("BlenderGame");
		PrefabManager prefabs = Add<PrefabManager>(root);
		// names and juice are matched by index, so Strawberries takes the first, red colour and
		// Grapes the last.
		string[] names = { "Strawberries", "Orange", "Banana", "Kiwi", "Blueberries", "Apple", "Carrot", "Pear", "Avocado", "Grapes" };
		Color[] juice = { new Color(0.9f, 0.1f, 0.2f), new Color(1f, 0.6f, 0.1f), new Color(1f, 0.95f, 0.4f), new Color(0.5f, 0.8f, 0.2f), new Color(0.3f, 0.2f, 0.8f),
			new Color(0.9f, 0.9f, 0.6f), new Color(1f, 0.5f, 0f), new Color(0.8f, 0.9f, 0.5f), new Color(0.6f, 0.7f, 0.3f), new Color(0.5f, 0.1f, 0.5f) };
		for (int i = 0; i < names.Length; i++)
		{
			// Each fruit adds its raw prefab and then its prepared prefab, so the list ends with
			// 20 fruit entries followed by LittleBlender.
			prefabs.prefabs.Add(BlenderFruitPrefab(names[i], juice[i]));
			prefabs.prefabs.Add(BlenderPreparedPrefab(names[i]));
		}
		GameObject little = Obj("LittleBlender");
		Add<ThoughtObject>(little);
		prefabs.prefabs.Add(Engine.Prefab(little));
		Add<BlenderGame>(root).statusBar = bar;
	}
}
