// The app shell's screens (SelectScreen, TrophyScreen) and the prefabs their scripts load: round-over popups, code entry, sponsor popup, black box, trophies.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The five names drive both the trophy prefabs in RoundOverPrefabs and the select screen's
	/// pages. Their order sets the page order, and index 0 is the only character SelectScreen
	/// builds unlocked.
	/// </summary>
	static readonly string[] shellCharacters = { "Noodle", "Goobert", "Art", "Oops", "Pet" };

	/// <summary>
	/// Builds a tappable sprite: a tk2dSprite, a tk2dUIItem and a BoxCollider2D of w by h (200 by
	/// 200 unless given) at the given local position. Callers that need the item read it back with
	/// GetComponent&lt;tk2dUIItem&gt;().
	/// </summary>
	static GameObject ShellItem(string name, Transform parent, float x, float y, float z, float w = 200f, float h = 200f)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<tk2dSprite>(go);
		Add<tk2dUIItem>(go);
		Add<BoxCollider2D>(go).size = new Vector2(w, h);
		return go;
	}

	/// <summary>
	/// Returns the text mesh itself, not its object, so callers can store it straight in a text
	/// field or hang another object off its transform.
	/// </summary>
	static tk2dTextMesh ShellText(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		return Add<tk2dTextMesh>(Obj(name, parent, x, y, z));
	}

	/// <summary>
	/// Shared body of the round-over style popups: a root at z -150 holding RoundOver, a "Text"
	/// mesh 400 up, and a "TextShadow" child of that text offset by (5, -5) and pushed 1 back.
	/// </summary>
	static GameObject ShellRoundOver(string name)
	{
		GameObject go = Obj(name, null, 0f, 0f, -150f);
		Add<RoundOver>(go);
		ShellText("TextShadow", ShellText("Text", go.transform, 0f, 400f).transform, 5f, -5f, 1f);
		return go;
	}

	// The popups and trophies every screen with a round over, code entry or sponsor popup loads (games call this too).
	public static void RoundOverPrefabs()
	{
		// RoundOver_Trophy is the first prefab registered, so finding it means the whole set is
		// already in Resources. Returning here lets every screen and game call this without adding
		// each prefab a second time.
		if (Resources.Load("RoundOver_Trophy") != null)
			return;
		GameObject trophy = ShellRoundOver("RoundOver_Trophy");
		Add<tk2dSprite>(Obj("ShineLines", trophy.transform));
		ShellItem("Replay", trophy.transform, -250f, -450f, -5f);
		ShellItem("Home", trophy.transform, 250f, -450f, -5f);
		Resources.Add("RoundOver_Trophy", trophy);
		GameObject unlocked = Obj("RoundOver_Unlocked");
		Add<tk2dSprite>(Obj("BigLock", unlocked.transform));
		Resources.Add("RoundOver_Unlocked", unlocked);
		GameObject cookies = Obj("RoundOver_Cookies"), fruits = Obj("RoundOver_Fruits");
		// One loop builds both rows. The i < 4 guard gives three cookies at x = (i - 2) * 300,
		// that is -300, 0 and 300. It gives four fruits at (i - 2.5) * 300, that is -450, -150,
		// 150 and 450, so both rows are centred on 0.
		for (int i = 1; i <= 4; i++)
		{
			if (i < 4)
				Add<tk2dSprite>(Obj("Cookie" + i, cookies.transform, (i - 2) * 300f));
			Add<tk2dSprite>(Obj("Fruit" + i, fruits.transform, (i - 2.5f) * 300f));
		}
		Resources.Add("RoundOver_Cookies", cookies);
		Resources.Add("RoundOver_Fruits", fruits);
		GameObject box = Obj("BlackBox");
		// BlackBox is a fully clear image whose 4096 by 3072 collider is twice the 2048 by 1536
		// area the select screen's scroll item covers, so it can catch touches anywhere on screen.
		Add<UnityEngine.UI.Image>(box).color = Color.clear;
		Add<BoxCollider2D>(box).size = new Vector2(4096f, 3072f);
		Resources.Add("BlackBox", box);
		GameObject sponsor = ShellRoundOver("DorbenorPopup");
		Add<tk2dSprite>(Obj("Dorbenor", sponsor.transform));
		Resources.Add("DorbenorPopup", sponsor);
		GameObject code = Obj("CodeInput", null, 0f, 0f, -200f);
		// CodeInput gets its text mesh and its OK (x 200) and Cancel (x -200) items through its
		// fields. All three are children of the popup, so they move and are copied with it.
		CodeInput input = Add<CodeInput>(code);
		input.codeText = ShellText("CodeText", code.transform);
		input.okButton = ShellItem("OK", code.transform, 200f, -300f, -1f).GetComponent<tk2dUIItem>();
		input.cancelButton = ShellItem("Cancel", code.transform, -200f, -300f, -1f).GetComponent<tk2dUIItem>();
		Resources.Add("CodeInput", code);
		// Each trophy is a 600 by 800 tappable sprite with an animated FateTrophy child. It is
		// registered under "Trophies/" + name + "Trophy", for example "Trophies/NoodleTrophy".
		foreach (string c in shellCharacters)
		{
			GameObject t = ShellItem(c + "Trophy", null, 0f, 0f, 0f, 600f, 800f);
			GameObject fate = Obj("FateTrophy", t.transform);
			Fate(fate, "Idle:30:loop", "Tap:12");
			Resources.Add("Trophies/" + c + "Trophy", t);
		}
		GameObject shadow = Obj("TrophyShadow");
		Add<tk2dSprite>(shadow);
		Resources.Add("Trophies/TrophyShadow", shadow);
		GameObject count = Obj("CountBox");
		Add<CountBox>(count);
		Add<tk2dSprite>(Obj("CountX", count.transform));
		ShellText("CountText", count.transform);
		Resources.Add("Trophies/CountBox", count);
	}

	static void SelectScreen()
	{
		Camera();
		// RoundOverPrefabs runs before the screen's objects are built, so the popups and trophies
		// are already in Resources for its scripts.
		RoundOverPrefabs();
		Add<global::SelectScreen>(Obj("SelectScreen"));
		GameObject area = ShellItem("GameScrollArea", null, 0f, 0f, 10f, 2048f, 1536f);
		// With registerPressFromChildren, presses on the eggs and the other children also count on
		// this background item. GameScrollArea listens to this item's OnDown and OnRelease to
		// start a drag and to snap.
		area.GetComponent<tk2dUIItem>().registerPressFromChildren = true;
		tk2dUIScrollableArea scroll = Add<tk2dUIScrollableArea>(area);
		scroll.contentContainer = Obj("Characters", area.transform, 0f, 0f, -10f);
		scroll.backgroundUIItem = area.GetComponent<tk2dUIItem>();
		// There is one 2048-wide page per character, so the content is 5 * 2048 = 10240 long with
		// 2048 visible. That leaves a scroll range of 8192: GameScrollArea's Percent reaches 1
		// when the container sits at x -8192, the last page.
		scroll.ContentLength = shellCharacters.Length * 2048f;
		scroll.VisibleAreaLength = 2048f;
		GameScrollArea menu = Add<GameScrollArea>(area);
		menu.scrollArea = scroll;
		menu.characters = new Character[shellCharacters.Length];
		for (int i = 0; i < shellCharacters.Length; i++)
		{
			// Character i sits at x = i * 2048, so scroll percent i / 4 brings it into view, and
			// CurrentIndex rounds percent * 4 back to i.
			GameObject go = Obj(shellCharacters[i], scroll.contentContainer.transform, i * 2048f);
			Add<tk2dSprite>(Obj("Character", go.transform));
			GameObject egg = ShellItem("Egg", go.transform, 0f, 0f, 0f, 600f, 800f);
			Add<tk2dSprite>(Obj("Cracks", egg.transform, 0f, 0f, -1f));
			GameObject broken = Obj("Egg-Broken", go.transform);
			for (int k = 0; k < 3; k++)
			{
				GameObject piece = Obj("Piece" + k, broken.transform, (k - 1) * 200f, 100f);
				Add<tk2dSprite>(piece);
				Add<Rigidbody2D>(piece);
			}
			Character c = Add<Character>(go);
			// Only the first character starts unlocked. Each of the others gets the first 8 of a
			// fresh GUID's 32 hex digits as its code, so the codes change on every run.
			c.locked = i > 0;
			c.unlockCode = System.Guid.NewGuid().ToString("N").Substring(0, 8);
			c.crackColor = new Color(1f, 0.8f, 0.3f);
			menu.characters[i] = c;
		}
		GameObject sign = Obj("Sign", null, 0f, -550f, -5f);
		menu.sign = sign;
		menu.signText = ShellText("SignText", sign.transform);
		StatusBar bar = Add<StatusBar>(Obj("LoadingBar", sign.transform, 0f, -80f));
		bar.fill = Obj("Fill", bar.transform).transform;
		Add<tk2dSprite>(bar.fill.gameObject);
		menu.loadingBar = bar;
		menu.statsText = ShellText("Stats", null, 0f, 500f, -5f);
		menu.storyButton = Add<GameButton>(ShellItem("PlayStory", null, -300f, -350f, -5f));
		menu.gameButton = Add<GameButton>(ShellItem("PlayGame", null, 300f, -350f, -5f));
		Add<Button_Home>(ShellItem("HomeButton", null, -900f, 650f, -5f));
		Add<Button_Trophy>(ShellItem("TrophyButton", null, 900f, 650f, -5f));
		ShellItem("ClearPrefs", null, -900f, -650f, -5f, 100f, 100f);
	}

	static void TrophyScreen()
	{
		Camera();
		RoundOverPrefabs();
		GameObject root = Obj("TrophyScreen");
		global::TrophyScreen screen = Add<global::TrophyScreen>(root);
		screen.conveyor = Obj("Conveyor", null, 0f, -400f, 5f).transform;
		screen.trophyTxt = ShellText("TrophyText", null, 0f, 600f, -5f);
		GameObject gift = Obj("GiftItem", null, 700f, -500f, -5f);
		Add<BoxCollider2D>(gift).size = new Vector2(200f, 200f);
		screen.GiftItem = Add<tk2dSprite>(gift);
		screen.GiftOverlay = Obj("GiftOverlay", null, 0f, 0f, -100f);
		// The item order is gift, confirm, cancel, next, back. Confirm and Cancel are children of
		// GiftOverlay.
		screen.items = new tk2dUIItem[] {
			ShellItem("Gift Button", null, 900f, -650f, -5f).GetComponent<tk2dUIItem>(),
			ShellItem("Confirm Button", screen.GiftOverlay.transform, 200f, -200f, 0f).GetComponent<tk2dUIItem>(),
			ShellItem("Cancel Button", screen.GiftOverlay.transform, -200f, -200f, 0f).GetComponent<tk2dUIItem>(),
			ShellItem("Next Button", null, 850f, 0f, -5f).GetComponent<tk2dUIItem>(),
			ShellItem("Back Button", null, -850f, 0f, -5f).GetComponent<tk2dUIItem>()
		};
		// The overlay is deactivated only after its Confirm and Cancel children exist, so they
		// start hidden along with it.
		screen.GiftOverlay.SetActive(false);
		// This instantiates the CodeInput prefab that the RoundOverPrefabs call above registered;
		// without that call there would be nothing under this name to load.
		screen.codeInput = ((GameObject)Object.Instantiate(Resources.Load("CodeInput"))).GetComponent<CodeInput>();
		Add<Button_Home>(ShellItem("HomeButton", null, -900f, 650f, -5f));
	}
}
