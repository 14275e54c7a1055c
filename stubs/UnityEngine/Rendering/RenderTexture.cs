// Stand-in for Unity's UnityEngine.RenderTexture and GL: a pixel target that GL.Clear fills and ReadPixels reads.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		internal Color32[] pixels = new Color32[0];
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;

		public static RenderTexture active { get; set; }

		protected RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
			pixels = new Color32[width * height];
		}

		/// <summary>
		/// A new texture on each call here, where Unity pools them; ReleaseTemporary does nothing.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			if (clearColor && RenderTexture.active != null)
			{
				System.Array.Fill(RenderTexture.active.pixels, (Color32)backgroundColor);
			}
		}
	}
}
