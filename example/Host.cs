// The host's part of Unity: fills what a scene's inspector would, starts the servers, runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	public static readonly string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

	public static T Data<T>(string file)
	{
		return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(dataFolder, file)));
	}

	// A new object under parent with a RectTransform, as the scene's UI objects are.
	public static GameObject Node(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	public static T Add<T>(GameObject parent = null) where T : Component
	{
		return Node(typeof(T).Name, parent).AddComponent<T>();
	}

	// Fills what the scene leaves empty: engine fields get a blank object of their type (missing art),
	// game components the scene's one of that type, and arrays, lists and serializable classes a value,
	// as Unity's serializer gives them.
	public static void Wire(GameObject root)
	{
		foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (m.GetType().Assembly != typeof(Object).Assembly)
			{
				Fill(m, m.gameObject, 0);
			}
		}
	}

	static void Fill(object target, GameObject owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized)
				{
					continue;
				}
				object value = f.GetValue(target);
				Type type = f.FieldType;
				if (value is Object o && o || value != null && !(value is Object) && !(value is IList) && !type.IsDefined(typeof(SerializableAttribute), false))
				{
					continue;
				}
				if (value == null || value is Object)
				{
					value = Make(type, f.Name, owner, depth);
					if (value == null)
					{
						continue;
					}
					f.SetValue(target, value);
				}
				if (depth < 3 && (value is IList list))
				{
					foreach (object item in list)
					{
						if (item != null && !(item is Object) && item.GetType().IsDefined(typeof(SerializableAttribute), false))
						{
							Fill(item, owner, depth + 1);
						}
					}
				}
				else if (depth < 3 && !(value is Object) && !type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
				{
					Fill(value, owner, depth + 1);
				}
			}
		}
	}

	static object Make(Type type, string name, GameObject owner, int depth)
	{
		if (type == typeof(string))
		{
			return "";
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(GameObject))
		{
			return Node(name, owner);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (type.Assembly != typeof(Object).Assembly)
			{
				return Object.FindObjectOfType(type);
			}
			GameObject go = Node(name, owner);
			return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
		}
		if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
		{
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
		if (!type.IsValueType && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && depth < 3)
		{
			return Activator.CreateInstance(type, true);
		}
		return null;
	}

	public static void Run(float seconds, float dt = 1f / 30f)
	{
		for (float t = 0f; t < seconds; t += dt)
		{
			Engine.Step(dt);
		}
	}
}
