// Stand-in for the Unity player loop: the host's frame call, the messages sent by reflection,
// Invoke, coroutines, destruction and scene loading. Not part of Unity's API; the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public string method;
			public float due;
		}

		class Building : IDisposable
		{
			public void Dispose()
			{
				if (--buildDepth == 0)
				{
					List<Component> added = new List<Component>(pending);
					pending.Clear();
					added.ForEach(c => Cloner.Deserialize(c));
					foreach (Component c in added)
					{
						Added(c);
					}
				}
			}
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int buildDepth;
		static float fixedTime;
		static string sceneToLoad;

		// Called with a scene's name after the old scene is gone: the host builds that scene's objects.
		public static Action<string> sceneBuilder;

		// Objects made inside a Build block get Awake and OnEnable when it ends, as a loaded scene does.
		public static IDisposable Build()
		{
			buildDepth++;
			return new Building();
		}

		// A prefab: kept out of the scene (no messages, not found), cloned by Instantiate.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		public static void Step(float dt)
		{
			Time.Advance(dt);
			fixedTime += Time.deltaTime;
			// At most five FixedUpdate calls run per Step, and the time left over is then cut to
			// one fixed step, so a long frame loses time; Unity bounds catch-up by
			// Time.maximumDeltaTime instead. If the fixed step were 0.02, a 0.2 s frame starting
			// from no carried time would run five calls and carry 0.02 rather than 0.1.
			for (int i = 0; fixedTime >= Time.fixedDeltaTime && i < 5; i++)
			{
				fixedTime -= Time.fixedDeltaTime;
				Send("FixedUpdate");
			}
			fixedTime = Math.Min(fixedTime, Time.fixedDeltaTime);
			// Trigger messages are raised once per Step, after all of that frame's FixedUpdate
			// calls, whereas Unity sends them after each physics step inside the fixed loop.
			Physics2D.RaiseTriggers();
			foreach (MonoBehaviour m in Live())
			{
				if (!m.started && m.live)
				{
					m.started = true;
					if (Call(m, "Start", null) is IEnumerator routine)
					{
						m.StartCoroutine(routine);
					}
				}
			}
			Send("Update");
			foreach (MonoBehaviour m in Live(true))
			{
				foreach (Invocation i in m.invocations.ToArray())
				{
					if (i.due <= Time.time && m.invocations.Contains(i) && !m.destroyed)
					{
						m.invocations.Remove(i);
						Call(m, i.method, null);
					}
				}
			}
			RunCoroutines(false);
			Send("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
			}
			if (sceneToLoad != null)
			{
				LoadNow();
			}
		}

		// Waits for the requests in flight, so that a host running frames faster than real time
		// still sees the network answer within a frame.
		public static void Settle()
		{
			foreach (System.Threading.Tasks.Task request in WWW.inFlight.Keys)
			{
				request.Wait(TimeSpan.FromSeconds(10));
				WWW.inFlight.TryRemove(request, out _);
			}
		}

		// Forgets every object and resets time: a fresh start for the next test or run. Live parts get
		// OnDisable first, as when the app quits, so the game's static events let go of them.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					Disable(c);
				}
			}
			foreach (GameObject go in objects)
			{
				go.components.ForEach(c => c.destroyed = true);
				go.destroyed = true;
			}
			objects.Clear();
			pending.Clear();
			doomed.Clear();
			buildDepth = 0;
			sceneToLoad = null;
			sceneBuilder = null;
			Time.Reset();
			Input.Reset();
			Debug.errorCount = 0;
			Application.loadedLevelName = "";
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour m in Live(true))
			{
				foreach (Coroutine c in m.coroutines.ToArray())
				{
					if (c.Ready(endOfFrame) && !m.destroyed)
					{
						c.Step();
					}
				}
				m.coroutines.RemoveAll(c => c.done);
			}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour m in Live())
			{
				if (m.started && m.live)
				{
					Call(m, message, null);
				}
			}
		}

		static List<MonoBehaviour> Live(bool disabledToo = false)
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.activeInHierarchy && InScene(go))
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour m && (m.live || disabledToo && m.awoken))
						{
							live.Add(m);
						}
					}
				}
			}
			return live;
		}

		public static void LoadScene(string name)
		{
			sceneToLoad = name;
		}

		static void LoadNow()
		{
			string name = sceneToLoad;
			sceneToLoad = null;
			foreach (GameObject go in Roots())
			{
				if (!go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			using (Build())
			{
				sceneBuilder?.Invoke(name);
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> All()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && InScene(go))
				{
					yield return go;
				}
			}
		}

		internal static IEnumerable<GameObject> Roots()
		{
			foreach (GameObject go in All())
			{
				if (go.transform.parent == null)
				{
					yield return go;
				}
			}
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in All())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go.GetComponents(type))
				{
					yield return c;
				}
			}
		}

		static bool InScene(GameObject go)
		{
			return !go.transform.root.gameObject.isAsset;
		}

		internal static void Added(Component c)
		{
			if (buildDepth > 0)
			{
				pending.Add(c);
			}
			else if (!c.destroyed && c.gameObject.activeInHierarchy && InScene(c.gameObject))
			{
				Awake(c);
				Enable(c);
			}
		}

		static void Awake(Component c)
		{
			if (!c.awoken && !c.destroyed)
			{
				c.awoken = true;
				Call(c, "Awake", null);
			}
		}

		static void Enable(Component c)
		{
			if (!c.live && !c.destroyed && (!(c is Behaviour b) || b.enabled))
			{
				c.live = true;
				Call(c, "OnEnable", null);
			}
		}

		static void Disable(Component c)
		{
			if (c.live)
			{
				c.live = false;
				Call(c, "OnDisable", null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.awoken && b.gameObject.activeInHierarchy && InScene(b.gameObject))
			{
				if (b.enabled)
				{
					Enable(b);
				}
				else
				{
					Disable(b);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (buildDepth > 0 || !InScene(go) || active != go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (active)
				{
					Awake(c);
					Enable(c);
				}
				else
				{
					Disable(c);
					(c as MonoBehaviour)?.coroutines.Clear();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					ActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj)
			{
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Disable(c);
			if (c.awoken)
			{
				Call(c, "OnDestroy", null);
			}
			(c as MonoBehaviour)?.coroutines.Clear();
			(c as MonoBehaviour)?.invocations.Clear();
			c.destroyed = true;
		}

		// The host's touch on an object's collider: Unity sends OnMouseDown, then OnMouseUp, to its scripts.
		public static void Mouse(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.live)
				{
					Call(c, message, null);
				}
			}
		}

		// Sends a message by name to one component, whatever its access, as Unity does.
		public static object Call(Component target, string message, object arg)
		{
			MethodInfo method = Find(target.GetType(), message);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}
	}
}
