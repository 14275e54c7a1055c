using System;

// A level's colour adjustment: car colours get their saturation and brightness scaled.
[Serializable]
public class HSVSettings
{
    public float sFactor = 1f;
    public float bFactor = 1f;
}
