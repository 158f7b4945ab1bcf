using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour {
	public static SoundController instance;
	public void fadeInCarEngineVolume() {} public void fadeOutCarEngineVolume() {} public void fadeInMusicVolume() {} public void fadeOutMusicVolume() {}
	public void startNitroSound() {} public void stopNitroSound() {} public void playFromPool(AudioType t) {}
	public void setCarEngineSound(string sound, Transform t) {} public void startCarEngineSound() {}
	public void setCarEngineSoundPitch(float ratio, int gear, bool accelerating) {} public void setWindSoundVolume(float v) {}
}
