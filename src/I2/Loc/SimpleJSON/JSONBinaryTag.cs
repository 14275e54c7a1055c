/*
 * Explicit tags 1 to 7 for node kinds; no member takes the value 0.
 */
using System;


namespace I2.Loc.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array		 = 1,
		Class		 = 2,
		Value		 = 3,
		IntValue 	 = 4,
		DoubleValue	 = 5,
		BoolValue	 = 6,
		FloatValue	 = 7,
	}
}
