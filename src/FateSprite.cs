/*
 * A sprite layer driven by Fate data. It finds or adds a tk2d sprite on first use and switches
 * sprites only when the collection or name changes, with overrideSpriteName taking the place of
 * any requested name. It places itself from a 2D affine matrix and tints its colour.
 */
using UnityEngine;

public class FateSprite : MonoBehaviour {
	public FateLayerData layerData;
	public string overrideSpriteName;
	public FateSpriteColorMode colorMode;
	public Color color = Color.white;
	public Vector2 offset;

	private tk2dBaseSprite sprite;

	public tk2dSpriteCollectionData Collection {
		get { return Sprite.Collection; }
	}

	private tk2dBaseSprite Sprite {
		get {
			// The sprite is looked up lazily, and a tk2dSprite is added when the object has none;
			// it is built once when first found.
			if (sprite == null) {
				sprite = GetComponent<tk2dBaseSprite>();
				if (sprite == null)
					sprite = gameObject.AddComponent<tk2dSprite>();
				sprite.Build();
			}
			return sprite;
		}
	}

	public void UpdateSprite(tk2dSpriteCollectionData collection, string name) {
		string show = string.IsNullOrEmpty(overrideSpriteName) ? name : overrideSpriteName;
		tk2dSpriteDefinition current = Sprite.CurrentSprite;
		// A null collection changes nothing, and an unchanged name and collection skip SetSprite.
		if (collection != null && (current == null || current.name != show || Sprite.Collection != collection))
			Sprite.SetSprite(collection, show);
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() {
		return Sprite.CurrentSprite;
	}

	/// <summary>
	/// The scale x is the length of (a, b), and the scale y is the determinant divided by it, so a
	/// flip shows as a negative y scale. For example, a = 0, b = 1, c = −1, d = 0 gives scale (1,
	/// 1) and a rotation of −90°. The value ty is negated for Unity's upward y.
	/// </summary>
	public void SetTransform(float a, float b, float c, float d, float tx, float ty) {
		float scaleX = Mathf.Sqrt(a * a + b * b);
		float scaleY = scaleX > 0f ? (a * d - b * c) / scaleX : Mathf.Sqrt(c * c + d * d);
		transform.localPosition = new Vector3(tx, -ty, transform.localPosition.z);
		transform.localRotation = Quaternion.Euler(0f, 0f, scaleX > 0f ? Mathf.Atan2(-b, a) * Mathf.Rad2Deg : 0f);
		transform.localScale = new Vector3(scaleX, scaleY, 1f);
	}

	public void SetColor(float alpha, Color tintColor, float tintPercent) {
		// A tintPercent of 0 gives white, 1 gives tintColor, and 0.5 lies halfway. The alpha is
		// then replaced outright.
		Color drawn = Color.Lerp(Color.white, tintColor, tintPercent);
		drawn.a = alpha;
		Sprite.color = drawn;
	}
}
