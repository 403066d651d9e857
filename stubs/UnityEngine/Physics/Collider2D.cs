// Stand-in for UnityEngine.Collider2D and its box, circle and polygon shapes (Unity 4.6 engine): world bounds from the transform, point tests, trigger flag.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public Bounds bounds
		{
			get
			{
				Vector2 min, max;
				float z = transform.position.z;
				if (!Box(out min, out max))
					return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
				return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, z), new Vector3(max.x - min.x, max.y - min.y, 0f));
			}
		}

		public bool OverlapPoint(Vector2 p)
		{
			Vector3 l = transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
			return Inside(new Vector2(l.x, l.y));
		}

		internal virtual Vector2[] Outline() { return new Vector2[0]; }
		internal virtual bool Inside(Vector2 p) { return false; }

		internal bool Box(out Vector2 min, out Vector2 max)
		{
			min = new Vector2(float.MaxValue, float.MaxValue);
			max = -min;
			Vector2[] pts = Outline();
			foreach (Vector2 p in pts)
			{
				Vector3 w = transform.TransformPoint(p);
				min = new Vector2(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y));
				max = new Vector2(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y));
			}
			return pts.Length > 0;
		}

		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

		internal void Awake() { Physics2D.colliders.Add(this); }
		internal void OnDestroy() { Physics2D.colliders.Remove(this); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one, center;

		internal override Vector2[] Outline()
		{
			Vector2 e = size * 0.5f;
			return new[] { center - e, center + e, center + new Vector2(e.x, -e.y), center + new Vector2(-e.x, e.y) };
		}
		internal override bool Inside(Vector2 p) { return Mathf.Abs(p.x - center.x) <= size.x * 0.5f && Mathf.Abs(p.y - center.y) <= size.y * 0.5f; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;

		internal override Vector2[] Outline()
		{
			Vector2[] pts = new Vector2[8];
			// The eight points circumscribe the circle: unturned, their box is exactly centre ±
			// radius, but turned by 22.5° a corner lies on an axis and the box reaches about 1.08
			// × radius, while Unity's circle bounds stay centre ± radius.
			float r = radius / Mathf.Cos(Mathf.PI / 8f);
			for (int i = 0; i < 8; i++)
				pts[i] = center + new Vector2(Mathf.Cos((i + 0.5f) * Mathf.PI / 4f), Mathf.Sin((i + 0.5f) * Mathf.PI / 4f)) * r;
			return pts;
		}
		internal override bool Inside(Vector2 p) { return (p - center).sqrMagnitude <= radius * radius; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Vector2[] Outline() { return points ?? new Vector2[0]; }
		internal override bool Inside(Vector2 p)
		{
			Vector2[] q = Outline();
			bool inside = false;
			for (int i = 0, j = q.Length - 1; i < q.Length; j = i++)
			{
				Vector2 a = q[i], b = q[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}
	}
}
