// Stand-in for Unity's UnityEngine.RectTransform: anchors, size and the rect they give.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal void CopyFrom(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
			if (other is RectTransform rt)
			{
				anchorMin = rt.anchorMin;
				anchorMax = rt.anchorMax;
				sizeDelta = rt.sizeDelta;
				pivot = rt.pivot;
			}
		}

		public Vector2 anchoredPosition
		{
			// Here the plain local x and y; Unity measures anchoredPosition from the anchors'
			// reference point, so the two differ once the anchors leave the parent's pivot.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p)
				{
					Rect pr = p.rect;
					size += new Vector2(pr.width * (anchorMax.x - anchorMin.x), pr.height * (anchorMax.y - anchorMin.y));
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { SetOffsets(value, offsetMax); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { SetOffsets(offsetMin, value); }
		}

		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect parentRect = parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
			if (axis == Axis.Horizontal)
			{
				sizeDelta = new Vector2(size - parentRect.width * (anchorMax.x - anchorMin.x), sizeDelta.y);
			}
			else
			{
				sizeDelta = new Vector2(sizeDelta.x, size - parentRect.height * (anchorMax.y - anchorMin.y));
			}
		}

		void SetOffsets(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
		}
	}
}
