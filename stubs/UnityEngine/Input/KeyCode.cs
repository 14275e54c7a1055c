// Stand-in for Unity's UnityEngine.KeyCode (only the keys the game reads, with Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		C = 99,
		RightArrow = 275
	}
}
