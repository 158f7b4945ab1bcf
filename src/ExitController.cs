/*
 * Shows and hides an exit dialog, and fills a fixed set of promoted-app slots from synced
 * settings. The slots refresh whenever SyncedData raises settingsReady or exitAppsChanged while
 * this component is enabled. Each filled slot gets a name, an icon loaded through a cache, and a
 * click handler that opens that app's URL. The exit button quits through Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitController : MonoBehaviour {

	public GameObject container;

    public GameObject exitAppsContainer;
    public ExitAppUI[] exitAppsUI;

    // Singleton instance
    private static ExitController _instance;
    public static ExitController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType <ExitController>();
            }
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
    }

	void OnEnable() {
		SyncedData.settingsReady += updateApps;
		SyncedData.exitAppsChanged += updateApps;
	}

	void OnDisable() {
		SyncedData.settingsReady -= updateApps;
		SyncedData.exitAppsChanged -= updateApps;
	}

	public bool isOpen {
		get {
			return container.activeSelf;
		}
	}

	public void display(){
		container.SetActive(true);
	}

	public void buttonExitClicked(){
		Application.Quit ();
	}

	public void hide(){
		container.SetActive(false);
	}

    public void buttonCancelClicked() {
        hide();
    }

    private void updateApps() {
        for (int i=0; i<exitAppsUI.Length; i++) {
            if (ApplicationController.instance.syncedData.exitApps.Count > i) {
                // Copied on each pass so each delegate captures its own slot index. The loop
                // variable i is shared, and it would be past the end by the time the callbacks
                // run.
                int index = i;
                exitAppsUI[i].name.text = ApplicationController.instance.syncedData.exitApps[i].name;
                Utilities.loadImageWithCache(ApplicationController.instance.syncedData.exitApps[i].icon, this, delegate(Texture2D texture) {
                    // The slot is shown only once the icon arrives. A missing texture or RawImage
                    // hides the slot instead.
                    if (exitAppsUI[index].icon != null && texture != null) {
                        exitAppsUI[index].icon.texture = texture;
                        exitAppsUI[index].container.SetActive(true);
                    } else {
                        exitAppsUI[index].container.SetActive(false);
                    }
                });

                // Cleared first because updateApps runs on every settings event. Without this,
                // listeners would stack and one click would open several URLs.
                exitAppsUI[i].button.onClick.RemoveAllListeners();
                exitAppsUI[i].button.onClick.AddListener(delegate {
                    Application.OpenURL(ApplicationController.instance.syncedData.exitApps[index].url);
                });
            } else {
                exitAppsUI[i].container.SetActive(false);
            }
        }

        // Display apps if any enabled
        exitAppsContainer.SetActive(ApplicationController.instance.syncedData.exitApps.Count != 0);
    }
}

[System.Serializable]
public class ExitAppUI {
    public GameObject container;
    public Button button;
    public Text name;
    public RawImage icon;
}
