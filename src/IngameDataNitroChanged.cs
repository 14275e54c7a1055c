/*
 * Carries a nitro on/off change as a byte record: type in byte 0, time in bytes 1–4, and the flag
 * as a single byte at offset 5.
 */
using UnityEngine;
using System;

public class IngameDataNitroChanged : IngameData
{
	
	public bool isOn;
	
	
	public IngameDataNitroChanged (byte[] bytes)
	{
		DataType = NITRO;
		Time = BitConverter.ToSingle (bytes, 1);
		// ToBoolean treats any nonzero byte as true.
		isOn = BitConverter.ToBoolean (bytes, 5);
	}
	
	public IngameDataNitroChanged (float time, bool newOn)
	{
		Time = time;
		isOn = newOn;
		DataType = NITRO;
	}
	
	public override byte[] Serialize ()
	{
		var serialized = new byte[LENGTH];
		serialized [0] = DataType;
		Buffer.BlockCopy (BitConverter.GetBytes (Time), 0, serialized, 1, 4);
		Buffer.BlockCopy (BitConverter.GetBytes (isOn), 0, serialized, 5, 1);

		return serialized;
	}

}
