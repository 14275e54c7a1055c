/*
 * Scene references for one garage tab: button, page container, highlight and icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GarageTab {
	public GameObject button;
	public GameObject container;
	public GameObject highlight;
	public Image icon;
	public GarageTabType type;
}
