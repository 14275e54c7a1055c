// Stand-in for Unity's UnityEngine.Animator: plain; Play records the state it was asked to play.
namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		public string playedState { get; private set; }

		public void Play(string stateName)
		{
			playedState = stateName;
		}
	}
}
