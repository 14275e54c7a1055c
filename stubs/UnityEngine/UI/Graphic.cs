// Stand-in for Unity's UnityEngine.UI.Graphic: colour and material of a UI element; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void SetNativeSize()
		{
		}
	}
}
