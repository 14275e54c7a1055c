using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public abstract class GarageItem
{
	public int price;
	public int index;
	public GameObject relatedGameObject;
	public Image isselected;

	// Names the item kind in the purchase key "carItems_<model>_<type>".
	public abstract string type
	{
		get;
	}
}
