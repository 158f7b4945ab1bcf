/*
 * Runs the case-opening mini-game: a strip of card pieces spins and lands on a weighted random
 * pick, and the revealed card goes into the inventory. A case is free when its cooldown has run
 * out; otherwise a standard case costs 100 coins and a premium case costs 10 tickets. An open call
 * sets isBusy, shows the matching strip and starts startMovement by name after 0.5 seconds. Update
 * then moves the strip along wheelAnimation until spinEndTime and starts displayResult.
 * displayResult hands the revealed piece (activePiece, set by CasePiece's trigger) to its own
 * reveal coroutines. Those finish by calling fadeOutBG, which resets the strip and clears isBusy
 * and the static isSpining, ending the busy period.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CaseController : MonoBehaviour
{
	/// <summary>
	/// True while the case screen's container is shown; display and hide switch it.
	/// </summary>
	public static bool isOpen
	{
		get
		{
			return CaseController.instance.container.activeSelf;
		}
	}

	/// <summary>
	/// Cached after the first scene search; FindObjectOfType only returns components on active
	/// objects.
	/// </summary>
	public static CaseController instance
	{
		get
		{
			if (CaseController._instance == null)
			{
				CaseController._instance = UnityEngine.Object.FindObjectOfType<CaseController>();
			}
			return CaseController._instance;
		}
	}

	/// <summary>
	/// Start overwrites any instance found earlier by the lazy getter, and lastSpeeds must exist
	/// before startMovement averages it. Every piece gets its face-down look once.
	/// </summary>
	private void Start()
	{
		CaseController._instance = this;
		// Gives the popups in the button handlers a strip to reset even before any case has been
		// opened.
		this.currentPieces = this.standartPieces;
		this.lastSpeeds = new List<float>();
		// The true argument includes inactive children, so pieces on whichever strip is hidden are
		// prepared too.
		foreach (CasePiece piece in this.GetComponentsInChildren<CasePiece>(true))
		{
			piece.prepare();
		}
	}

	/// <summary>
	/// Weighted draw: each entry goes into the pool once per point of chance, so chances 70, 25 and
	/// 5 give a 100-entry pool and a 70% chance for the first. Entries with zero or negative chance
	/// can never be drawn, and at least one entry needs a positive chance.
	/// </summary>
	private CasePiece chooseWinningPiece(CasePieceData[] pieceDatas)
	{
		List<CasePieceData> drawPool = new List<CasePieceData>();
		for (int i = 0; i < pieceDatas.Length; i++)
		{
			for (int j = 0; j < pieceDatas[i].chance; j++)
			{
				drawPool.Add(pieceDatas[i]);
			}
		}
		CasePieceData drawnData = drawPool[UnityEngine.Random.Range(0, drawPool.Count)];
		// No inactive flag, so only pieces on the strip activated by the open call are candidates;
		// that call must run before startMovement.
		CasePiece[] pieces = this.GetComponentsInChildren<CasePiece>();
		// In-place shuffle (swap each slot with a random later one). The match loop below keeps
		// the last match, so this makes the choice among equally typed pieces random.
		for (int k = 0; k < pieces.Length; k++)
		{
			int swapIndex = UnityEngine.Random.Range(k, pieces.Length);
			CasePiece swappedPiece = pieces[k];
			pieces[k] = pieces[swapIndex];
			pieces[swapIndex] = swappedPiece;
		}
		CasePiece winner = null;
		for (int l = 0; l < pieces.Length; l++)
		{
			CasePiece piece = pieces[l];
			if (piece.data.type == drawnData.type && piece.data.frequency == drawnData.frequency)
			{
				winner = piece;
			}
		}
		// With no active piece of the drawn type and frequency, null is returned and no card data
		// is made.
		if (winner != null)
		{
			// A fresh card each roll replaces the one left from the previous roll on this piece.
			winner.data.cardData = new CaseCardData();
			// Random.Range with ints excludes its maximum: stars 1 to 5, level 1 to 49, blueprint
			// amount 1 to 4. The group is C in both branches.
			if (winner.data.type == CardTypes.BLUEPRINT)
			{
				winner.data.cardData.type = winner.data.type;
				winner.data.cardData.carGroup = CarGroups.C;
				winner.data.cardData.carModel = AllCarsController.instance.cars[UnityEngine.Random.Range(0, AllCarsController.instance.cars.Count)].model;
				winner.data.cardData.star = UnityEngine.Random.Range(1, 6);
				winner.data.cardData.level = UnityEngine.Random.Range(1, 50);
				winner.data.cardData.amount = UnityEngine.Random.Range(1, 5);
			}
			else
			{
				winner.data.cardData.type = winner.data.type;
				winner.data.cardData.carGroup = CarGroups.C;
				winner.data.cardData.star = UnityEngine.Random.Range(1, 6);
				winner.data.cardData.level = UnityEngine.Random.Range(1, 50);
				winner.data.cardData.amount = 1;
			}
		}
		return winner;
	}

	/// <summary>
	/// Refreshes balloons and timers at once rather than waiting for Update's one-second throttle.
	/// The timer calls can flip a ready flag and refresh its balloons again.
	/// </summary>
	public void display()
	{
		this.container.SetActive(true);
		this.updatePremiumCaseBalloons();
		this.updateStandardCaseBalloons();
		this.updateFreePremiumCaseTimer();
		this.updateFreeStandardCaseTimer();
		MenuSoundController.stopMenuMusic();
		MenuSoundController.startMiniGameMusic();
		DataController.instance.shouldDisplayTrainerForCaseOpen = false;
	}

	public void hide()
	{
		// Hiding is refused mid-spin so the spin and reveal coroutines keep their screen.
		if (this.isBusy)
		{
			return;
		}
		MenuSoundController.stopMiniGameMusic(false);
		MenuSoundController.startMenuMusic();
		this.container.SetActive(false);
	}

	public void buttonBackClicked()
	{
		if (this.isBusy)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		this.hide();
		MenuController.instance.GoToBack();
		MenuSoundController.startMenuMusic();
	}

	public static void buttonViewCarClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		CaseController.instance.hide();
	}

	public static void buttonViewTireClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		CaseController.instance.hide();
	}

	public void buttonBuyCoinsClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ShopManager.instance.Display(StoreTypes.Gold);
	}

	public void buttonBuyTicketsClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ShopManager.instance.Display(StoreTypes.Cases);
	}

	public void buttonStandartCaseClicked()
	{
		if (this.isBusy)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// The free path skips the coin check entirely. The cooldown restarts five minutes from the
		// local clock's current time.
		if (this.freeStandardCaseReady)
		{
			DataController.instance.nextFreeStandardCaseDate = DateTime.Now.AddMinutes(5.0);
			this.freeStandardCaseReady = false;
			this.openStandardCase();
		}
		else
		{
			// The paid path needs at least 100 coins, the same amount as standardCasePrice.
			if (DataController.instance.coins < 100)
			{
				PopupController.display(LocalizationManager.GetTranslation("warning"), LocalizationManager.GetTranslation("notenoughcoinsforitem"));
				PopupController.addButton(LocalizationManager.GetTranslation("cancel"), null, PopupButtonColor.GRAY);
				PopupController.addButton(LocalizationManager.GetTranslation("buy"), delegate()
				{
					this.buttonBuyCoinsClicked();
				}, PopupButtonColor.YELLOW);
				// Keeps the strip at its resting position while the purchase popup is shown.
				this.currentPieces.GetComponent<RectTransform>().localPosition = Vector3.zero;
				return;
			}
			DataController.instance.removeCoins(100, CoinTransactionType.MINIGAME);
			this.openStandardCase();
		}
	}

	/// <summary>
	/// The isBusy check repeats the caller's guard, so a second open cannot start while a spin is
	/// running. isPremiumCase is read later by startMovement and by the close animation.
	/// </summary>
	private void openStandardCase()
	{
		if (this.isBusy)
		{
			return;
		}
		this.isBusy = true;
		this.isPremiumCase = false;
		this.hideBalloons();
		this.standartPieces.gameObject.SetActive(true);
		this.premiumPieces.gameObject.SetActive(false);
		this.currentPieces = this.standartPieces;
		this.wheelAnimator.Play("standartCaseOpen");
		// Invoke looks the method up by its string name, so renaming startMovement stops the spin
		// from ever starting. The 0.5 second delay lets the open animation run first.
		this.Invoke("startMovement", 0.5f);
	}

	public void buttonPremiumCaseClicked()
	{
		if (this.isBusy)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		if (this.freePremiumCaseReady)
		{
			// Integer division: VIP level 1 gives 150 minutes, 2 gives 75, and 4 gives 37.
			// playerVipLevel must be at least 1.
			DataController.instance.nextFreePremiumCaseDate = DateTime.Now.AddMinutes(150 / DataController.instance.playerVipLevel);
			this.freePremiumCaseReady = false;
			this.openPremiumCase();
		}
		else
		{
			if (DataController.instance.tickets < 10)
			{
				PopupController.display(LocalizationManager.GetTranslation("warning"), LocalizationManager.GetTranslation("noticketsleft"));
				PopupController.addButton(LocalizationManager.GetTranslation("cancel"), null, PopupButtonColor.GRAY);
				PopupController.addButton(LocalizationManager.GetTranslation("buy"), delegate()
				{
					this.buttonBuyTicketsClicked();
				}, PopupButtonColor.YELLOW);
				this.currentPieces.GetComponent<RectTransform>().localPosition = Vector3.zero;
				return;
			}
			// Tickets are subtracted directly rather than through a transaction method like the
			// one coins use.
			DataController instance = DataController.instance;
			instance.tickets -= 10;
			this.openPremiumCase();
		}
	}

	private void openPremiumCase()
	{
		if (this.isBusy)
		{
			return;
		}
		this.isBusy = true;
		this.isPremiumCase = true;
		this.hideBalloons();
		this.standartPieces.gameObject.SetActive(false);
		this.premiumPieces.gameObject.SetActive(true);
		this.currentPieces = this.premiumPieces;
		this.wheelAnimator.Play("premiumCaseOpen");
		this.Invoke("startMovement", 0.5f);
	}

	private void hideBalloons()
	{
		this.standardCaseTimerBalloon.SetActive(false);
		this.standardCaseCollectBalloon.SetActive(false);
		this.premiumCaseTimerBalloon.SetActive(false);
		this.premiumCaseCollectBalloon.SetActive(false);
	}

	/// <summary>
	/// Called by Invoke after an open. From here on, Update treats the wheel as spinning.
	/// </summary>
	public void startMovement()
	{
		CaseController.isSpining = true;
		float speedSum = 0f;
		foreach (float speed in this.lastSpeeds)
		{
			speedSum += speed;
		}
		float averageSpeed = 0f;
		if (this.lastSpeeds.Count > 0)
		{
			averageSpeed = speedSum / this.lastSpeeds.Count;
			averageSpeed = Mathf.Clamp(averageSpeed, -12f, -1f);
		}
		this.spinStartTime = Time.time;
		// Spin length is a random 10 to 13 seconds; Update normalises elapsed time by this to
		// sample wheelAnimation.
		this.totalSpinDuration = UnityEngine.Random.Range(10f, 13f);
		this.spinEndTime = this.spinStartTime + this.totalSpinDuration;
		this.winningPiece = this.chooseWinningPiece(this.isPremiumCase ? this.premiumPieceDatas : this.standartPieceDatas);
		this.startPos = this.currentPieces.anchoredPosition.x;
		// The target is the winner's x plus whole strip lengths adding up to just under 10000,
		// plus a random offset between -94 and 120. Example: totalLength 2000 adds 2000 × 5 =
		// 10000, five laps. totalLength must be positive here.
		this.finalPos = this.winningPiece.transform.localPosition.x + this.totalLength * Mathf.FloorToInt(10000f / this.totalLength) + UnityEngine.Random.Range(-94f, 120f);
		// The open counts go up when the spin starts, not when the result is shown.
		if (this.isPremiumCase)
		{
			DataController.instance.premiumCaseOpenCount++;
		}
		else
		{
			DataController.instance.standardCaseOpenCount++;
		}
	}

	/// <summary>
	/// Each available car is added once per tire bought for it, so a car with three purchased tires
	/// is three times as likely as one with a single tire. With no matches, the first car in the
	/// list is returned.
	/// </summary>
	public static CarData getRandomUnlockedCar()
	{
		List<CarData> weightedCars = new List<CarData>();
		foreach (CarData carData in AllCarsController.instance.cars)
		{
			if (carData.isAvailable)
			{
				foreach (CarTire tire in AllCarsController.instance.tires)
				{
					if (DataController.instance.isGarageItemPurchased(carData.model, tire))
					{
						weightedCars.Add(carData);
					}
				}
			}
		}
		if (weightedCars.Count == 0)
		{
			return AllCarsController.instance.cars[0];
		}
		return weightedCars[UnityEngine.Random.Range(0, weightedCars.Count)];
	}

	/// <summary>
	/// Returns the first unavailable car in list order, or the last car when every car is
	/// available.
	/// </summary>
	public static CarData getNextLockedCar()
	{
		foreach (CarData car in AllCarsController.instance.cars)
		{
			if (!car.isAvailable)
			{
				return car;
			}
		}
		return AllCarsController.instance.cars[AllCarsController.instance.cars.Count - 1];
	}

	/// <summary>
	/// Clearing spinStartTime stops Update from restarting this coroutine every frame once the
	/// spin has ended.
	/// </summary>
	private IEnumerator displayResult()
	{
		MenuSoundController.stopMiniGameMusic(true);
		this.spinStartTime = 0f;
		// The one-second pause lets the strip settle before the overlay and reveal begin.
		yield return new WaitForSeconds(1f);
		this.fadeSprite.enabled = true;
		// The overlay starts fully transparent, so enabling it causes no flash before the loop
		// below sets its colour.
		this.fadeSprite.color = new Color(1f, 1f, 1f, 0f);
		CaseController.activePiece.scaleAndDisplay();
		// The revealed card goes to the player's inventory.
		CaseCardData won = CaseController.activePiece.data.cardData;
		// Star becomes the card's stage and amount its count; level and carModel are only shown on
		// the piece.
		InventoryController.instance.AddCard(new Card { type = won.type, carGroup = won.carGroup, stage = won.star, count = won.amount });
		float startTime = Time.time;
		// Alpha equals the elapsed seconds, so the black overlay rises to about 0.5 over half a
		// second (0.25 after 0.25 s).
		while (startTime + 0.5f > Time.time)
		{
			this.fadeSprite.color = new Color(0f, 0f, 0f, Time.time - startTime);
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	public static void fadeOutBG(bool startMusic)
	{
		// Runs on the controller, so the coroutine is not tied to the calling piece, which
		// reparents itself right after the call.
		CaseController.instance.StartCoroutine(CaseController.instance.fadeOutBGAnimation(startMusic));
	}

	private IEnumerator fadeOutBGAnimation(bool startMusic)
	{
		float startTime = Time.time;
		while (startTime + 0.5f > Time.time)
		{
			// Mirror of the fade-in: alpha falls from 0.5 to 0 over half a second.
			this.fadeSprite.color = new Color(0f, 0f, 0f, startTime + 0.5f - Time.time);
			yield return new WaitForEndOfFrame();
		}
		this.fadeSprite.enabled = false;
		// Tweens the strip back to x = 0 so the next spin starts from rest.
		Go.to(this.currentPieces, 0.5f, new GoTweenConfig().anchoredPosition(new Vector2(0f, 0f), false).setEaseType(GoEaseType.CircInOut));
		yield return new WaitForSeconds(0.5f);
		this.coinRain3Seconds.SetActive(false);
		this.coinRain7Seconds.SetActive(false);
		this.confettiRain2Seconds.SetActive(false);
		if (this.isPremiumCase)
		{
			this.wheelAnimator.Play("premiumCaseClose");
		}
		else
		{
			this.wheelAnimator.Play("standartCaseClose");
		}
		this.updateStandardCaseBalloons();
		this.updatePremiumCaseBalloons();
		yield return new WaitForSeconds(0.5f);
		// The only places isBusy and isSpining are cleared, which re-enables the case buttons and
		// Update's idle timer branch.
		this.isBusy = false;
		CaseController.isSpining = false;
		if (startMusic)
		{
			MenuSoundController.startMiniGameMusic();
		}
		yield break;
	}

	private void updateFreeStandardCaseTimer()
	{
		TimeSpan timeLeft = DataController.instance.nextFreeStandardCaseDate - DateTime.Now;
		// Days are folded into hours, so 1 day 2 h 3 min 4 s shows as 26:03:04.
		this.standardCaseTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours + timeLeft.Days * 24, timeLeft.Minutes, timeLeft.Seconds);
		// The ready flag is only set here and cleared when a free case is used, so once it is set
		// the timer stops updating.
		if (timeLeft.TotalSeconds <= 0.0)
		{
			this.freeStandardCaseReady = true;
			this.updateStandardCaseBalloons();
		}
	}

	private void updateStandardCaseBalloons()
	{
		this.standardCaseTimerBalloon.SetActive(!this.freeStandardCaseReady);
		this.standardCaseCollectBalloon.SetActive(this.freeStandardCaseReady);
		// The non-free text uses the literal 100, the same amount the purchase check charges.
		this.standardCasePriceLabel.text = (this.freeStandardCaseReady ? LocalizationManager.GetTranslation("free") : ("© " + 100));
	}

	private void updateFreePremiumCaseTimer()
	{
		TimeSpan timeLeft = DataController.instance.nextFreePremiumCaseDate - DateTime.Now;
		this.premiumCaseTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours + timeLeft.Days * 24, timeLeft.Minutes, timeLeft.Seconds);
		if (timeLeft.TotalSeconds <= 0.0)
		{
			this.freePremiumCaseReady = true;
			this.updatePremiumCaseBalloons();
		}
	}

	private void updatePremiumCaseBalloons()
	{
		this.premiumCaseTimerBalloon.SetActive(!this.freePremiumCaseReady);
		this.premiumCaseCollectBalloon.SetActive(this.freePremiumCaseReady);
		// Shows 10, the ticket price the premium purchase check uses.
		this.premiumCasePriceLabel.text = (this.freePremiumCaseReady ? LocalizationManager.GetTranslation("free") : ("® " + 10));
	}

	/// <summary>
	/// While idle, the free-case timers refresh about once a second, each on its own throttle.
	/// </summary>
	private void Update()
	{
		// Idle branch: each timer updates only while its case is not yet free, on its own
		// one-second throttle.
		if (!CaseController.isSpining)
		{
			if (!this.freeStandardCaseReady && this.lastTimerUpdate < Time.time - 1f)
			{
				this.lastTimerUpdate = Time.time;
				this.updateFreeStandardCaseTimer();
			}
			if (!this.freePremiumCaseReady && this.lastPremiumTimerUpdate < Time.time - 1f)
			{
				this.lastPremiumTimerUpdate = Time.time;
				this.updateFreePremiumCaseTimer();
			}
			return;
		}
		// A spinStartTime of 0 marks the pause between the spin ending and the reveal.
		if (this.spinStartTime > 0f)
		{
			if (Time.time < this.spinEndTime)
			{
				float previousX = this.currentPieces.anchoredPosition.x;
				// Position = startPos − curve(t) × (finalPos + startPos), wrapped by totalLength.
				// When the curve reaches 1, x is −finalPos. Example: startPos 0, finalPos 10300
				// and totalLength 2000 end at −10300 % 2000 = −300, since C# % keeps the
				// dividend's sign.
				this.currentPieces.anchoredPosition = new Vector2((this.wheelAnimation.Evaluate((Time.time - this.spinStartTime) / this.totalSpinDuration) * -1f * (this.finalPos + this.startPos) + this.startPos) % this.totalLength, this.currentPieces.anchoredPosition.y);
				// Pixels per second, positive while the strip moves left; it drives the tick sound
				// below.
				this.currentWheelVelocity = (previousX - this.currentPieces.anchoredPosition.x) / Time.deltaTime;
			}
			else
			{
				// StartCoroutine runs displayResult up to its first yield at once, so
				// spinStartTime is already 0 on the next frame.
				this.StartCoroutine(this.displayResult());
			}
			// Below 500 px/s, ticks follow the pin: it arms when rotated into 200–350° and ticks
			// when it swings back within 20° of zero.
			if (this.currentWheelVelocity < 500f)
			{
				if (!this.topPinShouldSound && this.topPin.localEulerAngles.z > 200f && this.topPin.localEulerAngles.z < 350f)
				{
					this.topPinShouldSound = true;
				}
				if (this.topPinShouldSound && (this.topPin.localEulerAngles.z < 20f || this.topPin.localEulerAngles.z > 350f))
				{
					this.topPinShouldSound = false;
					MenuSoundController.instance.playFromPool(AudioType.UI_MINIGAMETICK);
				}
			}
			else if (this.nextPinSoundTime < Time.time)
			{
				MenuSoundController.instance.playFromPool(AudioType.UI_MINIGAMETICK);
				// Faster, ticks are timed: at 2463 px/s the next one comes 0.1 s later.
				this.nextPinSoundTime = Time.time + 246.3f / this.currentWheelVelocity;
			}
		}
		// The bottom pin mirrors the top one by negating its y, angles and scale on every spinning
		// frame.
		this.bottomPin.localPosition = new Vector3(this.topPin.localPosition.x, -this.topPin.localPosition.y, this.topPin.localPosition.z);
		this.bottomPin.localEulerAngles = -this.topPin.localEulerAngles;
		this.bottomPin.localScale = -this.topPin.localScale;
	}

	public GameObject container;

	public RectTransform standartPieces;

	public RectTransform premiumPieces;

	public Transform topPin;

	public Transform bottomPin;

	public GameObject coinRain7Seconds;

	public GameObject coinRain3Seconds;

	public GameObject confettiRain2Seconds;

	public Image fadeSprite;

	public Animator wheelAnimator;

	public AnimationCurve wheelAnimation;

	public GameObject premiumCaseTimerBalloon;

	public GameObject premiumCaseCollectBalloon;

	public GameObject standardCaseTimerBalloon;

	public GameObject standardCaseCollectBalloon;

	public Text premiumCaseTimeLabel;

	public Text standardCaseTimeLabel;

	public Text premiumCasePriceLabel;

	public Text standardCasePriceLabel;

	/// <summary>
	/// Chance is the integer weight each entry gets in chooseWinningPiece's pool.
	/// </summary>
	[Header("Pieces and Colors")]
	public CasePieceData[] standartPieceDatas;

	public CasePieceData[] premiumPieceDatas;

	/// <summary>
	/// These sprites are read by CasePiece when it prepares and reveals itself.
	/// </summary>
	[Header("Sprites")]
	public Sprite cardSpeedSprite;

	public Sprite cardAccelerationSprite;

	public Sprite cardHandlingSprite;

	public Sprite cardBrakeSprite;

	public Sprite cardNitroSprite;

	public Sprite cardBlueprintSprite;

	public Sprite carUnknownSprite;

	public Sprite iconSpeedSprite;

	public Sprite iconAccelerationSprite;

	public Sprite iconHandlingSprite;

	public Sprite iconBrakeSprite;

	public Sprite iconNitroSprite;

	public Sprite iconBlueprintSprite;

	public Sprite groupScooterSprite;

	public Sprite groupEnduroSprite;

	public Sprite groupCruiserSprite;

	public Sprite groupCitySprite;

	public Sprite groupSportSprite;

	public Sprite iconStar;

	public Sprite iconStarNull;

	public static CarData unlockedCarModel;

	public static CarTire unlockedTireModel;

	[HideInInspector]
	public float totalLength;

	[HideInInspector]
	public RectTransform currentPieces;

	/// <summary>
	/// Static so other code can ask whether a spin or reveal is running; it is set in startMovement
	/// and cleared in fadeOutBG.
	/// </summary>
	public static bool isSpining;

	[HideInInspector]
	public bool isBusy;

	private float spinStartTime;

	private float totalSpinDuration;

	private float spinEndTime;

	private CasePiece winningPiece;

	private bool topPinShouldSound;

	private float nextPinSoundTime;

	private float currentWheelVelocity;

	/// <summary>
	/// finalPos and startPos are fixed for one spin by startMovement and read each frame by Update.
	/// </summary>
	private float finalPos;

	private float startPos;

	private float swipeStartWorldPosX;

	private float swipeStartTransformPosX;

	private List<float> lastSpeeds;

	private bool isPremiumCase;

	/// <summary>
	/// Set by the timer updates when the cooldown has passed, and cleared when the free case is
	/// used.
	/// </summary>
	private bool freeStandardCaseReady;

	private bool freePremiumCaseReady;

	private float lastTimerUpdate;

	private float lastPremiumTimerUpdate;

	private const int standardCasePrice = 100;

	private const int premiumCasePrice = 10;

	private static CaseController _instance;

	/// <summary>
	/// Set by CasePiece's trigger; this is the piece displayResult reveals.
	/// </summary>
	public static CasePiece activePiece = null;
}
