/*
 * Serializable settings for one flare: its transforms and materials, whether the flare and volume
 * parts exist, and their scales and angles.
 */
using UnityEngine;

[System.Serializable]
public class Flare
{
    public Transform container;
    public Transform flare;
    public Material flareMaterial;
    public Transform flareVolume;
    public Material flareVolumeMaterial;
    public bool isRed;
    public bool hasVolume = true;
    public bool hasFlare = true;
    public float flareScale = 1f;
    public float flareAngle = 80f;
    public float volumeAngle = 90f;
    public float VolumeScale = 0.5f;
}
