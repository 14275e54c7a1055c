/// <summary>
/// Separates the player's car from opponent cars, valued 0 and 1.
/// </summary>
public enum CarType
{
    PLAYER,
    OPPONENT
}
