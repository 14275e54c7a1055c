// Stand-in for Unity's UnityEngine.TouchScreenKeyboard: the host types the text with HostType.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;
		public static bool hideInput;
		public string text;
		public bool active;

		public static TouchScreenKeyboard Open(string text)
		{
			return open = new TouchScreenKeyboard { text = text, active = true };
		}

		// Host: sets the open keyboard's text; close (the Done key) ends the input.
		public static void HostType(string text, bool close = true)
		{
			if (open != null)
			{
				open.text = text;
				open.active = !close;
			}
		}
	}
}
