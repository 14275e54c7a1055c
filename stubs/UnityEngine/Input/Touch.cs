// Stand-in for Unity's UnityEngine.Touch: one finger on the screen, filled in by the host.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}
}
