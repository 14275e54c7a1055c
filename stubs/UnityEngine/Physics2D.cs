// Stand-in for Unity's 2D physics: only trigger enter events, raised from plain box overlap.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		static HashSet<long> touching = new HashSet<long>();

		// Once a frame: every pair of enabled boxes that starts to overlap, where one is a trigger and
		// they are not on the same Rigidbody2D (nor both without one), gets OnTriggerEnter2D on each side.
		internal static void RaiseTriggers()
		{
			List<BoxCollider2D> boxes = new List<BoxCollider2D>();
			foreach (BoxCollider2D b in Object.FindObjectsOfType<BoxCollider2D>())
			{
				if (b.enabled)
				{
					boxes.Add(b);
				}
			}
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i], b = boxes[j];
					if (!a.isTrigger && !b.isTrigger || a.GetComponentInParent<Rigidbody2D>() == b.GetComponentInParent<Rigidbody2D>() || !Box(a).Overlaps(Box(b)))
					{
						continue;
					}
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = (long)System.Math.Min(ia, ib) << 32 | (uint)System.Math.Max(ia, ib);
					now.Add(key);
					if (!touching.Contains(key))
					{
						Enter(a, b);
						Enter(b, a);
					}
				}
			}
			touching = now;
		}

		static Rect Box(BoxCollider2D c)
		{
			Vector3 scale = c.transform.lossyScale;
			Vector2 size = new Vector2(Mathf.Abs(c.size.x * scale.x), Mathf.Abs(c.size.y * scale.y));
			Vector3 p = c.transform.position;
			return new Rect(p.x + c.offset.x * scale.x - size.x / 2f, p.y + c.offset.y * scale.y - size.y / 2f, size.x, size.y);
		}

		static void Enter(Collider2D self, Collider2D other)
		{
			foreach (MonoBehaviour m in self.GetComponents<MonoBehaviour>())
			{
				Engine.Call(m, "OnTriggerEnter2D", other);
			}
		}
	}
}
