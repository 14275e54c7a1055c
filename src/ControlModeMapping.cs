using System;
using UnityEngine;
using UnityEngine.UI;

// The in-game controls for one pair of control and acceleration modes.
[Serializable]
public class ControlModeMapping
{
	public ControlMode controlMode;
	public AccelerationMode accelerationMode;
	public GameObject rootGO;
	public Image gasSprite;
	public Image brakeSprite;
	public GameObject slowMotionBGGO;
	public GameObject slowMotionFGGO;
	public GameObject slowMotionClickArea;
	public GameObject nitroBGGO;
	public GameObject nitroFGGO;
	public GameObject nitroClickArea;
	public Image slowMotionFGImage;
	public Image nitroFGImage;
}
