// Stand-in for Unity's UnityEngine.ParticleSystem: plain; it plays for its duration (forever when looping) and counts emitted particles.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 5f;
		public int particleCount;
		bool playing;
		float playedAt;

		void Awake()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		public bool isPlaying
		{
			get { return playing && (loop || Time.time < playedAt + duration); }
		}

		public void Play(bool withChildren = true)
		{
			playing = true;
			playedAt = Time.time;
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}

		public bool IsAlive(bool withChildren = true)
		{
			return isPlaying;
		}
	}
}
