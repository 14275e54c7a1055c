// Stand-in for Unity's UnityEngine.Matrix4x4 (only what the game calls).
using System.Globalization;
using System.Text;
using N = System.Numerics;

namespace UnityEngine
{
	// Held as the transposed System.Numerics matrix: Unity's row r, column c is n[c, r].
	public struct Matrix4x4
	{
		N.Matrix4x4 n;

		Matrix4x4(N.Matrix4x4 n)
		{
			this.n = n;
		}

		public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4(N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(q.ToNumerics()) * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
		}

		public Matrix4x4 inverse => N.Matrix4x4.Invert(n, out N.Matrix4x4 i) ? new Matrix4x4(i) : default;

		public Vector3 MultiplyPoint(Vector3 v)
		{
			N.Vector4 r = N.Vector4.Transform(new N.Vector4(v.x, v.y, v.z, 1f), n);
			return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), n);
			return new Vector3(r.X, r.Y, r.Z);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			N.Vector3 r = N.Vector3.TransformNormal(new N.Vector3(v.x, v.y, v.z), n);
			return new Vector3(r.X, r.Y, r.Z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.n * a.n);

		public override string ToString() => ToString("F5");

		public string ToString(string f)
		{
			StringBuilder sb = new StringBuilder();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					sb.Append(n[c, r].ToString(f, CultureInfo.InvariantCulture)).Append(c < 3 ? "\t" : "\n");
				}
			}
			return sb.ToString();
		}
	}
}
