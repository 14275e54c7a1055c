/// <summary>
/// Crash direction, FRONT, LEFT or RIGHT, valued 0 to 2, with no BACK member.
/// </summary>
public enum CrashType
{
    FRONT,
    LEFT,
    RIGHT
}
