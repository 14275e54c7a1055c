/*
 * Outcome of a purchase: Purchased, Canceled or Refunded, valued 0 to 2.
 */
namespace CyraRex
{
    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }
}
