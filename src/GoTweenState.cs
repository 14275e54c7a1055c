/// <summary>
/// Tween states Running, Paused, Complete and Destroyed, valued 0 to 3 in order.
/// </summary>
public enum GoTweenState
{
	Running,
    Paused,
    Complete,
    Destroyed
}
