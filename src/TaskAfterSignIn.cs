/// <summary>
/// Follow-up after sign-in: NONE at 0, then four tasks valued 1 to 4.
/// </summary>
public enum TaskAfterSignIn
{
    NONE,
    DISPLAYQUEST,
    DISPLAYLEADERBOARDS,
    DISPLAYACHIEVEMENTS,
    MULTIPLAYER
}
