// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup: plain, the group keeps its alpha.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
