// Stand-in for Unity's UnityEngine.Quaternion (only what the game calls).
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		internal N.Quaternion ToNumerics() => new N.Quaternion(x, y, z, w);
		static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

		// Unity turns about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => From(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double m02 = 2.0 * (qx * qz + qw * qy), m22 = 1.0 - 2.0 * (qx * qx + qy * qy), cx = Math.Sqrt(m02 * m02 + m22 * m22);
				double ex = Math.Atan2(2.0 * (qw * qx - qy * qz), cx), ey, ez;
				if (cx < 3e-4)
				{
					ey = Math.Atan2(-2.0 * (qx * qz - qw * qy), 1.0 - 2.0 * (qy * qy + qz * qz));
					ez = 0.0;
				}
				else
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(2.0 * (qx * qy + qw * qz), 1.0 - 2.0 * (qx * qx + qz * qz));
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float Deg(double r)
		{
			float d = (float)(r * 180.0 / Math.PI) % 360f;
			return d < 0f ? (d + 360f) % 360f : d + 0f;
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => From(N.Quaternion.Lerp(a.ToNumerics(), b.ToNumerics(), Mathf.Clamp01(t)));
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => From(N.Quaternion.Normalize(N.Quaternion.Slerp(a.ToNumerics(), b.ToNumerics(), Mathf.Clamp01(t))));
		public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.ToNumerics()));
		public static Quaternion AngleAxis(float angle, Vector3 axis) => From(N.Quaternion.CreateFromAxisAngle(ToN(Vector3.Normalize(axis)), angle * Mathf.Deg2Rad));

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = Vector3.Normalize(from), b = Vector3.Normalize(to);
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(new Vector3(1f, 0f, 0f), a);
				return AngleAxis(180f, axis.sqrMagnitude > 1e-6f ? axis : Vector3.Cross(Vector3.up, a));
			}
			Vector3 c = Vector3.Cross(a, b);
			return From(N.Quaternion.Normalize(new N.Quaternion(c.x, c.y, c.z, 1f + d)));
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = Vector3.Normalize(forward);
			Vector3 r = Vector3.Normalize(Vector3.Cross(upwards, f));
			// A zero forward gives identity here without a word, while Unity also logs that the
			// look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f)
			{
				return identity;
			}
			if (r.sqrMagnitude == 0f)
			{
				return FromToRotation(Vector3.forward, f);
			}
			Vector3 u = Vector3.Cross(f, r);
			return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0f, u.x, u.y, u.z, 0f, f.x, f.y, f.z, 0f, 0f, 0f, 0f, 1f)));
		}

		static N.Vector3 ToN(Vector3 v) => new N.Vector3(v.x, v.y, v.z);

		public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.ToNumerics() * b.ToNumerics());

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform(ToN(v), q.ToNumerics());
			return new Vector3(r.X, r.Y, r.Z);
		}
	}
}
