/// <summary>
/// Sync scope ALL, USER or SETTINGS, valued 0 to 2 in order.
/// </summary>
public enum SyncType
{
    ALL,
    USER,
    SETTINGS,
}
