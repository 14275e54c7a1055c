/// <summary>
/// Loop modes, restart from the beginning or ping-pong, valued 0 and 1.
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning,
    PingPong
}
