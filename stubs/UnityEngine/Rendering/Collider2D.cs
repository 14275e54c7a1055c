// Stand-in for Unity's 2D colliders and Rigidbody2D: the boxes that Physics2D.RaiseTriggers tests for overlap.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public sealed class Rigidbody2D : Component
	{
	}
}
