// Stand-in for Unity's UnityEngine.Event: the current GUI event, with the modifier keys the host sets.
namespace UnityEngine
{
	public class Event
	{
		public static Event current = new Event();
		public bool shift;
	}
}
