// Stand-in for Unity's UnityEngine.EventSystems event data and pointer handler: the host fills and sends them.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta { get; set; }
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
