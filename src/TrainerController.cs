/*
 * A trainer dialogue overlay. display starts a coroutine that queues localized lines for a
 * training type and clears that type's DataController flag. It then fades in the box and the
 * dimmed background, can spotlight a target through a mask material, and types the first line.
 * Each next-button press either skips the typing in progress or types the next queued line. An
 * empty queue fades the view out and deactivates the container, which is the state isOpen reports.
 * A single instance is shared through a static accessor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RedBlueGames.Tools.TextTyper;

/// <summary>
/// Handles trainer view.
/// </summary>
public class TrainerController : MonoBehaviour {

	public GameObject container;
	public CanvasGroup boxGroup;
	public Image background;
	public Text label;
	public TextTyper textTyper;
	public Camera uiCamera;
	public Material maskMaterial;
	public AudioClip printSound;
	public Image garageButton;

	private TrainingTypes currentType;
	private Queue<string> dialogueLines = new Queue<string>();
	private bool hiding;

	/// <summary>
	/// True while the container is active, from early in displayDelayed until hideDelayed finishes.
	/// </summary>
	public static bool isOpen
	{
		get { return instance.container.activeSelf; }
	}

	private static TrainerController _instance;

	public static TrainerController instance
	{
		// Falls back to a scene search when Awake has not yet stored an object.
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<TrainerController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Attach the instance manually for editor safety.
	/// </summary>
	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Display the whole UI
	/// </summary>
	public static void display(TrainingTypes type, Graphic target = null, float radius = 60f, bool right = true)
	{
		// Runs on the shared instance, so callers need no reference; the call returns at once and
		// the fade begins about half a second later.
		instance.StartCoroutine(instance.displayDelayed(type, target, radius, right));
	}

	IEnumerator displayDelayed(TrainingTypes type, Graphic target, float radius, bool right)
	{
		bool bgAnim = true;

		currentType = type;
		// With a target, the spotlight replaces the background fade-in and the dim jumps straight
		// to 0.8. Without a target, the mask material is removed to give a plain dim.
		if (target != null) {
			bgAnim = false;	
		} else {
			background.material = null;
		}

		if (right) {
			container.transform.localScale = new Vector3(1f, 1f, 1f);
			label.transform.localScale = new Vector3(1f, 1f, 1f);
			background.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			container.transform.localScale = new Vector3(-1f, 1f, 1f);
			label.transform.localScale = new Vector3(-1f, 1f, 1f);
			background.transform.localScale = new Vector3(-1f, 1f, 1f);
		}

		label.text = "";
		// Each branch appends its lines to the queue in order. Most branches also clear the
		// DataController flag for their type, but SelfMoto, Boss and NewMap leave every flag
		// unchanged.
		if (currentType == TrainingTypes.Controls) {
			// The [name] placeholder in the first line becomes the player's name wrapped in a blue
			// color tag.
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_1").Replace("[name]", "<color=#3366FF>" + DataController.instance.playerName + "</color>"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_2"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_3"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_4"), "#FF9933"));
			DataController.instance.shouldDisplayTrainerForScenario = false;
		} else if (currentType == TrainingTypes.Map) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_5"), "#FF9933"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_6"), "#FF9933"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_7"));
			DataController.instance.shouldDisplayTrainerForMap = false;
		} else if (currentType == TrainingTypes.FreeMode) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_8"), "#FF9933"));
			DataController.instance.shouldDisplayTrainerForFreeMode = false;
		} else if (currentType == TrainingTypes.PoliceMode) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_9"), "#3366FF"));
			DataController.instance.shouldDisplayTrainerForPoliceMode = false;
		} else if (currentType == TrainingTypes.CustomizableMode) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_10"), "#3366FF"));
			DataController.instance.shouldDisplayTrainerForCustomizableMode = false;
		} else if (currentType == TrainingTypes.OnlineMode) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_11"), "#89FF33"));
			DataController.instance.shouldDisplayTrainerForOnlineMode = false;
		} else if (currentType == TrainingTypes.CaseOpen) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_12"), "#FF9933"));
			DataController.instance.shouldDisplayTrainerForCaseOpen = false;
		} else if (currentType == TrainingTypes.Police) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_13"), "#3366FF"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_14"), "#3366FF"));
			DataController.instance.shouldDisplayTrainerForPolice = false;
		} else if (currentType == TrainingTypes.Upgrade) {
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_15"), "#FF9933"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_16"), "#FF9933"));
			DataController.instance.shouldDisplayTrainerForUpgrade = false;
		} else if (currentType == TrainingTypes.SelfMoto) {
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_17"));
		} else if (currentType == TrainingTypes.Boss) {
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_18"));
		} else if (currentType == TrainingTypes.NewMap) {
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_19"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_20"), "#FF9933"));
		} else if (currentType == TrainingTypes.FinalRace) {
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_21"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_22"), "#FF9933"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_23"), "#FF9933"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_24"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_25"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_26"), "#FF9933"));
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_27"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_28"), "#3366FF"));
			DataController.instance.shouldDisplayTrainerForFinalRace = false;
		} else if (currentType == TrainingTypes.TheEnd) {
			dialogueLines.Enqueue(I2.Loc.LocalizationManager.GetTranslation("training_29"));
			dialogueLines.Enqueue(applyColor(I2.Loc.LocalizationManager.GetTranslation("training_30"), "#3366FF"));
			DataController.instance.shouldDisplayTrainerForTheEnd = false;
		}

		// The container is activated while fully transparent, so isOpen is already true during the
		// half-second pause that follows.
		container.SetActive(true);
		boxGroup.alpha = 0f;
		background.color = new Color(0f, 0f, 0f, 0f);

		yield return new WaitForSeconds(0.5f);

		if (target != null) {
			show(target, radius);
		}

		float timer = 0f;
		// timer rises at twice deltaTime, so the fade takes about 0.5 s. Box alpha goes from 0 to
		// 1 while the background dim goes from 0 to 0.8; for example, a timer of 0.5 gives a dim
		// of 0.4.
		while (timer < 1f) {
			boxGroup.alpha = timer;
			if (bgAnim) {
				background.color = new Color(0f, 0f, 0f, timer * 0.8f);
			} else {
				background.color = new Color(0f, 0f, 0f, 0.8f);
			}
			timer += Time.deltaTime * 2f;
			yield return new WaitForEndOfFrame();
		}

		// The final values are set exactly because the last alpha set inside the loop is below 1,
		// and ShowScript will not type until alpha is exactly 1.
		boxGroup.alpha = 1f;
		background.color = new Color(0f, 0f, 0f, 0.8f);
		ShowScript();
	}

	/// <summary>
	/// Turns each &lt;...&gt; span into a color tag. With #FF9933, "Tap &lt;Go&gt; now" first
	/// becomes "Tap &lt;color=Go&lt;/color&gt; now", and then "Tap
	/// &lt;color=#FF9933&gt;Go&lt;/color&gt; now".
	/// </summary>
	private string applyColor(string text, string color)
	{
		return text.Replace("<", "<color=").Replace(">", "</color>").Replace("<color=", "<color=" + color + ">");
	}

	/// <summary>
	/// Hides the whole view
	/// </summary>
	public void hide()
	{
		// Calls made while a fade-out is running are ignored, so two fade-outs never run on the
		// box at once.
		if (hiding) {
			return;
		}
		hiding = true;
		StartCoroutine(hideDelayed());
	}

	IEnumerator hideDelayed()
	{
		// Mirrors the fade-in: timer falls from 1 at twice deltaTime, about 0.5 s in all, and
		// scales box alpha and the 0.8 background dim together.
		float timer = 1f;
		while (timer > 0f) {
			boxGroup.alpha = timer;
			background.color = new Color(0f, 0f, 0f, timer * 0.8f);
			timer -= Time.deltaTime * 2f;
			yield return new WaitForEndOfFrame();
		}
		 
		boxGroup.alpha = 0f;
		background.color = new Color(0f, 0f, 0f, 0f);
		// Deactivating the container is what turns isOpen false; hiding is cleared only after
		// that.
		container.SetActive(false);
		hiding = false;
	}

	public void buttonNextClicked()
	{
		// A press during typing finishes the current line at once; only a press after the line is
		// done advances the queue.
		if (textTyper.IsSkippable()) {
			textTyper.Skip();
		} else {
			ShowScript();
		}
	}

	/// <summary>
	/// Shows the mask effect around the target.
	/// </summary>
	public void show(Graphic target, float radius)
	{
		// Switches the background to the mask material first, so the _Center and _Radius values
		// set by the coroutine act on the background.
		background.material = maskMaterial;
		instance.StartCoroutine(instance.animateAndShow(target, radius));
	}

	/// <summary>
	/// Animates the mask radius around the target
	/// </summary>
	public IEnumerator animateAndShow(Graphic _target, float radius)
	{
		// Converts the target to screen pixels, then to a square space scaled by pixel width: x
		// becomes x / width, and y is shifted by half the width-height gap before the same
		// division. On a 1920x1080 screen, the point (960, 540) gives (0.5, (540 + 420) / 1920 =
		// 0.5).
		int centerPropertyID = Shader.PropertyToID("_Center");
		int radiusPropertyID = Shader.PropertyToID("_Radius");

		Vector3 position = uiCamera.WorldToScreenPoint(_target.transform.position);
		Vector4 center = new Vector4(position.x / uiCamera.pixelWidth, (position.y + (uiCamera.pixelWidth - uiCamera.pixelHeight) / 2f) / uiCamera.pixelWidth);

		maskMaterial.SetVector(centerPropertyID, center);
		maskMaterial.SetFloat(radiusPropertyID, 2f);

		container.SetActive(true);

		Vector2 pivot;
		Vector2 anchoredPosition;

		if (position.x > uiCamera.pixelWidth / 2f) {
			pivot.x = 1f;
			anchoredPosition.x = -radius - 110f;
		} else {
			pivot.x = 0f;
			anchoredPosition.x = radius + 110f;
		}

		if (position.y > uiCamera.pixelHeight / 2f) {
			pivot.y = 1f;
			anchoredPosition.y = -radius - 43f;
		} else {
			pivot.y = 0f;
			anchoredPosition.y = radius + 43f;
		}

		float start = Time.time;
		float duration = 0.5f;
		float end = start + duration;

		// The radius shrinks from 2 to radius / 720 over 0.5 s of Time.time, so the default radius
		// of 60 ends at about 0.083.
		float startRadius = 2f;
		float endRadius = radius / 720f;
		float currentRadius = startRadius;

		while (Time.time < end) {
			currentRadius = sinLerp(startRadius, endRadius, (Time.time - start) / duration);
			maskMaterial.SetFloat(radiusPropertyID, currentRadius);
			yield return new WaitForEndOfFrame();
		}

		// The exact end radius is set because the loop exits before progress reaches 1.
		maskMaterial.SetFloat(radiusPropertyID, endRadius);
	}

	/// <summary>
	/// Eases out by passing progress through sin(value·π/2), so halfway through the time the value
	/// is sin(π/4) ≈ 0.707 of the way from start to end.
	/// </summary>
	public static float sinLerp(float start, float end, float value)
    {
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
    }

	/// <summary>
	/// Dequeue and show script.
	/// </summary>
	void ShowScript(){
		// Requests are ignored until the fade-in has set alpha to exactly 1, so a press during the
		// fade starts no typing.
		if (boxGroup.alpha < 1f) {
			return;
		}

		if (dialogueLines.Count > 0) {

			// In the Controls script, the spotlight moves to the garage button with radius 80 just
			// as the last of the queued lines is taken.
			if (currentType == TrainingTypes.Controls  && dialogueLines.Count == 1) {
				show(garageButton, 80f);
			}

			string nextLine = dialogueLines.Dequeue();
			textTyper.TypeText(nextLine, -1);
		} else {
			hide();
		}
	}

	public void handleCharacterPrinted(string printedCharacter){
		// Spaces and line breaks are typed silently. Every other character replays printSound from
		// the start, but only when the sfx volume is above zero.
		if (printedCharacter == " " || printedCharacter == "\n")
			return;

		if (DataController.instance.sfxVolume > 0f) {
			// An AudioSource is added the first time one is needed and reused after that.
			AudioSource source = GetComponent<AudioSource>();
			if (source == null) {
				source = gameObject.AddComponent<AudioSource>();
			}
			source.clip = printSound;
			source.Play();
		}
	}

	public void handlePrintCompleted(){

	}
}
