// The Pet game screen: the pet (Fate sequences, toy hitter, proximity refs), the wheel menu of the ten items and their prefabs, walls, stick bounds, parallax layers, status bar and Home.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The ten item names, in the order used by both the prefab list and the wheel buttons; button
	/// i sits at 36·i degrees, so ten items go once round the circle.
	/// </summary>
	static readonly string[] petItems = { "DogBrush", "CatBrush", "DuckToy", "BoneToy", "CrackerTreat", "BoneTreat", "FishTreat", "CarrotStick", "MouseToy", "FishToy" };

	/// <summary>
	/// Builds one item prefab from its name. Dog toys (DuckToy, BoneToy) get a zero-gravity
	/// Rigidbody2D, DogToy and Middle/Front sprite children named after the item. Cat toys
	/// (MouseToy, FishToy) and CarrotStick get a String child with an UltimateRope. Cat toys also
	/// get a hanging end piece with CatToy on it.
	/// </summary>
	static GameObject PetPrefab(string name)
	{
		bool dogToy = name == "DuckToy" || name == "BoneToy", catToy = name == "MouseToy" || name == "FishToy";
		// CarrotStick starts as a plain object. Every other name is built through ShellItem with a
		// 200×150 size argument.
		GameObject go = name == "CarrotStick" ? Obj(name) : ShellItem(name, null, 0f, 0f, 0f, 200f, 150f);
		if (dogToy)
		{
			Add<Rigidbody2D>(go).gravityScale = 0f; // the stand-in physics has no floor to land on
			Add<DogToy>(go);
			Add<tk2dSprite>(Obj("Middle", go.transform)).SetSprite(name + "Middle");
			// The sprite names are the item name plus a suffix, so BoneToy uses BoneToyMiddle and
			// BoneToyFront. Front is offset 100 along x and −0.01 along z from the item.
			Add<tk2dSprite>(Obj("Front", go.transform, 100f, 0f, -0.01f)).SetSprite(name + "Front");
		}
		if (catToy || name == "CarrotStick")
			Add<MeshRenderer>(Add<UltimateRope>(Obj("String", go.transform)).gameObject);
		if (catToy)
		{
			// The end piece's name drops "Toy", so MouseToy gives "Mouse" and FishToy gives
			// "Fish". It hangs 400 below the item.
			GameObject end = Obj(name.Replace("Toy", ""), go.transform, 0f, -400f);
			Add<tk2dSprite>(end);
			Add<CatToy>(end);
			// This box has the same 150×150×100 size as the pet's ToyHitter box.
			Add<BoxCollider>(end).size = new Vector3(150f, 150f, 100f);
			Add<Rigidbody>(end).isKinematic = true;
		}
		// PetObject goes on the item itself, except for CarrotStick, where it goes on a 100×400
		// "Stick" child 300 below.
		Add<PetObject>(name == "CarrotStick" ? ShellItem("Stick", go.transform, 0f, -300f, 0f, 100f, 400f) : go);
		return Engine.Prefab(go);
	}

	/// <summary>
	/// Builds the game screen in this order: camera and round-over prefabs, the parallax layers,
	/// the PetGame root with its PrefabManager, the pet and its reference points, spawn point,
	/// walls and stick bounds, the wheel menu, and finally the status bar and Home button.
	/// </summary>
	static void PetGame()
	{
		Camera();
		RoundOverPrefabs();
		string[] layers = { "Sky", "Hills", "Grass" };
		for (int i = 0; i < layers.Length; i++)
		{
			// Layer i sits at y = 200 − 400·i and z = 50 − 10·i. That gives Sky (200, 50), Hills
			// (−200, 40) and Grass (−600, 30). The speeds (i + 1)/3 come out as 1/3, 2/3 and 1.
			GameObject layer = Obj(layers[i], null, 0f, 200f - i * 400f, 50f - i * 10f);
			Add<tk2dSprite>(layer);
			Add<ParallaxLayer>(layer).speed = (i + 1) / 3f;
		}
		GameObject root = Obj("PetGame");
		PrefabManager prefabs = Add<PrefabManager>(root);
		Add<global::PetGame>(root);
		GameObject smoke = Obj("SmokePFX");
		Add<ParticleSystem>(smoke).loop = false;
		// The smoke prefab is added before the items, so the ten item prefabs follow it in
		// petItems order.
		prefabs.prefabs.Add(Engine.Prefab(smoke));
		foreach (string item in petItems)
			prefabs.prefabs.Add(PetPrefab(item));

		GameObject pet = Obj("Pet", null, 300f, -450f);
		Fate(pet, "Default", "Idle1@15=Stomp", "Idle2", "Idle3", "TapFlap", "TapPant", "TapPurr", "CatToySelected", "CatToyLoop", "CatToyReturn",
			"DogToySelected", "DogToyIdle1", "DogToyIdle2@10=DogToySpin", "DogToyLoop", "DogToyBite", "DogToyReturn", "DogToyCancel",
			"ToyNearHappy", "HoldNearHappy", "ToyNearHappyReverse", "DogBrushTransition", "DogBrushLoop", "DogBrushReturn",
			"CatBrushTransition", "CatBrushLoop", "CatBrushReturn", "Idle2Sad", "HoldSad", "HoldHappy", "TreatSpectrum@29=GetHappy", "Eat",
			"FlyTransition", "FlyLoop@10=Flap", "FlyLand@10=Stomp", "#Body", "#dog toy guide", "#Bone Toy Spin", "#Bone Swoosh", "#Duck Toy Spin", "#Duck Swoosh");
		// The pet's box is a 500×500 trigger on a kinematic Rigidbody2D, so forces and gravity do
		// not move it.
		Add<BoxCollider2D>(pet).size = new Vector2(500f, 500f);
		pet.GetComponent<BoxCollider2D>().isTrigger = true;
		Add<Rigidbody2D>(pet).isKinematic = true;
		Add<Pet>(pet);
		Add<BoxCollider>(Obj("ToyHitter", pet.transform, -250f, 100f)).size = new Vector3(150f, 150f, 100f);
		// The proximity references are bare positions under the pet. DogToyProxRef and
		// TreatProxRef share (−250, 150) and differ only in z.
		Obj("CatToyProxRef", pet.transform, -200f, 200f);
		Obj("DogToyProxRef", pet.transform, -250f, 150f);
		Obj("TreatProxRef", pet.transform, -250f, 150f, -1f);
		Add<tk2dSprite>(Obj("PetShadow", null, 300f, -700f, 1f));

		Obj("ItemSpawn", null, -500f, 100f, -10f);
		Obj("Wall-Left");
		Obj("Wall-Right");
		// The bounds are centred on the object's origin with half-extents of 550 in x and y and no
		// depth.
		Add<QuickBounds>(Obj("StickBounds", null, -450f, 200f)).bounds = new Bounds(Vector3.zero, new Vector3(1100f, 1100f, 0f));

		GameObject tab = ShellItem("MenuTab", null, -950f, -700f, -20f);
		Add<PositionAssistant>(tab);
		GameObject wheel = Obj("WheelMenu", null, -1424f, -1168f, -15f);
		// The 800-radius circle catches presses for the whole wheel, and registerPressFromChildren
		// makes presses on child items count for it too.
		Add<CircleCollider2D>(wheel).radius = 800f;
		Add<tk2dUIItem>(wheel).registerPressFromChildren = true;
		Add<PositionAssistant>(wheel);
		Add<WheelMenu>(wheel);
		Transform buttons = Obj("Buttons", wheel.transform).transform;
		for (int i = 0; i < petItems.Length; i++)
		{
			// Button i goes at angle 36·i degrees on a radius of 660 around Buttons. For example,
			// i = 0 gives (660, 0), i = 1 gives about (534, 388) and i = 5 gives about (−660, 0).
			float a = i * 36f * Mathf.Deg2Rad;
			ShellItem(petItems[i], buttons, Mathf.Cos(a) * 660f, Mathf.Sin(a) * 660f, -1f);
		}

		StatusBar bar = Add<StatusBar>(Obj("StatusBar", null, 0f, 680f, -20f));
		// The bar's fill is its own Fill child, which gets a sprite.
		bar.fill = Obj("Fill", bar.transform).transform;
		Add<tk2dSprite>(bar.fill.gameObject);
		Add<Button_Home>(ShellItem("Home", null, 900f, 650f, -20f));
	}
}
