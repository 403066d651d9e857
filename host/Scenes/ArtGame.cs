// The Art game's screen (ArtGame): the toolbar and its fans, the paint canvas with its paint and capture cameras, Art beside it, the progress bar and the sticker prefab.
using UnityEngine;

public static partial class Scenes
{
	static GameObject ArtItem(string name, Transform parent, float x, float y, float z = 0f)
	{
		GameObject go = ShellItem(name, parent, x, y, z);
		Add<ArtUIItem>(go);
		return go;
	}

	static void ArtFan(Transform tool, string prefix, params Color[] colors)
	{
		for (int i = 0; i < colors.Length; i++)
		{
			// Each choice is named prefix plus its index, for example Paint0 to Paint3, sits at z
			// 1 under its tool, shares its colour between the sprite and toolColor, and starts
			// hidden.
			GameObject choice = ArtItem(prefix + i, tool, 0f, 0f, 1f);
			choice.GetComponent<ArtUIItem>().toolColor = choice.GetComponent<tk2dSprite>().color = colors[i];
			choice.SetActive(false);
		}
	}

	static GameObject ArtStamp(string name, Transform canvas, string sprite, float z)
	{
		GameObject go = Obj(name, canvas, 0f, 0f, z);
		// Layer 8 is the only layer ScreenCamera renders, so stamps placed on the canvas appear in
		// captures.
		go.layer = 8;
		Add<tk2dSprite>(go).SetSprite(sprite);
		return go;
	}

	static Camera ArtCamera(string name, Transform canvas, float height, int layer)
	{
		Camera cam = Add<Camera>(Obj(name, canvas, 0f, 0f, -100f));
		cam.orthographic = true;
		cam.orthographicSize = height / 2f;
		// Each art camera sees only its single layer, and clearing nothing keeps what was already
		// drawn, so strokes build up instead of being wiped every frame.
		cam.cullingMask = 1 << layer;
		cam.clearFlags = CameraClearFlags.Nothing;
		return cam;
	}

	static void ArtGame()
	{
		Camera();
		RoundOverPrefabs();
		// The sticker template is registered as a resource under "Sticker" and kept inactive, so
		// it exists only to be copied.
		GameObject sticker = ArtItem("Sticker", null, 0f, 0f);
		Add<GameButton>(sticker);
		sticker.SetActive(false);
		Resources.Add("Sticker", sticker);

		GameObject root = Obj("ArtGame");
		global::ArtGame game = Add<global::ArtGame>(root);
		game.sketchImageList = new[] { "Apples", "Dragon", "Flower", "Rainbow", "Supplies" };
		game.screenCapture = Add<ScreenCapture>(root);
		game.screenCapture.width = 512;
		game.screenCapture.height = 384;
		Add<ArtGame_AssetBundleManager>(root);

		// The canvas collider is 1400 by 1000 while paintTexture is 700 by 500, half that size;
		// the art cameras get orthographic size h / 2 = 500 to cover the canvas height.
		const float w = 1400f, h = 1000f;
		GameObject canvas = Obj("Canvas", null, 0f, -60f, 10f);
		canvas.layer = 8;
		Add<MeshRenderer>(canvas).material.mainTexture = game.paintTexture = new RenderTexture(700, 500, 0);
		Add<BoxCollider2D>(canvas).size = new Vector2(w, h);
		Add<tk2dUIItem>(canvas);
		Add<PaintCanvas>(canvas);
		GameObject brush = ArtStamp("PaintBrush", canvas.transform, "Brush", -1f);
		// The brush is moved to layer 9 so only PaintCamera draws it into paintTexture, and its
		// renderer is off so it never shows directly.
		brush.layer = 9;
		brush.GetComponent<tk2dSprite>().color = Color.black;
		brush.GetComponent<Renderer>().enabled = false;
		GameObject glitter = ArtStamp("GlitterStamp", canvas.transform, "Glitter0", -1f);
		glitter.GetComponent<tk2dSprite>().color = new Color(1f, 0.8f, 0f);
		glitter.SetActive(false);
		GameObject stamp = ArtStamp("StickerStamp", canvas.transform, "Sticker0", -2f);
		stamp.GetComponent<tk2dSprite>().color = Color.green;
		Add<tk2dUIItem>(stamp);
		Add<BoxCollider2D>(stamp).size = new Vector2(100f, 100f);
		Add<StickerUIItem>(stamp);
		stamp.SetActive(false);
		ArtCamera("PaintCamera", canvas.transform, h, 9).targetTexture = game.paintTexture;
		Camera shot = ArtCamera("ScreenCamera", canvas.transform, h, 8);
		shot.clearFlags = CameraClearFlags.SolidColor;
		shot.backgroundColor = Color.white;
		// ScreenCamera draws over the others at depth 1 on a white background and stays inactive
		// until a capture turns it on.
		shot.depth = 1f;
		shot.gameObject.SetActive(false);
		game.screenCamera = shot;

		Transform tools = Obj("Toolbar", null, 0f, 700f, -10f).transform;
		Add<Button_Home>(ArtItem("Home", tools, -900f, 0f));
		GameObject paintTool = ArtItem("Paint", tools, -450f, 0f);
		// The Paint tool starts red, matching its Paint-Red sprite, before its four colour choices
		// are added.
		paintTool.GetComponent<ArtUIItem>().toolColor = Color.red;
		paintTool.GetComponent<tk2dSprite>().SetSprite("Paint-Red");
		ArtFan(paintTool.transform, "Paint", Color.yellow, Color.blue, Color.red, Color.green);
		GameObject markers = ArtItem("Markers", tools, -200f, 0f);
		markers.GetComponent<ArtUIItem>().toolColor = Color.black;
		ArtFan(markers.transform, "Marker", Color.black, Color.magenta, new Color(1f, 0.5f, 0f), Color.cyan);
		ArtFan(ArtItem("Glitter", tools, 50f, 0f).transform, "Glitter", Color.white, Color.yellow, Color.cyan, Color.magenta);
		ArtItem("Stickers", tools, 300f, 0f);
		ArtItem("Eraser", tools, 600f, 0f);
		ArtItem("NextPage", tools, 900f, 0f);
		Add<tk2dSprite>(Obj("ToolArrow", null, 0f, 570f, -10f));

		StatusBar bar = Add<StatusBar>(Obj("StatusBar", null, 0f, -650f, -10f));
		bar.fill = Obj("Fill", bar.transform).transform;
		Add<tk2dSprite>(bar.fill.gameObject);
		GameObject art = Obj("ArtGuy", null, -870f, -300f, 0f);
		// JumpDraw lasts 40 frames and fires the Erase trigger at frame 20; the other sequences
		// get the 30-frame default.
		Fate(art, "DripLoop1", "DripLoop2", "Look", "Nod", "Wave", "TailWag", "JumpDraw:40@20=Erase");
		Add<ArtGuy>(art);
	}
}
