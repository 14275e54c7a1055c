/*
 * Once, in Awake, sets the object's rotation to random Euler angles, drawing each axis
 * independently between min and max.
 */
using System;
using UnityEngine;

public class WFX_Demo_RandomDir : MonoBehaviour
{
	public Vector3 min = new Vector3(0,0,0);
	public Vector3 max = new Vector3(0,360,0);

	// Use this for initialization
	void Awake () {
		float x = UnityEngine.Random.Range(min.x, max.x);
		float y = UnityEngine.Random.Range(min.y, max.y);
		float z = UnityEngine.Random.Range(min.z, max.z);
		
		transform.eulerAngles = new Vector3(x, y, z);	
	}
}
