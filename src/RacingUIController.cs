/*
 * Runs the race HUD and the race-end screen for racing games. Start builds one RacerCursor per
 * car, with the player at index 0 and AI racers after it, and each frame reads every car's
 * distance to place its marker on the progress bar, ranks it and, outside Elimination, detects the
 * finish. A per-mode countdown can end the race or eliminate the last car. EndRacing fixes final
 * positions and times, decides the win, updates saved stats and asks GameController to show the
 * results. The results table is then filled in DisplayRaceEndDelayed after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RacingUIController : MonoBehaviour
{
	/// <summary>
	/// Outcome of the last race, read by the end screen and by ButtonContinueClicked;
	/// displayRaceEnd(true) forces it to true.
	/// </summary>
	[HideInInspector]
	public static bool isWin = false;
	
	[Header("Race End UI")]
	public GameObject raceEndContainer;
	public Text raceEndTitle;
	public GameObject raceEndButtons;
	public GameObject raceEndContinue;	
	public GameObject racersGO;
	public GameObject[] raceResults;
	
	
	[Header("Racing UI")]
	public GameObject racingProgress;
	public GameObject racerCursor;
	public GameObject progressPoint;
	public GameObject progressEnd;
	
	public GameObject positionGO;
	public GameObject distanceGO;
	public GameObject leftTimerGO;
	public GameObject rightTimerGO;	
	
	public Text leftTimerLabel;
	public Text rightTimerLabel;
	public Text playerPosition;
	public Text messageLabel;
	public Sprite playerPointer;

	
	[Header("Fuel UI")]
	public FuelManager fuelManager;
	public GameObject fuelButton;
	public Text fuelLabel;
	
	/// <summary>
	/// One entry per car, with the player at index 0 and currentRace.racers[i-1] at index i;
	/// positions and result rows are built from this order.
	/// </summary>
	private RacerCursor[] racerCursors;
	private float totalRaceDistance;
	private float playerDistance;
	
	/// <summary>
	/// Width of the progress bar in UI units; a marker's x runs from 0 at the start to this value
	/// at the finish.
	/// </summary>
	private const float progressBarSize = 254f;
	
	
	private float raceTime = 0f;
	/// <summary>
	/// Countdown for the current period; in Elimination it refills from raceTime each time it runs
	/// out.
	/// </summary>
	private float raceTimer = 0f;
	
	private Camera mainCamera;
	private CarController carController;
	private RaceData currentRace;
	
	/// <summary>
	/// Copied from the player's row in DisplayRaceEndDelayed so that the analytics call made right
	/// after it can use the finished values.
	/// </summary>
	private int playerPositionValue=1;
	private float playerTime=0;
	
	public static bool isOpen {
		get {
			// Goes through the lazy instance, so this works before Start has run on this
			// component.
			return instance.raceEndContainer.activeSelf;
		}
	}
	
	private static RacingUIController _instance;
	public static RacingUIController instance {
		get {
			if(_instance == null){
				// Until Start assigns _instance, the first read searches the scene for the
				// component.
				_instance = GameObject.FindObjectOfType<RacingUIController>();
			}
			return _instance;
		}
	}	
	
	//===============================================================
	// USUAL FUNCTIONS
	//===============================================================
	// Use this for initialization
	void Start () {
		_instance = this;
		
		// In any other game type the component turns itself off, so Update never runs; the
		// OnDisable this triggers also drops the fuel subscription.
		if(ApplicationController.currentGameType != GameType.Racing) {
			this.enabled = false;
			return;			
		}		
		
		mainCamera = Camera.main;
		carController = GameController.carController;
		currentRace = RacingController.instance.currentRace;
		
		SetPlayers();		
	}
	
	/// <summary>
	/// Clones the cursor and progress-point templates once per car and wires their parts into
	/// racerCursors, then hides the templates. Each clone is parented next to its template.
	/// </summary>
	private void SetPlayers() {
		// One slot more than the AI list, because slot 0 is the player.
		this.racerCursors = new RacerCursor[currentRace.racers.Length+1];
		
		for(int i = racerCursors.Length-1; i >= 0; i--)
		{
			GameObject newCursor = GameObject.Instantiate(this.racerCursor);
			newCursor.transform.SetParent(this.racerCursor.transform.parent);
			newCursor.transform.localScale = Vector3.one;
			newCursor.SetActive(true);
			
			GameObject progressPoint = GameObject.Instantiate(this.progressPoint);
			progressPoint.transform.SetParent(this.progressPoint.transform.parent);
			progressPoint.transform.localScale = Vector3.one;
			// Every marker starts at the left end of the bar; UpdateCursor moves it from there.
			progressPoint.transform.localPosition = Vector3.zero;
			progressPoint.SetActive(true);
			
			this.racerCursors[i] = new RacerCursor();
			this.racerCursors[i].id = i;
			
			
			// Only the player gets the special pointer sprite and colour, and it has no
			// aiController. Code that reads aiController has to skip index 0.
			if(i == 0) {
				RacerData playerData = RacingController.instance.getPlayerData();
				this.racerCursors[i].label = RacerLabels.Player;
				this.racerCursors[i].name = playerData.avatar.name;
				
				progressPoint.GetComponent<Image>().sprite = playerPointer;
				progressPoint.GetComponent<Image>().SetNativeSize();
				progressPoint.GetComponent<Image>().color = GameColors.racePlayerColor;
			} else {
				// The slot is offset by one, so racers[0] lands in slot 1.
				this.racerCursors[i].label = currentRace.racers[i-1];
				this.racerCursors[i].name = RacingController.instance.getRacerDataFromName(this.racerCursors[i].label).avatar.name;
				this.racerCursors[i].aiController = RacingController.instance.getAiControllerForRacer(this.racerCursors[i].label);				
				GetChild.Image(newCursor, "photo").sprite = RacingController.instance.getRacerDataFromName(this.racerCursors[i].label).avatar.photo;
			} 
			
			this.racerCursors[i].cursorGroup = newCursor.GetComponent<CanvasGroup>();
			this.racerCursors[i].cursorRect = newCursor.GetComponent<RectTransform>();
			this.racerCursors[i].progressPoint = progressPoint.GetComponent<RectTransform>();
		}
	
		this.racerCursor.SetActive(false);
		this.progressPoint.SetActive(false);
		
		racingProgress.SetActive(true);
		progressEnd.SetActive(true);	
		
		
		ResetRace();
	}	
	
	/// <summary>
	/// Sets up the HUD for the current race mode and clears every car's result so the race can run
	/// again. Elimination shows position and the right-hand countdown. Timed and Nitro show
	/// distance and the left-hand countdown. Any other mode shows position and distance with no
	/// timer.
	/// </summary>
	public void ResetRace(){
		
		// Set to a placeholder until the first Update writes "pos/count".
		playerPosition.text = "0";
		totalRaceDistance = currentRace.distance;
		
		if(currentRace.raceMode == RaceMode.Elimination) {
			positionGO.SetActive(true);
			progressEnd.SetActive(false);
			raceTime = currentRace.time;
			raceTimer = raceTime;
			distanceGO.SetActive(false);
			leftTimerGO.SetActive(false);
			rightTimerGO.SetActive(true);
			rightTimerLabel.text = timeToString(raceTime);
		
		} else if(currentRace.raceMode == RaceMode.Timed || currentRace.raceMode == RaceMode.Nitro) {
			positionGO.SetActive(false);
			
			raceTime = currentRace.time;
			raceTimer = raceTime;
			
			distanceGO.SetActive(true);
			
			rightTimerGO.SetActive(false);
			leftTimerGO.SetActive(true);
			
			leftTimerLabel.text = timeToString(raceTime);
			
		} else {
			positionGO.SetActive(true);
			
			distanceGO.SetActive(true);
			leftTimerGO.SetActive(false);
			rightTimerGO.SetActive(false);
		}
		
		for(int i = this.racerCursors.Length-1; i >= 0; i--)
		{	
			this.racerCursors[i].raceEnded = false;
			this.racerCursors[i].eliminated = false;
			this.racerCursors[i].finalPos = 0;
			this.racerCursors[i].finalTime = 0f;
			// Parks each floating cursor far below the view until UpdateCursor places it near its
			// car.
			this.racerCursors[i].cursorRect.anchoredPosition = new Vector3(0, -5000f, 0);
			this.racerCursors[i].progressPoint.gameObject.SetActive(true);
			this.racerCursors[i].cursorRect.gameObject.SetActive(true);
		}		
		
		// Looks up the mode's display text by its lowercase enum name, shows it in red and clears
		// it after three seconds.
		ShowMessage("<color=#FF0000>"+RacingController.instance.raceModes[RacingController.instance.currentRace.raceMode.ToString().ToLower()]+"</color>", 3f);

	}
	
	public void Hide() {
		raceEndContainer.SetActive(false);
	}
	
	
	// Update is called once per frame
	void Update () {
		// Cursors refresh even outside INGAME, but the countdowns only run while the game is in
		// play.
		UpdateRacerCursors();
		
		if(GameController.gameStatus != GameStatus.INGAME)
			return;
			
		if(currentRace.raceMode == RaceMode.Timed || 
			currentRace.raceMode == RaceMode.Nitro ||
			currentRace.raceMode == RaceMode.Elimination) {
			UpdateRaceTimer();
		}

	}
	
	
	
	/// <summary>
	/// Refreshes the player's "position/total" label and every car still racing. Cars that have
	/// finished or been eliminated keep their last marker.
	/// </summary>
	private void UpdateRacerCursors() {
		if(!racerCursors[0].raceEnded && !racerCursors[0].eliminated) {
			playerPosition.text = getRacePosition(0) + "/" + racerCursors.Length;
		}
		
		// Index 0 goes first, so playerDistance is fresh before any AI marker in the same frame is
		// measured against it.
		for(int i = 0; i < racerCursors.Length; i++)
		{
			if(!racerCursors[i].raceEnded && !racerCursors[i].eliminated) {
				int pos = getRacePosition(i);
				UpdateCursor(racerCursors[i], pos);
			}
		}	
	}
	
	/// <summary>
	/// Places one car's progress marker and, for an AI car close ahead of the player, a floating
	/// cursor over that car. It also triggers the finish for cars that cross the line.
	/// </summary>
	private void UpdateCursor(RacerCursor racerCursor, int racePos) {
		
		float cursorDistance;
		
		if(racerCursor.label == RacerLabels.Player) {
			cursorDistance = carController.getDistance();
			playerDistance = cursorDistance;
		} else {
			cursorDistance = racerCursor.aiController.getDistance();
		}
		

		
		// A car's distance is multiplied by 1000 before it is compared with currentRace.distance.
		// For example, 1.2 against 1000 reaches the finish. Elimination never ends by distance.
		if(currentRace.raceMode != RaceMode.Elimination
			&& !racerCursor.raceEnded 
			&& !racerCursor.eliminated 
			&& cursorDistance*1000f >= totalRaceDistance) {
		
			racerReachedFinish(racerCursor);
		}
		
		
		float relativeDistance = cursorDistance - playerDistance;
		
		Vector3 progressPos = racerCursor.progressPoint.localPosition;
		if(totalRaceDistance > 0f) {
			// Example: a car at 0.5 in a 1000 race gives 254 * (500 / 1000) = 127, the bar's
			// midpoint.
			progressPos.x = (progressBarSize) * ((cursorDistance*1000f) / (totalRaceDistance));
		} else {
			if(racerCursor.label == RacerLabels.Player) {
				progressPos.x = ((progressBarSize+2f) *0.5f)-1;
			} else {
				
				// An AI car is shown only within 0.5 of the player. At +0.25 it lands at 254 *
				// 0.75 = 190.5, and past the range its marker is hidden.
				if(relativeDistance > -0.5f && relativeDistance < 0.5f) {
					racerCursor.progressPoint.gameObject.SetActive(true);
					progressPos.x = (progressBarSize) * (0.5f + (cursorDistance - playerDistance));
				} else {
					racerCursor.progressPoint.gameObject.SetActive(false);
				}
			}
		}
		racerCursor.progressPoint.localPosition = progressPos;
		
		// Floating cursors are shown only for AI cars between 0 and 0.15 ahead of the player. This
		// early return also keeps the player, who has no aiController, away from the code below.
		if(racerCursor.label == RacerLabels.Player ||
		   relativeDistance < 0f ||
		   relativeDistance > 0.15f) {
			racerCursor.cursorGroup.alpha = 0f;
			return;
		}
		
		// Aims two units above the AI car and clamps x to keep the anchor on screen horizontally.
		// z stays as the distance from the camera.
		Vector3 carScreenPos = mainCamera.WorldToViewportPoint(racerCursor.aiController.aiTransform.position + new Vector3(0, 2f, 0));
		carScreenPos.x = Mathf.Clamp(carScreenPos.x, 0, 1f);
		
		racerCursor.cursorRect.anchorMin = carScreenPos;
		racerCursor.cursorRect.anchorMax = carScreenPos;
		
		
		// The cursor fades and shrinks with distance: z = 60 gives alpha and scale 0.5, and any z
		// of 30 or less gives alpha 1 with scale capped at 0.9.
		float cursorAlpha = Mathf.Clamp((30f/carScreenPos.z), 0f, 1f);
		
		racerCursor.cursorRect.localScale = Vector3.one * Mathf.Clamp(cursorAlpha, 0, 0.9f);
		racerCursor.cursorGroup.alpha = cursorAlpha;
		
		// When the cursor's z rotation is more than 45 degrees from upright, it is raised by sin
		// of the excess times 45. At 90 degrees that is about 31.8.
		float deltaAngle = Mathf.Max(Mathf.Abs(Mathf.DeltaAngle(racerCursor.cursorRect.localEulerAngles.z, 0f)) - 45f, 0);	
		racerCursor.cursorRect.anchoredPosition = new Vector3(0, Mathf.Sin(deltaAngle*Mathf.Deg2Rad)*45f, 0);
	}
	
	
	//===============================================================
	// RACE END OPTIONS
	//===============================================================
	
	private void UpdateRaceTimer() {
		// Elimination runs the countdown in a loop. Each time it expires it refills and the
		// last-placed car is eliminated, as long as more than one car is still active.
		raceTimer -= Time.deltaTime;
		
		if(currentRace.raceMode == RaceMode.Elimination) {
			if(raceTimer <= 0f) {
				raceTimer = raceTime;
				
				if(getActiveRacerCount() > 1) {
					eliminateLastRacer();
				}
				
			}
			rightTimerLabel.text = timeToString(raceTimer);
	
		} else if(currentRace.raceMode == RaceMode.Timed || currentRace.raceMode == RaceMode.Nitro) {
			
			// In Timed and Nitro, running out of time marks the player as ended in first place,
			// but the race is still scheduled as lost half a second later.
			if(raceTimer <= 0) {
				raceTimer = 0;
				racerCursors[0].raceEnded = true;
				racerCursors[0].finalTime = GameController.gameTime;
				racerCursors[0].finalPos = 1;
				Invoke("LostRacingDelayed", 0.5f);
			}
			leftTimerLabel.text = timeToString(raceTimer);
		}
	}	
	
	
	/// <summary>
	/// Records a car crossing the line with the current game time and the first free position, then
	/// hides its cursor. The player crossing ends the whole race with no preset outcome.
	/// </summary>
	private void racerReachedFinish(RacerCursor racerCursor) {
		if(!racerCursor.raceEnded)
		{
			racerCursor.finalTime = GameController.gameTime;
			racerCursor.finalPos = getRacePosition(racerCursor.id);
			racerCursor.raceEnded = true;
			racerCursor.cursorRect.gameObject.SetActive(false);
				
			if(racerCursor.label == RacerLabels.Player) {
				EndRacingDelayed();
			}
		}
	}
	
	private void EndRacingDelayed() {	
		EndRacing(RaceState.None);
	}

	
	public void WinRacingDelayed() {	
		EndRacing(RaceState.Win);
	}
	public void LostRacingDelayed() {
		EndRacing(RaceState.Lost);
	}
	
	/// <summary>
	/// Closes the race: every car still running gets a final position and time, the outcome is
	/// chosen, and the saved stats are updated. It does nothing once the game is over.
	/// </summary>
	public void EndRacing(RaceState state) {
		if(GameController.gameStatus == GameStatus.GAMEOVER) {
			return;
		}
		
		float playerFinalTime = 0;
		for(int i = 0; i < racerCursors.Length; i++)
		{
			if(!racerCursors[i].raceEnded) {
				racerCursors[i].finalPos = getRacePosition(racerCursors[i].id);
				racerCursors[i].raceEnded = true;
				racerCursors[i].cursorRect.gameObject.SetActive(false);
				
				// Unfinished cars get the current time in Elimination, and 0 in the other modes.
				racerCursors[i].finalTime = (currentRace.raceMode == RaceMode.Elimination) ? GameController.gameTime : 0f; 
				
				if(racerCursors[i].finalTime == 0f && racerCursors[i].label != RacerLabels.Player) {
					// Unfinished AI times are estimated from the distance left at top speed, in
					// hours converted to seconds. For example, a race of 2000, an AI at 1.5 and
					// topSpeed 180 adds 0.5 / 180 * 3600 = 10 seconds.
					racerCursors[i].finalTime = GameController.gameTime + ((currentRace.distance/1000f)-racerCursors[i].aiController.getDistance())/racerCursors[i].aiController.topSpeed * 3600f;
				}
			}
		}
		
		
		//Player lost by default if race did not ended due to Timer or Elimination mode
		if(state == RaceState.Win) {
			isWin = true;
		} else if(state == RaceState.Lost) {
			isWin =  false;
		} else {
			isWin = false;
			
			// With no preset outcome, the player wins only by holding final position 1.
			for(int i = 0; i < racerCursors.Length; i++) {
				RacerCursor racerCursorWithPosition = getRacerCursorForFinalPosition(i+1);
				
				if(racerCursorWithPosition.label == RacerLabels.Player && racerCursorWithPosition.finalPos == 1) {
					isWin = true;
					playerFinalTime = racerCursorWithPosition.finalTime;
				}
			}
		}

		if(isWin) {
			if(currentRace.racingType == RacingType.DailyRacing) {
				// Daily-race wins pay tickets from the bonus table by day, and the index stops at
				// 5 so day 6 and later all use the last entry. The next bonus is set for
				// tomorrow's date.
				DataController.instance.tickets += DailyBonusController.dailyBonusTickets[Mathf.Min(RacingController.instance.currentBonusDay-1, 5)];
				DataController.instance.lastClaimedDailyBonusDayNumber = RacingController.instance.currentBonusDay;
				DataController.instance.nextBonusDate = DateTime.Now.Date.AddDays(1);
			}
			DataController.instance.wins++;
			
			
		} else {
			if(currentRace.racingType == RacingType.GangRacing) {
				// Losses in gang races are counted per level type and race id. That count feeds
				// the check that follows.
				DataController.instance.addLoseRaceForRace(ApplicationController.currentLevelType, currentRace.id);
			}
			
		}
		//Show retry
		if( (currentRace.racingType == RacingType.GangRacing) && 
		    (currentRace.raceMode!=RaceMode.Boss) && 
				(DataController.instance.getLoseRaceCountForRace(ApplicationController.currentLevelType, currentRace.id)>1 )) {
			
			if(!isWin) {
				GameController.instance.displayRaceEnd();
			} else {
				GameController.instance.displayRaceEnd();
			}
		} else {
			GameController.instance.displayRaceEnd();	
		}
	}
	
	/// <summary>
	/// Called after the race ends. It waits half a second before filling the results. skipRace
	/// marks the race as won.
	/// </summary>
	public void displayRaceEnd(bool skipRace=false){
		if(skipRace){
			isWin = true;
		}
		Invoke("DisplayRaceEndDelayed", 0.5f);
	}
	
	public void DisplayRaceEndDelayed() {
		// All rows are hidden first, and one row per car is shown again. raceResults needs at
		// least as many entries as there are cars.
		for(int i=0; i<raceResults.Length; i++){
			raceResults[i].SetActive(false);
		}

		for(int i = 0; i < racerCursors.Length; i++)
		{
			RacerCursor racerCursor = racerCursors[i];
			raceResults[i].SetActive(true);
			if(racerCursor.label == RacerLabels.Player) {
				RacerData playerData = RacingController.instance.getPlayerData();
				GetChild.Text(raceResults[i], "number").text = racerCursor.finalPos.ToString();
				GetChild.Image(raceResults[i], "photo").sprite = playerData.avatar.photo;
				GetChild.Text(raceResults[i], "name").text = playerData.avatar.name;
				GetChild.Text(raceResults[i], "carName").text = playerData.vehicleName;
				GetChild.Text(raceResults[i], "pr").text = playerData.vehiclePR.ToString();
				GetChild.Text(raceResults[i], "time").text = timeToString(racerCursor.finalTime);
				
				GetChild.Image(raceResults[i], "bg").color = GameColors.racePlayerColor;
				GetChild.Image(raceResults[i], "numberBg").color = GameColors.racePlayerColor;
				GetChild.Image(raceResults[i], "timeBg").color = GameColors.racePlayerColor;
				playerPositionValue = racerCursor.finalPos;
				playerTime = racerCursor.finalTime;
			} else {
				RacerData racerData = RacingController.instance.getRacerDataFromName(racerCursor.label);
				GetChild.Text(raceResults[i], "number").text = racerCursor.finalPos.ToString();
				GetChild.Image(raceResults[i], "photo").sprite = racerData.avatar.photo;
				GetChild.Text(raceResults[i], "name").text = racerData.avatar.name;
				GetChild.Text(raceResults[i], "carName").text = racerData.vehicleName;
				GetChild.Text(raceResults[i], "pr").text = racerData.vehiclePR.ToString();
				GetChild.Text(raceResults[i], "time").text = timeToString(racerCursor.finalTime);
			}
			// Ordering rows by final position makes the table list the cars from first to last.
			raceResults[i].transform.SetSiblingIndex(racerCursor.finalPos);
		}
		
		raceEndContainer.SetActive(true);
		
		TrafficController.hideTraffic();
		carController.StopCar();
		
		// A win offers only Continue and a loss offers only the other end buttons.
		raceEndContinue.SetActive(isWin);
		raceEndButtons.SetActive(!isWin);
		
		if(isWin) {
			raceEndTitle.text = "YOU WIN!";
			
			RacingController.instance.prizeCoin = RacingController.instance.currentRace.prizeCoin;
			
			
			if(currentRace.racingType == RacingType.GangRacing) {
				// In a gang before its last race, the prize is cut to a fifth, for example 500
				// becomes 100. The cut is written back into currentRace.prizeCoin too, and then
				// the gang moves on to its next race.
				if(RacingController.instance.currentGang.currentRaceId < RacingController.instance.currentGang.lastRaceId) {
					RacingController.instance.prizeCoin = RacingController.instance.currentRace.prizeCoin = RacingController.instance.currentRace.prizeCoin / 5;
				}
				RacingController.instance.SetToNextRace();
			}
			
		} else {
			RacingController.instance.prizeCoin = 0;
			raceEndTitle.text = "YOU LOSE!";
			
			UpdateFuel();
			SendEndGameDataToanalytics(0);
		}
	}
	
	/// <summary>
	/// Shows the current car's fuel as "current/max". The refill button appears only when the tank
	/// is not full and the car is purchased.
	/// </summary>
	private void UpdateFuel() {
		CarData currentCar = AllCarsController.currentMyCarData;
		
		fuelLabel.text = currentCar.currentFuel + "/" + currentCar.maxFuel;
	
		if(currentCar.currentFuel >= currentCar.maxFuel) {
			fuelButton.SetActive(false);
		} else {
			fuelButton.SetActive(currentCar.isPurchased);
		}
	}
	
	public void FullFuel() {
		GGAnalytics.instance.SendUIEvent("Buy Fuel", "Race End");
		fuelManager.Display( AllCarsController.currentMyCarData );
	}
	
	//-----------------------------------------------------------------------
	//FUEL MANAGER METHODS-------------------------------------------------------
	//-----------------------------------------------------------------------	
	
	private void FuelChanged() {
		UpdateFuel();
	}
	
	/// <summary>
	/// The fuel display follows FuelManager changes only while this component is enabled.
	/// </summary>
	void OnEnable() {
		FuelManager.fuelChanged += FuelChanged;
	}
	
	void OnDisable() {
		FuelManager.fuelChanged -= FuelChanged;
	}	

	
	
	/// <summary>
	/// Returns the first car holding the given final position, or null if none has it.
	/// </summary>
	private RacerCursor getRacerCursorForFinalPosition(int position) {
		for(int i = 0; i < racerCursors.Length; i++) {
			if(racerCursors[i].finalPos == position) {
				return racerCursors[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the non-eliminated car with the largest computed position and takes it out. If the
	/// player is the one eliminated, the race is lost after one second. If only one car is left
	/// after an AI elimination, the race is won after one second.
	/// </summary>
	private void eliminateLastRacer() {
		// This placeholder is replaced on the first comparison, because every position is at least
		// 1.
		RacerCursor racerEliminated = new RacerCursor();
		
		int lastPosition = 0;
		for(int i = 0; i < racerCursors.Length; i++) {
			if(!racerCursors[i].eliminated) {
				int pos = getRacePosition(racerCursors[i].id);
				
				if(pos > lastPosition) {
					lastPosition = pos;
					racerEliminated = racerCursors[i];
				}
			}
		}
		
		racerEliminated.finalPos = lastPosition;
		racerEliminated.finalTime = GameController.gameTime;
		racerEliminated.eliminated = true;
		racerEliminated.raceEnded = true;
		racerEliminated.progressPoint.gameObject.SetActive(false);
		
		ShowMessage(racerEliminated.name + " Eliminated!", 1.5f);
		
		if(racerEliminated.label == RacerLabels.Player) {
			Invoke("LostRacingDelayed", 1f);
		} else {
			racerEliminated.aiController.isActive = false;
			
			if(getActiveRacerCount() == 1) {
				Invoke("WinRacingDelayed", 1f);
			}
		}
		
		
	}
	
	/// <summary>
	/// After a win it hides the results and moves to the game-over flow. After a loss it hands over
	/// to GameController's next-button handling.
	/// </summary>
	public void ButtonContinueClicked() {
		GGAnalytics.instance.SendUIEvent("Continue", "Race End");
		if(isWin) {
			raceEndContainer.SetActive(false);
			GameController.instance.DisplayGameOver();
		} else {
			GameController.instance.nextButtonClicked();
		}
	}
	
	/// <summary>
	/// Position equals 1 plus the number of non-eliminated cars strictly ahead, so tied cars share
	/// a place. It then skips places already taken as final positions. For example, a car with one
	/// car ahead gets 2, and if a finisher already holds 2 it becomes 3.
	/// </summary>
	private int getRacePosition(int racerIndex) {
		
		int racerPosition = 1;
		
		float carDistance = 0f;
		float compareDistance = 0f;
		
		carDistance = (racerIndex == 0) ? carController.getDistance() : racerCursors[racerIndex].aiController.getDistance();
		
		for(int compareIndex = 0; compareIndex < racerCursors.Length; compareIndex++) {
			if(!racerCursors[compareIndex].eliminated) {
				compareDistance = (compareIndex == 0) ? carController.getDistance() : racerCursors[compareIndex].aiController.getDistance();
				
				
				if(compareIndex != racerIndex &&  carDistance < compareDistance)
				{
					racerPosition ++;
				}
			}
		}
		
		bool positionTaken = true;
		while(positionTaken)
		{
			positionTaken = false;
			for(int i = 0; i < racerCursors.Length; i++)
			{
				if(racerPosition == racerCursors[i].finalPos) {
					racerPosition ++;
					positionTaken = true;
					break;
				}
			}
		}

		return racerPosition;
	}
	
	/// <summary>
	/// A car counts as active only while it is neither eliminated nor finished.
	/// </summary>
	private int getActiveRacerCount() {
		int count = 0;
		for(int i = 0; i < racerCursors.Length; i++) {
			if(!racerCursors[i].eliminated && !racerCursors[i].raceEnded) {
				count ++;
			}
		}
		return count;
	}
	
	
	private void ShowMessage(string messageKey, float time = 3f) {
		messageLabel.text = messageKey;
		// Each message schedules its own hide after the given time, replacing an earlier one.
		CancelInvoke("HideMessage");
		Invoke("HideMessage", time);
	}
	
	private void HideMessage() {
		messageLabel.text = string.Empty;		
	}

	
	/// <summary>
	/// Formats seconds as minutes, seconds and hundredths. For example, 75.5 becomes "01:15:50".
	/// Whole hours are dropped because TimeSpan.Minutes stays below 60.
	/// </summary>
	public string timeToString(float time)
	{
		TimeSpan ts = TimeSpan.FromMilliseconds(time * 1000);
		return String.Format("{0:00}:{1:00}:{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
	}
	
	/// <summary>
	/// Sends the mode, the player's stored position and time, a gang-and-race id, the coins and the
	/// car's gas and nitro press durations.
	/// </summary>
	public void SendEndGameDataToanalytics(int totalCoins){
		GGAnalytics.instance.SendEndGameEvent(RacingController.instance.currentRace.raceMode.ToString(),
		                                      playerPositionValue, 
		                                      RacingController.instance.currentGangId +" - "+RacingController.instance.currentRace.id.ToString(),
		                                      totalCoins, 
		                                      playerTime, 
		                                      GameController.carController.totalGasPressedDuration,
		                                      GameController.carController.totalNitroPressedDuration);
	}
}


/// <summary>
/// Per-car race state kept by RacingUIController: the car's UI pieces, its AI controller (null for
/// the player) and its result fields, which ResetRace clears.
/// </summary>
[System.Serializable]
public class RacerCursor {
	public int id;
	public global::RacerLabels label;
	public CanvasGroup cursorGroup;
	public RectTransform cursorRect;
	public RectTransform progressPoint;
	public AIController aiController;
	public float finalTime;
	/// <summary>
	/// Zero means no final position yet. Real positions start at 1, so 0 never blocks a place in
	/// getRacePosition.
	/// </summary>
	public int finalPos = 0;
	public bool eliminated = false;
	public bool raceEnded = false;
	
	[NonSerialized]
	public string name;
}
