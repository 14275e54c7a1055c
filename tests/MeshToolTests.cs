using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class MeshToolTests : GameTest
{
	static MUtil_MeshMaster Quad(MUtil_MeshEditMode mode)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		GameObject go = new GameObject("quad");
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		MUtil_MeshMaster master = go.AddComponent<MUtil_MeshMaster>();
		master.meshEditMode = mode;
		Camera.current = new GameObject("sceneView").AddComponent<Camera>();
		Camera.current.transform.position = new Vector3(0, 0, -10);
		return master;
	}

	[Fact]
	public void SelectedVerticesInTheBoxMove()
	{
		MUtil_MeshMaster master = Quad(MUtil_MeshEditMode.vertices);
		// The right half of the screen holds vertices 1 and 2.
		master.getSelection().selectWithinBox2(Screen.width / 2 + 1, Screen.width, 0, Screen.height);
		master.applyToSelection(Matrix4x4.TRS(new Vector3(0, 0, 2), Quaternion.identity, Vector3.one));
		Vector3[] moved = master.getMesh().vertices;
		Assert.Equal(new[] { 0f, 2f, 2f, 0f }, new[] { moved[0].z, moved[1].z, moved[2].z, moved[3].z });
		// Turned a quarter about z, the quad's local down points right: a move right takes vertices 0 and 1 down.
		master = Quad(MUtil_MeshEditMode.vertices);
		master.transform.rotation = Quaternion.Euler(0, 0, 90);
		master.getSelection().selectWithinBox2(Screen.width / 2 + 1, Screen.width, 0, Screen.height);
		master.applyToSelection(Matrix4x4.TRS(new Vector3(2, 0, 0), Quaternion.identity, Vector3.one));
		Assert.Equal(new[] { -3f, -3f, 1f, 1f }, System.Array.ConvertAll(master.getMesh().vertices, v => (float)System.Math.Round(v.y, 4)));
	}

	[Fact]
	public void SelectedFaceMovesItsThreeVertices()
	{
		MUtil_MeshMaster master = Quad(MUtil_MeshEditMode.faces);
		// The centre of triangle 0,1,2 lies right of and below the centre of the screen.
		master.getSelection().selectWithinBox2(Screen.width / 2, Screen.width, 0, Screen.height / 2);
		master.applyToSelection(Matrix4x4.TRS(new Vector3(0, 0, 1), Quaternion.identity, Vector3.one));
		Vector3[] moved = master.getMesh().vertices;
		Assert.Equal(new[] { 1f, 1f, 1f, 0f }, new[] { moved[0].z, moved[1].z, moved[2].z, moved[3].z });
		// A split past the 16-bit index limit is refused, and the face still moves.
		master = Quad(MUtil_MeshEditMode.faces);
		Vector3[] many = new Vector3[65534];
		master.getMesh().vertices.CopyTo(many, 0);
		master.getMesh().vertices = many;
		master.getMesh().RecalculateNormals();
		master.getSelection().selectWithinBox2(Screen.width / 2, Screen.width, 0, Screen.height / 2);
		master.splitEdges();
		master.applyToSelection(Matrix4x4.TRS(new Vector3(0, 0, 1), Quaternion.identity, Vector3.one));
		Assert.Equal(new[] { 65534, 1f }, new[] { master.getMesh().vertexCount, master.getMesh().vertices[2].z });
	}

	[Fact]
	public void UVImageDrawsTheTriangleEdges()
	{
		MUtil_MeshMaster master = Quad(MUtil_MeshEditMode.vertices);
		byte[] png = null;
		MUtil_UVImage.createFromMesh(master.getMesh(), 0, 64, 64, "uv.png", (path, bytes) => png = bytes);
		// The pixels: one IDAT chunk after signature and header; each row a filter byte and RGBA, the top row first.
		MemoryStream raw = new MemoryStream();
		using (ZLibStream z = new ZLibStream(new MemoryStream(png, 41, png[33] << 24 | png[34] << 16 | png[35] << 8 | png[36]), CompressionMode.Decompress))
		{
			z.CopyTo(raw);
		}
		int Red(int x, int y) => raw.ToArray()[(63 - y) * (64 * 4 + 1) + 1 + x * 4];
		// On the quad's diagonal edge, and inside its lower triangle.
		Assert.Equal((255, 0), (Red(32, 32), Red(40, 20)));
	}

	[Fact]
	public void SelectedEdgeMovesAndSplittingTheSharedDiagonalDetachesOnlyItsFirstFace()
	{
		MUtil_MeshMaster master = Quad(MUtil_MeshEditMode.edges);
		master.getMesh().RecalculateNormals();
		// Of the edge centres only that of the right edge (1,2) lies right of x = 680.
		master.getSelection().selectWithinBox2(680, Screen.width, 0, Screen.height);
		master.applyToSelection(Matrix4x4.TRS(new Vector3(0, 0, 2), Quaternion.identity, Vector3.one));
		Assert.Equal(new[] { 0f, 2f, 2f, 0f }, System.Array.ConvertAll(master.getMesh().vertices, v => v.z));
		master.getSelection().selectWithinBox2(Screen.width / 2 - 20, Screen.width / 2 + 20, Screen.height / 2 - 20, Screen.height / 2 + 20);
		master.splitEdges();
		Assert.Equal(new[] { 4, 1, 5, 0, 2, 3 }, master.getMesh().triangles);
	}

	[Fact]
	public void FlipTurnsSelectedFacesOnlyAndBakeKeepsTheWorldShape()
	{
		MUtil_MeshMaster master = Quad(MUtil_MeshEditMode.faces);
		Mesh mesh = master.getMesh();
		mesh.RecalculateNormals();
		master.getSelection().selectWithinBox2(Screen.width / 2, Screen.width, 0, Screen.height / 2);
		master.flipNormals();
		Assert.Equal(new[] { 1, 0, 2, 0, 2, 3 }, mesh.triangles);
		Assert.Equal(new[] { -1f, -1f, -1f, 1f }, System.Array.ConvertAll(mesh.normals, n => n.z));
		master.transform.position = new Vector3(0, 0, 5);
		master.transform.rotation = Quaternion.Euler(0, 90, 0);
		master.bakeTransform();
		Assert.True(mesh.vertices[1] == new Vector3(0, -1, 4) && mesh.normals[3] == Vector3.right, mesh.vertices[1] + " " + mesh.normals[3]);
		Assert.Equal(Vector3.zero, master.transform.position);
	}
}
