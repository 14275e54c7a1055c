// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its content; scrolls nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
	}
}
