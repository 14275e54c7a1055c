// Stand-in for Unity's UnityEngine.Object: identity, destroyed-equals-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextID;
		readonly int instanceID = ++nextID;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceID;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone(original);
			Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = target is GameObject go ? go.transform : (target as Component)?.transform;
			if (t != null)
			{
				t.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.FindAll(type)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<Object>(Engine.FindAll(typeof(T))).ConvertAll(o => (T)o).ToArray();
		}
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
