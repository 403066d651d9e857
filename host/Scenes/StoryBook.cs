// The story book: the StoryScreen scene (page texts, buttons, page turner, text card) and a blank page for every page scene its character's file does not build yet.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the story screen: a camera and a fader, a Sparkles particle resource, and StoryScreen
	/// with a generated page config. It then adds four buttons, a full-screen input blocker, the
	/// page-turn hierarchy and the text card.
	/// </summary>
	static void StoryScreen()
	{
		Camera cam = Camera();
		// A fader is added only when ScreenFader.instance is null, so one that already exists is
		// reused.
		if (ScreenFader.instance == null)
			Obj("ScreenFader").AddComponent<ScreenFader>();
		Resources.Add("Sparkles", Add<ParticleSystem>(new GameObject("Sparkles")).gameObject);
		Transform root = Obj("StoryScreen").transform;
		StoryScreen screen = root.gameObject.AddComponent<StoryScreen>();
		// The JSON config has one key per StoryCharacter name, each holding seven pages. For a
		// name N it is "N":[{"text":"N page 1"},…,{"text":"N page 7"}].
		screen.configFile = new TextAsset("{" + string.Join(",", Enum.GetNames(typeof(StoryCharacter)).Select(c => "\"" + c + "\":["
			+ string.Join(",", Enumerable.Range(1, 7).Select(i => "{\"text\":\"" + c + " page " + i + "\"}")) + "]")) + "}");
		screen.currentPageCamera = cam.gameObject.AddComponent<tk2dCamera>();
		screen.homeButton = StoryButton("HomeButton", root, -924f, 668f, false);
		// Only the game and previous buttons get a GameButton; the home and next buttons do not.
		screen.gameButton = StoryButton("GameButton", root, 924f, 668f, true);
		screen.prevButton = StoryButton("PrevButton", root, -924f, -668f, true);
		screen.nextButton = StoryButton("NextButton", root, 944f, -688f, false);
		GameObject blocker = Obj("InputBlocker", root, 0f, 0f, -50f);
		// The blocker is a 2048×1536 box at z −50 with a tk2dUIItem to catch presses.
		blocker.AddComponent<BoxCollider2D>().size = new Vector2(2048f, 1536f);
		blocker.AddComponent<tk2dUIItem>();

		// PageTurn gets a back page with its own camera, masks, sliced back and shadow, a masked
		// next page, and holders for the current, next and previous pages.
		PageTurn turn = screen.pageTurn = Obj("PageTurn", root).AddComponent<PageTurn>();
		Transform back = Obj("BackPage", turn.transform).transform;
		GameObject backCam = Obj("BackPageCamera", back);
		backCam.AddComponent<Camera>().orthographic = true;
		backCam.AddComponent<tk2dCamera>();
		Transform holder = Obj("BackPageHolder", back).transform;
		Transform page = Obj("BackPage", Obj("BackPageInnerHolder", holder).transform).transform;
		Obj("BackPageMaskBottom", page).AddComponent<tk2dUIMask>();
		Obj("BackPageMaskLeft", page).AddComponent<tk2dUIMask>();
		Obj("BackPageBack", page).AddComponent<tk2dSlicedSprite>();
		Obj("BackPageShadow", holder).AddComponent<tk2dSlicedSprite>();
		Obj("BackPageMaskMain", holder).AddComponent<tk2dUIMask>();
		Transform mask = Obj("NextPageMaskHolder", Obj("NextPage", turn.transform).transform).transform;
		Obj("NextPageMaskMain", mask).AddComponent<tk2dUIMask>();
		Obj("NextPageShadow", mask).AddComponent<tk2dSlicedSprite>();
		turn.currentPageHolder = Obj("CurrentPageHolder", turn.transform).transform;
		turn.nextPageHolder = Obj("NextPageHolder", turn.transform).transform;
		turn.prevPageHolder = Obj("PrevPageHolder", turn.transform).transform;

		GameObject bubble = Obj("TextBubble", Obj("TextCard", root, -1024f, 560f, -100f).transform);
		bubble.AddComponent<BoxCollider2D>().size = new Vector2(160f, 160f);
		StoryTextBubble text = screen.textBubble = bubble.AddComponent<StoryTextBubble>();
		bubble.AddComponent<tk2dUIItem>();
		text.triangle = Obj("Triangle", bubble.transform, 40f).AddComponent<tk2dSprite>();
		text.textMesh = Obj("Text", bubble.transform, -40f).AddComponent<tk2dTextMesh>();
		text.textMeshShadow = Obj("TextShadow", bubble.transform, -36f, -4f, 1f).AddComponent<tk2dTextMesh>();
		// Both text meshes are anchored MiddleRight. The shadow sits 4 right, 4 down and 1 further
		// along z than the text.
		text.textMesh.anchor = text.textMeshShadow.anchor = tk2dBaseSprite.Anchor.MiddleRight;
	}

	/// <summary>
	/// Each story button is a 200×200 box at z −100. When gameButton is set, GameButton is added
	/// before the tk2dUIItem that is returned.
	/// </summary>
	static tk2dUIItem StoryButton(string name, Transform parent, float x, float y, bool gameButton)
	{
		GameObject go = Obj(name, parent, x, y, -100f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(200f, 200f);
		if (gameButton)
			go.AddComponent<GameButton>();
		return go.AddComponent<tk2dUIItem>();
	}

	public static StoryPage BlankPage(string name) { return Obj(name).AddComponent<StoryPage>(); }

}
