// Stand-in for UnityEngine.HingeJoint2D (Unity 4.6 engine): keeps its body's anchor on the connected body's anchor (or on a world point) each fixed step, moving and turning the bodies as a pull at the anchors would.
namespace UnityEngine
{
	public class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;

		internal void Solve(float dt)
		{
			Rigidbody2D a = GetComponent<Rigidbody2D>(), b = connectedBody;
			if (!enabled || !a || !gameObject.activeInHierarchy || !a.Dynamic && !(b && b.Dynamic))
				return;
			Vector2 pa = transform.TransformPoint(anchor), pb = b ? (Vector2)b.transform.TransformPoint(connectedAnchor) : connectedAnchor, d = pb - pa;
			if (d.sqrMagnitude < 1e-12f)
				return;
			Vector2 n = d.normalized, ra = pa - a.position, rb = b ? pb - b.position : Vector2.zero;
			float w = a.InverseMass(ra, n) + (b ? b.InverseMass(rb, n) : 0f);
			a.Push(ra, d / w, dt);
			if (b)
				b.Push(rb, -d / w, dt);
		}

		internal void Awake() { Physics2D.joints.Add(this); }
		internal void OnDestroy() { Physics2D.joints.Remove(this); }
	}
}
