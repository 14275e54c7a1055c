/// <summary>
/// Seven menu screens from PLAYNOWSCREEN to MATCHING, valued 0 to 6 in order.
/// </summary>
public enum MenuState
{
    PLAYNOWSCREEN,
    CARSELECT,
    LEVELSELECT,
    MODESELECT,
    INGAME,
    ROOMSELECT,
    MATCHING
}
