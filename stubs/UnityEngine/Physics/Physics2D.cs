// Stand-in for UnityEngine.Physics2D (Unity 4.6 engine): gravity, ray casts against collider bounds, and the fixed step that moves bodies and sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance, fraction;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Vector2 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static readonly HashSet<Rigidbody2D> bodies = new HashSet<Rigidbody2D>(ReferenceEqualityComparer.Instance);
		internal static readonly HashSet<Collider2D> colliders = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
		internal static readonly HashSet<HingeJoint2D> joints = new HashSet<HingeJoint2D>(ReferenceEqualityComparer.Instance);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		class Contact { public Collider2D a, b; public bool trigger; }

		static Physics2D()
		{
			Engine.OnReset += () =>
			{
				bodies.Clear();
				colliders.Clear();
				joints.Clear();
				ignored.Clear();
				contacts.Clear();
				gravity = new Vector2(0f, -9.81f);
			};
		}

		static long Key(Collider2D a, Collider2D b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? x << 32 | (uint)y : y << 32 | (uint)x;
		}

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			if (ignore)
				ignored.Add(Key(a, b));
			else
				ignored.Remove(Key(a, b));
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in colliders.ToArray())
			{
				if (!c.Live || (layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				RaycastHit2D hit = new RaycastHit2D { collider = c, point = origin };
				if (d == Vector2.zero)
				{
					if (!c.OverlapPoint(origin))
						continue;
				}
				else if (!Slab(c, origin, d, ref hit) || hit.distance > distance)
					continue;
				hit.fraction = float.IsInfinity(distance) ? hit.distance : hit.distance / distance;
				hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>
		/// The ray is tested against the min/max box that Box returns, as two slabs, not against
		/// the collider's exact shape as in Unity; a circle or rotated shape is hit at its box
		/// edge.
		/// </summary>
		static bool Slab(Collider2D c, Vector2 o, Vector2 d, ref RaycastHit2D hit)
		{
			Vector2 min, max;
			if (!c.Box(out min, out max))
				return false;
			float lo = 0f, hi = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > lo)
				{
					lo = Mathf.Min(t1, t2);
					hit.normal = i == 0 ? new Vector2(-Mathf.Sign(d.x), 0f) : new Vector2(0f, -Mathf.Sign(d.y));
				}
				hi = Mathf.Min(hi, Mathf.Max(t1, t2));
			}
			hit.distance = lo;
			hit.point = o + d * lo;
			return lo <= hi;
		}

		internal static void Simulate(float dt)
		{
			bodies.RemoveWhere(b => !b);
			colliders.RemoveWhere(c => !c);
			joints.RemoveWhere(j => !j);
			foreach (Rigidbody2D b in bodies.ToArray())
				if (b && b.gameObject.activeInHierarchy)
					b.Step(dt);
			for (int n = 0; n < 4; n++)
				foreach (HingeJoint2D j in joints)
					j.Solve(dt);
			// Contacts are only reported: overlapping non-trigger colliders are never separated
			// and their velocities are not changed, unlike Unity, which pushes dynamic bodies
			// apart.
			Contacts();
		}

		static void Contacts()
		{
			List<Collider2D> live = colliders.Where(c => c.Live).ToList();
			int n = live.Count;
			Vector2[] lo = new Vector2[n], hi = new Vector2[n];
			Rigidbody2D[] body = new Rigidbody2D[n];
			for (int i = 0; i < n; i++)
			{
				live[i].Box(out lo[i], out hi[i]);
				body[i] = live[i].attachedRigidbody;
			}
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ra = body[i], rb = body[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (ra == rb || lo[i].x > hi[j].x || lo[j].x > hi[i].x || lo[i].y > hi[j].y || lo[j].y > hi[i].y)
						continue;
					if (!trigger && !(ra && ra.Dynamic || rb && rb.Dynamic) || ignored.Contains(Key(a, b)))
						continue;
					now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
				}
			List<KeyValuePair<Contact, string>> events = new List<KeyValuePair<Contact, string>>();
			foreach (KeyValuePair<long, Contact> old in contacts)
			{
				Contact c;
				if (!now.TryGetValue(old.Key, out c) || c.trigger != old.Value.trigger)
					events.Add(new KeyValuePair<Contact, string>(old.Value, "Exit"));
			}
			foreach (KeyValuePair<long, Contact> c in now)
			{
				Contact old;
				events.Add(new KeyValuePair<Contact, string>(c.Value, contacts.TryGetValue(c.Key, out old) && old.trigger == c.Value.trigger ? "Stay" : "Enter"));
			}
			contacts = now;
			foreach (KeyValuePair<Contact, string> e in events)
			{
				Send(e.Key.a, e.Key.b, e.Key.trigger, e.Value);
				Send(e.Key.b, e.Key.a, e.Key.trigger, e.Value);
			}
		}

		static void Send(Collider2D self, Collider2D other, bool trigger, string kind)
		{
			if (!self || !self.gameObject.activeInHierarchy)
				return;
			Rigidbody2D mine = self.attachedRigidbody, theirs = other ? other.attachedRigidbody : null;
			object arg = other;
			if (!trigger)
				arg = new Collision2D { collider = other, rigidbody = theirs, relativeVelocity = (theirs ? theirs.velocity : Vector2.zero) - (mine ? mine.velocity : Vector2.zero) };
			string message = (trigger ? "OnTrigger" : "OnCollision") + kind + "2D";
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (mine && mine.gameObject != self.gameObject)
				mine.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
