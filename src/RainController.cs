/*
 * Keeps a rain particle system just above and ahead of the player's car, moving it along the track
 * with the car's speed. Particle density and the camera's water drops follow the quality setting,
 * and the rain sound follows the sound-effects volume. DataController events keep both up to date
 * while the component is enabled.
 */
using UnityEngine;

public class RainController : MonoBehaviour {
	
	public ParticleSystem spitParticleSystem;
	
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
		// The rain is centred on x 0, ten units up, and further ahead at speed. At 100 it sits 10
		// + 12 = 22 units in front of the car.
		Vector3 newPos = new Vector3(0, 10f, carController.carTransform.position.z + 10f + carController.currentSpeed*0.12f);
		myTransform.position = newPos;
		myParticleSystem.startSpeed = carController.currentSpeed * -0.5f;
	}
	
	/// <summary>
	/// Levels 3, 2 and 1 pick decreasing emission rates. Any other value uses the lowest rates and
	/// turns off the camera's water drops.
	/// </summary>
	public void SetQuality(int level) {
		// The quality event can arrive before Start has run, since the subscription is made in
		// OnEnable, so Start is run first to set the references.
		if(myParticleSystem==null){
			Start();
		}
		
		switch(level) {
			case 3:
				myParticleSystem.emissionRate = 3000;
				spitParticleSystem.emissionRate = 1000;
				CameraController.instance.showWaterDrops(true);
				break;
			case 2:
				myParticleSystem.emissionRate = 2000;
				spitParticleSystem.emissionRate = 500;
				CameraController.instance.showWaterDrops(true);
				break;
			case 1:
				myParticleSystem.emissionRate = 1500;
				spitParticleSystem.emissionRate = 300;
				CameraController.instance.showWaterDrops(true);
				break;
			default:
				myParticleSystem.emissionRate = 500;
				spitParticleSystem.emissionRate = 200;
				CameraController.instance.showWaterDrops(false);
				break;
		}
	}
	
	
	/// <summary>
	/// The sound plays while the volume is above zero and stops at zero. It does nothing without an
	/// AudioSource.
	/// </summary>
	void volumeChanged(float newVolume) {
		if(transform.GetComponent<AudioSource>() != null) {
			transform.GetComponent<AudioSource>().volume = newVolume;
			
			if(newVolume>0){
				if(!transform.GetComponent<AudioSource>().isPlaying){
					transform.GetComponent<AudioSource>().Play();
				}
			} else {
				if(transform.GetComponent<AudioSource>().isPlaying){
					transform.GetComponent<AudioSource>().Stop();
				}
			}
		}
	}
	
	void OnEnable() {
		DataController.sfxVolumeChanged +=  volumeChanged;
		DataController.qualityChanged += SetQuality;
	}
	
	void OnDisable() {
		DataController.sfxVolumeChanged -= volumeChanged;
		DataController.qualityChanged -= SetQuality;
	}
}
