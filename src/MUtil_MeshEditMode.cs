/// <summary>
/// Mesh edit selection modes, vertices, faces or edges, valued 0 to 2.
/// </summary>
public enum MUtil_MeshEditMode
{
    vertices,
    faces,
    edges,
}
