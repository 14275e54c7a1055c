/*
 * Spins the object about all three axes, scaled by frame time.
 */
using UnityEngine;

public class ActRotatorExample : MonoBehaviour
{
	[Range(1,100)]
	public float speed = 5;
	
	void Update () {
		transform.Rotate(speed * Time.deltaTime, speed * Time.deltaTime, speed * Time.deltaTime);
	}
}
