/*
 * Quest lifecycle states with explicit values 0 to 5, so reordering keeps their numbers.
 */
namespace CyraRex
{
    public enum QuestState
    {
        Upcoming = 0,
        Open = 1,
        Accepted = 2,
        Completed = 3,
        Expired = 4,
        Failed = 5
    }
}
