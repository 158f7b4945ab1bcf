using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameController : MonoBehaviour {
	public delegate void screenTimerHandler();
	public static event screenTimerHandler screenTimerEnded;
	public static InGameController instance;
	public void startTimer() {} public void hideUI() {} public void displayUI() {}
	public void displayBrokenGlass(bool isLeft) {} public void disableNotification(NotificationWidget w) {}
}
