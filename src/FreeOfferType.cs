/// <summary>
/// Numbered 0 to 7 in order. Reordering renumbers every later member.
/// </summary>
public enum FreeOfferType
{
    FBLIKE,
    SIGNIN,
    RATE,
    APP,
    PLUSONE,
    MAIL,
    TWITTER,
    GAMEOFFER
}
