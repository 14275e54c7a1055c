// Stand-in for GoKit's GoTweenConfig: the properties to tween (each read from its target when the tween starts), the ease and the clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal GoUpdateType updateType = GoUpdateType.Update;

	GoTweenConfig Add(Func<object, Action<float>> property)
	{
		properties.Add(property);
		return this;
	}

	/// <summary>
	/// isRelative is ignored here and in every method below, so endValue is always taken as
	/// absolute. In GoKit, true makes endValue an offset from the start value.
	/// </summary>
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return Add(o => { Transform t = (Transform)o; Vector3 s = t.position; return e => t.position = s + (endValue - s) * e; });
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return Add(o => { Transform t = (Transform)o; Vector3 s = t.localPosition; return e => t.localPosition = s + (endValue - s) * e; });
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return Add(o => { Transform t = (Transform)o; Vector3 s = t.localScale; return e => t.localScale = s + (endValue - s) * e; });
	}

	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
	{
		Quaternion end = Quaternion.Euler(endValue);
		return Add(o => { Transform t = (Transform)o; Quaternion s = t.localRotation; return e => t.localRotation = Quaternion.Slerp(s, end, e); });
	}

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return Add(o => { RectTransform t = (RectTransform)o; Vector2 s = t.anchoredPosition; return e => t.anchoredPosition = s + (endValue - s) * e; });
	}

	// Tweens a float field or property of the target, found by name.
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(o =>
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = o.GetType().GetProperty(propertyName, flags);
			FieldInfo f = p == null ? o.GetType().GetField(propertyName, flags) : null;
			float s = (float)(p != null ? p.GetValue(o) : f.GetValue(o));
			return e =>
			{
				float v = s + (endValue - s) * e;
				if (p != null)
				{
					p.SetValue(o, v);
				}
				else
				{
					f.SetValue(o, v);
				}
			};
		});
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}
}
