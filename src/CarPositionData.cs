// One recorded sample of a car in a multiplayer race (five floats, 20 bytes in MultiplayerData).
public class CarPositionData
{
	public float Time;
	public float PosX;
	public float PosZ;
	public float RotationX;
	public float Score;

	public CarPositionData Clone()
	{
		return (CarPositionData)MemberwiseClone();
	}
}
