// Stand-in for Unity's UnityEngine.Assertions namespace: the game only imports it.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
