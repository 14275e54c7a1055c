/*
 * Seven ad screen positions: three top, one centered and three bottom, valued 0 to 6.
 */
using CyraRex;
using UnityEngine;
using GoogleMobileAds.Api;


namespace CyraRex
{
    public enum AdPlacement
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
