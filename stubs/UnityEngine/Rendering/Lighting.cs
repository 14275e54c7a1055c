// Stand-in for Unity's lights, light probes, lightmaps and render settings: plain values.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
	}

	public sealed class LightProbes : Object
	{
		LightProbes()
		{
		}
	}

	public sealed class LightProbeGroup : Component
	{
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public enum LightmapsMode
	{
		NonDirectional = 0
	}

	public static class LightmapSettings
	{
		public static LightProbes lightProbes;
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
	}
}
