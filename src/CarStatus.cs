/// <summary>
/// A car's condition, one of four values from BLINKING (0) to NORMAL (3).
/// </summary>
public enum CarStatus
{
    BLINKING,
    CRASHED,
    SMALL_HIT,
    NORMAL
}
