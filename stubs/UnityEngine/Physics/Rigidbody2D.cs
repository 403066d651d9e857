// Stand-in for UnityEngine.Rigidbody2D (Unity 4.6 engine): a body moved each fixed step by gravity, velocity, forces and MovePosition, written back to its transform.
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodySleepMode2D { NeverSleep, StartAwake }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1f, drag, angularDrag = 0.05f, gravityScale = 1f;
		public bool isKinematic, fixedAngle;
		public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;
		Vector2 force;
		float torque;
		Vector2? movePos;
		float? moveRot;

		public Vector2 position
		{
			get { return transform.position; }
			set { Vector3 p = transform.position; if (p.x != value.x || p.y != value.y) transform.position = new Vector3(value.x, value.y, p.z); }
		}
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Turn(Mathf.DeltaAngle(rotation, value)); }
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += f / mass;
			else
				force += f;
		}
		public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				angularVelocity += t / Inertia() * Mathf.Rad2Deg;
			else
				torque += t;
		}
		public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force)
		{
			Vector2 r = at - position;
			AddForce(f, mode);
			AddTorque(r.x * f.y - r.y * f.x, mode);
		}
		public void MovePosition(Vector2 p) { movePos = p; }
		public void MoveRotation(float angle) { moveRot = angle; }
		public void WakeUp() { }

		float Inertia()
		{
			Collider2D c = GetComponent<Collider2D>();
			Vector2[] pts = c != null ? c.Outline() : new Vector2[0];
			if (pts.Length == 0)
				return mass;
			Vector2 min = pts[0], max = pts[0];
			foreach (Vector2 p in pts)
			{
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			Vector2 s = Vector2.Scale(max - min, transform.lossyScale);
			return Mathf.Max(mass * s.sqrMagnitude / 12f, 1e-6f);
		}

		void Turn(float deg)
		{
			if (deg != 0f)
				transform.rotation = Quaternion.AngleAxis(deg, Vector3.forward) * transform.rotation;
		}

		internal bool Dynamic { get { return this && !isKinematic && gameObject.activeInHierarchy; } }

		internal void Shift(Vector2 d, float dt)
		{
			position += d;
			velocity += d / dt;
		}

		// How far a point at the offset r from the body's centre moves along n for a unit push there (moving and turning), 0 for a body that does not move.
		internal float InverseMass(Vector2 r, Vector2 n)
		{
			if (!Dynamic)
				return 0f;
			float t = Cross(r, n);
			return 1f / mass + (fixedAngle ? 0f : t * t / Inertia());
		}

		// Moves and turns the body as a position-level impulse at the offset r from its centre would, keeping the move in its velocities.
		internal void Push(Vector2 r, Vector2 push, float dt)
		{
			if (!Dynamic)
				return;
			float turn = fixedAngle ? 0f : Cross(r, push) / Inertia() * Mathf.Rad2Deg;
			Shift(push / mass, dt);
			Turn(turn);
			angularVelocity += turn / dt;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
				velocity *= 1f / (1f + dt * drag);
				angularVelocity += torque / Inertia() * Mathf.Rad2Deg * dt;
				angularVelocity *= 1f / (1f + dt * angularDrag);
			}
			force = Vector2.zero;
			torque = 0f;
			if (fixedAngle)
				angularVelocity = 0f;
			position = movePos ?? position + velocity * dt;
			if (moveRot.HasValue)
				rotation = moveRot.Value;
			else
				Turn(angularVelocity * dt);
			movePos = null;
			moveRot = null;
		}

		internal void Awake() { Physics2D.bodies.Add(this); }
		internal void OnDestroy() { Physics2D.bodies.Remove(this); }
	}
}
