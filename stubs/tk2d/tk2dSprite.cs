// Stand-in for 2D Toolkit's sprites and sprite collections: sprites keep their sprite name, colour and scale and show them through their MeshRenderer; collections know the sprite names they were given.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData, untrimmedBoundsData, positions;
	public Vector2[] uvs;

	tk2dSpriteDefinition() { }
	public tk2dSpriteDefinition(string name, Vector2 size, Vector2 center)
	{
		this.name = name;
		boundsData = new Vector3[] { center, size };
		untrimmedBoundsData = new Vector3[] { center, size };
		Vector2 h = size * 0.5f;
		positions = new Vector3[] { center - h, center + new Vector2(h.x, -h.y), center + new Vector2(-h.x, h.y), center + h };
		uvs = new Vector2[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
	}
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public bool addMissingSprites;
	public Vector2 defaultSpriteSize = new Vector2(100f, 100f);

	public static tk2dSpriteCollectionData Create(string name, params string[] spriteNames)
	{
		// A collection made with no sprite names adds any name asked of it later; a 2D Toolkit
		// collection holds only the sprites built into it.
		tk2dSpriteCollectionData c = new tk2dSpriteCollectionData { name = name, addMissingSprites = spriteNames.Length == 0 };
		foreach (string s in spriteNames)
			c.Add(s, c.defaultSpriteSize);
		return c;
	}

	public tk2dSpriteDefinition Add(string spriteName, Vector2 size, tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter)
	{
		tk2dSpriteDefinition d = new tk2dSpriteDefinition(spriteName, size, tk2dBaseSprite.AnchorCenter(anchor, size));
		Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
		return spriteDefinitions[spriteDefinitions.Length - 1] = d;
	}

	public int GetSpriteIdByName(string name) { return Array.FindIndex(spriteDefinitions, d => d.name == name); }
	public tk2dSpriteDefinition GetSpriteDefinition(string name)
	{
		int i = GetSpriteIdByName(name);
		return i < 0 ? null : spriteDefinitions[i];
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, MiddleCenter, MiddleRight }

	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public static Vector2 AnchorCenter(Anchor a, Vector2 size) { return new Vector2((1 - (int)a % 3) * size.x, (1 - (int)a / 3) * size.y) * 0.5f; }

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
				collection = tk2dSpriteCollectionData.Create(name);
			return collection;
		}
		set { collection = value; Build(); }
	}
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition[] defs = Collection.spriteDefinitions;
			return _spriteId >= 0 && _spriteId < defs.Length ? defs[_spriteId] : null;
		}
	}
	public Color color { get { return _color; } set { _color = value; Build(); } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }

	public bool SetSprite(string spriteName) { return SetSprite(Collection, spriteName); }
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection.GetSpriteIdByName(spriteName);
		// The missing sprite is added at the default size and gets the last index, so a collection
		// made without names never makes this call fail.
		if (id < 0 && newCollection.addMissingSprites)
		{
			newCollection.Add(spriteName, newCollection.defaultSpriteSize);
			id = newCollection.spriteDefinitions.Length - 1;
		}
		if (id < 0)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return false;
		}
		SetSprite(newCollection, id);
		return true;
	}
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		SetSprite(newSpriteId);
	}
	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		Build();
	}

	void Awake() { Build(); }

	protected virtual Bounds LocalBounds()
	{
		tk2dSpriteDefinition d = CurrentSprite;
		return d == null ? new Bounds(Vector3.zero, Vector3.zero) : new Bounds(d.boundsData[0], d.boundsData[1]);
	}

	Bounds GetBounds()
	{
		Bounds b = LocalBounds();
		Vector3 s = Vector3.Scale(b.size, _scale);
		return new Bounds(Vector3.Scale(b.center, _scale), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
	}

	/// <summary>
	/// No mesh is built: only the colour and the scaled local bounds are passed to the
	/// MeshRenderer, while 2D Toolkit rebuilds the sprite's mesh geometry.
	/// </summary>
	public void Build()
	{
		MeshRenderer r = GetComponent<MeshRenderer>();
		if (r == null)
			r = gameObject.AddComponent<MeshRenderer>();
		r.drawColor = _color;
		r.localBounds = GetBounds();
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);
	public Anchor anchor = Anchor.LowerLeft;

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; Build(); } }
	protected override Bounds LocalBounds() { return new Bounds(AnchorCenter(anchor, _dimensions), _dimensions); }
}

[Serializable]
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 1f;
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();

	public void ForceBuild()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null)
			sprite = gameObject.AddComponent<tk2dSprite>();
		if (texture == null)
			return;
		float ppm = spriteCollectionSize.pixelsPerMeter;
		tk2dSpriteCollectionData c = tk2dSpriteCollectionData.Create(texture.name);
		c.Add(texture.name, new Vector2(texture.width / ppm, texture.height / ppm), anchor);
		sprite.SetSprite(c, 0);
		sprite.renderer.material.mainTexture = texture;
	}
}
