/// <summary>
/// Tutorial steps: NONE at 0, then four steps valued 1 to 4.
/// </summary>
public enum TutorialStep
{
    NONE,
    CONTROLS,
    HIGHSPEED,
    SLOWMOTION,
    NITRO
}
