/*
 * Four garage tabs, Color, Decal, Upgrades and Tires, valued 0 to 3.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum GarageTabType
{
    Color,
    Decal,
    Upgrades,
    Tires,
}
