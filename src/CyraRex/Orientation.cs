/*
 * Four quarter-turn rotations, Rotation0 through Rotation270, valued 0 to 3 in order.
 */
using UnityEngine;


namespace CyraRex
{
    public enum Orientation
    {
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }
}
