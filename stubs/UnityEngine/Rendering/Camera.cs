// Stand-in for Unity's UnityEngine.Camera: keeps its settings, draws nothing, and projects points with plain
// perspective math (transform, fieldOfView, the aspect of Screen.width/height).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public int eventMask = -1;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		// The camera that is rendering, or the editor's scene view: nothing renders here, the host sets it.
		public static Camera current;

		public void Render()
		{
		}

		static float Aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		float TanHalf
		{
			get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * TanHalf;
			return new Vector3(p.x / (h * Aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = position.z * TanHalf;
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}
}
