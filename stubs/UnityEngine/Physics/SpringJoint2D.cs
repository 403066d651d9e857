// Stand-in for UnityEngine.SpringJoint2D (Unity 4.6 engine): a damped spring pulling its body's anchor to the set distance from the connected body's anchor (or a world point) each fixed step.
namespace UnityEngine
{
	public class SpringJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;
		public float distance, dampingRatio, frequency = 10f;

		void FixedUpdate()
		{
			Rigidbody2D a = GetComponent<Rigidbody2D>(), b = connectedBody;
			Vector2 d = (b ? (Vector2)b.transform.TransformPoint(connectedAnchor) : connectedAnchor) - (Vector2)transform.TransformPoint(anchor);
			float length = d.magnitude, w = 2f * Mathf.PI * frequency;
			if (!a || length < 1e-4f)
				return;
			Vector2 n = d / length, relative = (b ? b.velocity : Vector2.zero) - a.velocity;
			Vector2 f = n * (a.mass * (w * w * (length - distance) + 2f * dampingRatio * w * Vector2.Dot(relative, n)));
			if (a.Dynamic)
				a.AddForce(f);
			if (b && b.Dynamic)
				b.AddForce(-f);
		}
	}
}
