using UnityEngine;

public class SnowController : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		// Each frame this cancels rotation and pins world height to zero. Only X and Z movement is
		// kept.
		transform.eulerAngles	= Vector3.zero;
		Vector3	pos			= transform.position;
		pos.y				= 0.0f;
		transform.position	= pos;
	}
}
