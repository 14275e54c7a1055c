// The host's part of Unity: fills what a scene's inspector would, starts the servers, runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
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

	// What a tap reaches now: the active, interactable buttons and the other pointer-click handlers (select
	// boxes and their options, checkboxes), each under its label (its first text) or else its name; a
	// name that repeats is told apart by its place: "Back", "Back 2", ... While the popup is open, it covers
	// the screen: only its own buttons are reached.
	public static List<KeyValuePair<string, MonoBehaviour>> Tappable()
	{
		List<KeyValuePair<string, MonoBehaviour>> found = new List<KeyValuePair<string, MonoBehaviour>>();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		bool covered = PopupController.instance && PopupController.isOpen;
		foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (m.enabled && (!covered || m.GetComponentInParent<PopupController>()) && (m is Button button ? button.interactable : m is IPointerClickHandler))
			{
				Text[] texts = m.GetComponentsInChildren<Text>();
				string name = texts.Length > 0 && !string.IsNullOrEmpty(texts[0].text) ? texts[0].text : m.name;
				seen[name] = seen.TryGetValue(name, out int count) ? count + 1 : 1;
				found.Add(new KeyValuePair<string, MonoBehaviour>(seen[name] > 1 ? name + " " + seen[name] : name, m));
			}
		}
		return found;
	}

	// Taps what shows that label (or label and place), else the one of that name.
	public static bool Click(string name)
	{
		List<KeyValuePair<string, MonoBehaviour>> tappable = Tappable();
		MonoBehaviour target = tappable.Find(t => t.Key == name).Value ?? tappable.Find(t => t.Value.name == name).Value;
		if (target is Button button)
		{
			button.onClick.Invoke();
		}
		else
		{
			(target as IPointerClickHandler)?.OnPointerClick(new PointerEventData());
		}
		return target != null;
	}

	// Fills what the scene leaves empty: engine fields get a blank object of their type (missing art),
	// game components the scene's one of that type; also inside the serializable items the scene holds.
	public static void Wire(GameObject root)
	{
		foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (m.GetType().Assembly != typeof(Object).Assembly)
			{
				Fill(m, Panel(m, m.gameObject), 0);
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
					f.SetValue(target, Make(f.FieldType, f.Name, Part(target, f.Name) ?? owner));
				}
				else if (depth < 3 && value is IList list)
				{
					foreach (object item in list)
					{
						if (item != null && item.GetType().IsDefined(typeof(SerializableAttribute), false))
						{
							Fill(item, Panel(item, owner), depth + 1);
						}
					}
				}
				else if (depth < 3 && value != null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
				{
					Fill(value, Panel(value, owner), depth + 1);
				}
			}
		}
	}

	// The panel that a controller or item shows and hides: the blanks made for it go inside, to show with it.
	static GameObject Panel(object target, GameObject owner)
	{
		foreach (string name in new[] { "container", "containerGO", "Container", "box", "multiplayerContainer" })
		{
			object value = target.GetType().GetField(name)?.GetValue(target);
			if (value is Component c && c)
			{
				return c.gameObject;
			}
			if (value is GameObject panel && panel)
			{
				return panel;
			}
		}
		return owner;
	}

	// A part named as a panel of its owner begins (purchasePrice in purchasePriceContainerGO) goes inside that
	// panel, the one with the longest such name.
	static GameObject Part(object target, string name)
	{
		GameObject part = null;
		int longest = 0;
		foreach (FieldInfo f in target.GetType().GetFields())
		{
			string stem = Regex.Replace(f.Name, "(Container)?GO$", "");
			if (f.FieldType == typeof(GameObject) && stem != f.Name && f.Name != name && name.StartsWith(stem) && stem.Length > longest && f.GetValue(target) as GameObject)
			{
				part = (GameObject)f.GetValue(target);
				longest = stem.Length;
			}
		}
		return part;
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
