/*
 * Tells cars when they enter or leave a dark zone, chosen by the layer of the collider touching
 * this trigger. An AI car goes dark when its front collider enters and returns to light when its
 * back collider leaves, through the AIController on the collider's parent. The player collider
 * carries its own CarController.
 */
using UnityEngine;

public class lightProbeTrigger : MonoBehaviour
{
	private int layerOfAIFRONT;
	private int layerOfAIBACK;
	private int layerOfPLAYER;
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.name);
		if (other.gameObject.layer == layerOfAIFRONT)
		{
			other.transform.parent.gameObject.GetComponent<AIController>().enterDarkZone();
		}
		if (other.gameObject.layer == layerOfPLAYER)
		{
			other.gameObject.GetComponent<CarController>().enterDarkZone();
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == layerOfAIBACK)
		{
			other.transform.parent.gameObject.GetComponent<AIController>().enterLightZone();
		}
		if (other.gameObject.layer == layerOfPLAYER)
		{
			other.gameObject.GetComponent<CarController>().enterLightZone();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// NameToLayer returns -1 for a layer name that is not defined, and then that branch never
		// matches.
		layerOfAIFRONT = LayerMask.NameToLayer("AI_FRONT");
		layerOfAIBACK = LayerMask.NameToLayer("AI_BACK");
		layerOfPLAYER = LayerMask.NameToLayer("PLAYER");
	}
}
