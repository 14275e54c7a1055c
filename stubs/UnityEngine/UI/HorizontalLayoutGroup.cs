// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: plain, lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : UIBehaviour
	{
	}
}
