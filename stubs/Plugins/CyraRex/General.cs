// Stand-in for the CyraRex device bridge's General: the clipboard is a plain field.
namespace CyraRex
{
	public static class General
	{
		public static string clipboard;

		public static void setClipboard(string text)
		{
			clipboard = text;
		}
	}
}
