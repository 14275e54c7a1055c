/// <summary>
/// Update phases Update, LateUpdate and FixedUpdate, plus a time-scale-independent update, valued 0
/// to 3.
/// </summary>
public enum GoUpdateType
{
    Update,
    LateUpdate,
    FixedUpdate,
    TimeScaleIndependentUpdate
}
