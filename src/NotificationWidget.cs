/*
 * Shows a message on screen for a set time and then fades it out. Prepare fills the text, resets
 * the fade state and turns the component on. Update fades the widget from white to transparent
 * once dissappearTime has passed. When the fade ends, Update hands the widget to
 * InGameController.disableNotification and turns itself off.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Notification widget. Ekranda belirecek olan uyarı mesajını gösterir ve süresi dolunca
/// mesajı yavaşça saydamlaştırarak kapatır.
/// </summary>
public class NotificationWidget : MonoBehaviour {
	
	public NotificationType notificationType;
	public Text notificationLabel;
	public Image notificationBG;
	public Image widget;

	private float dissappearTime;
	private bool isDissapearing;
	
	private float dissappearDuration = 0.5f;
	private float activeDuration = 2f;
	private Color transparentColor = new Color(1, 1, 1, 0);
	

	public void Prepare(NotificationType newType, string text) {
		notificationType = newType;
		notificationLabel.text = text;
		
		notificationLabel.enabled = true;
		notificationBG.enabled = true;
		
		// OPPOSITE_DIRECTION messages start fading at once, while every other type stays fully
		// visible for activeDuration (2 seconds) first.
		if(newType == NotificationType.OPPOSITE_DIRECTION)
			dissappearTime = Time.time;
		else
			dissappearTime = Time.time + activeDuration;
		
		isDissapearing = false;
		
		this.enabled = true;
		// This restores full opacity, because an earlier fade may have left the widget
		// transparent.
		widget.color = Color.white;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		if(dissappearTime < Time.time) {
			isDissapearing = true;
			// The fade fraction is elapsed time over dissappearDuration, so 0.25 s after
			// dissappearTime gives 0.5 and half alpha, and Color.Lerp clamps anything above 1 to
			// fully transparent.
			widget.color = Color.Lerp(Color.white, transparentColor, (Time.time - dissappearTime)/dissappearDuration);
		}
		if(isDissapearing && Time.time > (dissappearTime + dissappearDuration)) {
			InGameController.instance.disableNotification(this);
			isDissapearing = false;
			this.enabled = false;
		}
	}
}
