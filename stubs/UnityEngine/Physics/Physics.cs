// Stand-in for UnityEngine.Physics, Collider, BoxCollider, Rigidbody and Collision (Unity 4.6 engine, 3D): gravity, bodies falling, and trigger/collision messages from overlapping collider bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger, enabled = true;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds
		{
			get
			{
				Vector3 c, e;
				Local(out c, out e);
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(e, new Vector3(i & 1, i >> 1 & 1, i >> 2) * 2f - Vector3.one)));
				return b;
			}
		}

		internal virtual void Local(out Vector3 center, out Vector3 extents) { center = extents = Vector3.zero; }
		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

		internal void Awake() { Physics.colliders.Add(this); }
		internal void OnDestroy() { Physics.colliders.Remove(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override void Local(out Vector3 c, out Vector3 e) { c = center; e = size * 0.5f; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true;

		internal void Awake() { Physics.bodies.Add(this); }
		internal void OnDestroy() { Physics.bodies.Remove(this); }
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static readonly HashSet<Collider> colliders = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
		internal static readonly HashSet<Rigidbody> bodies = new HashSet<Rigidbody>(ReferenceEqualityComparer.Instance);
		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		static Physics()
		{
			Engine.OnReset += () =>
			{
				colliders.Clear();
				bodies.Clear();
				contacts.Clear();
				gravity = new Vector3(0f, -9.81f, 0f);
			};
		}

		internal static void Simulate(float dt)
		{
			colliders.RemoveWhere(c => !c);
			bodies.RemoveWhere(b => !b);
			foreach (Rigidbody b in bodies.ToArray())
				if (b && b.gameObject.activeInHierarchy && !b.isKinematic)
				{
					if (b.useGravity)
						b.velocity += gravity * dt;
					// Bodies only integrate gravity and velocity; overlapping colliders raise
					// messages but are never pushed apart or slowed, unlike Unity, which resolves
					// non-trigger contacts.
					b.transform.position += b.velocity * dt;
				}
			List<Collider> live = colliders.Where(c => c.Live).ToList();
			List<Bounds> boxes = live.Select(c => c.bounds).ToList();
			List<Rigidbody> body = live.Select(c => c.attachedRigidbody).ToList();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					// A pair only needs different attached bodies, so a kinematic body touching a
					// collider with no body gets OnCollision messages here, which Unity does not
					// send; two colliders with no body both give null and never pair.
					if (body[i] != body[j] && boxes[i].Intersects(boxes[j]))
						now[(long)live[i].GetInstanceID() << 32 | (uint)live[j].GetInstanceID()] = new[] { live[i], live[j] };
				}
			List<KeyValuePair<Collider[], string>> events = new List<KeyValuePair<Collider[], string>>();
			foreach (KeyValuePair<long, Collider[]> old in contacts)
				if (!now.ContainsKey(old.Key))
					events.Add(new KeyValuePair<Collider[], string>(old.Value, "Exit"));
			foreach (KeyValuePair<long, Collider[]> c in now)
				events.Add(new KeyValuePair<Collider[], string>(c.Value, contacts.ContainsKey(c.Key) ? "Stay" : "Enter"));
			contacts = now;
			foreach (KeyValuePair<Collider[], string> e in events)
			{
				Send(e.Key[0], e.Key[1], e.Value);
				Send(e.Key[1], e.Key[0], e.Value);
			}
		}

		static void Send(Collider self, Collider other, string kind)
		{
			if (!self || !self.gameObject.activeInHierarchy)
				return;
			bool trigger = self.isTrigger || other.isTrigger;
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			object arg = other;
			if (!trigger)
				arg = new Collision { collider = other, rigidbody = theirs, relativeVelocity = (theirs ? theirs.velocity : Vector3.zero) - (mine ? mine.velocity : Vector3.zero) };
			// The message goes only to the collider's own object; Unity also sends it to the
			// object holding the attached Rigidbody.
			self.gameObject.SendMessage((trigger ? "OnTrigger" : "OnCollision") + kind, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
