/// <summary>
/// Interpolation choice between Lerp and Slerp, valued 0 and 1 in order.
/// </summary>
public enum GoSmoothingType
{
	Lerp,
    Slerp
}
