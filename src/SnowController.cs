using UnityEngine;

/// <summary>
/// Keeps a snow emitter ahead of the player's car, as RainController does for rain. Flakes fall
/// slower than drops, and the camera shows snow drops instead of water drops.
/// </summary>
public class SnowController : MonoBehaviour {

	private Transform myTransform;
	private ParticleSystem myParticleSystem;

	private CarController carController;

	void Start() {
		myTransform = transform;
		myTransform.rotation = Quaternion.identity;
		myParticleSystem = transform.GetComponent<ParticleSystem>();
		carController = GameController.carController;

		SetQuality(DataController.instance.qualityLevel);
		volumeChanged(DataController.instance.sfxVolume);
	}

	void Update () {
		myTransform.position = new Vector3(0, 10f, carController.carTransform.position.z + 10f + carController.currentSpeed*0.12f);
		// A quarter of the rain's speed: 25 at a speed of 100.
		myParticleSystem.startSpeed = carController.currentSpeed * -0.25f;
	}

	public void SetQuality(int level) {
		// The quality event can arrive before Start, so Start runs here to fetch references first.
		if(myParticleSystem==null){
			Start();
		}

		// Any level but 3, 2 and 1 falls back to the lowest rate with camera snow drops off.
		switch(level) {
			case 3:
				myParticleSystem.emissionRate = 1500;
				CameraController.instance.showSnowDrops(true);
				break;
			case 2:
				myParticleSystem.emissionRate = 1000;
				CameraController.instance.showSnowDrops(true);
				break;
			case 1:
				myParticleSystem.emissionRate = 600;
				CameraController.instance.showSnowDrops(true);
				break;
			default:
				myParticleSystem.emissionRate = 250;
				CameraController.instance.showSnowDrops(false);
				break;
		}
	}

	/// <summary>
	/// The snow's wind plays at the effects volume and stops at zero.
	/// </summary>
	void volumeChanged(float newVolume) {
		AudioSource source = transform.GetComponent<AudioSource>();
		source.volume = newVolume;
		if(newVolume>0){
			if(!source.isPlaying){
				source.Play();
			}
		} else {
			source.Stop();
		}
	}

	void OnEnable() {
		DataController.sfxVolumeChanged += volumeChanged;
		DataController.qualityChanged += SetQuality;
	}

	void OnDisable() {
		DataController.sfxVolumeChanged -= volumeChanged;
		DataController.qualityChanged -= SetQuality;
	}
}
