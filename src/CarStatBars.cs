using System;
using UnityEngine.UI;

// Foreground bars show the base stats, the bars under them (UG) the upgraded ones.
[Serializable]
public class CarStatBars
{
    public Image maxSpeedFG;
    public Image accelerationFG;
    public Image handlingFG;
    public Image brakingFG;
    public Image nitroFG;

    public Image maxSpeedUG;
    public Image accelerationUG;
    public Image handlingUG;
    public Image brakingUG;
    public Image nitroUG;
}
