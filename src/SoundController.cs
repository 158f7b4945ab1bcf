using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's sounds. The engine source moves with the player's car and its pitch follows the
/// revs; wind, nitro and music loop on their own sources. Effect sounds play on a free AudioSource
/// of a pool, as in MenuSoundController, and sounds is indexed by AudioType. Sounds play at the
/// player's effects volume and music at the music volume.
/// </summary>
public class SoundController : MonoBehaviour {

	public AudioClip[] sounds;
	public AudioSource carEngine;
	public AudioSource wind;
	public AudioSource nitro;
	public AudioSource music;
	private List<AudioSource> pool = new List<AudioSource>();

	// Fade levels from 0 to 1 and the levels they move to.
	private float engineFade;
	private float engineFadeTarget;
	private float musicFade;
	private float musicFadeTarget;
	private float engineLoad = 1f;

	private static SoundController _instance;
	public static SoundController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<SoundController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Fades take half a second on unscaled time, so the engine also fades out behind a tutorial
	/// that stops the clock. They run once GameController enables this controller.
	/// </summary>
	void Update() {
		engineFade = Mathf.MoveTowards(engineFade, engineFadeTarget, Time.unscaledDeltaTime * 2f);
		musicFade = Mathf.MoveTowards(musicFade, musicFadeTarget, Time.unscaledDeltaTime * 2f);
		carEngine.volume = engineFade * engineLoad * DataController.instance.sfxVolume;
		music.volume = musicFade * DataController.instance.musicVolume;
	}

	public void fadeInCarEngineVolume() {
		engineFadeTarget = 1f;
	}

	public void fadeOutCarEngineVolume() {
		engineFadeTarget = 0f;
	}

	public void fadeInMusicVolume() {
		if (!music.isPlaying) {
			music.Play();
		}
		musicFadeTarget = 1f;
	}

	public void fadeOutMusicVolume() {
		musicFadeTarget = 0f;
	}

	public void startNitroSound() {
		nitro.volume = DataController.instance.sfxVolume;
		nitro.Play();
	}

	public void stopNitroSound() {
		nitro.Stop();
	}

	public void playFromPool(AudioType type) {
		AudioSource source = pool.Find(s => !s.isPlaying);
		if (source == null) {
			source = gameObject.AddComponent<AudioSource>();
			pool.Add(source);
		}
		source.clip = sounds[(int)type];
		source.volume = DataController.instance.sfxVolume;
		source.Play();
	}

	/// <summary>
	/// sound is the car's engineSound, a clip under Resources/Sounds; the engine source is put on
	/// carTransform.
	/// </summary>
	public void setCarEngineSound(string sound, Transform carTransform) {
		carEngine.clip = Resources.Load<AudioClip>("Sounds/" + sound);
		carEngine.transform.SetParent(carTransform, false);
	}

	/// <summary>
	/// Starts the engine and the wind and brings the engine back up after a crash faded it out.
	/// </summary>
	public void startCarEngineSound() {
		carEngine.Play();
		wind.Play();
		fadeInCarEngineVolume();
	}

	/// <summary>
	/// ratio is the revs over the maximum revs, below 0 when the car is slower than its first gear.
	/// The pitch runs from 0.5 to 1.5 with the revs and each gear adds 0.05; the engine is quieter
	/// off the gas.
	/// </summary>
	public void setCarEngineSoundPitch(float ratio, int gear, bool accelerating) {
		carEngine.pitch = 0.5f + Mathf.Clamp01(ratio) + gear * 0.05f;
		engineLoad = accelerating ? 1f : 0.7f;
	}

	public void setWindSoundVolume(float volume) {
		wind.volume = volume * DataController.instance.sfxVolume;
	}
}
