/*
 * Milestone progress from NotCompleted through CompletedNotClaimed to Claimed, valued 0 to 2.
 */
namespace CyraRex
{
    public enum QuestMilestoneState
    {
        NotCompleted,
        CompletedNotClaimed,
        Claimed
    }
}
