/// <summary>
/// Base type for in-game events carried as fixed 11-byte arrays: each subclass serializes itself,
/// and Deserialize chooses the subclass from the first byte's type code (1 to 4), returning null
/// for any other code.
/// </summary>
public abstract class IngameData
{
    /// <summary>
    /// A length of byte[] when serialized
    /// </summary>
    public const int LENGTH = 11;

    public const byte CRASH = 1;
    public const byte MULTIPLIER = 2;
    public const byte FINISH = 3;
    public const byte NITRO = 4;

    public byte DataType;
    public float Time;

    public abstract byte[] Serialize();

    public static IngameData Deserialize(byte[] bytes)
    {
        switch (bytes[0])
        {
            case CRASH: return new IngameDataCrash(bytes);
            case MULTIPLIER: return new IngameDataMultiplierChanged(bytes);
            case FINISH: return new IngameDataFinished(bytes);
            case NITRO: return new IngameDataNitroChanged(bytes);
        }

        return null;
    }
}
