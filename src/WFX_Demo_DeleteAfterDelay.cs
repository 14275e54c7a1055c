using System;
using UnityEngine;

public class WFX_Demo_DeleteAfterDelay : MonoBehaviour
{
	public float delay = 1.0f;

	// Update is called once per frame
	void Update () {
		// Counts down in scaled time, so with timeScale at 0 the object is never removed.
		delay -= Time.deltaTime;
		if(delay < 0.0f) {
			UnityEngine.Object.Destroy(gameObject);		
		}
	}
}
