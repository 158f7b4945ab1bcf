using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton for the menu's sounds. Each UI sound plays on a free AudioSource of a pool,
/// so sounds can overlap; uiSounds is indexed by AudioType. The menu and mini-game music loop on
/// their own sources. Sounds play at the player's effects volume and music at the music volume.
/// </summary>
public class MenuSoundController : MonoBehaviour
{
	public AudioClip[] uiSounds;
	public AudioSource menuMusic;
	public AudioSource miniGameMusic;
	private List<AudioSource> pool = new List<AudioSource>();

	private static MenuSoundController _instance;
	public static MenuSoundController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MenuSoundController>();
			}
			return _instance;
		}
	}

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void playFromPool(AudioType type) {
		AudioSource source = pool.Find(s => !s.isPlaying);
		if (source == null) {
			source = gameObject.AddComponent<AudioSource>();
			pool.Add(source);
		}
		source.clip = uiSounds[(int)type];
		source.volume = DataController.instance.sfxVolume;
		source.Play();
	}

	public static void startMenuMusic() {
		instance.menuMusic.volume = DataController.instance.musicVolume;
		instance.menuMusic.Play();
	}

	public static void stopMenuMusic() {
		instance.menuMusic.Stop();
	}

	public static void startMiniGameMusic() {
		instance.StopAllCoroutines();
		instance.miniGameMusic.volume = DataController.instance.musicVolume;
		instance.miniGameMusic.Play();
	}

	/// <summary>
	/// With fadeOut the music fades out over half a second before it stops.
	/// </summary>
	public static void stopMiniGameMusic(bool fadeOut) {
		if (fadeOut) {
			instance.StartCoroutine(instance.fadeOutMusic(instance.miniGameMusic));
		} else {
			instance.miniGameMusic.Stop();
		}
	}

	IEnumerator fadeOutMusic(AudioSource music) {
		while (music.volume > 0f) {
			music.volume = Mathf.Max(music.volume - Time.deltaTime * 2f, 0f);
			yield return null;
		}
		music.Stop();
	}
}
