/// <summary>
/// Look-at choices: none, the next path node, or a target Transform.
/// </summary>
public enum GoLookAtType
{
	None,
    NextPathNode,
	TargetTransform
}
