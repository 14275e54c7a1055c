// Stand-in for Unity's renderers and MeshFilter: plain parts that keep their materials and meshes;
// `material`/`materials` and MeshFilter.mesh give the object its own copies on first use, as in Unity.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool useLightProbes;
		public Transform lightProbeAnchor;
		public int lightmapIndex = -1;
		/// <summary>
		/// A field in this stub: array edits reach the renderer, unlike Unity, whose getter returns
		/// a copy.
		/// </summary>
		public Material[] sharedMaterials = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
				}
				if (!instanced)
				{
					instanced = true;
					sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
				}
				return sharedMaterials;
			}
		}

		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool instanced;

		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					instanced = true;
					sharedMesh = sharedMesh == null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
				}
				return sharedMesh;
			}
			set
			{
				instanced = true;
				sharedMesh = value;
			}
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
	}
}
