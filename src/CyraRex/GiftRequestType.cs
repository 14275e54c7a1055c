/*
 * Two request kinds, GIFT and WISH, valued 0 and 1 in declaration order.
 */
namespace CyraRex
{
    public enum GiftRequestType
    {
        GIFT,
        WISH
    }
}
