// Stand-in for GoKit's Go and GoTween: Go.to starts a tween that a hidden runner object advances each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	class Runner : MonoBehaviour
	{
		public List<GoTween> tweens = new List<GoTween>();

		void Update()
		{
			foreach (GoTween tween in tweens.ToArray())
			{
				if (!tween.Step())
				{
					tweens.Remove(tween);
				}
			}
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		Runner runner = UnityEngine.Object.FindObjectOfType<Runner>();
		if (runner == null)
		{
			GameObject go = new GameObject("GoKit");
			go.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		GoTween tween = new GoTween(target, duration, config);
		runner.tweens.Add(tween);
		return tween;
	}
}

public class GoTween
{
	readonly object target;
	readonly float duration;
	readonly GoTweenConfig config;
	List<Action<float>> setters;
	float elapsed;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	// Advances one frame; false once finished or once the target is destroyed.
	internal bool Step()
	{
		if (target == null || target is UnityEngine.Object o && o == null)
		{
			return false;
		}
		setters ??= config.properties.ConvertAll(p => p(target));
		elapsed += config.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
		float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
		float e = Ease(config.easeType, t);
		foreach (Action<float> set in setters)
		{
			set(e);
		}
		return t < 1f;
	}

	static float Ease(GoEaseType type, float t)
	{
		const float pi = (float)Math.PI;
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * pi / 2f);
			case GoEaseType.SineOut: return (float)Math.Sin(t * pi / 2f);
			case GoEaseType.SineInOut: return (1f - (float)Math.Cos(t * pi)) / 2f;
			case GoEaseType.CircIn: return 1f - (float)Math.Sqrt(1f - t * t);
			case GoEaseType.CircOut: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case GoEaseType.CircInOut: return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : (1f + (float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t))) / 2f;
			case GoEaseType.ElasticOut: return t >= 1f ? 1f : 1f + (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3));
			// Ease types not listed here run linearly in this stub, unlike GoKit, which gives each
			// its own curve.
			default: return t;
		}
	}
}
