using System;
using UnityEngine;

// One sound with its clips; SoundController gives it one source per clip.
[Serializable]
public class AudioPool
{
	public AudioType		type;
	public AudioClip[]		clips;
	public int				length;
	public AudioSource[]	sources;
	private int				next;

	// Plays the sources in turn, so a repeated sound does not cut off the one before.
	public void play()
	{
		sources[next].Play();
		next = (next + 1) % length;
	}

	public void setVolume(float volume)
	{
		foreach (AudioSource source in sources)
		{
			source.volume = volume;
		}
	}
}
