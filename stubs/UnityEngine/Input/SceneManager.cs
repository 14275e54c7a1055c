// Stand-in for Unity's UnityEngine.SceneManagement namespace: the game only imports it.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
