// Stand-in for UnityEngine.Camera, Screen and GL (Unity 4.6 engine): screen/world maths and a plain rasteriser into a RenderTexture.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float fixedAspect;

		public static Camera[] allCameras { get { return (Camera[])FindObjectsOfType(typeof(Camera)); } }
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				// With no camera tagged MainCamera, this falls back to the first camera without a
				// target texture, then to any camera; Unity returns null.
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(c => c.targetTexture == null) ?? all.FirstOrDefault();
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return fixedAspect > 0f ? fixedAspect : (float)pixelWidth / pixelHeight; } set { fixedAspect = value; } }

		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Transform t = transform;
			float h = HalfHeight(v.z);
			return t.position + t.right * ((v.x * 2f - 1f) * h * aspect) + t.up * ((v.y * 2f - 1f) * h) + t.forward * v.z;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward), h = HalfHeight(z);
			return new Vector3(Vector3.Dot(d, t.right) / (h * aspect) * 0.5f + 0.5f, Vector3.Dot(d, t.up) / h * 0.5f + 0.5f, z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z)); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		internal bool Sees(Bounds b)
		{
			Vector3 a = WorldToViewportPoint(b.min), c = WorldToViewportPoint(b.max);
			return Mathf.Max(a.x, c.x) >= 0f && Mathf.Min(a.x, c.x) <= 1f && Mathf.Max(a.y, c.y) >= 0f && Mathf.Min(a.y, c.y) <= 1f;
		}

		void LateUpdate()
		{
			if (targetTexture != null)
				Render();
		}

		public void Render()
		{
			RenderTexture rt = targetTexture, before = RenderTexture.active;
			if (rt == null)
				return;
			RenderTexture.active = rt;
			// Skybox clears to backgroundColor just as SolidColor does; Unity draws the skybox
			// material instead.
			if (clearFlags == CameraClearFlags.Skybox || clearFlags == CameraClearFlags.SolidColor)
				GL.Clear(true, true, backgroundColor);
			Transform t = transform;
			var drawn = ((Renderer[])FindObjectsOfType(typeof(Renderer)))
				.Where(r => r.enabled && (cullingMask & (1 << r.gameObject.layer)) != 0)
				.Select(r => new { r, b = r.bounds })
				.OrderBy(x => x.r.sortingOrder).ThenByDescending(x => Vector3.Dot(x.b.center - t.position, t.forward)).ToList();
			foreach (var x in drawn)
			{
				// Each renderer is drawn as one screen rectangle spanning its bounds' min and max
				// corners, not as its mesh.
				Vector3 a = WorldToScreenPoint(x.b.min), c = WorldToScreenPoint(x.b.max);
				Material m = x.r.sharedMaterial;
				rt.Draw(Mathf.Min(a.x, c.x), Mathf.Min(a.y, c.y), Mathf.Max(a.x, c.x), Mathf.Max(a.y, c.y), x.r.DrawColor, m.mainTexture, m.shader != null && m.shader.erases);
			}
			gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
			RenderTexture.active = before;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed here, not the real window size Unity reports.
		/// </summary>
		public static int width { get; private set; } = 2048;
		public static int height { get; private set; } = 1536;
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			if (clearColor && RenderTexture.active != null)
				RenderTexture.active.Fill(backgroundColor);
		}
	}
}
