// Stand-in for UnityEngine.HingeJoint2D (Unity 4.6 engine): keeps its body's anchor on the connected body's anchor (or on a world point) each fixed step.
namespace UnityEngine
{
	public class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;

		internal void Solve(float dt)
		{
			Rigidbody2D a = GetComponent<Rigidbody2D>(), b = connectedBody;
			if (!enabled || !a || !gameObject.activeInHierarchy)
				return;
			float wa = a.Dynamic ? 1f / a.mass : 0f, wb = b && b.Dynamic ? 1f / b.mass : 0f;
			if (wa + wb <= 0f)
				return;
			Vector2 d = (b ? (Vector2)b.transform.TransformPoint(connectedAnchor) : connectedAnchor) - (Vector2)transform.TransformPoint(anchor);
			a.Shift(d * (wa / (wa + wb)), dt);
			if (wb > 0f)
				b.Shift(-d * (wb / (wa + wb)), dt);
		}

		internal void Awake() { Physics2D.joints.Add(this); }
		internal void OnDestroy() { Physics2D.joints.Remove(this); }
	}
}
