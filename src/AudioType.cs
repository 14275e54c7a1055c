/// <summary>
/// Sound effects for driving events, horns, muzzle, coin counting, UI cues and match outcomes. The
/// 31 members are valued 0 to 30 in declaration order, so an insertion shifts every later value.
/// </summary>
public enum AudioType
{
    SKID,
    SMALL_HORN,
    MEDIUM_HORN,
    BIG_HORN,
    NEAR_PASS,
    HIT,
    CRASH,
    MUZZLE,
    COIN_COUNTING,
    BRAKE,
    UI_POPUP,
    UI_PURCHASE,
    UI_SPRAY,
    UI_WRENCH,
    UI_STICKER,
    UI_SMALL_WIN,
    UI_MEDIUM_WIN,
    UI_BIG_WIN,
    UI_CAR_WIN,
    UI_TIRE_WIN,
    UI_TICKET_SMALL,
    UI_TICKET_BIG,
    UI_MINIGAMETICK,
    UI_HIGHSCORE,
    UI_CLOCK,
    UI_CLICK,
    COIN_COUNTING_LONG,
    AUDIENCE_WIN,
    AUDIENCE_LOSE,
    WIN,
    LOST
}
