// Stand-in for Unity's UnityEngine.Screen: a landscape phone screen whose size the host may set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}
}
