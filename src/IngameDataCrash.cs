/*
 * Carries a crash event as a fixed byte record: byte 0 holds the type, bytes 1–4 the time, 5–8 the
 * AI index, 9 the collision type and 10 the crashed flag. The byte constructor reads the same
 * offsets that Serialize writes.
 */
using UnityEngine;
using System;

public class IngameDataCrash : IngameData
{

	public int AIIndex;
	public CollisionType CollisionType;
	public bool CarCrashed;


	public IngameDataCrash (byte[] bytes)
	{
		DataType = CRASH;
		Time = BitConverter.ToSingle (bytes, 1);
		AIIndex = BitConverter.ToInt32 (bytes, 5);
		CollisionType = (CollisionType)bytes [9];
		// Only the byte value 1 reads as crashed; any other value gives false.
		CarCrashed = (bytes [10] == 1);
	}

	public IngameDataCrash (float time, int aiIndex, CollisionType collisionType, bool carCrashed)
	{
		Time = time;
		CollisionType = collisionType;
		DataType = CRASH;
		AIIndex = aiIndex;
		CarCrashed = carCrashed;
	}

	public override byte[] Serialize ()
	{
		var serialized = new byte[LENGTH];
		serialized [0] = DataType;
		Buffer.BlockCopy (BitConverter.GetBytes (Time), 0, serialized, 1, 4);
		Buffer.BlockCopy (BitConverter.GetBytes (AIIndex), 0, serialized, 5, 4);
		serialized [9] = (byte)CollisionType;
		serialized [10] = (byte)(CarCrashed ? 1 : 0);
		return serialized;
	}

}
