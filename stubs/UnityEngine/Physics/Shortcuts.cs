// Stand-in for the physics shortcut properties of UnityEngine.Component and GameObject (Unity 4.6 engine).
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}

	public partial class GameObject
	{
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}
}
