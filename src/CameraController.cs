/*
 * Drives the race camera that follows the player's car every physics step. Start takes the car
 * from GameController, or from ScenarioController when no GameController exists. changeCamera then
 * places the camera for the mode in DataController.cameraMode: parented to a car pivot for HOOD
 * and INTERIOR, or free in the world as a chase camera otherwise. FixedUpdate smooths a lean value
 * from nitro, gas, brake and gear changes, adds random and curve-driven shake, moves the camera
 * and eases its field of view. shakeCamera adds short shake bursts through a coroutine that writes
 * the same shakePosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CameraController : MonoBehaviour {
	
	public AnimationCurve starterAnimationCurve;
	public Camera cam;
 
    public CameraSettings[] cameraSettings;
    public GameObject skyboxGO;
    public GameObject  waterDrops;
    public GameObject snowDrops;
    public GameObject  lightning;
    public AnimationCurve cameraShakeCurveX;
    public AnimationCurve cameraShakeCurveY;
    /// <summary>
    /// Chosen in changeCamera; its mode and fov drive every branch of FixedUpdate.
    /// </summary>
    [NonSerialized]  public CameraSettings currentCameraSettings;

    Transform camTransform;
    Vector3 shakePosition;
    Vector3 shakeRotation;
    float shakeAnimationTime;
    float cameraSpeed = 0f;

	/// <summary>
	/// Multiplied by the frame time in the chase branch, so 30 closes about 0.6 of the gap per 0.02
	/// s step.
	/// </summary>
	const float heightDamping = 30f;
	const float rotationDamping = 10f;
	const float positionDamping = 30f;
	public float cameraHeight = 2f;
	public float cameraDistance = 5f;

	CarController carController;
    Vector3 oldCarPosition;
    Vector3 carPosition;
    Vector3 targetPosition;
    Quaternion targetRotation;
    float shakeIntensity;
    float camFieldofView;
    /// <summary>
    /// A lean value between -1 and 0.5. Negative values, while speeding up, pull the chase camera
    /// back and pitch the cockpit cameras.
    /// </summary>
    float acceleration;

	public static CameraController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CameraController>();
			}
			return _instance;
		}
	}
	void Start() {
		_instance = this;
		if (GameController.instance != null) {
			carController = GameController.carController;
		}
		else {
			carController = ScenarioController.carController;
		}

        // frontAxle is the point the chase camera follows.
        carTransform = carController.frontAxle;
        cameraShakeCurveY = LevelController.instance.shakingCurve;
        // Used to turn the car's z into 0–1 track progress for sampling the shaking curve.
        totalRoadLenght = LevelController.instance.levelLength;


        // Needs carController set above, because it reparents the camera to the car's pivots.
        changeCamera(false);
        camTransform = transform;
	}

	IEnumerator cameraEnumerator;

	void gameRestarted() {
       

        // Only a coroutine kept in cameraEnumerator is stopped; shake bursts from shakeCamera run
        // on to their end.
        if (cameraEnumerator != null) {
			StopCoroutine(cameraEnumerator);
			cameraEnumerator = null;
		}
	}

	static CameraController _instance;
    void OnEnable()
    {
        GameController.gameRestarted += gameRestarted;
		DataController.cameraChanged += cameraSettingsChanged;
    }

    void OnDisable()
    {
        GameController.gameRestarted -= gameRestarted;
		DataController.cameraChanged -= cameraSettingsChanged;
    }

    public void showLightning(bool state)
    {
        lightning.SetActive(state);
    }

    public void showWaterDrops(bool state)
    {
        waterDrops.SetActive(state);
    }

    public void showSnowDrops(bool state)
    {
        snowDrops.SetActive(state);
    }



    public void cameraSettingsChanged()
    {
        changeCamera(false);
    }

    void changeCamera(bool animate)
    {
        camTransform = transform;

        // The last setting whose mode matches wins; with no match the previous selection stays.
        foreach (CameraSettings setting in cameraSettings)
        {
            if (setting.mode == DataController.instance.cameraMode)
            {
                currentCameraSettings = setting;
            }
        }

        // Cockpit modes sit exactly at a pivot on the car and hide the rider. The other modes
        // detach into world space: BACK with height 1.7 and distance 6, any other mode with 2 and
        // 7.
        if (currentCameraSettings.mode == CameraMode.HOOD)
        {

            //change settings
            camTransform.SetParent(carController.getHeadPivot());
            camTransform.localPosition = Vector3.zero;
            camTransform.localRotation = Quaternion.identity;
            carController.HideRider(true);
        }
		else if (currentCameraSettings.mode == CameraMode.INTERIOR) {
			camTransform.SetParent(carController.getCamPivot());
			camTransform.localPosition = Vector3.zero;
			camTransform.localRotation = Quaternion.identity;
			carController.HideRider(true);
		}
        else if (currentCameraSettings.mode == CameraMode.BACK) {
            camTransform.SetParent(null);
            carController.HideRider(false);
			cameraHeight = 1.7f;
			cameraDistance = 6f;
		}
        else
        {
			camTransform.SetParent(null);
            carController.HideRider(false);
			cameraHeight = 2f;
            cameraDistance = 7f;
		}

		// The weather's sky light is moved under the skybox object, which is shown only when the
		// weather has a skybox texture.
		WeatherData currentWeather = LevelController.instance.getWeatherForType(ApplicationController.currentWeatherType);
        currentWeather.skyLight.parent = skyboxGO.transform;
        currentWeather.skyLight.gameObject.SetActive(currentWeather.isLightsOpen);
        if (currentWeather.skyboxTexture != null)
        {
            skyboxGO.transform.parent = null;
            skyboxGO.SetActive(true);
        }
        else
        {
            skyboxGO.SetActive(false);
        }
       
    }

    Transform carTransform;
    float totalRoadLenght;
    void FixedUpdate() {

        // At 0.1 per second, the X shake curve is swept from 0 to 1 over about ten seconds and
        // then wraps.
        shakeAnimationTime += Time.deltaTime * 0.1f;

        if(shakeAnimationTime > 1f)
        {
            shakeAnimationTime = 0;
        }


        // Targets are nitro -1 at five times the rate, gas -0.5, brake 0.5 and otherwise 0. A gear
        // change then also pulls the value toward 0.
        if (GameController.isNitroActive)
        {
            acceleration = Mathf.Lerp(acceleration, -1, Time.deltaTime * 5);
        }
        else if (InputController.isGasPressed)
        {
            acceleration = Mathf.Lerp(acceleration, -0.5f, Time.deltaTime);
        }
        else if (InputController.isBrakePressed)
        {
            acceleration = Mathf.Lerp(acceleration, 0.5f, Time.deltaTime);
        }
        else
        {
            acceleration = Mathf.Lerp(acceleration, 0, Time.deltaTime);
        }

        if (carController.isChangingGear)
        {
            acceleration = Mathf.Lerp(acceleration, 0f, Time.deltaTime * 5);
        }

        // Speed scales the shake: at speed 200 with nitro it is 0.01 for chase modes and 0.002 in
        // the cockpit. Nitro also widens the view by 5 degrees, and a lean above 0.5 narrows it by
        // 5.
        if (GameController.isNitroActive)
        {
            if(currentCameraSettings.mode == CameraMode.HOOD || currentCameraSettings.mode == CameraMode.INTERIOR)
            {
                shakeIntensity = carController.currentSpeed * 0.00001f;
            }
            else
            {
                shakeIntensity = carController.currentSpeed * 0.00005f;
            }
            camFieldofView = currentCameraSettings.fov + 5f;
        }
        else if(acceleration > 0.5f){
            shakeIntensity = carController.currentSpeed * 0.00003f;
            camFieldofView = currentCameraSettings.fov - 5f;
        }
        else{
            shakeIntensity = carController.currentSpeed * 0.00002f;
            camFieldofView = currentCameraSettings.fov;
        }
        // The vertical jitter range is three times the horizontal one. Position jitter is smoothed
        // but rotation jitter is not, and the timeScale factor zeroes the rotation jitter when
        // time is stopped.
        shakePosition = Vector3.Lerp(shakePosition, new Vector3(UnityEngine.Random.Range(-shakeIntensity, shakeIntensity), UnityEngine.Random.Range(-shakeIntensity * 3, shakeIntensity * 3), 0), Time.deltaTime * 20);
        shakeRotation = new Vector3(UnityEngine.Random.Range(-shakeIntensity, shakeIntensity), UnityEngine.Random.Range(-shakeIntensity * 0.3f, shakeIntensity * 0.3f), 0) * Time.timeScale;



        // The Y curve is sampled by track progress, so at z 500 on a level 1000 long it reads the
        // curve at 0.5.
        Vector3 shakeCurvePosition = new Vector3(cameraShakeCurveX.Evaluate(shakeAnimationTime), cameraShakeCurveY.Evaluate(carController.getPosition().z / totalRoadLenght) * 0.5f, 0) * Time.timeScale;

        // Hood view uses no shake, only pitch from the lean and yaw and roll from steering.
        if (currentCameraSettings.mode == CameraMode.HOOD)
        {
            targetPosition = Vector3.zero;
            targetRotation = Quaternion.Euler(acceleration * 5, carController.steeringAngle * 0.3f, carController.steeringAngle * 0.5f);
            camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, targetPosition, Time.deltaTime * 30f);
            camTransform.localRotation = Quaternion.Lerp(camTransform.localRotation, targetRotation, Time.deltaTime * 5f);
        }
		else if (currentCameraSettings.mode == CameraMode.INTERIOR) {
			// The sideways offset follows steering but is clamped: a steering angle of 20 gives
			// 0.6, which is limited to 0.1.
			targetPosition = new Vector3(Mathf.Clamp(carController.steeringAngle * 0.03f, -0.1f, 0.1f), 0, 0) + shakePosition + shakeCurvePosition;
			targetRotation = Quaternion.Euler(acceleration * 5, Mathf.Clamp(carController.steeringAngle * 0.1f, -15, 15), carController.steeringAngle * -1f);
            camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, targetPosition, Time.deltaTime * 3f);
			camTransform.localRotation = Quaternion.Lerp(camTransform.localRotation, targetRotation, Time.deltaTime * 2f);
			camTransform.localEulerAngles += shakeRotation;
		}
		else
		{
			// The current yaw and height are read before LookAt and then eased toward the car, so
			// the chase camera lags behind turns and bumps.
			float wantedRotationAngle = camTransform.eulerAngles.y;
			float wantedHeight = camTransform.position.y;
			camTransform.LookAt(carTransform.position + Vector3.up);
            
			wantedRotationAngle = Mathf.LerpAngle(wantedRotationAngle, carTransform.eulerAngles.y, Time.deltaTime * rotationDamping);
			wantedHeight = Mathf.Lerp(wantedHeight, carTransform.position.y + cameraHeight, heightDamping * Time.deltaTime);
            
			Quaternion currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);
            // The target sits cameraDistance behind the car along the smoothed yaw. It is shifted
            // by the lean along the car's forward and by steering on world x, so at lean -1 it is
            // one unit further back.
            Vector3 temp = (carTransform.position + carTransform.forward * acceleration);
            temp -= currentRotation * Vector3.forward * cameraDistance;
            temp.x += carController.steeringAngle * 0.05f;
            camTransform.position = Vector3.Lerp(camTransform.position, new Vector3(temp.x, wantedHeight, temp.z), Time.deltaTime * positionDamping) + shakePosition;
            camTransform.localEulerAngles += shakeRotation;

		}

		cam.fieldOfView = Mathf.Lerp (cam.fieldOfView, camFieldofView, Time.deltaTime * 2f);
		cam.fieldOfView = Mathf.Lerp (cam.fieldOfView, camFieldofView, Time.deltaTime * 2f);
        // The skybox stays 145 units ahead of the camera on z, at world x and y of zero.
        skyboxGO.transform.position = new Vector3(0, 0, camTransform.position.z + 145f);

    }

    public void shakeCamera(float carSpeed)
    {
        // Speed 80 gives an intensity of 0.5 and a raw duration of 0.5, which is clamped to 0.4
        // seconds.
        float intensity = Mathf.Clamp(carSpeed / 160f, 0.1f, 1f);
        float duration = Mathf.Clamp(carSpeed / 160f, 0.2f, 0.4f);
        StartCoroutine(shakeCameraAnim(intensity, duration));
    }
    public IEnumerator shakeCameraAnim(float intensity, float duration)
    {
        float endTime = Time.time + duration;

        while (Time.time < endTime)
        {
            Vector3 startPos = shakePosition;
            // A new random target within ±0.05 × intensity is chosen every 0.04 s. FixedUpdate
            // also writes shakePosition, so the two writes interleave, and the burst ends by
            // resetting it to zero.
            Vector3 endPos = new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f) * intensity, UnityEngine.Random.Range(-0.05f, 0.05f) * intensity, 0);
            float innerEndTime = Time.time + 0.04f;
            while (Time.time < innerEndTime) {
                shakePosition = Vector3.Lerp(startPos, endPos, (innerEndTime - Time.time) / 0.04f);
                yield return new WaitForEndOfFrame();
            }
        }
        shakePosition = Vector3.zero;
    }

    public void resetCamera()
    {
        changeCamera(false);
    }

    public void goToStart(float distance)
    {
        // Only the mode with value 0 and BACK are pulled back along z by distance; cockpit modes
        // follow their pivot.
        if ((int)currentCameraSettings.mode == 0 || currentCameraSettings.mode == CameraMode.BACK)
        {
            camTransform.position = new Vector3(camTransform.position.x, camTransform.position.y, camTransform.position.z - distance);
        }
    }

}

/// <summary>
/// Matched by mode against DataController.cameraMode. fov is the base field of view that
/// FixedUpdate widens or narrows by 5.
/// </summary>
[System.Serializable]
public class CameraSettings {
    public string name;
    public CameraMode mode;
    public float fov;
}
