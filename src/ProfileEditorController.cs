/*
 * Lets the player edit their display name and country and writes the result into DataController
 * and the player's RacerData avatar. Start commits the stored values once at startup, so the
 * avatar name is set even if the editor is never opened. display waits for the end of the frame,
 * shows the panel and fills the inputs, and nameChanged and countryChanged track edits until OK
 * commits them. Cancel discards edits, except that an empty stored name is still replaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileEditorController : MonoBehaviour {
	public GameObject container;
	public InputField nameInput;
	public CountrySelectBox countrySelectBox;
	private string enteredName = string.Empty;
	private string selectedCountry;
	private static ProfileEditorController _instance;
	public static bool isOpen {  get{ return instance.container.activeSelf; } }
	public static ProfileEditorController instance {
		get {
			if(_instance == null) _instance = GameObject.FindObjectOfType<ProfileEditorController>();
			return _instance;
		}
	}

	void Start() {
		_instance = this;
		enteredName = DataController.instance.playerName;
		// An empty stored country falls back to the country code from synced data.
		selectedCountry = DataController.instance.playerCountry == string.Empty ? ApplicationController.instance.syncedData.countryCode : DataController.instance.playerCountry;
		applyChanges();
	}
	private void updateValues() {
		// With no stored name, a generated name such as "Rider 4821" is proposed. Random.Range
		// with ints excludes the upper bound, so the number runs from 1000 to 99999.
		if(DataController.instance.playerName == string.Empty)
			enteredName = "Rider " + Random.Range(1000, 100000);
		else
			enteredName = DataController.instance.playerName;
		selectedCountry = DataController.instance.playerCountry == string.Empty ? ApplicationController.instance.syncedData.countryCode : DataController.instance.playerCountry;
		nameInput.text = enteredName;
		countrySelectBox.setValue(selectedCountry);
	}
	public static void display() {
		instance.StartCoroutine(instance.displayDelayed());
	}
	public IEnumerator displayDelayed() {
		yield return new WaitForEndOfFrame();
		container.SetActive(true);
		updateValues();
	}
	public void hide() {
		container.SetActive(false);
		countrySelectBox.close();
		// if profile is completed and it was displayed from tutorial, first scenario trainer will be displayed
		if (DataController.instance.shouldDisplayTrainerForScenario){
			TrainerController.display(TrainingTypes.Scenario);
		}	
	}
	public void buttonOkClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		applyChanges();
		hide();
	}
	public void buttonCancelClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		//fixing buggy names, backstaging errors
		if(DataController.instance.playerName == string.Empty)
			applyChanges();
		hide();
	}

	private void applyChanges() {
		DataController.instance.playerName = enteredName;
		DataController.instance.playerCountry = selectedCountry;
		RacerData rd = RacingController.instance.getPlayerData();
		// Copies the committed name into the player's racer entry so race displays use it.
		rd.avatar.name = DataController.instance.playerName;
	}
	public void countryChanged(string newValue) {
		selectedCountry = newValue;
	}
	public void nameChanged(string newValue) {
		enteredName = newValue;
	}
}
