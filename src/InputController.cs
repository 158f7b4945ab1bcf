using System;
using UnityEngine;

/// <summary>
/// The player's controls in a race. Its members are static, so the car, the camera and the
/// tutorials read them without a reference; the component on the in-game canvas polls the keys
/// each frame and holds the handlers that the canvas buttons call.
/// </summary>
public class InputController : MonoBehaviour {

	public delegate void nitroPressedHandler();
	public delegate void buttonHandler();

	public static event nitroPressedHandler nitroPressed, nitroReleased;
	public static event buttonHandler pausePressed, resumePressed, settingsPressed, restartPressed, nextPressed, homePressed, garagePressed;

	/// <summary>
	/// Set when a key goes down and cleared when it comes up, as a touch would, so the
	/// GameController's reset holds until the key is pressed again.
	/// </summary>
	public static bool isGasPressed, isBrakePressed, isSteerPressed, isSteerLeftPressed, isSteerRightPressed;

	/// <summary>
	/// From -1 (left) to 1 (right) at full sensitivity; CarController scales it down with speed.
	/// </summary>
	public static float steeringAngle;

	void Update() {
		UpdateKey(KeyCode.UpArrow, ref isGasPressed);
		UpdateKey(KeyCode.DownArrow, ref isBrakePressed);
		UpdateKey(KeyCode.LeftArrow, ref isSteerLeftPressed);
		UpdateKey(KeyCode.RightArrow, ref isSteerRightPressed);
		isSteerPressed = isSteerLeftPressed || isSteerRightPressed;

		if (Input.GetKeyDown(KeyCode.Space) && nitroPressed != null) {
			nitroPressed();
		}
		if (Input.GetKeyUp(KeyCode.Space) && nitroReleased != null) {
			nitroReleased();
		}

		// The arrows stand in for tilting the phone or for the steer buttons. Tilt follows at once;
		// the buttons ease in and out. Both reach 0.5 + sensitivity at full lock.
		float direction = (isSteerRightPressed ? 1f : 0f) - (isSteerLeftPressed ? 1f : 0f);
		float target = direction * (0.5f + DataController.instance.sensitivity);
		if (DataController.instance.controlMode == ControlMode.Buttons) {
			steeringAngle = Mathf.MoveTowards(steeringAngle, target, Time.deltaTime * 4f);
		} else {
			steeringAngle = target;
		}
	}

	private void UpdateKey(KeyCode key, ref bool isPressed) {
		if (Input.GetKeyDown(key)) {
			isPressed = true;
		} else if (Input.GetKeyUp(key)) {
			isPressed = false;
		}
	}

	//Button Controls
	public void pauseButtonClicked() {
		if (pausePressed != null) pausePressed();
	}

	public void resumeButtonClicked() {
		if (resumePressed != null) resumePressed();
	}

	public void settingsButtonClicked() {
		if (settingsPressed != null) settingsPressed();
	}

	public void restartButtonClicked() {
		if (restartPressed != null) restartPressed();
	}

	public void nextButtonClicked() {
		if (nextPressed != null) nextPressed();
	}

	public void homeButtonClicked() {
		if (homePressed != null) homePressed();
	}

	public void garageButtonClicked() {
		if (garagePressed != null) garagePressed();
	}

	/// <summary>
	/// Steps to the next camera view, after the last back to the first; the camera follows through
	/// DataController.cameraChanged.
	/// </summary>
	public void cameraButtonClicked() {
		int count = Enum.GetValues(typeof(CameraMode)).Length;
		DataController.instance.cameraMode = (CameraMode)(((int)DataController.instance.cameraMode + 1) % count);
	}
}
