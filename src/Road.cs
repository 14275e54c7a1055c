using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so this component adds no behaviour.
/// </summary>
public class Road : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
