// Stand-in for FingerGestures' FingerGesturesHelper: only its Instance slot.
public class FingerGesturesHelper
{
	public static FingerGesturesHelper Instance;
}
