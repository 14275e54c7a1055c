/// <summary>
/// Road layouts with four or two lanes, FOURLANES valued 0 and TWOLANES 1.
/// </summary>
public enum LaneType
{
    FOURLANES,
    TWOLANES
}
