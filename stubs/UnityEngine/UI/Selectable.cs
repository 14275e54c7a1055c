// Stand-in for Unity's UnityEngine.UI.Selectable: base of the controls, keeps whether it is interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}
}
