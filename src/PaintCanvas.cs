/*
 * The art game's paint surface. Awake publishes the canvas and its PaintBrush, GlitterStamp and
 * StickerStamp children through static fields for the static helpers. Start hooks press and
 * release, waits for the ArtGame add-on bundle and loads the current sketch. While pressed, Update
 * moves the brush or stamps glitter; a stroke that drew anything adds strokeComplete on release.
 * The Clear methods remove stamps by their clone name.
 */
using UnityEngine;
using System.Collections;

public class PaintCanvas : MonoBehaviour
{
	/// <summary>
	/// These statics hold one canvas at a time, and the last canvas to run Awake wins.
	/// </summary>
	public static GameObject textureObject;
	public static GameObject paintBrush;
	public static GameObject glitterObject;
	public static GameObject stickerObject;
	static GameObject sketchObject;

	public float glitterSpacing = 80;
	public float strokeComplete = 0.02f;
	private bool painting;
	private bool painted;
	private Vector3 lastGlitter;

	void Awake()
	{
		textureObject = gameObject;
		paintBrush = transform.Find("PaintBrush").gameObject;
		glitterObject = transform.Find("GlitterStamp").gameObject;
		stickerObject = transform.Find("StickerStamp").gameObject;
	}

	IEnumerator Start()
	{
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDown += HandleDown;
		uiItem.OnUp += HandleUp;
		// Polls once per frame until the ArtGame bundle is present, since the sketch loads from
		// it.
		while (!AssetsManager.instance.addonBundles.ContainsKey("ArtGame"))
			yield return null;
		LoadDrawFillTexture(ArtGame.CurrentSketchName());
	}

	void HandleDown()
	{
		painting = true;
	}

	void HandleUp()
	{
		painting = false;
		paintBrush.renderer.enabled = false;
		// Only a stroke that actually painted or stamped counts towards completion, and the flag
		// is then reset for the next stroke.
		if (painted)
			ArtGame.instance.AddStatusComplete(strokeComplete);
		painted = false;
	}

	void Update()
	{
		if (!painting)
			return;
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		switch (ArtGame.currentTool.name)
		{
			case "Paint":
			case "Markers":
				paintBrush.transform.position = new Vector3(pos.x, pos.y, paintBrush.transform.position.z);
				paintBrush.renderer.enabled = true;
				break;
			case "Glitter":
				// The distance is measured in x and y only. A new glitter stamp needs a gap of at
				// least glitterSpacing (80 by default) from the last, so a point 50 away is
				// skipped. The first stamp of a stroke always lands because painted is still
				// false.
				if (painted && Vector2.Distance(pos, lastGlitter) < glitterSpacing)
					return;
				// The stamp position is converted to canvas-local space before cloning.
				Stamp(glitterObject, "GlitterClone", transform.InverseTransformPoint(pos));
				lastGlitter = pos;
				break;
			default:
				// Other tools return before painted and hasContent are set, so they count as no
				// painting.
				return;
		}
		painted = true;
		ArtGame.hasContent = true;
	}

	static void Stamp(GameObject original, string cloneName, Vector3 pos)
	{
		GameObject clone = Instantiate(original) as GameObject;
		clone.name = cloneName;
		clone.transform.parent = textureObject.transform;
		// The clone keeps the original's local z, so stamps stay at the stamp object's depth.
		clone.transform.localPosition = new Vector3(pos.x, pos.y, original.transform.localPosition.z);
		clone.SetActive(true);
	}

	public static void SetColor(Color color)
	{
		paintBrush.GetComponent<tk2dSprite>().color = color;
	}

	public static void PlaceSticker(Vector3 pos)
	{
		Stamp(stickerObject, "StickerClone", pos);
	}

	static void DestroyClones(string cloneName)
	{
		foreach (Transform child in textureObject.transform)
		{
			// Destroy takes effect after the frame, so the loop over the children is not
			// disturbed.
			if (child.name == cloneName)
				Destroy(child.gameObject);
		}
	}

	public static void ClearGlitter()
	{
		DestroyClones("GlitterClone");
	}

	public static void ClearStickers()
	{
		DestroyClones("StickerClone");
	}

	public static void LoadDrawFillTexture(string sketchName)
	{
		// Any previous sketch is destroyed, so only one sketch sits on the canvas.
		if (sketchObject != null)
			Destroy(sketchObject);
		sketchObject = Instantiate(ArtGame_AssetBundleManager.instance.LoadAssetGameObject(sketchName)) as GameObject;
		sketchObject.name = sketchName;
		sketchObject.transform.parent = textureObject.transform;
		// The sketch is moved up by the offset ArtGame gives for its name, at a local z of −0.5,
		// and put on the canvas's layer.
		sketchObject.transform.localPosition = new Vector3(0, ArtGame.GetSketchImageOffset(sketchName), -0.5f);
		sketchObject.SetLayerRecursive(textureObject.layer);
	}
}
