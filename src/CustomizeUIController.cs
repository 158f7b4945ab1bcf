using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The customizable mode's panel, opened from the map. The player picks a race or a free ride, the
/// police rate and a snow or rain effect; they are saved in DataController, where GameController
/// reads them when the game starts.
/// </summary>
public class CustomizeUIController : MonoBehaviour {

	public static CustomizeUIController instance;

	public GameObject container;
	public Toggle racingToggle;
	public Slider policeRateSlider;
	public Toggle snowToggle;
	public Toggle rainToggle;
	/// <summary>
	/// The race played when racing is on: its racers, distance and traffic. The police rate and the
	/// weather come from the panel.
	/// </summary>
	public RaceData race;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The widgets start from the saved settings.
	/// </summary>
	public void display() {
		racingToggle.isOn = DataController.instance.customizableModeIsRacing;
		policeRateSlider.value = DataController.instance.customizableModePoliceRate;
		snowToggle.isOn = DataController.instance.customizableModeWeatherMode == "snow";
		rainToggle.isOn = DataController.instance.customizableModeWeatherMode == "rain";
		container.SetActive(true);
	}

	public void hide() {
		container.SetActive(false);
	}

	public void buttonStartClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		DataController.instance.customizableModeIsRacing = racingToggle.isOn;
		DataController.instance.customizableModePoliceRate = policeRateSlider.value;
		// With neither effect the level's own weather is kept.
		string weatherMode = snowToggle.isOn ? "snow" : (rainToggle.isOn ? "rain" : string.Empty);
		DataController.instance.customizableModeWeatherMode = weatherMode;
		DataController.instance.selectedGameType = GameType.Customizable;
		DataController.instance.shouldDisplayTrainerForCustomizableMode = false;
		// The region and its saved weather become the current ones; GameController's race branch
		// does not read them itself.
		MapController.instance.getLevelSelections(DataController.instance.selectedLevel);

		if (racingToggle.isOn) {
			race.racingType = RacingType.Customized;
			race.weatherType = ApplicationController.currentWeatherType;
			race.policeRate = policeRateSlider.value;
			race.snow = weatherMode == "snow";
			race.rain = weatherMode == "rain";
			RacingController.instance.customizedRace = race;
			RacingController.instance.currentRacingType = RacingType.Customized;
		}

		hide();
		MapController.instance.hide();
		TopMenuController.instance.Hide();
		LoadingController.instance.display(racingToggle.isOn);
		MenuSoundController.stopMenuMusic();
		SceneManager.LoadScene("game");
	}
}
