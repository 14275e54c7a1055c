using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

public class MUtil_Selection
{
	public MUtil_MeshMaster meshMaster;

	/// <summary>
	/// Local-space vertex positions; they are written back to the mesh after every move, so they
	/// must stay in step with it.
	/// </summary>
	private Vector3[] verts;                // Verts before selection from linked mesh before selection
	public Vector3[] vertsInWorldSpace;     // Verts transformed into world space
	private int[] triangles; 				// Original triangle list from mesh
	/// <summary>
	/// Holds one entry per index, not per triangle, so it is the same length as triangles and three
	/// entries in a row share the same triangle.
	/// </summary>
	private MUtil_Tri[] submeshTris;		// Maps each entry in triangles to the submesh it occurs in
	private Vector3[] trianglesInWorldSpace;

	/// <summary>
	/// Holds vertex indices into verts. selectedEdges holds positions in edges, so those only stay
	/// meaningful while the edge list keeps its order.
	/// </summary>
	private List<int> selectedVerts = new List<int>();		// idx of the verts indexed by triangles[]
	private List<MUtil_Tri> selectedTris = new List<MUtil_Tri>();	// pointer to current selection

	private List<int> selectedEdges = new List<int>();
	private List<MUtil_Edge> edges = new List<MUtil_Edge>();


	public MUtil_Selection(MUtil_MeshMaster p, Mesh m)
	{
		// Order matters here: triangle centers and edge centers both read vertsInWorldSpace, and
		// those reads also need triangles to be loaded.
		meshMaster = p;
		verts = m.vertices;
		generateVertsInWorldSpace();
		getTriangles();
		generateTrianglesInWorldSpace();
		generateEdgesInWorldSpace();
	}

	/// <summary>
	/// Keeps one entry per point and appends the new text after a comma. The first label of a point
	/// therefore starts with a comma.
	/// </summary>
	private void _extendLabel(Dictionary<Vector3, string> pointLabel, Vector3 v, string s)
	{
		string oldVal = string.Empty;
		if (pointLabel.ContainsKey(v))
		{
			oldVal=pointLabel[v];
			pointLabel.Remove(v);
		}
		pointLabel.Add(v, oldVal + "," + s);
	}

	private void _moveVert(Dictionary<int, object> alreadyMoved, int vIdx, Matrix4x4 comb, Matrix4x4 l2w)
	{
		// A vertex shared by two selected faces or edges would otherwise get the delta twice in
		// one call.
		if (!alreadyMoved.ContainsKey(vIdx))    //don't allow vert to move more than once per frame
		{
			verts[vIdx] = comb.MultiplyPoint3x4(verts[vIdx]);
			// Keeps the world cache right for this vertex at once; the full rebuild at the end of
			// applyToSelection covers all the others.
			vertsInWorldSpace[vIdx] = l2w.MultiplyPoint3x4(verts[vIdx]);
			alreadyMoved.Add(vIdx, null);
		}
	}


	public void applyToSelection(Matrix4x4 delta)
	{
		Dictionary<int, object> alreadyMoved = new Dictionary<int, object> ();
		Mesh m = meshMaster.getMesh();
		if (verts == null)
			verts = m.vertices;
		Matrix4x4 l2w = meshMaster.transform.localToWorldMatrix;
		Matrix4x4 w2l = meshMaster.transform.worldToLocalMatrix;
		// Applied to a local point, this runs l2w first, then delta, then w2l.
		Matrix4x4 comb = w2l * delta * l2w;

		// Loop thru selection list and apply transformation: either verts or faces
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.vertices)
		{
			for (int selectedIdx = 0; selectedIdx < selectedVerts.Count; selectedIdx++)
			{
				_moveVert(alreadyMoved, selectedVerts[selectedIdx], comb, l2w);
			}
		}
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.faces)
		{
			for (int selectedIdx = 0; selectedIdx < selectedTris.Count; selectedIdx++)
			{
				int ti= selectedTris[selectedIdx].idx;
				_moveVert(alreadyMoved, triangles[ti], comb, l2w);
				_moveVert(alreadyMoved, triangles[ti+1], comb, l2w);
				_moveVert(alreadyMoved, triangles[ti+2], comb, l2w);
			}
		}
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.edges)
		{
			for (int selectedIdx = 0; selectedIdx < selectedEdges.Count; selectedIdx++)
			{
				int edgeIdx = selectedEdges[selectedIdx];
				_moveVert(alreadyMoved, edges[edgeIdx].v1, comb, l2w);
				_moveVert(alreadyMoved, edges[edgeIdx].v2, comb, l2w);
			}
		}
		// The mesh holds its own copy, so the edited array must be assigned back before the bounds
		// are recalculated.
		m.vertices = verts;
		m.RecalculateBounds();
		generateVertsInWorldSpace();  		// Update vertsInWorldSpace[]
		generateTrianglesInWorldSpace();	// Update trianglesInWorldSpace[]
		generateEdgesInWorldSpace ();
	}
		


	/// <summary>
	/// Writes position, rotation and scale into the vertex data, then resets the transform to
	/// identity so the object stays where it appears in the world.
	/// </summary>
	public void bakeTransform()
	{
		if (meshMaster.GetComponent<SkinnedMeshRenderer> () != null) 
		{
			Debug.LogError ("Cannot bake transform for skinned meshes");
			return;
		}
		Mesh m = meshMaster.getMesh();
		Vector3[] verts = m.vertices;
		Vector3[] normals = m.normals;
		Vector4[] tangents = m.tangents;
	
		Matrix4x4 matrix = meshMaster.transform.localToWorldMatrix;
		// Normals and tangents are directions, so only the rotation is applied to them and not the
		// translation or scale.
		Quaternion q = meshMaster.transform.rotation;
	
		for (int i=0 ; i<verts.Length ; i++)
		{
			verts[i] = matrix.MultiplyPoint(verts[i]);
			// Unity returns empty arrays for missing channels, so each channel is checked before
			// it is indexed.
			if (normals.Length > 0) normals[i] = q * normals[i];
			if (tangents.Length > 0)
			{
				// The w component holds the tangent handedness sign and must not be rotated.
				float tempW = tangents[i].w;
				tangents[i] = (Vector4)(q * (Vector3)tangents[i]);
				tangents[i].w = tempW;
			}
		}
		m.vertices = verts;
		m.normals = normals;
		m.tangents = tangents;
		m.RecalculateBounds();
		meshMaster.transform.position = Vector3.zero;
		meshMaster.transform.rotation = Quaternion.identity;
		meshMaster.transform.localScale = Vector3.one;
	
		// The local verts array above hides this field, so the cache has to be reloaded from the
		// mesh.
		this.verts = m.vertices;
		generateVertsInWorldSpace();
		generateTrianglesInWorldSpace();
		generateEdgesInWorldSpace();
	}
		

	public void drawLabels()
	{
	}

	private void drawMarker(Vector3 v, Color col)
	{
	}


	public void drawSelection()
	{
	}

	public void flipTriangles()
	{
		var vertsWeAlreadyFlipped = new Dictionary<int, object> ();

		if (meshMaster.meshEditMode != MUtil_MeshEditMode.faces)
		{
			Debug.LogWarning("Can only flip faces in face edit mode");
			return;
		}

		if (selectedTris.Count == 0)
		{
			Debug.LogWarning("No faces selected");
			return;
		}
			
		Mesh m = meshMaster.getMesh();
		int[][] triArray = new int[m.subMeshCount][];
		Vector3[] normals = m.normals;

		for(int i=0; i<triArray.Length ; i++)
		{
			triArray[i] = m.GetTriangles(i);
		}
			
		for (int selectedIdx = 0; selectedIdx < selectedTris.Count; selectedIdx++)
		{
			int tIdx = selectedTris[selectedIdx].subTriIdx;
			int[] t = triArray [selectedTris [selectedIdx].submesh];

			// Swapping two corners reverses the winding order, which turns the face around.
			int temp = t[tIdx];
			t[tIdx] = t[tIdx+1];
			t[tIdx+1] = temp;

			// Each vertex normal is negated at most once, even when several selected faces share
			// it; a second negation would undo the first.
			if (!vertsWeAlreadyFlipped.ContainsKey (t [tIdx])) 
			{
				normals [t [tIdx]] = -normals[t[tIdx]];
				vertsWeAlreadyFlipped.Add (t [tIdx], null);
			}

			if (!vertsWeAlreadyFlipped.ContainsKey (t [tIdx+1])) 
			{
				normals [t [tIdx+1]] = -normals[t[tIdx+1]];
				vertsWeAlreadyFlipped.Add (t [tIdx+1], null);
			}

			if (!vertsWeAlreadyFlipped.ContainsKey (t [tIdx+2])) 
			{
				normals[t[tIdx + 2]] = -normals[t[tIdx + 2]];
				vertsWeAlreadyFlipped.Add(t[tIdx + 2], null);
			}
		}
		for (int i=0; i<triArray.Length ; i++)
		{
			m.SetTriangles(triArray[i], i);
		}
		m.normals = normals;
		// The index order inside triangles has changed, so the merged list and the edges are
		// rebuilt. Positions have not changed, so vertsInWorldSpace is kept.
		getTriangles();
		generateTrianglesInWorldSpace();
		generateEdgesInWorldSpace();
		Debug.Log("Flipped normals of "+selectedTris.Count+" faces");
	}


	private void generateEdgesInWorldSpace()
	{
		edges = new List<MUtil_Edge>();
		// Duplicates are found through MUtil_Edge equality. The triangle that first creates an
		// edge is the one stored in it.
		Dictionary<MUtil_Edge, object> alreadyCreated = new Dictionary<MUtil_Edge, object>();
		for (int i = 0; i < triangles.Length; i += 3)
		{
			MUtil_Edge e = new MUtil_Edge(triangles[i], triangles[i + 1], i);
			MUtil_Edge e1 = new MUtil_Edge(triangles[i + 1], triangles[i + 2], i);
			MUtil_Edge e2 = new MUtil_Edge(triangles[i + 2], triangles[i], i);
			if (!alreadyCreated.ContainsKey(e))
			{
				edges.Add(e);
				alreadyCreated.Add(e, null);
			}
			if (!alreadyCreated.ContainsKey(e1))
			{
				edges.Add(e1);
				alreadyCreated.Add(e1, null);
			}
			if (!alreadyCreated.ContainsKey(e2))
			{
				edges.Add(e2);
				alreadyCreated.Add(e2, null);
			}
		}

		for (int i=0;i<edges.Count;i++)
		{
			edges[i].centerInWorld = (vertsInWorldSpace[edges[i].v1] + vertsInWorldSpace[edges[i].v2]) / 2;
		}
	}


	private void generateTrianglesInWorldSpace()
	{
		// Stores one centroid per triangle, used as the point that box selection tests against.
		trianglesInWorldSpace = new Vector3[triangles.Length / 3];
		for (int i = 0; i < triangles.Length; i += 3) 
		{
			trianglesInWorldSpace [i / 3] = (vertsInWorldSpace [triangles [i + 0]] + vertsInWorldSpace [triangles [i + 1]] + vertsInWorldSpace [triangles [i + 2]]) / 3;
		}
	}


	private void generateVertsInWorldSpace()
	{
		vertsInWorldSpace = new Vector3[verts.Length];
		Matrix4x4 l2w = meshMaster.transform.localToWorldMatrix;
		for (int i = 0; i < verts.Length; i++)
		{
			vertsInWorldSpace[i] = l2w.MultiplyPoint3x4(verts[i]);
		}
	}


	// Returns the world cursor location: the origin of the object if nothing is selected,
	// otherwise the transformed world location of the first selected vertex
	public Vector3 getCursorLocation()
	{
		if (selectedVerts.Count > 0)
			return meshMaster.transform.localToWorldMatrix.MultiplyPoint3x4(verts[selectedVerts[0]]);
		return meshMaster.transform.position;
	}


	// Caches local mesh vert list
	// Merges each submesh into one array, keeping track of which subtriangle belongs to which submeth.
	private void getTriangles()
	{
		Mesh m = meshMaster.getMesh();
		List<int> linearTriList = new List<int>();
		List<MUtil_Tri> submeshTriList = new List<MUtil_Tri>();
		// Pass one: get the triangle references
		for (int i = 0; i < m.subMeshCount; i++)
		{
			int[] submeshTriangles = m.GetTriangles(i);

			for (int j = 0; j < submeshTriangles.Length; j++)
			{
				// j / 3 is already integer division, so FloorToInt has no effect. For example, if
				// submesh 0 has 6 indices and j = 4 in submesh 1, then subTriIdx = 3 and idx =
				// (6+4)/3*3 = 9.
				MUtil_Tri tri = new MUtil_Tri();
				tri.submesh = i;
				tri.subTriIdx = Mathf.FloorToInt(j / 3)*3;
				tri.idx = Mathf.FloorToInt((linearTriList.Count + j) / 3)*3;
				submeshTriList.Add(tri); 
			}

			linearTriList.AddRange(submeshTriangles);
		}
		triangles = linearTriList.ToArray();
		submeshTris = submeshTriList.ToArray();
	}


	// Returns a dictionary with a key/val = unique vert in order of selection. This is guaranteed to not have duplicates.
	private OrderedDictionary getUniqueVertIndexes()
	{
		// Key and value are both the vertex index. Outside vertex mode the result is always empty.
		OrderedDictionary ret = new OrderedDictionary();
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.vertices)
		{
			for (int selectedIdx = 0; selectedIdx < selectedVerts.Count; selectedIdx++)
			{
				if (!ret.Contains(selectedVerts[selectedIdx]))
					ret.Add(selectedVerts[selectedIdx], selectedVerts[selectedIdx]);
			}
		}
		return ret;
	}


	public void selectWithinBox2(int minx, int maxx, int miny, int maxy)
	{
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.vertices)
		{
			Dictionary<int, object> alreadyInTheSelectionList = new Dictionary<int, object>();
			List<int> list = selectedVerts;
			var e = UnityEngine.Event.current;
			// Without shift, the box replaces the selection. With shift, items inside the box that
			// are already selected are removed, and the rest are added.
			if (e.shift == false)
			{
				list.Clear();
			}
			else
			{
				for (int i = 0; i < list.Count; i++)
					alreadyInTheSelectionList.Add(list[i], null);
			}


			for (int i = 0; i < vertsInWorldSpace.Length; i++)
			{
				Vector2 pos = UnityEngine.Camera.current.WorldToScreenPoint(vertsInWorldSpace[i]);
				if (pos.x < maxx && pos.y < maxy && pos.x > minx && pos.y > miny)
				{
					if (!alreadyInTheSelectionList.ContainsKey(i))
					{
						list.Add(i);
						alreadyInTheSelectionList.Add(i, null);
					}
					else
					{
						list.Remove(i);
						alreadyInTheSelectionList.Remove(i);
					}
				}
			}
		}
		else if (meshMaster.meshEditMode == MUtil_MeshEditMode.faces)
		{
			Dictionary<MUtil_Tri, object> alreadyInTheSelectionList = new Dictionary<MUtil_Tri, object>();
			List<MUtil_Tri> list = selectedTris;
			var e = UnityEngine.Event.current;
			if (e.shift == false)
			{
				list.Clear();
			}
			else
			{
				for (int i = 0; i < list.Count; i++)
					alreadyInTheSelectionList.Add(list[i], null);
			}
			
			for (int i = 0; i < trianglesInWorldSpace.Length; i++)
			{
				Vector3 v = trianglesInWorldSpace[i];
				Vector2 pos = UnityEngine.Camera.current.WorldToScreenPoint(v);
				if (pos.x < maxx && pos.y < maxy && pos.x > minx && pos.y > miny)
				{
					// Triangle i starts at merged index i*3, and all three entries of a triangle
					// are the same.
					var triRef = submeshTris[i * 3];
					if (!alreadyInTheSelectionList.ContainsKey(triRef))
					{
						list.Add(triRef);
						alreadyInTheSelectionList.Add(triRef, null);
					}
					else
					{
						list.Remove(triRef);
						alreadyInTheSelectionList.Remove(triRef);
					}
				}
			}
		}
		else if (meshMaster.meshEditMode == MUtil_MeshEditMode.edges)
		{
			Dictionary<int, object> alreadyInTheSelectionList = new Dictionary<int, object>();
			List<int> list = selectedEdges;
			var e = UnityEngine.Event.current;
			if (e.shift == false)
			{
				list.Clear();
			}
			else
			{
				for (int i = 0; i < list.Count; i++)
					alreadyInTheSelectionList.Add(list[i], null);
			}


			for (int i = 0; i < edges.Count; i++)
			{
				Vector2 pos = UnityEngine.Camera.current.WorldToScreenPoint(edges[i].centerInWorld);
				if (pos.x < maxx && pos.y < maxy && pos.x > minx && pos.y > miny)
				{
					if (!alreadyInTheSelectionList.ContainsKey(i))
					{
						list.Add(i);
						alreadyInTheSelectionList.Add(i, null);
					}
					else
					{
						list.Remove(i);
						alreadyInTheSelectionList.Remove(i);
					}
				}
			}
		}
	}


	public void splitEdges()
	{
		Debug.Log("Splitting normals");
		Mesh m = meshMaster.getMesh();
		Vector3[] normals = m.normals;
		Color[] colors = m.colors;
		Vector4[] tangents = m.tangents;
		Vector2[] uv = m.uv;
		Vector2[] uv1 = m.uv1;
		Vector2[] uv2 = m.uv2;
		BoneWeight[] weights = m.boneWeights;

		if (normals.Length == 0)
		{
			Debug.Log("Mesh has no normals to split.");
			return;
		}

		List<Vector3> additionalVerts = new List<Vector3>();
		List<Vector3> additionalNormals = new List<Vector3>();
		List<Vector4> additionalTangents = new List<Vector4>();
		List<Vector2> additionalUVs = new List<Vector2>();
		List<Vector2> additionalUVs1 = new List<Vector2>();
		List<Vector2> additionalUVs2 = new List<Vector2>();
		List<Color> additionalColors = new List<Color>();
		List<BoneWeight> additionalWeights = new List<BoneWeight>();

		// For a given tri index idx there are three verts {idx, idx+1, idx+2} with all committed to the mesh.
		// This dictionary stores the normal for each of those triangles.
		Dictionary<int, Vector3> normalForEachTriangle = new Dictionary<int, Vector3>();
		// Knowing if the vert is shared or not can be computed in the tool
		// Still, we will pre-emptively count here
		int[] vertCount = new int[verts.Length];
		// Pass 0: pre-load the shared count data, and create the split normal table
		for (int i = 0; i < triangles.Length; i += 3)
		{
			int vA = triangles[i + 0];
			int vB = triangles[i + 1];
			int vC = triangles[i + 2];
			vertCount[vA]++;
			vertCount[vB]++;
			vertCount[vC]++;
			// The direction follows the winding order. Normalize sets a degenerate (zero-area)
			// triangle's normal to zero.
			Vector3 normal =
				Vector3.Cross(verts[vB] - verts[vA], verts[vC] - verts[vA]);
			normal.Normalize();
			normalForEachTriangle.Add(i, normal);
		}

		// Pull out the triangles from the mesh for this step
		int[][] triArray = new int[m.subMeshCount][];
		for (int i = 0; i < triArray.Length; i++)
		{
			triArray[i] = m.GetTriangles(i);
		}

		if (meshMaster.meshEditMode == MUtil_MeshEditMode.vertices)
		{
			Dictionary<int, object> alreadyModified = new Dictionary<int, object>();
			// Are verts being edited? If so, extract the list of verts(sorted from most recent selected to oldest selected) that we need to edit
			OrderedDictionary selectedVertList = getUniqueVertIndexes();
			if (selectedVertList.Count == 0)
				Debug.LogWarning("No vertices selected");
			
			for (int triIdx = 0; triIdx < triangles.Length; triIdx++)
			{
				// Vert idx (indexing m.vertices)
				int vIdx = triangles[triIdx];
				// selectedVertList is an ordered list of unique selected verts
				if (selectedVertList.Contains(vIdx)) //(evaluates to true if the specified object is a key in the selectedVertList dictionary)
				{
					if (!alreadyModified.ContainsKey(vIdx))
					{
						alreadyModified.Add(vIdx, null);
						// The first corner that uses a selected vertex keeps the original vertex
						// and its normal. Every later corner gets its own copy, which carries the
						// face normal of its triangle.
						continue;  // nothing to do for the first vert selected
					}
					else
					{
						int subTid = Mathf.FloorToInt(triIdx / 3) * 3;
						// This is the corner (0..2) within the triangle, and subTid is the
						// triangle's start offset in the merged list.
						int vIdxInSubmesh = triIdx-subTid;
					
						additionalVerts.Add(verts[vIdx]);
						if (normals.Length > 0) { additionalNormals.Add(normalForEachTriangle[subTid]); }
						if (tangents.Length > 0) { additionalTangents.Add(tangents[vIdx]); }
						if (uv.Length > 0) { additionalUVs.Add(uv[vIdx]); }
						if (colors.Length > 0) { additionalColors.Add(colors[vIdx]); }
						if (uv1.Length > 0) { additionalUVs1.Add(uv1[vIdx]); }
						if (uv2.Length > 0) { additionalUVs2.Add(uv2[vIdx]); }
						if (weights.Length > 0) { additionalWeights.Add(weights[vIdx]); }
						// Fix linear mesh
						triangles[triIdx] = verts.Length + additionalVerts.Count - 1;

						MUtil_Tri triRef = submeshTris[triIdx];
						// Fix split submeshes
						triArray[triRef.submesh][triRef.subTriIdx+vIdxInSubmesh] = triangles[triIdx];
					}
				}
			}
		}
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.faces)
		{
			// Are faces being edited? If so compute the points index for all the faces in the selection list. Don't change the indexes of points unless they stop being in use.

			if (selectedTris.Count == 0)
				Debug.LogWarning("No triangles selected");
			for (int selectedIdx = 0; selectedIdx < selectedTris.Count; selectedIdx++)
			{
				MUtil_Tri tri = selectedTris[selectedIdx];
				for (int ti = 0; ti < 3; ti++)
				{
					// Vert idx (indexing m.vertices)
					int vIdx = triangles[tri.idx + ti];
					if (vertCount[vIdx] > 1)
					{
						additionalVerts.Add(verts[vIdx]);
						if (normals.Length > 0) { additionalNormals.Add(normalForEachTriangle[tri.idx]); }
						if (tangents.Length > 0) { additionalTangents.Add(tangents[vIdx]); }
						if (uv.Length > 0) { additionalUVs.Add(uv[vIdx]); }
						if (colors.Length > 0) { additionalColors.Add(colors[vIdx]); }
						if (uv1.Length > 0) { additionalUVs1.Add(uv1[vIdx]); }
						if (uv2.Length > 0) { additionalUVs2.Add(uv2[vIdx]); }
						if (weights.Length > 0) { additionalWeights.Add(weights[vIdx]); }

						triangles[tri.idx + ti] = verts.Length + additionalVerts.Count - 1;

						MUtil_Tri triRef = submeshTris[tri.idx+ti];
						// Fix split submeshes
						triArray[triRef.submesh][triRef.subTriIdx + ti] = triangles[tri.idx + ti];
						// The count is lowered so the last selected face still using the vertex
						// keeps the original and only rewrites its normal.
						vertCount[vIdx]--;
					}
					else
					{
						normals[vIdx] = normalForEachTriangle[tri.idx];
					}
				}
			}
		}
		if (meshMaster.meshEditMode == MUtil_MeshEditMode.edges)
		{
			// Are edges being edited? If so compute the points index for all the faces in the selection list. Don't change the indexes of points unless they stop being in use.
			//
			// Edge array is deduped; so we don't have to worry about duplicate edges.
			// We only need to check the first triangle that the edge occurs on for duplicate vertices; we can ignore the common triangle that they also occur on.
			if (selectedEdges.Count == 0)
				Debug.LogWarning("No edges selected.");
			for (int selectedIdx = 0; selectedIdx < selectedEdges.Count; selectedIdx++)
			{
				MUtil_Edge edge = edges[selectedEdges[selectedIdx]];
				// Only the triangle stored in the edge is detached. Other faces that share the
				// vertex keep the original.
				int triIdx = edge.triangleIdx;
				int vIdx;
				for (int i = 0; i < 2; i++)
				{
					// get each vert that's part of the edge
					if (i == 0) { vIdx = edge.v1; }
					else { vIdx = edge.v2; }
					if (vertCount[vIdx] > 1)
					{
						// We need to duplicate the vertex
						// First, determine if it's v1, v2, or v3 of the first triangle that contains this edge, by brute force search.
						int vOffset = 0;
						if (triangles[triIdx+1] == vIdx)
							vOffset = 1;
						if (triangles[triIdx+2] == vIdx)
							vOffset = 2;
						// Vertice that was original shared by multiple faces
						additionalVerts.Add(verts[vIdx]);
						if (normals.Length > 0) { additionalNormals.Add(normalForEachTriangle[triIdx]); }
						if (tangents.Length > 0) { additionalTangents.Add(tangents[vIdx]); }
						if (uv.Length > 0) { additionalUVs.Add(uv[vIdx]); }
						if (colors.Length > 0) { additionalColors.Add(colors[vIdx]); }
						if (uv1.Length > 0) { additionalUVs1.Add(uv1[vIdx]); }
						if (uv2.Length > 0) { additionalUVs2.Add(uv2[vIdx]); }
						if (weights.Length > 0) { additionalWeights.Add(weights[vIdx]); }

						// Fix un-split mesh
						triangles[triIdx + vOffset] = verts.Length + additionalVerts.Count - 1;
						MUtil_Tri triRef = submeshTris[triIdx+vOffset];
						// Fix split submeshes
						triArray[triRef.submesh][triRef.subTriIdx + vOffset] = triangles[triIdx + vOffset];
					}
					else
					{
						normals[vIdx] = normalForEachTriangle[triIdx];
					}
				}
			}
		}
		// This is the 16-bit index buffer limit. The mesh m has not been modified when this
		// returns, and the triangle cache rewritten above is read again from it.
		if ((additionalVerts.Count + verts.Length) > 65535)
		{
			Debug.LogError("Splitting edges will result in a mesh larger than 65k. Could not split edges");
			getTriangles();
			return;
		}
		// Append arrays
		var vertsCombined = MUtil_ArrayUtils<Vector3>.combineArrays(verts, additionalVerts);
		var normalsCombined = MUtil_ArrayUtils<Vector3>.combineArrays(normals, additionalNormals);
		var tangentsCombined = MUtil_ArrayUtils<Vector4>.combineArrays(tangents, additionalTangents);
		var uvsCombined = MUtil_ArrayUtils<Vector2>.combineArrays(uv, additionalUVs);
		var colorsCombined = MUtil_ArrayUtils<Color>.combineArrays(colors, additionalColors);
		var uv1sCombined = MUtil_ArrayUtils<Vector2>.combineArrays(uv1, additionalUVs1);
		var uv2sCombined = MUtil_ArrayUtils<Vector2>.combineArrays(uv2, additionalUVs2);
		var weightsCombined = MUtil_ArrayUtils<BoneWeight>.combineArrays(weights, additionalWeights);

		// Read before Clear, because Clear discards it.
		var bindPoses = m.bindposes;

		// Rebuild the mesh
		m.Clear();
		// Vertices must be assigned before SetTriangles, because triangle indices are checked
		// against the vertex count.
		m.vertices=vertsCombined; this.verts = vertsCombined;
		if (normals.Length > 0) { m.normals=normalsCombined; }
		if (tangents.Length > 0) { m.tangents=tangentsCombined; }
		if (uv.Length > 0) { m.uv=uvsCombined; }
		if (colors.Length > 0) { m.colors = colorsCombined; }
		if (uv1.Length > 0) { m.uv1=uv1sCombined; }
		if (uv2.Length > 0) { m.uv2=uv2sCombined; }
		if (weights.Length > 0) { m.boneWeights=weightsCombined; }
		if(bindPoses.Length > 0) { m.bindposes = bindPoses; }

		m.subMeshCount = triArray.Length;
		for (int i = 0; i < triArray.Length; i++)
		{
			m.SetTriangles(triArray[i],i);
		}

		// Reload
		generateVertsInWorldSpace();
		generateTrianglesInWorldSpace();
		generateEdgesInWorldSpace();
	}
} 
