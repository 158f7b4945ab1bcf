/*
 * Runs the sign-in panel. display refreshes the photo and button states and then shows the
 * container. buttonLoginClicked passes authenticationSucceeded and authenticationFailed to
 * SignIn.Authenticate as callbacks. Each callback writes the result into
 * ApplicationController.isLoggedIn and DataController.rejectedSignIn, then redraws the buttons and
 * calls ApplicationController.userProfileChanged. updateButtons reads the shared isLoggedIn flag,
 * so any change to that flag shows up at the next refresh. isOpen reflects only whether the
 * container object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;
using Services;


/// <summary>
/// Play centre controller. Giriş durumuna göre giriş, lider tablosu ve başarım butonlarını güncelleyen panel.
/// </summary>
public class PlayCenterController : MonoBehaviour {
	
	public GameObject container;
	public GameObject loginButtonGO;
	public GameObject missionButtonGO;
	public GameObject signoutIconGO;
	
	public Button leaderbordButton;
	public Button achievementButton;
	public Button missionButton;
	
	public RawImage userPhoto;
	public Texture2D defaultPhoto;
	public Text userName;
	public Text loginLabel;
	public Text logedLabel;
	public Image loginIcon;
	public Image leaderboardIcon;
	public Image achievementsIcon;
	public Sprite googleLoginSprite;
	public Sprite leaderboardSprite;
	public Sprite achievementsSprite;
	public Sprite gamecenterLoginSprite;
	public Sprite leaderboardSpriteIos;
	public Sprite achievementsSpriteIos;
	
	private TaskAfterSignIn taskAfterSignIn;
	
	
	static PlayCenterController _instance;
	public static PlayCenterController instance {
		get {
			if (_instance == null) _instance = FindObjectOfType<PlayCenterController>();
			return _instance;
		}
	}
	
	public static bool isOpen {
		// This goes through instance, so it looks the panel up in the scene if no instance has
		// been stored yet.
		get { return instance.container.activeSelf; }
	}
	
	// Use this for initialization
	void Start () {
		// The instance is stored only at Start, so earlier calls to instance fall back to
		// FindObjectOfType.
		_instance = this;
		updateButtons();
	}
	
	void OnEnable ()
	{
	}
	void OnDisable () {
	}
	
	void authenticationSucceeded(string userId) {
		updateGoogleProfile();
		
		ApplicationController.isLoggedIn = true;
		// A successful sign-in clears the rejected flag that authenticationFailed sets.
		DataController.instance.rejectedSignIn = false;
		updateButtons();
		ApplicationController.userProfileChanged();
		
		taskAfterSignIn = TaskAfterSignIn.NONE;
	}
	
	void authenticationFailed(int error) {
		Debug.Log("auth_fail");
		ApplicationController.isLoggedIn = false;
		DataController.instance.rejectedSignIn = true;
		
		updateButtons();
		ApplicationController.userProfileChanged();
	}
	
	void updateGoogleProfile() {
		// The profile image is always reset to the default texture here, whatever the sign-in
		// state.
		userPhoto.texture = defaultPhoto;
	}
	
	IEnumerator updatePicture(string playerImageURL) {
		WWW www = new WWW(playerImageURL);
		yield return www;
		// A downloaded picture is used only when there is no error and it is larger than 8 pixels
		// on both sides, and otherwise the current texture stays.
		if(www.error == null && www.texture != null && www.texture.width > 8 && www.texture.height > 8) {
			ApplicationController.playerImageTexture = www.texture;
			userPhoto.texture = ApplicationController.playerImageTexture;
		}
	}
	
	public void updateButtons() {
		
		// Labels are fetched from LocalizationManager on every call, so a language change appears
		// the next time the buttons are refreshed.
		loginLabel.text = LocalizationManager.GetTranslation("login");
		logedLabel.text= LocalizationManager.GetTranslation("connected");
		
		loginIcon.sprite = googleLoginSprite;
		// SetNativeSize resizes each icon to its sprite's pixel size after the sprite is swapped.
		loginIcon.SetNativeSize();
		
		
		leaderboardIcon.sprite =leaderboardSprite;
		leaderboardIcon.SetNativeSize();
		
		achievementsIcon.sprite = achievementsSprite;
		achievementsIcon.SetNativeSize();
					
		// Leaderboard, achievement and mission buttons are clickable only while logged in, and the
		// login button and sign-out icon swap visibility.
		if(ApplicationController.isLoggedIn) {
			signoutIconGO.SetActive(true);
			loginButtonGO.SetActive(false);
			
			leaderbordButton.interactable = true;
			achievementButton.interactable = true;
			missionButton.interactable = true;
		}
		else {
			signoutIconGO.SetActive(false);
			loginButtonGO.SetActive(true);
			
			leaderbordButton.interactable = false;
			achievementButton.interactable = false;
			missionButton.interactable = false;
		}
	}
	
	public void buttonLoginClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			
		taskAfterSignIn = TaskAfterSignIn.NONE;
		SignIn.Authenticate(authenticationSucceeded, authenticationFailed);
	}
	public void buttonSignoutClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
	}
	
	public void buttonHighScoresClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
	}
	
	public void buttonAchievementsClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
	}
	
	public void buttonQuestsClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		// Opening quests stores the current timestamp in DataController.featureUsageQuests.
		DataController.instance.featureUsageQuests = Utilities.currentTimestamp;
	}
	
	public static void display() {
		// Data is refreshed before the container is activated, so the panel never appears with
		// stale state.
		instance.updateGoogleProfile();
		instance.updateButtons();
		
		instance.container.SetActive(true);
	}
	
	public void buttonCloseClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			
		hide();
	}
	
	public void hide(){
		container.SetActive(false);
	}
}
