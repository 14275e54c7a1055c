/// <summary>
/// Four game modes, ENDLESS, TIME_ATTACK, FREE_RIDE and MULTIPLAYER, valued 0 to 3.
/// </summary>
public enum GameType
{
    ENDLESS,
    TIME_ATTACK,
    FREE_RIDE,
    MULTIPLAYER,
}
