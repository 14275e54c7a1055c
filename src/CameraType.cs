/// <summary>
/// Five camera setups from PLAYNOW to PICKER, valued 0 to 4 in order.
/// </summary>
public enum CameraType
{
    PLAYNOW,
    GARAGE,
    TIRE,
    PLATE,
    PICKER
}
