/// <summary>
/// Collision side, four directions valued 0 to 3, with NONE last at 4.
/// </summary>
public enum CollisionType
{
    LEFT,
    RIGHT,
    FRONT,
    BACK,
    NONE
}
