/*
 * Carries a finish event whose record holds only the type byte and the time in bytes 1–4; the byte
 * constructor reads back just that time.
 */
using UnityEngine;
using System;

public class IngameDataFinished : IngameData
{
	
	public int Multiplier;

	public IngameDataFinished(float time)
	{
		Time = time;
		DataType = FINISH;
	}
	
	public IngameDataFinished (byte[] bytes)
	{
		DataType = FINISH;
		Time = BitConverter.ToSingle (bytes, 1);
	}



	public override byte[] Serialize ()
	{
		var serialized = new byte[LENGTH];
		serialized [0] = DataType;
		Buffer.BlockCopy (BitConverter.GetBytes (Time), 0, serialized, 1, 4);
		return serialized;
	}
	
}
