/*
 * Shows a modal popup with a title, a message and a set of pooled buttons. display first hides any
 * open popup, which returns its buttons to the pool, then a coroutine waits for the end of the
 * frame before showing the container, setting the text and playing the popup sound. addButton
 * moves a button from usableButtons to activeButtons and wires a click listener, and hide moves
 * every active button back. Buttons must be added after display, because display's synchronous
 * hide would otherwise clear them.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupController : MonoBehaviour {
	public GameObject container;
	public Text titleLabel;
	public Text messageLabel;
	public Sprite yellowSprite;
	public Sprite graySprite;
	public System.Collections.Generic.List<PopupButton> usableButtons;
	public System.Collections.Generic.List<PopupButton> activeButtons;
	private static PopupController _instance;
	public static PopupController instance {
		get {
			// Falls back to a scene search when Awake has not yet stored the instance.
			if(_instance == null) _instance = GameObject.FindObjectOfType<PopupController>();
			return _instance;
		}
	}
	public static bool isOpen { get { return instance.container.activeSelf; } }

	void Awake() {
		_instance = this;
	}
	public IEnumerator displayDelayed(string title, string message) {
		// The popup is shown only after the current frame finishes, so text and visibility change
		// together at end of frame.
		yield return new WaitForEndOfFrame();
		instance.container.SetActive(true);
		instance.titleLabel.text = title;
		instance.messageLabel.text = message;
		MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
	}
	public static void display(string title, string message) {
		// Hiding first clears buttons left over from a previous popup. Buttons added right after
		// this call survive, because the coroutine only touches the container and labels.
		hide();
		instance.StartCoroutine(instance.displayDelayed(title, message));
	}
	public static void hide() {
		instance.container.SetActive(false);
		foreach(PopupButton pb in instance.activeButtons) {
			// Pooled buttons are reused, so their old listeners are stripped here. Otherwise a
			// later popup's button would also fire earlier delegates.
			pb.buttonSprite.GetComponent<Button>().onClick.RemoveAllListeners();
			pb.gameObject.SetActive(false);
			instance.usableButtons.Add(pb);
		}
		instance.activeButtons.Clear();
	}
	public void buttonCloseClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		hide();
	}
	public static void addButton(string text, UnityEngine.Events.UnityAction buttonDelegate = null, PopupButtonColor color = PopupButtonColor.YELLOW) {
		// Always takes the first pooled button. An empty pool makes this index access throw, so
		// the pool must hold at least as many buttons as one popup uses.
		PopupButton pb = instance.usableButtons[0];
		instance.usableButtons.Remove(pb);
		instance.activeButtons.Add(pb);
		pb.buttonLabel.text = text;
		pb.gameObject.SetActive(true);
		// Moving the button to the end of its parent keeps buttons in the order they were added.
		pb.gameObject.transform.SetAsLastSibling();
		pb.buttonSprite.GetComponent<Button>().onClick.AddListener(() => {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			// The popup closes before the delegate runs, so a delegate that opens a new popup with
			// new buttons is not closed by this click.
			hide();
			if(buttonDelegate != null) buttonDelegate();
		});
		// Any colour other than YELLOW gets the gray sprite.
		if(color == PopupButtonColor.YELLOW) pb.buttonSprite.sprite = instance.yellowSprite;
		else pb.buttonSprite.sprite = instance.graySprite;
	}
}

[System.Serializable]
public class PopupButton {
	public GameObject gameObject;
	public Image buttonSprite;
	public Text buttonLabel;
	public delegate void ButtonDelegate();
	public ButtonDelegate buttonDelegate;
}
