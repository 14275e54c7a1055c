// Stand-in for Unity's UnityEngine.UI.Slider: value clamped to min..max, onValueChanged raised on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue;
		public float maxValue = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		float current;

		public float value
		{
			get { return Mathf.Clamp(current, minValue, maxValue); }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				bool changed = v != this.value;
				current = v;
				if (changed)
				{
					onValueChanged.Invoke(v);
				}
			}
		}

		public float normalizedValue
		{
			get { return maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}
}
