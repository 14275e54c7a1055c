// Stand-in for Unity's UnityEngine.Caching and AssetBundle: bundles fetched by WWW.LoadFromCacheOrDownload, kept for this run.
using System.Collections.Concurrent;

namespace UnityEngine
{
	public static class Caching
	{
		internal static readonly ConcurrentDictionary<string, bool> cached = new ConcurrentDictionary<string, bool>();

		public static bool IsVersionCached(string url, int version)
		{
			return cached.ContainsKey(version + " " + url);
		}
	}

	public class AssetBundle : Object
	{
	}
}
