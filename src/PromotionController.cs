/*
 * Offers a timed promotion popup. pickPromotion selects the first synced promotion that is not yet
 * promoted and has an empty SKU, and resets timeLeft to its duration. display downloads the
 * promotion image, and only when the download succeeds does it fill the labels, play the open
 * animation and enable the component so Update drives the countdown. hide marks the promotion as
 * promoted, so later picks skip it, and disables the component to stop the timer.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromotionController : MonoBehaviour {
	public GameObject container;
	public RectTransform box;
	public static Promotion currentPromotion;
	public static float timeLeft;
	public RawImage image;
	public Text oldPriceLabel;
	public Text priceLabel;
	public Text timeLeftLabel;
	public GameObject bottomGO;
	public Animator popupAnimation;
	private static PromotionController _instance;
	public static PromotionController instance {
		get {
			if(_instance == null) _instance = GameObject.FindObjectOfType<PromotionController>();
			return _instance;
		}
	}
	public static bool isTimerActive;
	public static bool isOpen { get { return instance.container.activeSelf; } }
	
	void Awake() {
		_instance = this;
	}
	private void updateValues() {
		// Without a market URL the bottom section is shown and the box is taller (558 instead of
		// 470).
		if(currentPromotion.marketURL == null || currentPromotion.marketURL.Equals(string.Empty)) {
			bottomGO.SetActive(true);
			box.sizeDelta = new Vector2(965, 558);
		} else {
			bottomGO.SetActive(false);
			box.sizeDelta = new Vector2(965, 470);
		}
		priceLabel.text = currentPromotion.getPrice;
		oldPriceLabel.text = currentPromotion.getOldPrice;
		updateTimer();
	}
	public void hide() {
		popupAnimation.Play("DEFAULT");
		popupAnimation.enabled = false;
		container.SetActive(false);
		currentPromotion.isPromoted = true;
		// Disabling the component stops Update, so the countdown pauses until the next successful
		// display.
		instance.enabled = false;
	}

	/// <summary>
	/// Starting at -5 makes the first updateTimer call tick immediately, since Time.time - 1 is at
	/// least -1.
	/// </summary>
	static public float lastTimerUpdate = -5.0f;
	void Update() {
		updateTimer();
	}
	private void updateTimer() {
		// Ticks at most once per second of game time. Example: a duration of 60 shows "01:00"
		// minus one tick, that is "00:59", on the first call.
		if(currentPromotion != null && lastTimerUpdate < Time.time - 1.0f) {
			lastTimerUpdate = Time.time;
			timeLeft--;
			TimeSpan t = TimeSpan.FromSeconds(timeLeft);
			// Only the Minutes and Seconds parts are shown, so 3700 seconds displays as "01:40"
			// with the hour dropped.
			timeLeftLabel.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
			// When timeLeft drops from 1 to 0, the label shows "00:00" and the popup closes.
			if (timeLeft < 1.0f)
				hide();
		}
	}
	public IEnumerator displayDelayed() {
		yield return new WaitForEndOfFrame();
		WWW www = new WWW(currentPromotion.imageURL);
		yield return www;
		// On a download error nothing is shown and the component stays as it was.
		if(www.error == null) {
			image.texture = www.textureNonReadable;
			updateValues();
			popupAnimation.enabled = true;
			popupAnimation.Play("popupOpen");
			instance.enabled = true;
		}
	}
	public static bool pickPromotion() {
		foreach(Promotion p in ApplicationController.instance.syncedData.promotions)
			if(!p.isPromoted && (p.SKU == null || p.SKU.Equals(string.Empty))) {
				currentPromotion = p;
				timeLeft = currentPromotion.duration;
				return true;
			}
		return false;
	}
	/// <summary>
	/// Each read re-runs pickPromotion, which reassigns currentPromotion and resets timeLeft to the
	/// full duration.
	/// </summary>
	public static bool hasPromotion { get { return pickPromotion(); } }
	public static void display() {
		instance.StartCoroutine(instance.displayDelayed());
	}
	public void buttonBuyClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// With a market URL the popup closes and the store page opens; otherwise the loading
		// screen is displayed.
		if(currentPromotion.marketURL != null && !currentPromotion.marketURL.Equals(string.Empty)) {
			hide();
			Application.OpenURL(currentPromotion.marketURL);
		} else
			LoadingController.instance.display(false);
	}
}
