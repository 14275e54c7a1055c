// Stand-in for Unity's 3D colliders, Rigidbody, Ray and RaycastHit: plain; 3D physics is not rebuilt, so a ray hits nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public sealed class Rigidbody : Component
	{
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
	}
}
