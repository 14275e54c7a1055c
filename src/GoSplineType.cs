/// <summary>
/// Four spline kinds: straight line, quadratic Bezier, cubic Bezier and Catmull-Rom, valued 0 to 3.
/// </summary>
public enum GoSplineType
{
	StraightLine,
    QuadraticBezier,
    CubicBezier,
    CatmullRom
}
