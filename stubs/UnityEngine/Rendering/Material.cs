// Stand-in for Unity's UnityEngine.Material and Shader: plain; nothing draws, so shader property values are not kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
		}

		/// <summary>
		/// Values are dropped here; Unity keeps them on the material.
		/// </summary>
		public void SetFloat(int nameID, float value)
		{
		}

		public void SetTexture(string propertyName, Texture texture)
		{
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader()
		{
		}

		/// <summary>
		/// Any name yields a shader here; Unity gives null for unknown names.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader shader))
			{
				shaders[name] = shader = new Shader { name = name };
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
			{
				ids[name] = id = ids.Count + 1;
			}
			return id;
		}

		public static void SetGlobalFloat(int nameID, float value)
		{
		}

		public static void SetGlobalTexture(string propertyName, Texture texture)
		{
		}

		public static void WarmupAllShaders()
		{
		}
	}
}
