/*
 * Inspects and edits the mesh on the same object as this editor-time component. It finds the mesh
 * through a MeshFilter or a SkinnedMeshRenderer and sends edits to a lazily built MUtil_Selection.
 * Every edit method passes the isMeshGoodToModify guard, delegates to the selection or the mesh,
 * and then calls refreshStats to rebuild the meshDescription summary. The print methods write one
 * mesh channel at a time to the console, one numbered line per element.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("Mesh/Mesh Master")]
public class MUtil_MeshMaster : MonoBehaviour {

    /// <summary>
    /// Holds the mesh most recently fetched by a print method or by recalculateNormals; refresh
    /// sets it back to null.
    /// </summary>
    private Mesh target;
    /// <summary>
    /// Created on first use by getSelection and bound to the mesh found at that time, so it has to
    /// be rebuilt through refresh if the mesh changes.
    /// </summary>
    public MUtil_Selection selection;
    public bool showNormals;
    public bool showFaceNormals;
    public bool showTangents;
    public bool drawBones;
    public bool drawLabels;
    public int printIndex;
    public float normalSize = 0.5f;
    public int uvFieldToTexture;
    public int uvFieldToGenerate;
    public int uvImageSubmesh;
    public int uvImageWidth = 1024;
    public int uvImageHeight = 1024;
    public MUtil_MeshEditMode meshEditMode;
    /// <summary>
    /// Rebuilt from scratch by each refreshStats call: counts, channels, bind poses, submesh
    /// overlaps and the lightmap index.
    /// </summary>
    public string meshDescription = string.Empty;

    // add each item in second array to the hashset
    private void _addRange(HashSet<int> addHere, int[] toAdd) {
        foreach (int i in toAdd) {
            addHere.Add(i);
        }
    }

    public void applyToSelection(Matrix4x4 m2) {
        if (!isMeshGoodToModify()) {
            return;
        }

        // Delegates to the cached selection, so the matrix only reaches the elements that
        // selection currently holds.
        getSelection().applyToSelection(m2);

        refreshStats();
    }

    public void bakeTransform() {
        if (!isMeshGoodToModify()) {
            return;
        }

        getSelection().bakeTransform();

        refreshStats();
    }

    /// <summary>
    /// getSelection is called for its side effect of creating the selection. Its result is ignored
    /// because the field is then tested directly, which skips drawing when the object has no mesh.
    /// </summary>
    public void drawSelection() {
        getSelection();

        if (null != selection) {
            selection.drawSelection();
        }
    }

    public void drawVisualization() {
    }

    // Are tri indices referenced in multiple submeshes?
    public List<int>[] findOverlappingSubmeshs() {
        Mesh m = getMesh();

        // The array starts with every entry null. With zero or one submesh the loops do not run,
        // so the array comes back all null.
        List<int>[] overlaps = new List<int>[m.subMeshCount];

        // compare triangle references for steps of increasing i
        for (int i = 1; i < m.subMeshCount; i++) {
            // add all triangles for submesh[i]
            int[] iTriangles = m.GetTriangles(i);

            // add them each for all lower submeshes
            for (int j = 0; j < i; j++) {
                HashSet<int> hashI = new HashSet<int>();
                _addRange(hashI, iTriangles);
                HashSet<int> hashJ = new HashSet<int>();
                _addRange(hashJ, m.GetTriangles(j));
                // After the intersection, hashI keeps only the vertex indices that both submeshes
                // reference.
                hashI.IntersectWith(hashJ);
                if (hashI.Count > 0) { // found one
                    if (null == overlaps[i]) {
                        overlaps[i] = new List<int>();
                    }
                    // Each overlap is recorded in both directions. For example, if submeshes 0 and
                    // 2 both use vertex 5, then overlaps[2] is [0], overlaps[0] is [2], and
                    // overlaps[1] stays null.
                    overlaps[i].Add(j);
                    if (null == overlaps[j]) {
                        overlaps[j] = new List<int>();
                    }
                    overlaps[j].Add(i);
                }
            }
        }
        return overlaps;
    }

    public void fixOverlappingSubmeshes() {
    }

    public void flipNormals() {
        if (!isMeshGoodToModify()) {
            return;
        }

        Debug.Log("Flipping face normals");
        // Face flipping works on whole triangles, so any other edit mode is refused after the
        // start message has already been logged.
        if (meshEditMode != MUtil_MeshEditMode.faces) {
            Debug.LogError("Must be in faces mode to flip face normals");
            return;
        }
        getSelection().flipTriangles();
        refreshStats();
    }

    /// <summary>
    /// A MeshFilter takes priority over a SkinnedMeshRenderer. sharedMesh is the shared asset, so
    /// edits made through it reach every object that uses the same mesh. The method returns null
    /// when neither component is present.
    /// </summary>
    public Mesh getMesh() {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (null != filter) {
            return filter.sharedMesh;
        }

        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        if (null != smr) {
            return smr.sharedMesh;
        }

        return null;
    }

    /// <summary>
    /// Builds the selection only once and caches it in the field. The method returns null, and logs
    /// why, when no mesh can be found.
    /// </summary>
    public MUtil_Selection getSelection() {
        if (null == selection) {
            Mesh m = getMesh();
            if (null == m) {
                Debug.Log("This object has no mesh. MUtil_MeshMaster component must be attached to an object with a MeshFilter or SkinnedMeshRenderer attached.");
                return null;
            }
            selection = new MUtil_Selection(this, m);            
        }
        return selection;
    }

    private bool isMeshGoodToModify() {
        // Returns true on every call, so the guard in each edit method lets the call through.
        return true;
    }

    public void printBindPoses() {
        target = getMesh();
        Matrix4x4[] bindPoses = target.bindposes;
        string description = string.Empty;
        for (int i=0; i<bindPoses.Length; i++) {
            // The "G" format prints each matrix with general number formatting, not Unity's
            // default rounded output.
            description += i + ":" + bindPoses[i].ToString("G") + "\n";
        }
        Debug.Log("bindPoses (" + bindPoses.Length + ") " + description);
    }

    public void printBones() {
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        if (null != smr) {
            Transform[] bones = smr.bones;
			string description = string.Empty;
			// Each bone Transform is shown through its default string form, with its position in
			// the bones array in front.
			for (int i=0; i<bones.Length; i++) {
				description += i + ":" + bones[i] + "\n";
			}
			Debug.Log("Bones (" + bones.Length + "): " + description);
        } else {
            Debug.LogError("No SkinnedMeshRenderer component, can't print bones");
        }
    }

    public void printBoneWeights() {
        target = getMesh();
        BoneWeight[] weights = target.boneWeights;
        string description = string.Empty;
        for (int i = 0; i < weights.Length; i++) {
            description += i + ":";
            // Each vertex has four bone slots, and each slot is printed as a (boneIndex, weight)
            // pair.
            description += "(" + weights[i].boneIndex0 + ", " + weights[i].weight0.ToString("G") + "), ";
            description += "(" + weights[i].boneIndex1 + ", " + weights[i].weight1.ToString("G") + "), ";
            description += "(" + weights[i].boneIndex2 + ", " + weights[i].weight2.ToString("G") + "), ";
            description += "(" + weights[i].boneIndex3 + ", " + weights[i].weight3.ToString("G") + ")\n";
        }
        Debug.Log("BoneWeights (" + weights.Length + "): " + description);
    }

    public void printColors() {
        target = getMesh();
        Color[] colors = target.colors;
        string description = string.Empty;
        for (int i = 0; i < colors.Length; i++) {
            description += i + ":" + colors[i] + "\n";
        }
        Debug.Log("Colors: " + description);
    }

    public void printNormals() {
        target = getMesh();
        Vector3[] normals = target.normals;
        string description = string.Empty;
        for (int i=0; i<normals.Length; i++) {
            description += i + ":" + normals[i] + "\n";
        }
        Debug.Log("Normals: " + description);
    }

    public void printTangents() {
        target = getMesh();
        Vector4[] tangents = target.tangents;
        string description = string.Empty;
        for (int i = 0; i < tangents.Length; i++) {
            description += i + ":" + tangents[i]+ "\n";
        }
        Debug.Log("Tangents: " + description);
    }

    public void printTriangles() {
        target = getMesh();
        // When the mesh has one submesh or none, the combined triangles array is printed without
        // submesh headers.
        if (target.subMeshCount <= 1) {
            // not using submeshes, just get all triangles
            int[] tris = target.triangles;
            string description = string.Empty;
            for (int i = 0; i < tris.Length; i += 3) {
                description += (i / 3) + ":" + tris[i] + "," + tris[i + 1] + "," + tris[i + 2] + "\n";
            }
            Debug.Log("Triangles (" + tris.Length/3 + "): " + description);
        } else {
            string description = string.Empty;
            // Triangle numbering starts again at 0 inside each submesh, below a header that gives
            // that submesh's triangle count.
            for (int submesh = 0; submesh < target.subMeshCount; submesh++) {
                int[] tris = target.GetTriangles(submesh);
                description += "Submesh " + submesh + " Triangles (" + tris.Length/3 + ")\n";
                for (int i = 0; i < tris.Length; i += 3) {
                    description += (i / 3) + ":" + tris[i] + "," + tris[i + 1] + "," + tris[i + 2] + "\n";
                }
            }
            Debug.Log(description);
        }
    }

    public void printUV1s() {
        target = getMesh();
        Vector2[] uv1s = target.uv1;
        string description = string.Empty;
        for (int i = 0; i < uv1s.Length; i++) {
            description += i + ":" + uv1s[i] + "\n";
        }
        Debug.Log("UV1s: " + description);
    }

    public void printUV2s() {
        target = getMesh();
        Vector2[] uv2s = target.uv2;
        string description = string.Empty;
        for (int i = 0; i < uv2s.Length; i++) {
            description += i + ":" + uv2s[i] + "\n";
        }
        Debug.Log("UV2s: " + description);
    }

    public void printUVs() {
        target = getMesh();
        Vector2[] uvs = target.uv;
        string description = string.Empty;
        for (int i = 0; i < uvs.Length; i++) {
            description += i + ":" + uvs[i] + "\n";
        }
        Debug.Log("UVs: " + description);
    }

    public void printVerts() {
        target = getMesh();
        Vector3[] verts = target.vertices;
        string description = string.Empty;
        for (int i = 0; i < verts.Length; i++) {
            description += i + ":" + verts[i].ToString("G") + "\n";
        }
        Debug.Log("Vertices (" + verts.Length + "): " + description);
    }

    public void recalculateNormals() {
        if (!isMeshGoodToModify()) {
            return;
        }

        target = getMesh();
        // This recalculates normals on the shared mesh asset, not on a per-object copy.
        target.RecalculateNormals();

        refreshStats();
    }

    public void refresh() {
        // Clearing both cached fields makes getSelection build a new selection against whatever
        // mesh is attached now.
        target = null;
        selection = null;
        getSelection();
        refreshStats();
    }

    private void refreshStats() {
        Mesh m = getMesh();
        if (null == m) {
            return;
        }
        int vertices = m.vertexCount;
        int smCount = m.subMeshCount;
        // The length of the combined triangle index array divided by 3 gives the triangle count
        // across all submeshes.
        int tris = m.triangles.Length / 3;
        // A channel counts as present when its array is non-empty.
        bool hasNorms = m.normals.Length > 0;
        bool hasTan = m.tangents.Length > 0;
        bool hasColors = m.colors.Length > 0;
        bool hasUVs = m.uv.Length > 0;
        bool hasUV1s = m.uv1.Length > 0;
        bool hasUV2s = m.uv2.Length > 0;
        bool hasBoneWeights = m.boneWeights.Length > 0;
        int bindPoses = m.bindposes.Length;

        meshDescription = "vertices: " + vertices + "\ntriangles: " + tris + "\n";

        string channels = string.Empty;
        if (hasNorms) {
            // Every channel name carries a leading space and a trailing comma, so the list ends
            // with a comma, as in " normals,  uv, ".
            channels += " normals, ";
        }
        if (hasTan) {
            channels += " tangents, ";
        }
        if (hasColors) {
            channels += " colors, ";
        }
        if (hasUVs) {
            channels += " uv, ";
        }
        if (hasUV1s) {
            channels += " uv1, ";
        }
        if (hasUV2s) {
            channels += " uv2, ";
        }
        if (hasBoneWeights) {
            channels += " bones, ";
        }
        meshDescription += "channels: " + channels + "\n";

        // Computed before the submesh lines are written and indexed by submesh number. A null
        // entry means that submesh shares no vertices.
        List<int>[] overlap = findOverlappingSubmeshs();

        meshDescription += "bind poses: " + bindPoses + "\n";
        // Per-submesh lines appear only when there is more than one submesh. A line reads, for
        // example, "submesh 0: 12 triangles  shares verts with submesh(2,)".
        if (smCount > 1) {
            meshDescription += "number of submeshes: " + smCount + "\n";
            for (int i = 0; i < smCount; i++) {
                int[] submeshTriangles = m.GetTriangles(i);
                meshDescription += "   submesh " + i + ": " + (submeshTriangles.Length / 3) + " triangles ";
                if (null != overlap[i]) {
                    meshDescription += " shares verts with submesh(";
                    for (int j = 0; j < overlap[i].Count; j++) {
                        meshDescription += overlap[i][j] + ",";
                    }
                    meshDescription += ")";
                }
                meshDescription += "\n";
            }
        }

        // GetComponent<Renderer> matches a MeshRenderer or a SkinnedMeshRenderer, so the lightmap
        // index comes from whichever renderer is on the object.
        Renderer r = GetComponent<Renderer>();
        meshDescription += "LightmapIndex:" + r.lightmapIndex + "\n";
    }

    public void splitEdges() {
        if (!isMeshGoodToModify()) {
            return;
        }

        // Like the other edits, this acts only on the current selection and is followed by a stats
        // refresh so the summary matches the changed mesh.
        getSelection().splitEdges();

        refreshStats();
    }

    public void unwrapLightmapUVs() {
    }

    public void unwrapTextureUVs() {
    }
}
