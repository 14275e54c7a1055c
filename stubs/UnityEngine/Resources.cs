// Stand-in for Unity's UnityEngine.Resources: answers what the host registered for a path, else a blank asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset))
			{
				return asset;
			}
			// An unregistered path gives a new blank asset here; Unity returns null.
			Object blank = type == typeof(GameObject) ? Engine.Prefab(path) : (Object)Activator.CreateInstance(type, true);
			blank.name = path;
			return blank;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}
	}
}
