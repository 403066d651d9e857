// Stand-in for 2D Toolkit's tk2dTextMesh, tk2dCamera, tk2dUIMask and tk2dUIScrollableArea: text meshes keep their text, the camera is pixel perfect, scroll areas move their content.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.LowerLeft;
	public Vector2 characterSize = new Vector2(20f, 40f);

	public string text { get { return _text; } set { _text = value ?? ""; Commit(); } }

	void Awake() { Commit(); }

	void Commit()
	{
		MeshRenderer r = GetComponent<MeshRenderer>();
		if (r == null)
			r = gameObject.AddComponent<MeshRenderer>();
		r.localBounds = GetEstimatedMeshBoundsForString(_text);
	}

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		int columns = 0;
		string[] lines = str.Split('\n');
		foreach (string line in lines)
			columns = Mathf.Max(columns, line.Length);
		// Each character fills one characterSize cell, e.g. "ab\ncde" gives 60 × 80 at the default
		// 20 × 40; 2D Toolkit measures the font's glyphs instead.
		Vector2 size = new Vector2(columns * characterSize.x, lines.Length * characterSize.y);
		return new Bounds(tk2dBaseSprite.AnchorCenter(anchor, size), size);
	}
}

public class tk2dCamera : MonoBehaviour
{
	void Start() { Apply(); }

	Camera Apply()
	{
		Camera c = GetComponent<Camera>();
		if (c != null)
		{
			c.orthographic = true;
			c.orthographicSize = c.pixelHeight * 0.5f;
		}
		return c;
	}

	public Rect ScreenExtents
	{
		get
		{
			Camera c = Apply();
			float w = c != null ? c.pixelWidth : Screen.width, h = c != null ? c.pixelHeight : Screen.height;
			return new Rect(-w * 0.5f, -h * 0.5f, w, h);
		}
	}
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1f, 1f);
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Bounds bounds;

	public void Build() { bounds = new Bounds(tk2dBaseSprite.AnchorCenter(anchor, size), size); }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public tk2dUIItem backgroundUIItem;
	public float ContentLength, VisibleAreaLength = 1f;
	float percent, dragStartPercent;
	Vector3 dragStart;
	bool dragging;

	public void SetScrollPercentWithoutEvent(float value)
	{
		percent = Mathf.Clamp01(value);
		Move();
	}

	void Move()
	{
		if (contentContainer == null)
			return;
		float offset = percent * Mathf.Max(0f, ContentLength - VisibleAreaLength);
		Transform t = contentContainer.transform;
		Vector3 p = t.localPosition;
		// Only x moves here, e.g. percent 0.5, ContentLength 10 and VisibleAreaLength 4 put the
		// content at x = -3; 2D Toolkit's area can scroll along y too.
		p.x = -offset;
		t.localPosition = p;
	}

	void OnEnable()
	{
		if (backgroundUIItem != null)
		{
			backgroundUIItem.OnDown += DragStart;
			backgroundUIItem.OnRelease += DragEnd;
		}
	}

	void OnDisable()
	{
		if (backgroundUIItem != null)
		{
			backgroundUIItem.OnDown -= DragStart;
			backgroundUIItem.OnRelease -= DragEnd;
		}
		dragging = false;
	}

	Vector3 Pointer() { return Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition; }

	void DragStart()
	{
		if (dragging)
			return;
		dragging = true;
		dragStart = Pointer();
		dragStartPercent = percent;
	}

	void DragEnd() { dragging = false; }

	void Update()
	{
		float range = ContentLength - VisibleAreaLength;
		if (!dragging || range <= 0f)
			return;
		Vector3 d = Pointer() - dragStart;
		float v = dragStartPercent + -d.x / range;
		SetScrollPercentWithoutEvent(v);
	}
}

// src only imports this namespace (ArtStory2.cs); C# needs one type in it for the using to compile.
namespace tk2dRuntime.TileMap
{
	public enum TileFlags { }
}
