/*
 * Bit flags 1, 2 and 4, so Position, Scale and Eulers combine; 7 sets all three.
 */
using System;


[System.Flags]
public enum GoShakeType
{
    Position = 1,
    Scale = 2,
    Eulers = 4
}
