// Stand-in for Unity's UnityEngine.AnimationCurve (only what the game calls).
namespace UnityEngine
{
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Clamped at both ends; cubic Hermite between keys, stepped where a tangent is infinite.
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe k0 = keys[i - 1], k1 = keys[i];
				if (time < k1.time)
				{
					if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
					{
						return k0.value;
					}
					float dt = k1.time - k0.time, t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
					return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
						+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
