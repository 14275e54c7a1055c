/// <summary>
/// Four minigame piece kinds, COIN, TICKET, CAR and TIRE, valued 0 to 3.
/// </summary>
public enum MiniGamePieceType
{
    COIN,
    TICKET,
    CAR,
    TIRE
}
