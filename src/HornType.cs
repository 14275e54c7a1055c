/// <summary>
/// Three horn sizes, SMALL, MEDIUM and BIG, valued 0 to 2 in order.
/// </summary>
public enum HornType
{
    SMALL,
    MEDIUM,
    BIG,
}
