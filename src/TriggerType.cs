/// <summary>
/// Two trigger kinds, AI and EXTRA_TIME, valued 0 and 1 in order.
/// </summary>
public enum TriggerType
{
    AI,
    EXTRA_TIME
}
