/// <summary>
/// Five game states from MENU to GAMEOVER, valued 0 to 4 in order.
/// </summary>
public enum GameStatus
{
    MENU,
    PAUSED,
    INGAME,
    STARTING,
    GAMEOVER,
}
