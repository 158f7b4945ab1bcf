/*
 * A tutorial overlay for the driving controls and for the front lift, high speed and nitro hints.
 * A static display call loads the prefab from Resources once and points instance at it. For the
 * three hints, it also raises tutorialVisibilityChanged, then shows the panel and fades out the
 * engine sound. Each hint's button handler reverses this and clears the hint's DataController
 * flag. The controls panel is a step machine: Start shows step 1, each buttonClicked advances one
 * step, and step 3 closes the panel. Its waits and tweens run on unscaled time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
	
	public static GameObject containerGO;
	public static TutorialController instance;

	public GameObject controlsGO;
	public GameObject highSpeedGO;
	public GameObject frontLiftGO;
	public GameObject nitroGO;

	public GameObject bgGO;
	public GameObject gasBGGO;
	public GameObject gasLabelGO;
	public Text gasLabel;
	public GameObject brakeBGGO;
	public GameObject brakeLabelGO;
	public Text brakeLabel;
	public Text descriptionLabel;
	public Transform phoneTransform;
	public GameObject carIconGO;

	public GameObject buttonGO;

	/// <summary>
	/// Controls tutorial step: 1 is gas and brake, 2 is steering, 3 closes the panel, and higher
	/// values show nothing.
	/// </summary>
	private int tutorialStep = 1;

	public delegate void TutorialEndedDelegate();
	public delegate void tutorialVisibilityChangedDelegate(TutorialStep step);

	public static event tutorialVisibilityChangedDelegate tutorialVisibilityChanged;
	public static event TutorialEndedDelegate tutorialEnded;
	public static event TutorialEndedDelegate frontLiftTutorialEnded;
	public static event TutorialEndedDelegate highSpeedTutorialEnded;
	public static event TutorialEndedDelegate nitroTutorialEnded;
	
	public static bool isOpen
	{
		// False before any instance exists; otherwise true while any of the four panels is active.
		get {
			if (instance == null) {
				return false;
			}

			if (instance.controlsGO.activeSelf || instance.highSpeedGO.activeSelf || instance.frontLiftGO.activeSelf || instance.nitroGO.activeSelf) {
				return true;
			}

			return false;
		}
	}
	
	public static void closeActiveTutorial()
	{
		if (instance == null) {
			return;
		}

		// Only the first active panel in this order is closed, as if its button had been pressed.
		if (instance.controlsGO.activeSelf) {
			instance.buttonClicked();
		} else if (instance.frontLiftGO.activeSelf) {
			instance.frontLiftButtonClicked();
		} else if (instance.highSpeedGO.activeSelf) {
			instance.highSpeedButtonClicked();
		} else if (instance.nitroGO.activeSelf) {
			instance.nitroButtonClicked();
		} 
	}
	               
	public void Start()
	{	
		// Claims the static instance and begins step 1 of the controls animation as soon as the
		// object starts.
		instance = this;
		displayStep ();
	}
	
	void OnEnable()
	{
		// The nitro input closes the nitro hint only while the hint is shown. The handler is
		// removed on disable, so a disabled tutorial does not react.
		InputController.nitroPressed += nitroPressed;	
	}
	
	void OnDisable()
	{
		InputController.nitroPressed -= nitroPressed;
	}
	
	
	
	void frontLiftPressed()
	{
		if (frontLiftGO.activeSelf) {
			frontLiftButtonClicked();
		}
	}
	
	void nitroPressed()
	{
		if(nitroGO.activeSelf){
			nitroButtonClicked();
		}
	}
	
	static void loadIfNeeded() {
		// The prefab is instantiated only while no container exists; instance is read from the
		// container again on each call.
		if (containerGO == null) {
			containerGO = (GameObject)Instantiate(Resources.Load("UI/Tutorial") as GameObject);
		}
		instance = containerGO.GetComponent<TutorialController> ();
	}
	
	public static void displayControls() {
		loadIfNeeded();
		instance.controlsGO.SetActive(true);
		SoundController.instance.fadeOutCarEngineVolume();
	}
	
	public static void displayfrontLift() {
		loadIfNeeded();

		// Listeners learn which hint is about to show before its panel is activated.
		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.FRONTLIFT);
		}

		instance.frontLiftGO.SetActive(true);
		SoundController.instance.fadeOutCarEngineVolume();
	}
	
	public static void displayNitro() {
		loadIfNeeded();

		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.NITRO);
		}

		instance.nitroGO.SetActive(true);
		SoundController.instance.fadeOutCarEngineVolume();
	}
	
	public static void displayHighSpeed() {
		loadIfNeeded();

		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.HIGHSPEED);
		}

		instance.highSpeedGO.SetActive(true);
		SoundController.instance.fadeOutCarEngineVolume();
	}

	public void buttonClicked()
	{ 
		if (MenuSoundController.instance != null) {
			MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		}

		// Analytics are sent only when leaving step 1 or step 2; after that the step is advanced
		// and redrawn.
		if (tutorialStep == 1) {
			GGAnalytics.instance.SendTutorialEvents("accelerate_and_brake", 1);
		} else if (tutorialStep == 2) {
			GGAnalytics.instance.SendTutorialEvents("steer_controls", 2);
		}

		this.tutorialStep++;
		this.displayStep ();
	}
	
	public void frontLiftButtonClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		// Each hint handler undoes its display call: it hides the panel, notifies listeners,
		// brings the engine sound back and clears the hint's DataController flag.
		frontLiftGO.SetActive(false);
		if(frontLiftTutorialEnded != null){
			frontLiftTutorialEnded();
		}
		SoundController.instance.fadeInCarEngineVolume();
		DataController.instance.shouldDisplayTutorialForFrontLift = false;
	}
	
	public void nitroButtonClicked()
	{	
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		nitroGO.SetActive(false);
		if(nitroTutorialEnded != null){
			nitroTutorialEnded();
		}
		SoundController.instance.fadeInCarEngineVolume();
		DataController.instance.shouldDisplayTutorialForNitro = false;
	}
	
	public void highSpeedButtonClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		highSpeedGO.SetActive(false);
		if(highSpeedTutorialEnded != null){
			highSpeedTutorialEnded();
		}
		SoundController.instance.fadeInCarEngineVolume();
		DataController.instance.shouldDisplayTutorialForHighSpeed = false;
	}

	private void displayStep ()
	{
		if (tutorialStep == 1) {
			StartCoroutine(displayStep1Animation());
		} else if (tutorialStep == 2){
			StartCoroutine(displayStep2Animation());
		} else if (tutorialStep == 3) {
			// Step 3 hides the controls panel and backdrop, raises tutorialEnded and clears the
			// controls flag. The loops for steps 1 and 2 end on their own once tutorialStep moves
			// on.
			controlsGO.SetActive(false);
			bgGO.SetActive(false);
			if(tutorialEnded != null){
				tutorialEnded();
			}
			DataController.instance.shouldDisplayTutorialForControls = false;
		}
	}

	private IEnumerator displayStep1Animation ()
	{
		descriptionLabel.text = "You can accelerate by touching bottom right and brake by touching bottom left part of the screen.";

		// One 3-second cycle. After 1.5 s the brake side is highlighted and the gas label is
		// dimmed to alpha 128 of 255. After another 1.5 s the gas side is highlighted again and
		// the continue button appears. Each change checks the step again, because the button may
		// advance it during a wait.
		while (tutorialStep == 1) {
			yield return StartCoroutine(WaitForRealSeconds(1.5f));
			if (tutorialStep == 1) {
				gasBGGO.SetActive (false);
				brakeBGGO.SetActive (true);
				gasLabel.color = new Color32 (255, 255, 255, 128);
				brakeLabel.color = Color.white;
			}

			yield return StartCoroutine(WaitForRealSeconds(1.5f));
			if (tutorialStep == 1) {
				gasBGGO.SetActive(true);
				brakeBGGO.SetActive(false);
				gasLabel.color = Color.white;
				brakeLabel.color = new Color32 (255, 255, 255, 128);
				buttonGO.SetActive (true);
			}
		}
	}

	private IEnumerator displayStep2Animation ()
	{
		// Clears the step 1 visuals and shows the car icon before the steering loop starts.
		buttonGO.SetActive (false);
		gasBGGO.SetActive (false);
		brakeBGGO.SetActive (false);
		gasLabelGO.SetActive (false);
		brakeLabelGO.SetActive (false);
		carIconGO.SetActive (true);
		descriptionLabel.text = "You can steer the car by rotating your phone";

		// A 4-second cycle on unscaled time. The phone tilts to -10° as the car slides to x 100
		// over 1 s, then to +10° and x -100 over 2 s, then back to 0 over 1 s. The button appears
		// after the first full cycle.
		while (tutorialStep == 2) {
			Go.to (phoneTransform, 1f, new GoTweenConfig ().localRotation (new Vector3 (0f, 0f, -10f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineOut));
			Go.to (carIconGO.transform, 1f, new GoTweenConfig ().localPosition (new Vector3 (100f, -40f, 0f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

			yield return StartCoroutine(WaitForRealSeconds(1f));

			Go.to (phoneTransform, 2f, new GoTweenConfig ().localRotation (new Vector3 (0f, 0f, 10f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineInOut));
			Go.to (carIconGO.transform, 2f, new GoTweenConfig ().localPosition (new Vector3 (-100f, -40f, 0f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

			yield return StartCoroutine(WaitForRealSeconds(2f));

			Go.to (phoneTransform, 1f, new GoTweenConfig ().localRotation (new Vector3 (0f, 0f, 0f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineIn));
			Go.to (carIconGO.transform, 1f, new GoTweenConfig ().localPosition (new Vector3 (0f, -40f, 0f), false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			yield return StartCoroutine(WaitForRealSeconds(1f));

			if (tutorialStep == 2) {
				buttonGO.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Waits by checking realtimeSinceStartup each frame, which Time.timeScale does not affect, so
	/// the tutorial keeps animating even with a time scale of zero.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time){  
		float start= Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start+time)
		{
			yield return null;
		}
	}  
}
