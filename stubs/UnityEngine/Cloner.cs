// Stand-in for Unity's Instantiate: copies a GameObject tree with its components' serialized fields,
// pointing references inside the tree at the copies, as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (original is Component c)
			{
				// When the object holds more than one component of this type, this returns the
				// first one's copy, while Unity returns the copy of the very component passed in.
				return ((GameObject)Clone(c.gameObject)).GetComponent(c.GetType());
			}
			if (!(original is GameObject source))
			{
				// Any other object is copied by MemberwiseClone, so its arrays, lists and class
				// fields stay shared with the original, while Unity makes the copy through its
				// serializer.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone;
			using (Engine.Build())
			{
				clone = CopyTree(source, null, map);
				clone.name = source.name + "(Clone)";
				clone.transform.position = source.transform.position;
				clone.transform.rotation = source.transform.rotation;
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component from && !(from is Transform))
					{
						CopyFields(from, pair.Value, from.GetType(), map);
					}
				}
			}
			return clone;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			Transform t = copy.transform;
			map[source.transform] = t;
			if (t is RectTransform rt)
			{
				rt.CopyFrom(source.transform);
			}
			if (parent != null)
			{
				t.SetParent(parent, false);
			}
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component cc = copy.AddComponentInternal(c.GetType());
					if (c is Behaviour b)
					{
						((Behaviour)cc).enabled = b.enabled;
					}
					map[c] = cc;
					Engine.Added(cc);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, t, map);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && Serialized(f.FieldType)))
					{
						f.SetValue(to, Copy(f.GetValue(from), map));
					}
				}
			}
		}

		// What Unity's serializer gives a loaded object: no null string, array, list or serializable class.
		internal static void Deserialize(object target, int depth = 0)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsValueType)
					{
						object value = f.GetValue(target);
						if (value == null)
						{
							Type type = f.FieldType;
							if (type.IsAbstract)
							{
								continue;
							}
							value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : New(type);
							f.SetValue(target, value);
						}
						// Nesting stops after seven levels here, while Unity's serializer goes
						// down ten.
						if (depth < 7 && !(value is string) && !(value is IList))
						{
							Deserialize(value, depth + 1);
						}
					}
				}
			}
		}

		// Unity's serializer makes its objects without calling a constructor that takes arguments.
		static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
		}

		static bool Serialized(Type type)
		{
			if (type.IsArray)
			{
				return Serialized(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serialized(type.GetGenericArguments()[0]);
			}
			string space = type.Namespace ?? "";
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)) && !typeof(Delegate).IsAssignableFrom(type)
				&& !type.IsInterface && !space.StartsWith("System") && !space.StartsWith("Newtonsoft");
		}

		static object Copy(object value, Dictionary<object, object> map)
		{
			if (value is Delegate calls)
			{
				// A listener on an object of the copied tree calls that object's copy, as a persistent one does.
				Delegate copy = null;
				foreach (Delegate call in calls.GetInvocationList())
				{
					copy = Delegate.Combine(copy, call.Target is Object target && map.TryGetValue(target, out object mapped) ? Delegate.CreateDelegate(call.GetType(), mapped, call.Method) : call);
				}
				return copy;
			}
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Copy(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Copy(item, map));
				}
				return copy;
			}
			object result = New(value.GetType());
			CopyFields(value, result, value.GetType(), map);
			return result;
		}
	}
}
