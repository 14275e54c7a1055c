// Stand-in for Unity's UnityEngine.UI Mask and Shadow: plain, they keep their values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Mask : UIBehaviour
	{
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
