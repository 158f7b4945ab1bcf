/*
 * Shows a popup about a free car one frame late, through a coroutine. The duration is put into a
 * localized message and a UI sound plays. Closing only deactivates the container.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FreeCarPopupController : MonoBehaviour {

    public Text messageLabel;
    public RawImage carTexture;
    public GameObject container;

    // Singleton instance
    private static FreeCarPopupController _instance;
    public static FreeCarPopupController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType <FreeCarPopupController>();
            }
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
    }


    public static void hide() {
        instance.container.SetActive(false);
    }

    public void buttonCloseClicked() {
        hide();
    }

    public IEnumerator displayDelayed(string carModel, int duration) {

        // Wait so that preview card has been rendered
        yield return new WaitForEndOfFrame();

        instance.container.SetActive(true);
        // Replaces the exact token " % 1", with its spaces, in the translation. A translation
        // without that token stays unchanged.
        instance.messageLabel.text = I2.Loc.LocalizationManager.GetTranslation("freecardescription").Replace(" % 1", duration.ToString());

        // Audio
        MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
    }

    public static void display(string carModel, int duration) {
        // The coroutine runs on the singleton, so an active instance must exist in the scene.
        instance.StartCoroutine(instance.displayDelayed(carModel, duration));
    }
}
