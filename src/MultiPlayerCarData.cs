/*
 * Serializable record of a player's car: the model, colour, decal and tire ids, and five
 * performance values.
 */
using System;

[Serializable]
public class MultiPlayerCarData
{
    public string CarModel;
    public int ColorID;
    public int DecalID;
    public int TireID;
    public float MaxSpeed;
    public float Braking;
    public float Handling;
    public float Acceleration;
    public float Nitro;
    /// <summary>
    /// Copies each argument to its field in order. The color argument is stored as ColorID.
    /// </summary>
    public MultiPlayerCarData(string carModel, int color, int decalId, int tireId, float maxSpeed, float braking, float handling, float acceleration, float nitro)
    {
        CarModel = carModel;
        ColorID = color;
        DecalID = decalId;
        TireID = tireId;
        MaxSpeed = maxSpeed;
        Braking = braking;
        Handling = handling;
        Acceleration = acceleration;
        Nitro = nitro;
    }
}
