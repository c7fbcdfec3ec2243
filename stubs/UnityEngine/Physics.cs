// Stand-in for the Unity engine's 2D physics components: plain state, nothing is simulated.
namespace UnityEngine
{
	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
		public float angularVelocity;

		public void Sleep()
		{
			velocity = Vector2.zero;
			angularVelocity = 0f;
		}
	}
}
