using UnityEngine;

public class WFX_Demo_Wall : MonoBehaviour
{
	public WFX_Demo demo;

	// Wall particle demo
	// Spawns particle on GO click
	void OnMouseDown() {
		RaycastHit hit = new RaycastHit();
		
		// Tests the click ray against this collider alone, reaching up to 9999 units from the main
		// camera.
		if (GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999.0f)) {
			// Spawn prefab
			GameObject particle = demo.spawnParticle();
			particle.transform.position = hit.point;
			// Turns the particle's forward axis onto the surface normal so the effect points out
			// of the wall.
			particle.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
		}
	}
}
