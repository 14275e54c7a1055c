using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu audio on the persistent user data object: pooled UI sounds keyed by AudioType, and the
/// menu and mini-game music, with the volumes DataController announces.
/// </summary>
public class MenuSoundController : MonoBehaviour
{
	private float			musicVolume;

	public AudioSource		audioMenuMusic;
	public AudioSource		audioMiniGameMusic;

	public AudioPool[]		pool;

	private Dictionary<AudioType, AudioPool>
							audioList;

	private static MenuSoundController _instance;



	// Accessors

	public static MenuSoundController	instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MenuSoundController>();
			}

			return _instance;
		}
	}



	// Public

	public void musicVolumeChanged(float newVolume)
	{
		musicVolume					= newVolume;
		audioMenuMusic.volume		= newVolume;
		audioMiniGameMusic.volume	= newVolume;
	}

	public void playFromPool(AudioType audioType)
	{
		audioList[audioType].play();
	}

	public void	sfxVolumeChanged(float newVolume)
	{
		foreach (KeyValuePair<AudioType, AudioPool> item in audioList)
		{
			item.Value.setVolume(newVolume);
		}
	}

	/// <summary>
	/// Called on every menu start, so music already playing goes on without a restart.
	/// </summary>
	public static void	startMenuMusic()
	{
		if (!instance.audioMenuMusic.isPlaying)
		{
			instance.audioMenuMusic.volume	= instance.musicVolume;
			instance.audioMenuMusic.Play();
		}
	}

	public static void	stopMenuMusic()
	{
		instance.audioMenuMusic.Stop();
	}

	public static void	startMiniGameMusic()
	{
		instance.audioMiniGameMusic.volume	= instance.musicVolume;
		instance.audioMiniGameMusic.Play();
	}

	/// <summary>
	/// fade lowers the music to silence over half a second (the spin's result); otherwise it stops
	/// at once.
	/// </summary>
	public static void	stopMiniGameMusic(bool fade)
	{
		if (fade)
		{
			Go.to(instance.audioMiniGameMusic, 0.5f, new GoTweenConfig().floatProp("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		}
		else
		{
			instance.audioMiniGameMusic.Stop();
		}
	}



	// Private

	/// <summary>
	/// The pools are built here rather than in Start, so volume events and sounds asked for by
	/// other objects' Start find them ready.
	/// </summary>
	void	Awake()
	{
		audioList					= new Dictionary<AudioType, AudioPool>();

		foreach (AudioPool item in pool)
		{
			item.length		= item.clips.Length;
			item.sources	= new AudioSource[item.length];

			for (int i = 0; i < item.length; i++) {
				// The sources live under this object, so they persist with it.
				GameObject	go				= new GameObject {name = item.clips[i].name};
				go.transform.parent			= transform;

				item.sources[i]				= go.AddComponent<AudioSource>();
				item.sources[i].clip		= item.clips[i];
			}

			audioList[item.type]		= item;
		}
	}

	void	OnDisable()
	{
		DataController.sfxVolumeChanged -= sfxVolumeChanged;
		DataController.musicVolumeChanged -= musicVolumeChanged;
	}

	void	OnEnable()
	{
		DataController.sfxVolumeChanged += sfxVolumeChanged;
		DataController.musicVolumeChanged += musicVolumeChanged;
	}

	void	Start()
	{
		sfxVolumeChanged(DataController.instance.sfxVolume);
		musicVolumeChanged(DataController.instance.musicVolume);
	}
}
