/// <summary>
/// Popup button colors, GRAY valued 0 and YELLOW valued 1 in order.
/// </summary>
public enum PopupButtonColor
{
    GRAY,
    YELLOW
}
