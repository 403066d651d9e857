// Stand-in for UnityEngine.Renderer, MeshRenderer, TrailRenderer, Material and Shader (Unity 4.6 engine): plain holders of what is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int sortingOrder;
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		public Color drawColor = Color.white;

		public Material sharedMaterial { get { return mat ?? (mat = new Material((Shader)null) { owner = this }); } set { mat = value; } }
		public Material material
		{
			get
			{
				if (mat == null || mat.owner != this)
					mat = new Material(sharedMaterial) { owner = this };
				return mat;
			}
			set { mat = value; }
		}
		/// <summary>
		/// Only one material is kept: the getter always gives a one-element array and the setter
		/// keeps the first element alone, while Unity's Renderer holds any number of materials.
		/// </summary>
		public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { mat = value.Length > 0 ? value[0] : null; } }

		public Bounds bounds
		{
			get
			{
				// A collider's bounds are returned here when one is present; Unity's
				// Renderer.bounds is always the world box of what is drawn and never reads
				// colliders.
				Collider2D c2 = GetComponent<Collider2D>();
				if (c2 != null)
					return c2.bounds;
				Collider c = GetComponent<Collider>();
				if (c != null)
					return c.bounds;
				Bounds lb = localBounds, b = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? lb.max.x : lb.min.x, (i & 2) != 0 ? lb.max.y : lb.min.y, (i & 4) != 0 ? lb.max.z : lb.min.z)));
				return b;
			}
		}

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				Bounds b = bounds;
				foreach (Camera cam in Camera.allCameras)
					if (cam.Sees(b))
						return true;
				return false;
			}
		}

		internal Color DrawColor { get { return sharedMaterial.mainColor * drawColor; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// A new Shader with that name is always returned, while Unity's Shader.Find gives null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		internal bool erases { get { return name.IndexOf("Erase", StringComparison.OrdinalIgnoreCase) >= 0; } }
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Default-Material"; }
		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		internal Color mainColor { get { return colors.ContainsKey("_Color") || !colors.ContainsKey("_TintColor") ? color : colors["_TintColor"]; } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }
	}
}
