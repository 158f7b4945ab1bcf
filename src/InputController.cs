using System;
using System.Collections.Generic;
using UnityEngine;

public static class InputController {
	public delegate void nitroPressedHandler();
	public delegate void buttonHandler();
	public static event nitroPressedHandler nitroPressed, nitroReleased;
	public static event buttonHandler pausePressed, resumePressed, settingsPressed, restartPressed, nextPressed, homePressed, garagePressed;
	public static bool isGasPressed, isBrakePressed, isSteerPressed, isSteerLeftPressed, isSteerRightPressed;
	public static float steeringAngle;
}
