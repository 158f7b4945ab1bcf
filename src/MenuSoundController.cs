using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton for the menu's sounds. Each UI sound plays on a free AudioSource of a pool,
/// so sounds can overlap; uiSounds is indexed by AudioType.
/// </summary>
public class MenuSoundController : MonoBehaviour
{
	public AudioClip[] uiSounds;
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
		source.Play();
	}
}
