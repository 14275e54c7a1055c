/*
 * Tire garage item; its type puts "tire" into purchase keys.
 */
using System;

[Serializable]
public class CarTire : GarageItem
{
	// Folder under Resources/Tires.
	public string folder;

	public override string type
	{
		get
		{
			return "tire";
		}
	}
}
