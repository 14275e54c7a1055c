// Stand-in for Unity's AudioClip and AudioSource: plain; a source keeps its clip, volume and pitch, and Play sets isPlaying.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip()
		{
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}
}
