using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
	Mesh mesh;
	Vector3[] vertices;
	Vector3[] rvertices;

	//
	// Unity Functions
	// Usage: Attach this script to a particle with a mesh.  It'll make the mesh always face the camera!
	//
	void Awake()
	{
		// Works on a copy so rewriting vertices leaves the shared mesh asset and other renderers
		// untouched.
		mesh = (Mesh)Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
		GetComponent<ParticleSystemRenderer>().mesh = mesh;
		
		// Original vertices are kept so each frame rotates from them, not from last frame's
		// result.
		vertices = new Vector3[mesh.vertices.Length];
		for (int i = 0; i < vertices.Length; i++) vertices[i] = mesh.vertices[i];
		
		rvertices = new Vector3[vertices.Length];
	}
	
	void OnWillRenderObject()
	{
		if (mesh != null && Camera.current != null) {
			Quaternion rot = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			
			for (int i = 0; i < rvertices.Length; i++) {
				rvertices[i] = rot * vertices[i];
				// Cancels the object's own rotation, which the renderer applies again when
				// drawing.
				rvertices[i] = inv * rvertices[i];
			}
			
			mesh.vertices = rvertices;
		}
	}
}
