/*
 * Runs a countdown prompt that offers to spend tickets, either to continue after a failure (1
 * ticket) or to skip a race (5 tickets). While the component is enabled, Update drains the timer
 * and cancels automatically at zero. display resets the timer to 4 seconds, and a ticket purchase
 * in the shop resets it to 8. Having too few tickets pauses time and opens the shop; hide sets
 * timeScale back to 1.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class ExtraLifeUIController : MonoBehaviour {

	public Animator animator;

	public Image timerProgressFG;
	public Text messageLabel, ticketLabel;
	public GameObject lifeIcon, skipIcon;

	public static float timerDuration = 4;

	private float timerLeft;
	private bool isRace;

    // Singleton instance
    private static ExtraLifeUIController _instance;
    public static ExtraLifeUIController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType <ExtraLifeUIController>();
            }
            return _instance;
        }
    }

    public static bool isOpen {
        get {
            return instance.enabled;
        }
    }

    void Awake() {
        _instance = this;
    }

	void OnEnable() {
		ShopManager.ticketPurchased += ticketPurchased;
	}

	void OnDisable() {
		ShopManager.ticketPurchased -= ticketPurchased;
	}

	private void ticketPurchased() {
		// Also raises timerDuration, so the fill bar restarts full. display sets it back to 4 next
		// time.
		timerLeft = timerDuration = 8;
	}

	public void buttonContinueClicked(){
		int ticketsNeeded = isRace ? 5 : 1;
		if (DataController.instance.tickets < ticketsNeeded) {
			// With timeScale at 0, Time.deltaTime is 0, so the countdown in Update freezes while
			// the shop is open.
			Time.timeScale = 0;
			ShopManager.instance.Display(StoreTypes.Cases);
		} else {
			hide();
			GameController.instance.playerContinuesWithTicket(isRace);
		}
	}
		
	public void buttonCancelClicked(){
		hide();
		if (isRace) {
			GameController.instance.displayRaceEnd(false);
		} else {
			GameController.instance.endGame();
		}
	}

	void Update() {
		if (timerLeft > 0) {
			// Example: 3 seconds left of 4 gives a fill of 0.75.
			timerProgressFG.fillAmount = timerLeft / timerDuration;
			timerLeft = timerLeft - Time.deltaTime;
		} else {
			// buttonCancelClicked calls hide, which disables the component, so this runs only once
			// after the timer runs out.
			buttonCancelClicked();
		}
	}

	public void display(bool skipRace = false) {
		isRace = skipRace;
		if (isRace) {
			messageLabel.text = LocalizationManager.GetTranslation("skipraceconfirm");
			ticketLabel.text = "5®";
			skipIcon.SetActive(true);
			lifeIcon.SetActive(false);
		} else {
			messageLabel.text = LocalizationManager.GetTranslation("secondchance");
			ticketLabel.text = "1®";
			skipIcon.SetActive(false);
			lifeIcon.SetActive(true);
		}
		enabled = true;	
		timerDuration = 4;
		timerLeft = timerDuration;
		animator.Play("extraLifeAppear");
	}

	public void hide(){
		Time.timeScale = 1;
		enabled = false;
		animator.Play("extraLifeDisappear");
	}
}
