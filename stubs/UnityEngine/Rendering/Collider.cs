// Stand-in for Unity's 3D colliders, Rigidbody, Ray and RaycastHit: plain; 3D physics is not rebuilt, so a ray
// hits only a BoxCollider (Unity's default box: the unit cube of its transform) through Collider.Raycast.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 lo = transform.InverseTransformPoint(ray.origin), ld = transform.worldToLocalMatrix.MultiplyVector(ray.direction);
			float[] o = { lo.x, lo.y, lo.z }, d = { ld.x, ld.y, ld.z }, n = new float[3];
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					n = new float[3];
					n[i] = d[i] > 0f ? -1f : 1f;
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (!(this is BoxCollider) || near == 0f || near > far)
			{
				return false;
			}
			hitInfo.point = transform.TransformPoint(lo + ld * near);
			hitInfo.normal = (transform.rotation * new Vector3(n[0], n[1], n[2])).normalized;
			return (hitInfo.point - ray.origin).magnitude <= maxDistance;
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
