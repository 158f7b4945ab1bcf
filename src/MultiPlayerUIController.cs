using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Race HUD and results screen for a two-racer online race. Index 0 of racerCursors is always the
/// local player and index 1 the opponent; several lookups rely on that order.
/// </summary>
public class MultiPlayerUIController : MonoBehaviour {

	// Editor related settings
	[Header("Race End UI")]
	public GameObject raceEndContainer; // Container of race end items
	public GameObject particles; // Victory particles
	public GameObject winnerLabel;
	public GameObject loserLabel;
	public GameObject vsGO;
	public GameObject racersGO;
	public GameObject[] raceResults;
	public Sprite[] numberSprites;
	public Sprite starSprite;

	[Header("Racing UI")]
	public GameObject racingContainer; // Container of racing items
	public GameObject racingProgress;
	public GameObject racerCursor;
	public GameObject listItem;
	public GameObject progressPoint;
	public RectTransform progressBar;
	public Text titleLabel;
	public Text playerPosition;
	public Sprite playerPointer;

	// Racer data
	private RacerCursor[] racerCursors;

	private float totalRaceDistance; // Total distance of race for player
	private float playerDistance;

	// Constants
	private const float progressBarSize = 254f;

	// Variables
	private float raceTime = 0f; // Total time of race
	private float raceTimer = 0f; // Timer of race
	private float bonusTime = 0f; // Total time of bonus
	private float bonusTimer = 0f; // Timer of bonus
	[HideInInspector]
	public static bool isWin = false;

	private Camera mainCamera;
	private CarController carController;
	private CarController opponentController;

	void Start() {

		// Set before the game-type check so the static instance getter finds this object even when
		// the screen is disabled for non-multiplayer games.
		currentInstance = this;

		// Only multiplayer races use this screen; disabling stops Update from touching racer
		// cursors, which are never created in that case.
		if (ApplicationController.currentGameType != GameType.Multiplayer) {
			enabled = false;
			return;
		}

		mainCamera = Camera.main;

		carController = GameController.carController;
		opponentController = GameController.opponentController;
		racingContainer.SetActive(true);

		SetPlayers();
	}

	/// <summary>
	/// Clones the list item, cursor and progress point templates once per racer, then hides the
	/// templates. Racers are built from index 1 down to 0, so the opponent's list item is parented
	/// first.
	/// </summary>
	private void SetPlayers() {

		// Get how many players in race
		int racerCount = 2;

		// Set size
		racerCursors = new RacerCursor[racerCount];

		// Draw racer cursor
		for (int i = racerCount - 1; i >= 0; i--) {

			// Create list item
			GameObject racerObject = Instantiate(listItem);
			// Clones go under the template's parent so they inherit its layout; the scale is reset
			// because reparenting can leave a non-unit scale.
			racerObject.transform.SetParent(listItem.transform.parent);
			racerObject.transform.localScale = Vector3.one;
			racerObject.SetActive(true);

			// Create cursor
			GameObject cursorObject = Instantiate(racerCursor);
			cursorObject.transform.SetParent(racerCursor.transform.parent);
			cursorObject.transform.localScale = Vector3.one;
			cursorObject.SetActive(true);

			// Create progress point
			GameObject progressPointObject = Instantiate(progressPoint);
			progressPointObject.transform.SetParent(progressPoint.transform.parent);
			progressPointObject.transform.localScale = Vector3.one;
			progressPointObject.transform.localPosition = Vector3.zero;
			progressPointObject.SetActive(true);

			// Set racer
			racerCursors[i] = new RacerCursor {
				id = i
			};

			// Check if current player
			if (i == 0) {

				// Get racer data
				RacerData playerData = RacingController.instance.getPlayerData();
				racerCursors [i].label = RacerLabels.Player;
				racerCursors [i].name = playerData.avatar.name;
				GetChild.Text (racerObject, "name").color = GameColors.racePlayerColor;
				GetChild.Text (racerObject, "position").color = GameColors.racePlayerColor;
				GetChild.Image (racerObject, "left_bg").color = GameColors.racePlayerColor;
				GetChild.Image (racerObject, "right_bg").color = GameColors.racePlayerColor;
				GetChild.Image (racerObject, "photo").sprite = playerData.avatar.photo;
				racerObject.GetComponent<LayoutElement> ().preferredWidth = 350f;
				progressPointObject.GetComponent<Image> ().sprite = playerPointer;
				progressPointObject.GetComponent<Image> ().SetNativeSize ();
				progressPointObject.GetComponent<Image> ().color = GameColors.racePlayerColor;
				
			} else {
				racerCursors[i].label = RacerLabels.Racer1;
				racerCursors[i].name = MultiplayerConnection.GameData.Opponent.Name;
                // The opponent's slot shows a fixed number (2 for index 1) rather than a live
                // position.
                GetChild.Text(racerObject, "position").text = (i+1).ToString();
			}

			GetChild.Text(racerObject, "name").text = racerCursors[i].name;

			racerCursors[i].cursorGroup = cursorObject.GetComponent<CanvasGroup>();
			racerCursors[i].cursorRect = cursorObject.GetComponent<RectTransform>();
			racerCursors[i].progressPoint = progressPointObject.GetComponent<RectTransform>();
		}

		// Set title as multiplayer since we have no game types
		titleLabel.text = ScriptLocalization.multiplayer;

		// Shut off template
		listItem.SetActive(false);
		racerCursor.SetActive(false);
		progressPoint.SetActive(false);

		// Display racing progress UI
		racingProgress.SetActive(true);
		// Moves the bar to its racing position, 180 units above its anchor.
		progressBar.anchoredPosition = new Vector2(0f, 180f);

		// Reset race
		resetRace();
	}

	// ================================================================================================
	#region RACE RELATED

	/**
		* Reset race
		*/
	public void resetRace() {

		// Resets the displayed position until the first Update recomputes it.
		playerPosition.text = "0";

		// Set total race distance
		totalRaceDistance = MultiplayerConnection.SelectedRoomType.TargetDistance;

		// Reset racers
		for (int i = racerCursors.Length - 1; i >= 0; i--) {
			// finalPos of 0 means "not placed"; getRacePosition skips only positions already
			// taken, so stale values from a previous race would shift everyone's place.
			racerCursors[i].raceEnded = false;
			racerCursors[i].eliminated = false;
			racerCursors[i].finalPos = 0;
			racerCursors[i].finalTime = 0;

			// Set positions
			racerCursors[i].cursorRect.anchoredPosition = new Vector3(0f, -5000f, 0f);

			// Display cursors
			racerCursors[i].progressPoint.gameObject.SetActive(true);
			racerCursors[i].cursorRect.gameObject.SetActive(true);
		}
	}

	/**
		* Update function
		*/
	void Update() {
		UpdateRacerCursors();
	}

	/**
		* Update racer cursors
		*/
	void UpdateRacerCursors() {

		// The player's position label freezes at the moment the player finishes.
		if (!racerCursors[0].raceEnded) {
			playerPosition.text = getRacePosition(0).ToString();
		}

		// Iterate racer cursors
		for (int i = 0; i < racerCursors.Length; i++) {

			// Check if race ended
			if (!racerCursors[i].raceEnded) {

				int racePosition = getRacePosition(i);

				// Update cursor
				UpdateCursor(racerCursors[i], racePosition);
			}
		}
	}

	/**
		* Update cursor
		*/
	void UpdateCursor(RacerCursor racerCursor, int racePos) {

		// Get distance of racer
		float distance;
		// playerDistance is refreshed only while the player's cursor is updated. Index 0 is
		// updated first each frame, so the opponent's diffDistance uses this frame's value.
		if (racerCursor.label == RacerLabels.Player) {
			distance = carController.getDistance();
			playerDistance = distance;
		} else {
			distance = opponentController.getDistance();
		}

		// Check if race ended
		if (!racerCursor.raceEnded && totalRaceDistance > 0 && (distance >= totalRaceDistance)) {
			racerReachedFinish(racerCursor);
		}

		// Check racer position in race
		float diffDistance = distance - playerDistance;

		// Get racer position
		Vector3 racerPosition = racerCursor.progressPoint.localPosition;

		// Check if is final
		if (totalRaceDistance > 0) {
			// Maps distance onto the bar width. Example: 500 of 1000 units gives x = 127, the
			// middle of the 254-unit bar.
			racerPosition.x = progressBarSize * (distance / totalRaceDistance);
		} else if (racerCursor.label == RacerLabels.Player) {
			// With no target distance the bar becomes relative: the player sits at the centre
			// (127) and the opponent is offset from it.
			racerPosition.x = 127f;
		} else if (diffDistance > -0.5f && diffDistance < 0.5f) {
			racerCursor.progressPoint.gameObject.SetActive(true);
			// Relative view: a lead of 0.25 gives x = 254 × 0.75 = 190.5. Opponents more than 0.5
			// away either way are hidden.
			racerPosition.x = progressBarSize * (0.5f + (distance - playerDistance));
		} else {
			racerCursor.progressPoint.gameObject.SetActive(false);
		}

		// Set racer position
		racerCursor.progressPoint.localPosition = racerPosition;

		// Check if player
		if (racerCursor.label == RacerLabels.Player) {
			// The player never gets an overhead marker, only a progress point.
			racerCursor.cursorGroup.alpha = 0f;
			return;
		}

		// Check if racer is close to player
		if ((diffDistance < 0) || (diffDistance > 0.15f)) {
			// Hide cursor
			racerCursor.cursorGroup.alpha = 0f;
			return;
		}

		// Calculate cursor position
		Vector3 cursorPosition = mainCamera.WorldToViewportPoint(opponentController.carTransform.position + new Vector3(0f, 2.0f, 0f));
		cursorPosition.x = Mathf.Clamp(cursorPosition.x, 0f, 1f);

		// Update cursor position on UI
		racerCursor.cursorRect.anchorMin = cursorPosition;
		racerCursor.cursorRect.anchorMax = cursorPosition;

		// Get opacity and rotation of cursor
		float newAlpha = Mathf.Clamp(30f / cursorPosition.z, 0f, 1f);

		// Set range scale
		racerCursor.cursorRect.localScale = Vector3.one * Mathf.Clamp(newAlpha, 0f, 0.9f);

		// Update visuals
		racerCursor.cursorGroup.alpha = newAlpha;
		// Tilt beyond 45° is turned into a vertical offset of up to 45 units.
		float angle = Mathf.Max(Mathf.Abs(Mathf.DeltaAngle(racerCursor.cursorRect.localEulerAngles.z, 0f)) - 45f, 0f);

		// Update horizontal position
		racerCursor.cursorRect.anchoredPosition = new Vector3(0f, Mathf.Sin(angle * Mathf.Deg2Rad) * 45f, 0f);
	}

	/// <summary>
	/// Called when a racer reaches the finish.
	/// </summary>
	void racerReachedFinish(RacerCursor racerCursor) {

		// Check if race already ended
		if (!racerCursor.raceEnded) {

			// Set final time
			racerCursor.finalTime = GameController.gameTime;

			// Set finally position
			racerCursor.finalPos = getRacePosition(racerCursor.id);

			// Set ended flag
			racerCursor.raceEnded = true;

			// Hide cursor
			racerCursor.cursorRect.gameObject.SetActive(false);

			// Check if is player
			if (racerCursor.label == RacerLabels.Player) {
				// End racing
				endRacingDelayed();
			}
		}
	}

	/// <summary>
	/// Call endRacing method
	/// </summary>
	void endRacingDelayed() {
		endRacing(RaceState.None);
	}

	void winRacingDelayed() {
		endRacing(RaceState.Win);
	}

	public void lostRacingDelayed() {
		endRacing(RaceState.Lost);
	}

	/// <summary>
	/// Finalises every racer still running, using times reported by the session. A None state
	/// decides the win from final places; Win and Lost override that. The GAMEOVER check makes
	/// repeat calls do nothing.
	/// </summary>
	public void endRacing(RaceState state) {

		if (GameController.gameStatus == GameStatus.GAMEOVER)
			return;

		// Iterate racers
		for (int i = 0; i < racerCursors.Length; i++) {

			// Check if racer has not finished race
			if (!racerCursors[i].raceEnded) {
				// Set final position in race
				racerCursors[i].finalPos = getRacePosition(racerCursors[i].id);

				// Set ended flag
				racerCursors[i].raceEnded = true;

				// Hide cursor
				racerCursors[i].cursorRect.gameObject.SetActive(false);

				// Check if is player
				if (racerCursors[i].label == RacerLabels.Player) {
					// Get racer finish time
					racerCursors[i].finalTime = GameController.multiplayerSelfFinishTime;
				} else {
					// Get racer finish time
					racerCursors[i].finalTime = GameController.multiplayerOpponentFinishTime;
				}
			}
		}

		switch (state) {
			case RaceState.Win:
				isWin = true;
				break;
			case RaceState.Lost:
				isWin = false;
				break;
			default:
				// Check if is win
				isWin = false;

				// Check if player is first in race
				for (int i = 0; i < racerCursors.Length; i++) {

					// Get racer at final position
					RacerCursor winRacer = getRacerCursorForFinalPosition(i + 1);

					// Check if racer is player and is in first position
					if (winRacer.label == RacerLabels.Player && winRacer.finalPos == 1) {
						isWin = true;
					}
				}
				break;
		}
		
		// Display race end
		GameController.instance.displayRaceEnd(false);
	}

	/// <summary>
	/// Calls displayRaceEndDelayed with a delay
	/// </summary>
	public void displayRaceEnd() {
		Invoke("displayRaceEndDelayed", 0.5f);
	}

	/// <summary>
	/// Adds the win, uploads the result and fills in the result panels. raceResults must have at
	/// least as many entries as there are racers.
	/// </summary>
	public void displayRaceEndDelayed() {

		if (isWin) {
			DataController.instance.wins += 1;
		}

		if(GameController.isRecording)
		{
			// Packs the float samples as raw bytes, 4 bytes per float: 100 samples give 400 bytes.
			byte[] bytes = new byte[GameController.multiplayerDataCar.ToArray().Length * sizeof(float)];
			Buffer.BlockCopy(GameController.multiplayerDataCar.ToArray(), 0, bytes, 0, bytes.Length);


			// Each event serialises to exactly 11 bytes, so event i starts at byte i × 11.
			byte[] partBytes = new byte[GameController.multiplayerDataEvents.ToArray().Length * IngameData.Size];

			for (int i = 0; i < GameController.multiplayerDataEvents.Count; i++)
			{
				Buffer.BlockCopy(GameController.multiplayerDataEvents[i].Serialize(), 0, partBytes, i * IngameData.Size, IngameData.Size);
			}
		


			MultiplayerConnection.Instance.SaveGame(bytes,partBytes, isWin, true);
			GameController.isRecording = false;
		}
		else
		{
			MultiplayerConnection.Instance.SaveGame(null, null, isWin, true);
		}

		CarData playerData = AllCarsController.GetCarWithModel(MultiplayerConnection.CarData.CarModel);
		CarData opponentData = AllCarsController.GetCarWithModel(MultiplayerConnection.OpponentCarData.CarModel);

		// Iterate container results
		for (int i = 0; i < raceResults.Length; i++) {
			raceResults[i].SetActive(false);
		}

		// Iterate racer cursors
		for (int i = 0; i < racerCursors.Length; i++) {

			// Get race cursor
			RacerCursor racerCursor = racerCursors[i];

			// Enable race result
			raceResults[i].SetActive(true);

			// Check racer type
			if (racerCursor.label == RacerLabels.Player) {

				// Get racer data
				RacerData playerRacerData = RacingController.instance.getPlayerData();

				// Set values
				GetChild.Image(raceResults[i], "photo").sprite = playerRacerData.avatar.avatar;
				GetChild.Text (raceResults [i], "name").text = playerRacerData.avatar.name;
				// finalPos is 1-based, so it is at least 1 here and indexes numberSprites
				// directly.
				GetChild.Image(raceResults[i], "number").sprite = numberSprites[racerCursor.finalPos - 1];
				GetChild.Image(raceResults[i], "number").SetNativeSize();
				GetChild.Text(raceResults[i], "time").text = timeToString(racerCursor.finalTime, false);
				GetChild.Image(raceResults[i], "info", "stars").sprite = starSprite;
				GetChild.Image(raceResults[i], "info", "stars").SetNativeSize();
				GetChild.Text(raceResults[i], "info", "level").text = I2.Loc.ScriptLocalization.Level + " " + DataController.instance.playerLevel;
				GetChild.RawImage(raceResults[i], "car").texture = AllCarsController.playerCarPhoto;
				GetChild.Text (raceResults [i], "pr").text = carController.carData.currentPR.ToString();
				GetChild.Object(raceResults[i], "youwin").SetActive(isWin);
				GetChild.Object(raceResults[i], "youlose").SetActive(!isWin);
				if (isWin) {
					GetChild.Image(raceResults[i], "numberbg").color = GameColors.racerWinnerColors;
					GetChild.Image(raceResults[i], "frame").color = GameColors.racerWinnerColors;
					GetChild.Object(raceResults[i], "frame").SetActive(false);
				} else {
					GetChild.Image(raceResults[i], "numberbg").color = GameColors.racerLoserColors;
					GetChild.Image(raceResults[i], "frame").color = GameColors.racerLoserColors;
					GetChild.Object(raceResults[i], "frame").SetActive(true);
				}
			} else {
				GetChild.Text(raceResults[i], "name").text = MultiplayerConnection.GameData.Opponent.Name;
				GetChild.Image(raceResults[i], "number").sprite = numberSprites[racerCursor.finalPos - 1];
				GetChild.Image(raceResults[i], "number").SetNativeSize();
				GetChild.Text(raceResults[i], "time").text = timeToString(racerCursor.finalTime, false);
				GetChild.Image(raceResults[i], "info", "flag").sprite = ApplicationController.instance.getCountryFromCode(MultiplayerConnection.GameData.Opponent.Country).flag;
				GetChild.Text(raceResults[i], "info", "level").text = I2.Loc.ScriptLocalization.Level + " " + MultiplayerConnection.GameData.Opponent.Level;
				GetChild.RawImage(raceResults[i], "car").texture = MultiplayerConnection.OpponentCarPicture;
				GetChild.Text (raceResults [i], "pr").text = MultiplayerConnection.GameData.Opponent.CarData.CarPR.ToString ();
			}

			if (racerCursor.finalPos == 1) {
				// With two racers the winner's glow and frame always show, whether or not the
				// local player won.
				GetChild.Object(raceResults[i], "glow").SetActive(racerCursors.Length > 1 ? true : isWin);
				GetChild.Object(raceResults[i], "frame").SetActive(racerCursors.Length > 1 ? true : isWin);
				GetChild.Image(raceResults[i], "frame").color = GameColors.racerWinnerColors;
				GetChild.Image(raceResults[i], "numberbg").color = GameColors.racerWinnerColors;
				raceResults[i].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			} else {
				GetChild.Object(raceResults[i], "glow").SetActive(false);
				// The loser's frame shows only when the local player is that loser.
				GetChild.Object(raceResults[i], "frame").SetActive(racerCursor.label == RacerLabels.Player && !isWin);
				GetChild.Image(raceResults[i], "frame").color = GameColors.racerLoserColors;
				GetChild.Image(raceResults[i], "numberbg").color = GameColors.racerLoserColors;
				raceResults[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		// Check if 2 player active
		vsGO.SetActive(racerCursors.Length == 2);

		// Set label visual
		particles.SetActive(isWin);
		winnerLabel.SetActive(isWin);
		loserLabel.SetActive(!isWin);

		// Enable container
		raceEndContainer.SetActive(true);

		// Run animation
		raceEndContainer.GetComponent<Animator>().Play("raceEnd");

		// Hide traffic
		TrafficController.hideTraffic();

		// Stop car
		carController.StopCar();
	}

	#endregion

	// ================================================================================================
	#region DATA RELATED

	/**
		* Get racer cursor based on final race position
		*/
	RacerCursor getRacerCursorForFinalPosition(int position) {

		// Iterate racer cursors
		for (int i = 0; i < racerCursors.Length; i++) {

			// Check if current racer final position is equal
			if (racerCursors[i].finalPos == position) {
				return racerCursors[i];
			}
		}

		// Return null
		return null;
	}

	#endregion

	// ================================================================================================
	#region RESET AND EXIT

	/**
		* Exit the race
		*/
	public void buttonContinueClicked() {

		raceEndContainer.SetActive(false);
		GameController.instance.DisplayGameOver();
	}

	#endregion

	#region HELPER FUNCTIONS

	/**
		* Get race position for racer
		*/
	int getRacePosition(int racerIndex) {

		// Set initial position
		int racePosition = 1;

		// Get racer distance
		float distance = 0f;
		float otherDistance = 0f;

		// Get distance for racer
		distance = racerIndex == 0 ? carController.getDistance() : opponentController.getDistance();

		// Get active racer count
		for (int i = 0; i < racerCursors.Length; i++) {

			// Get distance for racer
			otherDistance = i == 0 ? carController.getDistance() : opponentController.getDistance();

			// Check if racer is not current racer
			if (i != racerIndex) {

				// Check if distance is greater
				if (distance < otherDistance) {

					// Increase race position
					racePosition++;
				}
			}
		}

		// Check if race position is taken by another racer
		for (int i = 0; i < racerCursors.Length; i++) {

			// Check if another racer has same race position
			if (racePosition == racerCursors[i].finalPos) {

				// Increase by one
				racePosition++;

				// Restart
				i = -1;
			}
		}

		// Return race position
		return racePosition;
	}

	/**
		* Get active racer count
		*/
	int getActiveRacerCount() {

		// Define count
		int activeCount = 0;

		// Iterate racer cursors
		for (int i = 0; i < racerCursors.Length; i++) {

			// Check races status
			if (!racerCursors[i].raceEnded) {
				activeCount++;
			}
		}

		// Return count
		return activeCount;
	}

	/// <summary>
	/// Formats time to a string
	/// </summary>
	/// <param name="time">Time amount</param>
	/// <param name="showZero">True will display a zero time as 00:00:00</param>
	/// <returns>Formatted string</returns>
	public string timeToString(float time, bool showZero = true) {

		// Check if time is higher than 0
		if (time > 0 || showZero) {
			TimeSpan t = TimeSpan.FromMilliseconds(time * 1000);
			return string.Format("{0:00}:{1:00}:{2:00}", t.Minutes, t.Seconds, t.Milliseconds / 10);
		} else {
			return "--:--:--";
		}
	}

	#endregion

	/**
		* Check if menu is open
		*/
	public static bool isOpen {
		get {

			// Return as open/closed
			return instance.raceEndContainer.activeSelf;
		}
	}

	// Singleton instance
	private static MultiPlayerUIController currentInstance;
	/// <summary>
	/// Falls back to a scene search if accessed before Start has run.
	/// </summary>
	public static MultiPlayerUIController instance {
		get {
			if (currentInstance == null) {
				currentInstance = FindObjectOfType<MultiPlayerUIController>();
			}
			return currentInstance;
		}
	}

}
