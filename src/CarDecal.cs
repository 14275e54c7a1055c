using System;

[Serializable]
public class CarDecal : GarageItem
{
	// Folder under Resources/Decals; "0" means no decal.
	public string folder;

	public override string type
	{
		get
		{
			return "decal";
		}
	}
}
