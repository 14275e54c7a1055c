/*
 * Toggles the required Light on and off over and over from a coroutine, waiting about time seconds
 * between toggles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof (Light))]
public class WFX_LightFlicker : MonoBehaviour
{
	public float time = 0.05f;
	private float timer;

	void Start() {
		timer = time;
		StartCoroutine("Flicker");
	}
	
	IEnumerator Flicker() {
		while (true) {
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			// Because the loop is a do-while, it waits at least one frame even when time is zero
			// or negative.
			do {
				timer -= Time.deltaTime;
				yield return null;
			} while (timer > 0.0f);
			timer = time;
		}
	}
}
