using UnityEngine;
using I2.Loc;

/// <summary>
/// The loading screen shown just before a scene is loaded; the new scene replaces it.
/// </summary>
public class LoadingController : MonoBehaviour {

	public static LoadingController instance;

	public GameObject container;
	public GameObject racersContainer;
	/// <summary>
	/// The player first, then the race's racers; slots without a racer are hidden.
	/// </summary>
	public RacerLoadingUI[] racers;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// isRace is true when a race against other racers is loading: the online opponent in an
	/// online game, else the current race's racers.
	/// </summary>
	public void display(bool isRace) {
		container.SetActive(true);
		racersContainer.SetActive(isRace);
		if (!isRace) {
			return;
		}

		RacerData player = RacingController.instance.getPlayerData();
		setRacer(racers[0], player.avatar.name, ScriptLocalization.Level + " " + DataController.instance.playerLevel, player.vehiclePR, player.avatar.photo);
		int count = 1;
		if (ApplicationController.currentGameType == GameType.Multiplayer) {
			MultiplayerConnection.Player opponent = MultiplayerConnection.GameData.Opponent;
			setRacer(racers[count++], opponent.Name, ScriptLocalization.Level + " " + opponent.Level, opponent.CarData.CarPR, null);
			racers[1].flag.sprite = ApplicationController.instance.getCountryFromCode(opponent.Country).flag;
		}
		else {
			foreach (RacerLabels label in RacingController.instance.currentRace.racers) {
				RacerData racer = RacingController.instance.getRacerDataFromName(label);
				setRacer(racers[count++], racer.avatar.name, string.Empty, racer.vehiclePR, racer.avatar.photo);
			}
		}
		for (int i = count; i < racers.Length; i++) {
			racers[i].container.SetActive(false);
		}
	}

	void setRacer(RacerLoadingUI ui, string name, string level, int pr, Sprite photo) {
		ui.container.SetActive(true);
		ui.name.text = name;
		ui.level.text = level;
		ui.pr.text = pr.ToString();
		ui.photo.sprite = photo;
	}
}
