// Oops's story pages OopsStory1..7 and the Oops story sounds: blank placeholders with the objects, colliders, joints, Fate sequences/triggers and fields the page scripts use (pages 6 and 7 have no script).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The Oops story sounds the app keeps under Resources/Sounds/SFX/Oops; loaded as the select screen's LoadCharacter would, once SoundManager is up.
	public static void OopsStorySounds()
	{
		Sounds("SFX/Oops", "squirt_loop|sfx_oops_1_squirt|sfx_oops_1_empty|sfx_oops_story_toothpaste_throw_0#2|sfx_oops_4_foodfall_0#4|Oops_swing_creak_#2|char_oops_3_Snoring|Oops_hammock_spin"
			+ "|char_oops_3_SpazzEnd|Oops_alarm_loop|char_oops_3_holler_loop|sfx_oops_3_hit_0#6|char_oops_4_Eat_0#2|char_oops_4_OpenIdle_0#2|char_oops_4_PayoffHiccup|char_oops_4_PayoffTummyRub"
			+ "|char_oops_4_PayoffBurp|Oops_rubber_water_bottle|sfx_oops_bottle bounce|char_oops_5_Bounce_0#3|sfx_oops_story_leakywaterbottle_loop|sfx_petstory_shortspring01");
	}

	static void OopsStory1()
	{
		OopsStory1 page = Page<OopsStory1>("OopsStory1");
		Transform root = page.transform;
		// One Box serves as both the squirt button and the tube's animator at (-300, 150), with
		// PasteHolder 200 above it at y 350.
		GameObject tube = Box("Tube", root, -300f, 150f, 300f, 300f, true);
		page.squirtButton = tube.GetComponent<tk2dUIItem>();
		page.tube = Fate(tube, "Tap:10", "SquirtLoop:15", "Unsquish:10");
		page.pasteHolder = Obj("PasteHolder", root, -300f, 350f).transform;
		// The paste link is built without a parent and given a dynamic body so it falls. It
		// becomes the page's prefab only after its item is set.
		GameObject link = Box("PasteLink", null, 0f, 0f, 80f, 120f, true);
		Add<Rigidbody2D>(link);
		page.pastePrefab = Add<OopsStory1_PasteLink>(link);
		page.pastePrefab.item = link.GetComponent<tk2dUIItem>();
		Engine.Prefab(link);
		// A 4000-wide ground with RestingFloor at y -850 catches what falls.
		Add<RestingFloor>(Box("Ground", root, 0f, -850f, 4000f, 400f));
	}

	static void OopsStory2()
	{
		OopsStory2 page = Page<OopsStory2>("OopsStory2");
		Transform root = page.transform;
		// The swipe area covers the whole 2048 by 1536 page, while the hammock box is a smaller
		// tap target.
		page.swipeButton = Box("SwipeArea", root, 0f, 0f, 2048f, 1536f, true, 10f).GetComponent<tk2dUIItem>();
		GameObject hammock = Box("Hammock", root, 0f, -200f, 700f, 300f, true);
		page.tapButton = hammock.GetComponent<tk2dUIItem>();
		page.hammock = Fate(hammock, "ContinuousIdle:60:loop", "Swing:60", "FullSwing:20", "FullSwingEndCW:20", "FullSwingEndCCW:20");
		GameObject rocker = Obj("Rocker", root, 0f, 300f);
		// The seat collider is offset 500 below the rocker. With the rocker at y 300, its centre
		// lands at y -200, the hammock's height, hanging under the hinge.
		BoxCollider2D seat = Add<BoxCollider2D>(rocker);
		seat.size = new Vector2(600f, 400f);
		seat.center = new Vector2(0f, -500f);
		Rigidbody2D body = Add<Rigidbody2D>(rocker);
		// There is no gravity, so OopsStorySwing supplies the pull back toward hanging; mass 2
		// sets how much a push from the finger changes the swing.
		body.gravityScale = 0f;
		body.mass = 2f;
		// With no connected body, connectedAnchor is a world point, so setting it to the rocker's
		// own position pins the hinge at the pivot.
		Add<HingeJoint2D>(rocker).connectedAnchor = rocker.transform.position;
		Add<OopsStorySwing>(rocker);
		page.rocker = rocker.transform;
		page.finger = Obj("Finger", root);
		Add<Rigidbody2D>(page.finger).isKinematic = true;
		Add<CircleCollider2D>(page.finger).radius = 50f;
		page.finger.GetComponent<Collider2D>().isTrigger = true;
		// The finger is a kinematic trigger of radius 50, and its script is handed the rocker's
		// body directly.
		Add<OopsStory2_Finger>(page.finger).rockerBody = body;
	}

	static void OopsStory3()
	{
		OopsStory3 page = Page<OopsStory3>("OopsStory3");
		Transform root = page.transform;
		GameObject hammock = Box("FateHammock", root, 0f, -200f, 800f, 300f, true);
		page.ItemHammock = hammock.GetComponent<tk2dUIItem>();
		page.FateHammock = Fate(hammock, "ContinuousIdle:60:loop@20=Snore", "SpazzStart:20", "SpazzLoop:30", "SpazzEnd:20", "TapSnore:45");
		GameObject clock = Box("FateClock", root, 700f, 400f, 250f, 250f, true);
		page.ItemClock = clock.GetComponent<tk2dUIItem>();
		page.FateClock = Fate(clock, "Default", "StartRing:10", "RingLoop:20", "StopRing:10");
		page.SpazHome = Obj("SpazHome", root, 0f, -150f).transform;
		// BodySpaz has no gravity and mass 7, and starts at the same point as SpazHome (0, -150).
		GameObject spaz = Box("BodySpaz", root, 0f, -150f, 200f, 200f);
		page.BodySpaz = Add<Rigidbody2D>(spaz);
		page.BodySpaz.mass = 7f;
		page.BodySpaz.gravityScale = 0f;
		page.Spaz = Add<OopsStory3_Spaz>(spaz);
		page.FateSpaz = Fate(Obj("FateSpaz", spaz.transform), "SpazzLoop:20");
		page.SpazTrail = Add<TrailRenderer>(Obj("SpazTrail", root));
		page.SleepyZAnchor = Obj("SleepyZAnchor", root, 150f, 0f).transform;
		// The SleepyZ sprite is set before Prefab is called, so the prefab already shows it.
		tk2dSprite z = Add<tk2dSprite>(Obj("SleepyZ"));
		z.SetSprite("SleepyZ");
		page.SleepyZPrefab = Engine.Prefab(z.gameObject);
		// Each wall sits at (-1124·n.x, -868·n.y), on the side opposite n, so its normal faces the
		// room: right gives a 200 by 1936 wall at x -1124, and up a 2448 by 200 wall at y -868. If
		// Box centres its size, the inner faces lie at 1024 and 768, half of 2048 and 1536.
		foreach (Vector2 n in new[] { Vector2.right, Vector2.left, Vector2.up, Vector2.down })
			Add<OopsStoryWall>(Box("Wall", root, -1124f * n.x, -868f * n.y, n.x != 0f ? 200f : 2448f, n.y != 0f ? 200f : 1936f)).normal = n;
	}

	static void OopsStory4()
	{
		OopsStory4 page = Page<OopsStory4>("OopsStory4");
		Transform root = page.transform;
		page.oops = Fate(Obj("Oops4", root, 400f, -100f), "Default", "Idle1:60", "MouthOpen:10", "OpenIdle:30", "MouthCloseFull:10@5=Chomp", "MouthCloseEmpty:10",
			"Chew1:15", "Chew2:15", "Swallow:15", "PayoffHiccup:45", "PayoffTummyRub:45", "PayoffBurp:45@10=BurpStart@35=BurpEnd", "#blink R", "#blink L", "#Eye R", "#Eye L");
		page.mouthPos = Obj("MouthPos", page.oops.transform, 0f, 100f).transform;
		// MouthPos sits 100 above Oops's centre. The four particle systems are made as its
		// children in the order of the string, and the indices below rely on that order.
		ParticleSystem[] ps = "BurpParticles|BurpGasParticles|Chomp1|Chomp2".Split('|').Select(n => Add<ParticleSystem>(Obj(n, page.mouthPos))).ToArray();
		page.burpParticles = ps[0];
		page.burpGasParticles = ps[1];
		page.chomp1 = ps[2];
		page.chomp2 = ps[3];
		// One collection is shared by the sprites of all three foods.
		tk2dSpriteCollectionData foods = tk2dSpriteCollectionData.Create("OopsStory4Foods");
		page.foods = new[] { "Apple", "Cheese", "Cookie" }.Select((n, i) =>
		{
			// Foods sit at y -500 and x = 300·i - 900: Apple at -900, Cheese at -600, Cookie at
			// -300.
			GameObject go = Box(n, root, i * 300f - 900f, -500f, 200f, 200f, true);
			OopsStory4_Food food = Add<OopsStory4_Food>(go);
			food.item = go.GetComponent<tk2dUIItem>();
			food.food = Add<tk2dSprite>(Obj("Food", go.transform));
			food.food.Collection = foods;
			food.shadow = Add<tk2dSprite>(Obj("Shadow", go.transform, 0f, -80f, 1f));
			// Every food gets the same two colours.
			food.color1 = Color.red;
			food.color2 = Color.yellow;
			return food;
		}).ToArray();
	}

	static void OopsStory5()
	{
		OopsStory5 page = Page<OopsStory5>("OopsStory5");
		Transform root = page.transform;
		page.dragButton = Box("DragArea", root, 0f, 0f, 2048f, 1536f, true, 10f).GetComponent<tk2dUIItem>();
		GameObject oops = Box("Oops5", root, 0f, 0f, 300f, 300f);
		page.oops = Fate(oops, "Default", "Idle:60", "Fall:30");
		// Kinematic, so Oops5 stays at the centre until its body is changed.
		Add<Rigidbody2D>(oops).isKinematic = true;
		page.oopsPhysics = Add<OopsStory5_Oops>(oops);
		GameObject box = Box("BottleBox", root, 0f, -284f, 400f, 200f);
		Add<Rigidbody2D>(box).isKinematic = true;
		// With no connected body, the spring's connectedAnchor is a world point, here 34 above the
		// box at the Bottle's height.
		SpringJoint2D spring = Add<SpringJoint2D>(box);
		spring.connectedAnchor = new Vector2(0f, -250f);
		spring.frequency = 1.5f;
		spring.dampingRatio = 0.2f;
		Add<RestingFloor>(box);
		page.bottleBox = box;
		page.bottle = Fate(Obj("Bottle", root, 0f, -250f), "Default", "Launch:30", "#bottle mask");
		page.bottleMask = page.bottle.GetComponentInChildren<FateSprite>();
		// s = -1 and 1 give two leaks whose LeakPoint targets are children of the box at x -200
		// and 200 and y -50, so they follow the box. The Leak objects themselves stay under the
		// page.
		page.leaks = new[] { -1f, 1f }.Select(s =>
		{
			OopsStory5_Leak leak = Add<OopsStory5_Leak>(Obj("Leak", root));
			Fate(leak.gameObject, "Default", "Start:10", "Loop:20", "Stop:10");
			leak.target = Obj("LeakPoint", box.transform, s * 200f, -50f).transform;
			return leak;
		}).ToArray();
		// This ground has no RestingFloor.
		Box("Ground", root, 0f, -600f, 2400f, 200f);
	}

	static void OopsStory6() { BlankPage("OopsStory6"); }
	static void OopsStory7() { BlankPage("OopsStory7"); }
}

// Stands in for the bouncy wall material of Oops's room on page 3: a body hitting it bounces back.
class OopsStoryWall : MonoBehaviour
{
	/// <summary>
	/// normal points into the room, away from the wall, as OopsStory3 sets it.
	/// </summary>
	public Vector2 normal;

	void OnCollisionEnter2D(Collision2D c)
	{
		// Only the velocity part along normal is flipped, by subtracting 2·d·normal: for v =
		// (-300, 50) and normal (1, 0), d = -300 and v becomes (300, 50). A body already moving
		// along or away from the wall (d >= 0) keeps its velocity.
		float d = Vector2.Dot(c.rigidbody.velocity, normal);
		if (d < 0f)
			c.rigidbody.velocity -= 2f * d * normal;
	}
}

// Stands in for gravity on the hammock hanging below its pivot on page 2 (the Rigidbody2D stand-in has no off-centre mass): it swings back toward hanging straight.
class OopsStorySwing : MonoBehaviour
{
	void FixedUpdate()
	{
		// Kinematic bodies are skipped. Each step adds -600·sin(rotation)·fixedDeltaTime to the
		// angular velocity: at 30 degrees the push is 300 degrees per second per second back
		// toward 0, and at 0 there is none. Past 180 the sign flips, so from 190 it heads on
		// toward 360, which is hanging straight again.
		Rigidbody2D b = GetComponent<Rigidbody2D>();
		if (!b.isKinematic)
			b.angularVelocity -= 600f * Mathf.Sin(b.rotation * Mathf.Deg2Rad) * Time.fixedDeltaTime;
	}
}
