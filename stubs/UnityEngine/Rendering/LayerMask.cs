// Stand-in for Unity's UnityEngine.LayerMask: the built-in layer names, and each other name a user layer (8 up) on first ask.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			if (!layers.TryGetValue(layerName, out int layer))
			{
				layers[layerName] = layer = 8 + layers.Count - 5;
			}
			return layer;
		}
	}
}
