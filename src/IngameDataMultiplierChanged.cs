/*
 * Carries a multiplier change as a byte record: type in byte 0, time in bytes 1–4, the multiplier
 * as a four-byte int in bytes 5–8, read back at the same offsets.
 */
using UnityEngine;
using System;

public class IngameDataMultiplierChanged : IngameData
{
	
	public int Multiplier;


	public IngameDataMultiplierChanged (byte[] bytes)
	{
		DataType = MULTIPLIER;
		Time = BitConverter.ToSingle (bytes, 1);
		Multiplier = BitConverter.ToInt32 (bytes, 5);
	}
	
	public IngameDataMultiplierChanged (float time, int multiplier)
	{
		Time = time;
		Multiplier = multiplier;
		DataType = MULTIPLIER;
	}

	public override byte[] Serialize ()
	{
		var serialized = new byte[LENGTH];
		serialized [0] = DataType;
		Buffer.BlockCopy (BitConverter.GetBytes (Time), 0, serialized, 1, 4);
		Buffer.BlockCopy (BitConverter.GetBytes (Multiplier), 0, serialized, 5, 4);
		return serialized;
	}
	
}
