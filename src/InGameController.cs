using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race HUD: speed, distance, score with its multiplier and the nitro left, the start
/// countdown, the broken glass after a crash and the notification widgets. GameController
/// enables it when the car is ready.
/// </summary>
public class InGameController : MonoBehaviour {

	public delegate void screenTimerHandler();
	public static event screenTimerHandler screenTimerEnded;

	public static InGameController instance;

	public GameObject container;

	[Header("Countdown")]
	public GameObject timerContainer;
	public Text timerLabel;

	[Header("HUD")]
	public Text speedLabel;
	public Text speedUnitLabel;
	public Text distanceLabel;
	public Text scoreLabel;
	public Text multiplierLabel;
	public Image multiplierFG;
	public Text nitroLabel;
	public Image nitroFG;

	[Header("Effects")]
	public GameObject brokenGlassLeft;
	public GameObject brokenGlassRight;
	public NotificationWidget[] notificationWidgets;

	private List<NotificationWidget> freeNotifications;
	private NotificationWidget oppositeDirectionNotification;

	private const int countdownSeconds = 3;
	private const float brokenGlassDuration = 2f;

	void Awake() {
		instance = this;
		freeNotifications = new List<NotificationWidget>(notificationWidgets);
	}

	/// <summary>
	/// GameController enables this before it turns the tutorials off for online races, so the
	/// one-time tutorials are armed here from the saved flags.
	/// </summary>
	void OnEnable() {
		GameController.willDisplayTutorialForHighSpeed = DataController.instance.shouldDisplayTutorialForHighSpeed;
		GameController.willDisplayTutorialForNitro = DataController.instance.shouldDisplayTutorialForNitro;
	}

	void Update() {
		CarController carController = GameController.carController;
		if (DataController.instance.speedUnitKMH) {
			speedLabel.text = carController.currentSpeed.ToString("0");
			speedUnitLabel.text = "KM/H";
		} else {
			// 1 km/h is 0.621 mph.
			speedLabel.text = (carController.currentSpeed * 0.621371f).ToString("0");
			speedUnitLabel.text = "MPH";
		}
		distanceLabel.text = carController.getDistance().ToString("0.00") + " KM";
		scoreLabel.text = GameController.selfScore.ToString("N0");
		multiplierLabel.text = "x" + GameController.selfScoreMultiplier;
		multiplierFG.fillAmount = GameController.getSelfScoreMultiplierTimeLeftPercent();
		// The last nitro step can leave the time a little below zero.
		nitroLabel.text = Mathf.Max(0f, GameController.nitroTimeLeft).ToString("0.0");
		nitroFG.fillAmount = (0f < GameController.nitroTotalTime) ? GameController.nitroTimeLeft / GameController.nitroTotalTime : 0f;

		// The opposite-direction widget is prepared again every frame while the car is in the
		// wrong lane, so it stays opaque, and fades out once the car is back.
		if (0f < GameController.currentOppositeLaneDuration && GameController.gameStatus == GameStatus.INGAME) {
			if (oppositeDirectionNotification == null) {
				oppositeDirectionNotification = displayNotification();
			}
			if (oppositeDirectionNotification != null) {
				oppositeDirectionNotification.Prepare(NotificationType.OPPOSITE_DIRECTION, "OPPOSITE DIRECTION " + GameController.currentOppositeLaneDuration.ToString("0.0"));
			}
		}
	}

	/// <summary>
	/// Counts down on real time, since a pause or a tutorial leaves the clock stopped, then
	/// reports the end so GameController starts or resumes the race.
	/// </summary>
	public void startTimer() {
		StopAllCoroutines();
		StartCoroutine(timerEnumerator());
	}

	private IEnumerator timerEnumerator() {
		timerContainer.SetActive(true);
		for (int left = countdownSeconds; left > 0; left--) {
			timerLabel.text = left.ToString();
			yield return new WaitForSecondsRealtime(1f);
		}
		timerContainer.SetActive(false);
		if (screenTimerEnded != null) {
			screenTimerEnded();
		}
	}

	public void hideUI() {
		container.SetActive(false);
		hideBrokenGlass();
	}

	public void displayUI() {
		container.SetActive(true);
		hideBrokenGlass();
	}

	public void displayBrokenGlass(bool isLeft) {
		brokenGlassLeft.SetActive(isLeft);
		brokenGlassRight.SetActive(!isLeft);
		CancelInvoke("hideBrokenGlass");
		Invoke("hideBrokenGlass", brokenGlassDuration);
	}

	private void hideBrokenGlass() {
		brokenGlassLeft.SetActive(false);
		brokenGlassRight.SetActive(false);
	}

	/// <summary>
	/// Hands out a free widget, or null while all of them are showing.
	/// </summary>
	private NotificationWidget displayNotification() {
		if (freeNotifications.Count == 0) {
			return null;
		}
		NotificationWidget widget = freeNotifications[0];
		freeNotifications.RemoveAt(0);
		return widget;
	}

	/// <summary>
	/// A widget that has faded out comes back here; its texts are hidden until the next Prepare.
	/// </summary>
	public void disableNotification(NotificationWidget widget) {
		widget.notificationLabel.enabled = false;
		widget.notificationBG.enabled = false;
		if (widget == oppositeDirectionNotification) {
			oppositeDirectionNotification = null;
		}
		freeNotifications.Add(widget);
	}
}
