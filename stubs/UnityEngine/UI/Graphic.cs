// Stand-in for Unity's UnityEngine.UI.Graphic: colour and material of a UI element; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		Material materialValue;

		// With none set, a graphic draws with the default UI material, as in Unity.
		public Material material
		{
			get { return materialValue ?? (materialValue = new Material(Shader.Find("UI/Default"))); }
			set { materialValue = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void SetNativeSize()
		{
		}
	}
}
