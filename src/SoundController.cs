/*
 * Plays car, music and interface sounds and keeps their volumes in step with the stored settings.
 * Start builds one AudioSource per clip for each pool entry, indexes the pools by AudioType,
 * applies the stored volumes and starts a random music track. While enabled, volume changes come
 * in as DataController events and pause, resume and restart as GameController events. The cached
 * sfxVolume and musicVolume are the levels that fades and newly started sounds return to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundController : MonoBehaviour
{
	private float			sfxVolume;
	private float			musicVolume;

	// Engine audio sources
	public AudioSource		audioCarEngine;

	// Nitro audio sources
	public AudioSource		audioCarNitroStart;
	public AudioSource		audioCarNitroLoop;
	public AudioSource		audioCarNitroEnd;

	// Brake
	public AudioSource		audioCarBrake;
	/// <summary>
	/// Holds the running brake fade so startBrakeSound can stop it; it is null when no fade is
	/// running.
	/// </summary>
	private IEnumerator		audioCarBrakeEnumerator;

	// Music audio sources
	public AudioSource		audioMusic;

	// Music sounds
	public AudioClip[]		musicSounds;

	public AudioPool[]		pool;

	private Dictionary<AudioType, AudioPool>
							audioList;

	private static SoundController _instance;



	// Accessors

	public static SoundController	instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<SoundController>();
			}
			
			return _instance;
		}
	}



	// Public

	public void	endBrakeSound()
	{
		audioCarBrakeEnumerator = endBrakeSoundEnumerator();
		StartCoroutine(audioCarBrakeEnumerator);
	}

	public IEnumerator endBrakeSoundEnumerator()
	{
		float	timeStart	= Time.time;
		float	duration	= 0.3f;
		float	timeEnd		= timeStart + duration;
		float	startVolume	= sfxVolume;
		float	endVolume	= 0.0f;

		while (Time.time < timeEnd)
		{
			// Linear fade over 0.3 s from the sfx volume to silence: with volume 1.0, the brake
			// plays at 0.5 after 0.15 s.
			audioCarBrake.volume		= Mathf.Lerp(startVolume, endVolume, ((Time.time - timeStart) / duration));
			yield return new WaitForEndOfFrame();
		}

		audioCarBrake.Stop();
		audioCarBrakeEnumerator = null;
	}

	public void	endSlowDownAudio()
	{
		audioMusic.pitch			= 1;
	}

	public void	fadeInAll()
	{
		fadeInMusicVolume();
		fadeInCarEngineVolume();
	}

	public void	fadeInCarEngineVolume()
	{
		// Fades take 0.4 s and use time-scale-independent updates, so they still progress while
		// Time.timeScale is 0.
		Go.to(audioCarEngine, 0.4f, new GoTweenConfig().floatProp("volume", sfxVolume).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void	fadeInMusicVolume()
	{
		Go.to(audioMusic, 0.4f, new GoTweenConfig().floatProp("volume", musicVolume).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void	fadeOutAll()
	{
		fadeOutMusicVolume();
		fadeOutCarEngineVolume();
	}

	public void	fadeOutCarEngineVolume()
	{
		Go.to(audioCarEngine, 0.4f, new GoTweenConfig().floatProp("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void	fadeOutMusicVolume()
	{
		Go.to(audioMusic, 0.4f, new GoTweenConfig().floatProp("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	private void gamePaused()
	{
		fadeOutAll();
	}
	
	private void gameRestarted()
	{
		// A restart fades only the music back in; the engine keeps its current volume.
		fadeInMusicVolume();
	}
	
	private void gameResumed()
	{
		fadeInAll();
	}

	public void musicVolumeChanged(float newVolume)
	{
		musicVolume					= newVolume;
		audioMusic.volume			= newVolume;
	}

	void	OnDisable()
	{
		DataController.sfxVolumeChanged -= sfxVolumeChanged;
		DataController.musicVolumeChanged -= musicVolumeChanged;
		
		GameController.gamePaused -= gamePaused;
		GameController.gameResumed -= gameResumed;
		GameController.gameRestarted -= gameRestarted;
	}
	
	void	OnEnable()
	{
		DataController.sfxVolumeChanged += sfxVolumeChanged;
		DataController.musicVolumeChanged += musicVolumeChanged;
		
		GameController.gamePaused += gamePaused;
		GameController.gameResumed += gameResumed;
		GameController.gameRestarted += gameRestarted;
	}

	public void playFromPool(AudioType audioType)
	{
		// audioList exists only after Start, and an AudioType with no pool entry throws
		// KeyNotFoundException.
		audioList[audioType].play();
	}

	public void resumeMusic()
	{
		audioMusic.Play();
	}

	public void	setCarEngineSound(int id)
	{
		// Loads the clip named engine_ plus the id from Resources; if no such clip exists, the
		// engine source gets a null clip.
		AudioClip		engine		= Resources.Load("Sounds/Car/engine_"+id) as AudioClip;

		audioCarEngine.clip			= engine;
	}

	public void setCarEngineSoundPitch(float pitch)
	{
		// The pitch is scaled by the time scale: 1.2 at a time scale of 0.5 plays at 0.6.
		audioCarEngine.pitch		= pitch * Time.timeScale;
	}

	public void	sfxVolumeChanged(float newVolume)
	{
		sfxVolume							= newVolume;
		audioCarEngine.volume				= newVolume;
		
		foreach (KeyValuePair<AudioType, AudioPool> item in audioList)
		{
			item.Value.setVolume(newVolume);
		}
	}

	public void slowDownAudio()
	{
		audioMusic.pitch			= Time.timeScale;
	}

	// Use this for initialization
	void Start()
	{
		// Init  Audio
		GameObject		audioPoolGO	= new GameObject {name ="AudioPool"};
		// The pool object sits beside this object under the same parent, 200 units along local z.
		audioPoolGO.transform.parent= transform.parent;
		audioPoolGO.transform.localPosition = new Vector3(0, 0, 200);

		audioList					= new Dictionary<AudioType, AudioPool>();

		foreach (AudioPool item in pool)
		{
			item.length		= item.clips.Length;
			item.sources	= new AudioSource[item.length];
			
			for (int i = 0; i < item.length; i++) {
				AudioClip	currentClip		= item.clips[i];
				
				GameObject	go				= new GameObject {name = currentClip.name};
				go.transform.parent			= audioPoolGO.transform;
				
				go.AddComponent<AudioSource>();
				go.GetComponent<AudioSource>().clip			= currentClip;
				go.GetComponent<AudioSource>().rolloffMode	= AudioRolloffMode.Linear;

				item.sources[i]				= go.GetComponent<AudioSource>();
			}

			audioList[item.type]		= item;
		}

		// Stored volumes are applied only after the pools exist, because sfxVolumeChanged sets the
		// volume of every pool.
		sfxVolumeChanged(DataController.instance.sfxVolume);
		musicVolumeChanged(DataController.instance.musicVolume);

		startMusic();
	}

	public void	startBrakeSound()
	{
		// A fade still running is cancelled, so it cannot lower or stop the new brake sound. The
		// sound then plays at a random pitch between 0.9 and 1.1 and at full sfx volume.
		if (audioCarBrakeEnumerator != null)
		{
			StopCoroutine(audioCarBrakeEnumerator);
			audioCarBrakeEnumerator = null;
		}

		audioCarBrake.pitch			= Random.Range(0.9f, 1.1f);
		audioCarBrake.volume		= sfxVolume;
		audioCarBrake.Play();
	}

	public void	startCarEngineSound()
	{
		audioCarEngine.volume		= sfxVolume;
		audioCarEngine.Play();
	}

	public void	startMusic()
	{
		// The int overload of Random.Range excludes its upper bound, so every track index can be
		// picked.
		audioMusic.clip			= musicSounds[Random.Range(0, musicSounds.Length)];
		audioMusic.Play();
	}

	public void	startNitroSound()
	{
		audioCarNitroStart.volume	= sfxVolume;
		audioCarNitroStart.Play();

		audioCarNitroLoop.volume	= sfxVolume;
		audioCarNitroLoop.Play();
	}

	public void	stopCarEngineSound()
	{
		audioCarEngine.Stop();
	}

	public void stopMusic()
	{
		// Pausing rather than stopping lets resumeMusic continue from the same position.
		audioMusic.Pause();
	}

	public void	stopNitroSound()
	{
		audioCarNitroStart.Stop();
		audioCarNitroLoop.Stop();

		audioCarNitroEnd.volume		= sfxVolume;
		audioCarNitroEnd.Play();
	}
}
