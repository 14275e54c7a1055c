// Stand-in for Unity's UnityEngine.Texture, Cubemap and TextureFormat (only what the game calls).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int anisoLevel = 1;

		protected Texture()
		{
		}

		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Cubemap : Texture
	{
		protected Cubemap()
		{
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
