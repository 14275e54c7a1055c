// Stand-in for Unity's UnityEngine.Input: keys, mouse, touches, axes and tilt are set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>();
		static readonly Dictionary<int, int> downAt = new Dictionary<int, int>();
		static readonly Dictionary<int, int> upAt = new Dictionary<int, int>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];

		// Host: a change is reported by GetKeyDown/GetKeyUp in the next frame that Engine.Step runs.
		public static void SetKey(KeyCode key, bool pressed)
		{
			Set((int)key, pressed);
		}

		// Host: mouse button 0, 1 or 2, reported as a key is.
		public static void SetMouseButton(int button, bool pressed)
		{
			Set(323 + button, pressed);
		}

		static void Set(int code, bool pressed)
		{
			if (pressed ? held.Add(code) : held.Remove(code))
			{
				(pressed ? downAt : upAt)[code] = Time.frameCount + 1;
			}
		}

		// A new start: nothing held, no key changes pending from the last run's frames.
		internal static void Reset()
		{
			held.Clear();
			downAt.Clear();
			upAt.Clear();
		}

		static bool At(Dictionary<int, int> frames, int code)
		{
			return frames.TryGetValue(code, out int frame) && frame == Time.frameCount;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return At(downAt, (int)key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return At(upAt, (int)key);
		}

		public static bool GetMouseButton(int button)
		{
			return held.Contains(323 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return At(downAt, 323 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return At(upAt, 323 + button);
		}

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}
}
