// Stand-in for Unity's UnityEngine.GameObject: components, active state, hierarchy lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool activeSelfValue = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			AddComponentInternal(typeof(Transform));
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type type in types)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool rectTransform)
		{
			this.name = name;
			Engine.Register(this);
			AddComponentInternal(rectTransform ? typeof(RectTransform) : typeof(Transform));
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (wasActive != activeInHierarchy)
			{
				Engine.ActiveChanged(this, activeInHierarchy);
			}
		}

		public bool CompareTag(string tag)
		{
			// A plain string comparison: a tag that was never defined just gives false here,
			// unlike Unity, which reports the undefined tag as an error.
			return this.tag == tag;
		}

		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				Transform old = transform;
				RectTransform rt = new RectTransform();
				rt.owner = this;
				rt.CopyFrom(old);
				components[0] = rt;
				return rt;
			}
			Component c = AddComponentInternal(type);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			return components.Find(c => c.GetType().Name == type && !c.destroyed);
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] found = GetComponentsInChildren(type, false);
			return found.Length > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children)
			{
				child.gameObject.Collect(type, includeInactive, found);
			}
		}

		public Component GetComponentInParent(Type type)
		{
			// Inactive objects are searched too, unlike Unity's GetComponentInParent without
			// includeInactive, which returns components only from active objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public void SendMessage(string methodName, object value = null)
		{
			// When no component has the method, nothing happens here, unlike Unity's default
			// SendMessage, which logs a missing-receiver error.
			foreach (Component c in components.ToArray())
			{
				Engine.Call(c, methodName, value);
			}
		}

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			string first = path.Split('/')[0];
			foreach (GameObject go in Engine.Roots())
			{
				Transform found = go.name == first ? (path == first ? go.transform : go.transform.Find(path.Substring(first.Length + 1))) : null;
				if (found == null && !name.Contains("/"))
				{
					found = Search(go.transform, name);
				}
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		static Transform Search(Transform t, string name)
		{
			if (t.name == name && t.gameObject.activeInHierarchy)
			{
				return t;
			}
			foreach (Transform child in t.children)
			{
				Transform found = Search(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
