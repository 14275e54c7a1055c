// The host's part of Unity: fills what a scene's inspector would, starts the servers, runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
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

	// A button as the scene has it: its onClick calls the handler.
	public static Button Button(string name, GameObject parent, UnityAction onClick)
	{
		Button button = Node(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	// Taps the active, interactable button that shows that label, else the one of that name.
	public static bool Click(string name)
	{
		List<Button> buttons = new List<Button>(Object.FindObjectsOfType<Button>()).FindAll(b => b.enabled && b.interactable);
		Button button = buttons.Find(b => b.GetComponentsInChildren<Text>().Length > 0 && b.GetComponentsInChildren<Text>()[0].text == name) ?? buttons.Find(b => b.name == name);
		button?.onClick.Invoke();
		return button != null;
	}

	// Fills what the scene leaves empty: engine fields get a blank object of their type (missing art),
	// game components the scene's one of that type; also inside the serializable items the scene holds.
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
				object value = f.GetValue(target);
				if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(JsonIgnoreAttribute)))
				{
					continue;
				}
				if (typeof(Object).IsAssignableFrom(f.FieldType) && !(value as Object))
				{
					f.SetValue(target, Make(f.FieldType, f.Name, owner));
				}
				else if (depth < 3 && value is IList list)
				{
					foreach (object item in list)
					{
						if (item != null && item.GetType().IsDefined(typeof(SerializableAttribute), false))
						{
							Fill(item, owner, depth + 1);
						}
					}
				}
				else if (depth < 3 && value != null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
				{
					Fill(value, owner, depth + 1);
				}
			}
		}
	}

	static Object Make(Type type, string name, GameObject owner)
	{
		if (type == typeof(GameObject))
		{
			return Node(name, owner);
		}
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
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
		return null;
	}

	public static void Run(float seconds, float dt = 1f / 30f)
	{
		for (float t = 0f; t < seconds; t += dt)
		{
			Engine.Settle();
			Engine.Step(dt);
		}
	}
}
