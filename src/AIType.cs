/// <summary>
/// Two AI variants, SHORT and LONG, valued 0 and 1 in order.
/// </summary>
public enum AIType
{
    SHORT,
    LONG
}
