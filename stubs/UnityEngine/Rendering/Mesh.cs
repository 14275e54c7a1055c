// Stand-in for Unity's UnityEngine.Mesh: real vertex, normal, uv, colour and submesh triangle arrays (getters return copies, as Unity's do).
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		Vector2[] uvs1 = new Vector2[0];
		Vector2[] uvs2 = new Vector2[0];
		Color[] cols = new Color[0];
		BoneWeight[] weights = new BoneWeight[0];
		Matrix4x4[] poses = new Matrix4x4[0];
		int[][] submeshes = { new int[0] };
		public Bounds bounds;

		public Mesh()
		{
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices
		{
			get { return Copy(verts); }
			set
			{
				verts = Copy(value);
				RecalculateBounds();
			}
		}

		public int vertexCount
		{
			get { return verts.Length; }
		}

		public Vector3[] normals
		{
			get { return Copy(norms); }
			set { norms = Copy(value); }
		}

		public Vector4[] tangents
		{
			get { return Copy(tans); }
			set { tans = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(uvs); }
			set { uvs = Copy(value); }
		}

		// Unity 4 name of the second UV set.
		public Vector2[] uv1
		{
			get { return Copy(uvs1); }
			set { uvs1 = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return Copy(uvs2); }
			set { uvs2 = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(cols); }
			set { cols = Copy(value); }
		}

		public BoneWeight[] boneWeights
		{
			get { return Copy(weights); }
			set { weights = Copy(value); }
		}

		public Matrix4x4[] bindposes
		{
			get { return Copy(poses); }
			set { poses = Copy(value); }
		}

		public int subMeshCount
		{
			get { return submeshes.Length; }
			set
			{
				int[][] resized = new int[Math.Max(value, 0)][];
				for (int i = 0; i < resized.Length; i++)
				{
					resized[i] = i < submeshes.Length ? submeshes[i] : new int[0];
				}
				submeshes = resized;
			}
		}

		// All submeshes' triangles together; setting them leaves one submesh.
		public int[] triangles
		{
			get
			{
				int[] all = new int[0];
				foreach (int[] s in submeshes)
				{
					int at = all.Length;
					Array.Resize(ref all, at + s.Length);
					s.CopyTo(all, at);
				}
				return all;
			}
			set { submeshes = new[] { Copy(value) }; }
		}

		public int[] GetTriangles(int submesh)
		{
			return Copy(submeshes[submesh]);
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			// An index past the end grows the submesh list here; Unity reports the index as out of
			// bounds and sets nothing.
			if (submesh >= submeshes.Length)
			{
				subMeshCount = submesh + 1;
			}
			submeshes = (int[][])submeshes.Clone();
			submeshes[submesh] = Copy(triangles);
		}

		public void Clear()
		{
			verts = new Vector3[0];
			norms = new Vector3[0];
			tans = new Vector4[0];
			uvs = new Vector2[0];
			uvs1 = new Vector2[0];
			uvs2 = new Vector2[0];
			cols = new Color[0];
			weights = new BoneWeight[0];
			submeshes = new[] { new int[0] };
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals()
		{
			Vector3[] sum = new Vector3[verts.Length];
			int[] tris = triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
				sum[tris[i]] += n;
				sum[tris[i + 1]] += n;
				sum[tris[i + 2]] += n;
			}
			for (int i = 0; i < sum.Length; i++)
			{
				sum[i] = sum[i].normalized;
			}
			norms = sum;
		}
	}

	public struct BoneWeight
	{
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
	}
}
