/// <summary>
/// Two acceleration modes, MANUEL and AUTO, valued 0 and 1 in order.
/// </summary>
public enum AccelerationMode
{
    MANUEL,
    AUTO
}
