// Stand-in for Unity's UnityEngine.Sprite: an art asset the UI shows (only what the game calls).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Sprite()
		{
		}
	}
}
