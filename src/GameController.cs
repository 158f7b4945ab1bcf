using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
	public static event GameController.GameStatusHandler gamePaused;

	public static event GameController.GameStatusHandler gameResumed;

	public static event GameController.GameStatusHandler gameStarted;

	public static event GameController.GameStatusHandler gameEnded;

	public static event GameController.GameStatusHandler gameRestarted;

	public static event GameController.ExtraTimeStatusHandler extraTimeStarted;

	public static event GameController.ExtraTimeStatusHandler extraTimeEnded;

	public static float gameTime
	{
		get
		{
			return Time.time - GameController.gameStartTime;
		}
	}

	public static GameStatus gameStatus
	{
		get
		{
			return GameController._gameStatus;
		}
		set
		{
			GameController._gameStatus = value;
		}
	}

	public static GameController instance
	{
		get
		{
			if (GameController._instance == null)
			{
				GameController._instance = UnityEngine.Object.FindObjectOfType<GameController>();
			}
			return GameController._instance;
		}
	}

	private void Awake()
	{
		GameController._instance = this;
		this.cameraController = CameraController.instance;
		this.soundController = SoundController.instance;
	}

	private void Start()
	{
		this.crashParticleGO = (UnityEngine.Object.Instantiate(Resources.Load("Particles/crashParticle")) as GameObject);
		this.crashParticle = this.crashParticleGO.GetComponent<ParticleSystem>();
		this.sparkParticleGO = (UnityEngine.Object.Instantiate(Resources.Load("Particles/Sparkles")) as GameObject);
		this.sparkParticle = this.sparkParticleGO.GetComponent<ParticleSystem>();
		this.stopSparkParticle();
		GameController.isRecording = true;
		GameController.multiplayerDataCar = new List<float>();
		GameController.multiplayerDataEvents = new List<IngameData>();
		GameController.customizedGame = (GameType.Customizable == DataController.instance.selectedGameType);
		if (GameController.customizedGame)
		{
			if (DataController.instance.customizableModeIsRacing)
			{
				ApplicationController.currentGameType = GameType.Racing;
				ApplicationController.currentLaneType = LaneType.Oneway;
			}
			else if (DataController.instance.customizableModePoliceRate > 0f)
			{
				ApplicationController.currentGameType = GameType.Police;
				ApplicationController.currentLaneType = LaneType.Oneway;
			}
			else
			{
				ApplicationController.currentGameType = GameType.Missions;
				ApplicationController.currentLaneType = DataController.instance.selectedLaneType;
			}
		}
		else
		{
			ApplicationController.currentGameType = DataController.instance.selectedGameType;
		}
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			GameObject traffic = UnityEngine.Object.Instantiate(Resources.Load("General/MultiPlayerTrafficController")) as GameObject;
			this.multiplayerTrafficController = traffic.GetComponent<MultiPlayerTrafficController>();
		}
		else
		{
			GameObject traffic = UnityEngine.Object.Instantiate(Resources.Load("General/TrafficController")) as GameObject;
			this.trafficController = traffic.GetComponent<TrafficController>();
		}
		if (GameType.Racing == ApplicationController.currentGameType)
		{
			this.racingController = RacingController.instance;
			if (this.racingController.currentRace.snow)
			{
				GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Snow")) as GameObject;
				effectGO.GetComponent<SnowController>().SetQuality(DataController.instance.qualityLevel);
			}
			else if (this.racingController.currentRace.rain)
			{
				GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Rain")) as GameObject;
				effectGO.GetComponent<RainController>().SetQuality(DataController.instance.qualityLevel);
			}
		}
		else
		{
			ApplicationController.currentLevelType = DataController.instance.selectedLevel;
			ApplicationController.currentWeatherType = DataController.instance.getSelectedWeatherForLevel(ApplicationController.currentLevelType);
			if (GameType.Police == ApplicationController.currentGameType)
			{
				ApplicationController.currentLaneType = LaneType.Oneway;
			}
			else
			{
				ApplicationController.currentLaneType = DataController.instance.selectedLaneType;
			}
			if (GameController.customizedGame)
			{
				if (DataController.instance.customizableModeWeatherMode == "snow")
				{
					GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Snow")) as GameObject;
					effectGO.GetComponent<SnowController>().SetQuality(DataController.instance.qualityLevel);
				}
				else if (DataController.instance.customizableModeWeatherMode == "rain")
				{
					GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Rain")) as GameObject;
					effectGO.GetComponent<RainController>().SetQuality(DataController.instance.qualityLevel);
				}
			}
			else if (LevelType.Winter == ApplicationController.currentLevelType)
			{
				if (ApplicationController.currentWeatherType == WeatherType.Day)
				{
					GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Snow")) as GameObject;
					effectGO.GetComponent<SnowController>().SetQuality(DataController.instance.qualityLevel);
				}
				else if (WeatherType.Night == ApplicationController.currentWeatherType)
				{
					GameObject effectGO = UnityEngine.Object.Instantiate(Resources.Load("Effects/Rain")) as GameObject;
					effectGO.GetComponent<RainController>().SetQuality(DataController.instance.qualityLevel);
				}
			}
		}
		this.levelController = UnityEngine.Object.FindObjectOfType<LevelController>();
		GameController.carController = CarController.InstantiatePlayer(AllCarsController.currentMyCarData);
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			if (0 < MultiplayerConnection.SelectedRoomType.TargetDistance)
			{
				this.finishLine = UnityEngine.Object.Instantiate<GameObject>(this.finishLinePrefab);
			}
			GameController.opponentController = CarController.InstantiateOpponent(MultiplayerConnection.OpponentCarData.CarModel, MultiplayerConnection.OpponentCarData.BodyColorID, MultiplayerConnection.OpponentCarData.TireColorID, MultiplayerConnection.OpponentCarData.WindowColorID, MultiplayerConnection.OpponentCarData.BodyDecalID, MultiplayerConnection.OpponentCarData.TireDecalID, MultiplayerConnection.OpponentCarData.WindowDecalID, MultiplayerConnection.OpponentCarData.TireID);
			if (MultiplayerConnection.GameData.IsPlayer1)
			{
				GameController.carController.transform.position = new Vector3(1.75f, 0f, 0f);
				GameController.opponentController.transform.position = new Vector3(-1.75f, 0f, 0f);
			}
			else
			{
				GameController.carController.transform.position = new Vector3(-1.75f, 0f, 0f);
				GameController.opponentController.transform.position = new Vector3(1.75f, 0f, 0f);
			}
		}
		else if (GameType.Racing == ApplicationController.currentGameType)
		{
			if (this.racingController.currentRace.raceMode != RaceMode.Elimination)
			{
				this.finishLine = UnityEngine.Object.Instantiate<GameObject>(this.finishLinePrefab);
			}
			GameController.carController.RealignPosition(true);
		}
		else
		{
			GameController.carController.RealignPosition(true);
		}
		GameController.resetProperties();
		this.carReady();
	}

	private void OnEnable()
	{
		InputController.nitroPressed += this.nitroPressed;
		InputController.nitroReleased += this.nitroReleased;
		InputController.pausePressed += this.pauseButtonClicked;
		InputController.resumePressed += this.resumeButtonClicked;
		InputController.settingsPressed += this.settingsButtonClicked;
		InputController.restartPressed += this.restartButtonClicked;
		InputController.nextPressed += this.nextButtonClicked;
		InputController.homePressed += this.homeButtonClicked;
		InputController.garagePressed += this.garageClicked;
		InGameController.screenTimerEnded += this.screenTimerEnded;
		TutorialController.tutorialEnded += this.tutorialEnded;
		TutorialController.nitroTutorialEnded += this.nitroTutorialEnded;
		TutorialController.highSpeedTutorialEnded += this.highSpeedTutorialEnded;
	}

	private void OnDisable()
	{
		InputController.nitroPressed -= this.nitroPressed;
		InputController.nitroReleased -= this.nitroReleased;
		InputController.pausePressed -= this.pauseButtonClicked;
		InputController.resumePressed -= this.resumeButtonClicked;
		InputController.settingsPressed -= this.settingsButtonClicked;
		InputController.restartPressed -= this.restartButtonClicked;
		InputController.nextPressed -= this.nextButtonClicked;
		InputController.homePressed -= this.homeButtonClicked;
		InputController.garagePressed -= this.garageClicked;
		InGameController.screenTimerEnded -= this.screenTimerEnded;
		TutorialController.tutorialEnded -= this.tutorialEnded;
		TutorialController.nitroTutorialEnded -= this.nitroTutorialEnded;
		TutorialController.highSpeedTutorialEnded -= this.highSpeedTutorialEnded;
	}

	private void OnApplicationPause(bool isClosed)
	{
		if (GameType.Multiplayer != ApplicationController.currentGameType)
		{
			if (isClosed && GameController.gameStatus == GameStatus.INGAME && !ExtraLifeUIController.isOpen)
			{
				this.pauseButtonClicked();
			}
			return;
		}
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.gameStatus == GameStatus.GAMEOVER)
		{
			return;
		}
		if (isClosed)
		{
			GameController.timePaused = Time.realtimeSinceStartup;
			return;
		}
		if (0f < GameController.timePaused && 3f < Time.realtimeSinceStartup - GameController.timePaused)
		{
			this.endMultiplayerGameWithDisconnect();
			return;
		}
		GameController.gameStartTime -= Time.realtimeSinceStartup - GameController.timePaused;
	}

	private void showTutorial()
	{
		Time.timeScale = 0f;
		DataController.instance.shouldDisplayTutorialForControls = false;
		TutorialController.displayControls();
	}

	public void playCrashParticleAtPos(Vector3 position, bool isSelf)
	{
		this.crashParticleGO.transform.position = position;
		this.crashParticle.Play(true);
	}

	public void playSparkParticleAtPos(Vector3 position, bool isSelf)
	{
		this.sparkParticleGO.transform.SetParent(isSelf ? GameController.carController.transform : GameController.opponentController.transform, true);
		this.sparkParticleGO.transform.localPosition = position;
		this.sparkParticleGO.transform.localRotation = Quaternion.identity;
		this.stopSparkParticle();
		this.sparkParticle.Play(true);
	}

	public void stopSparkParticle()
	{
		this.sparkParticle.Stop(true);
	}

	public void carReady()
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			GameController.opponentController.enabled = true;
			this.multiplayerUIController.enabled = true;
		}
		else if (GameType.Police == ApplicationController.currentGameType)
		{
			this.policeUIController.enabled = true;
		}
		else if (GameType.Racing == ApplicationController.currentGameType)
		{
			this.racingUIController.enabled = true;
		}
		GameController.carController.enabled = true;
		this.inGameController.enabled = true;
		this.levelController.enabled = true;
		this.cameraController.enabled = true;
		this.gameOverController.enabled = true;
		this.soundController.enabled = true;
		GameController.gameStartTime = Time.time;
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			this.multiplayerTrafficController.enabled = true;
			GameController.willDisplayTutorialForHighSpeed = false;
			GameController.willDisplayTutorialForNitro = false;
		}
		else
		{
			this.trafficController.enabled = true;
		}
		if (DataController.instance.shouldDisplayTutorialForControls)
		{
			this.showTutorial();
		}
		else
		{
			InGameController.instance.startTimer();
		}
		DataController.playCount++;
		GGAnalytics.instance.SendStartGameEvent(RacingController.instance.currentGangId + " - " + RacingController.instance.currentRace.id, AllCarsController.currentMyCarData.uniqueId);
	}

	public void tutorialEnded()
	{
		Time.timeScale = 1f;
		InGameController.instance.startTimer();
	}

	public void nitroTutorialEnded()
	{
		Time.timeScale = 1f;
		InGameController.instance.startTimer();
	}

	public void highSpeedTutorialEnded()
	{
		Time.timeScale = 1f;
		InGameController.instance.startTimer();
	}

	public void showFinishLine(Vector3 position)
	{
		this.finishLine.transform.position = position;
	}

	public void screenTimerEnded()
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType && !MultiplayerConnection.isConnected)
		{
			this.displayConnectionLostAndEndGame();
		}
		Time.timeScale = 1f;
		GameStatus previousStatus = GameController.gameStatus;
		GameController.gameStatus = GameStatus.INGAME;
		GameController.gameStartTime = Time.time;
		if (GameStatus.PAUSED == previousStatus)
		{
			if (GameController.gameResumed != null)
			{
				GameController.gameResumed();
				return;
			}
		}
		else if (GameController.gameStarted != null)
		{
			GameController.gameStarted();
		}
	}

	public void playAgain()
	{
		Time.timeScale = 1f;
		GameController.carController.ResetCar();
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			GameController.opponentController.ResetCar();
			GameController.opponentController.TurnExhaustOff();
			this.multiplayerTrafficController.ResetTraffic();
			MultiplayerConnection.GameData.MultiplayerData.Rewind();
		}
		else
		{
			this.trafficController.ResetTraffic();
		}
		if (GameType.Racing == ApplicationController.currentGameType)
		{
			this.racingUIController.ResetRace();
		}
		else if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			this.multiplayerUIController.resetRace();
		}
		GameController.resetProperties();
		this.carReady();
	}

	public static void resetProperties()
	{
		GameController.instance.StopAllCoroutines();
		GameController.instance.CancelInvoke();
		GameController.instance.endNitro();
		GameController.gameStatus = GameStatus.STARTING;
		InputController.isGasPressed = false;
		InputController.isBrakePressed = false;
		InputController.isSteerPressed = false;
		InputController.isSteerLeftPressed = false;
		InputController.isSteerRightPressed = false;
		GameController.carController.carStatus = CarStatus.NORMAL;
		GameController.crashCount = 0;
		GameController.selfScore = 0f;
		GameController.finalNearPassCount = 0;
		GameController.finalHighspeedDuration = 0f;
		GameController.finalMaxSpeed = 0f;
		GameController.currentOppositeLaneDuration = 0f;
		GameController.currentHighSpeedDuration = 0f;
		GameController.finalWrongLaneDuration = 0f;
		GameController.selfScoreMultiplier = 1;
		GameController.maxScoreMultiplier = 1;
		GameController.lastSelfNearPassTime = 0f;
		GameController.ticketContinueCount = 0;
		GameController.multiplayerSelfFinishTime = 0f;
		GameController.multiplayerOpponentFinishTime = 0f;
		GameController.nextIngameData = null;
		GameController.eliminatedPolice = 0;
		GameController.isNitroUsed = false;
		GameController.isNitroDown = false;
		GameController.isNitroActive = false;
		GameController.nitroTotalTime = GameController.carController.carData.nitro;
		GameController.nitroTimeLeft = GameController.carController.carData.nitro;
		if (GameController.instance.finishLine != null)
		{
			if (GameType.Racing == ApplicationController.currentGameType)
			{
				if (GameController.instance.racingController.currentRace.distance < GameController.instance.levelController.levelLength)
				{
					float posZ = GameController.instance.racingController.currentRace.distance;
					GameController.instance.finishLine.transform.position = new Vector3(TrafficController.instance.getPosX(posZ), TrafficController.instance.getPosY(posZ), posZ);
				}
				else
				{
					GameController.instance.finishLine.transform.position = new Vector3(0f, 0f, -3000f);
				}
			}
			else if (GameType.Multiplayer == ApplicationController.currentGameType)
			{
				if (MultiplayerConnection.SelectedRoomType.TargetDistance * 1000f < GameController.instance.levelController.levelLength)
				{
					float posZ = MultiplayerConnection.SelectedRoomType.TargetDistance * 1000f;
					GameController.instance.finishLine.transform.position = new Vector3(TrafficController.instance.getPosX(posZ), TrafficController.instance.getPosY(posZ), posZ);
				}
				else
				{
					GameController.instance.finishLine.transform.position = new Vector3(0f, 0f, -3000f);
				}
			}
		}
		SoundController.instance.fadeInMusicVolume();
		ApplicationController.cacheInterstitial();
	}

	private void nitroPressed()
	{
		GameController.isNitroDown = true;
		if (GameController.gameStatus == GameStatus.INGAME && !GameController.isNitroActive && 0f < GameController.nitroTimeLeft)
		{
			GameController.isNitroUsed = true;
			GameController.isNitroActive = true;
			this.recordNitroChanged(true);
			SoundController.instance.startNitroSound();
			GameController.carController.TurnExhaustOn();
		}
	}

	private void nitroReleased()
	{
		if (GameController.gameStatus == GameStatus.INGAME)
		{
			GameController.isNitroDown = false;
			this.endNitro();
		}
	}

	private void endNitro()
	{
		if (!GameController.isNitroActive)
		{
			return;
		}
		GameController.isNitroActive = false;
		GameController.isNitroDown = false;
		this.recordNitroChanged(false);
		SoundController.instance.stopNitroSound();
		GameController.carController.TurnExhaustOff();
	}

	private void Update()
	{
		if (1 < GameController.selfScoreMultiplier && GameController.nearPassMaximumDuration + GameController.lastSelfNearPassTime < Time.time)
		{
			GameController.selfScoreMultiplier = 1;
		}
		if (1 < GameController.opponentScoreMultiplier && GameController.nearPassMaximumDuration + GameController.lastOpponentNearPassTime < Time.time)
		{
			GameController.opponentScoreMultiplier = 1;
		}
		if (GameController.carController.currentSpeed > GameController.finalMaxSpeed)
		{
			GameController.finalMaxSpeed = GameController.carController.currentSpeed;
		}
		this.UpdateNitro();
		this.UpdateTutorickHighSpeed();
		this.UpdateCurrentHighSpeed();
		this.UpdateMultiplayer();
	}

	private void UpdateTutorickHighSpeed()
    {
		if (GameController.willDisplayTutorialForHighSpeed && 100.0f <= GameController.carController.currentSpeed)
		{
			GameController.willDisplayTutorialForHighSpeed = false;
			Time.timeScale = 0f;
			TutorialController.displayHighSpeed();
		}
	}

	private void UpdateCurrentHighSpeed()
	{
		if (GameController.gameStatus == GameStatus.INGAME)
		{
			if (100.0f <= GameController.carController.currentSpeed)
			{
				GameController.currentHighSpeedDuration += Time.deltaTime;
				return;
			}
			GameController.currentHighSpeedDuration = 0f;
		}
	}

	private void UpdateNitro()
    {
		if (GameController.isNitroActive)
		{
			GameController.nitroTimeLeft -= Time.deltaTime;
			if (GameController.nitroTimeLeft <= 0f)
			{
				this.endNitro();
			}
		}
	}

	private void UpdateMultiplayer()
	{
		if (GameType.Multiplayer != ApplicationController.currentGameType)
		{
			return;
		}

		this.UpdateFinished();

		if (MultiplayerConnection.GameData.MultiplayerData.HasIngameDataLeft && GameController.nextIngameData == null)
        {
			GameController.nextIngameData = MultiplayerConnection.GameData.MultiplayerData.GetNextIngameData();
        }

		this.UpdateIngameData();
	}

	private void UpdateFinished()
    {
		if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING)
		{
			if (0 < MultiplayerConnection.SelectedRoomType.TargetDistance && GameController.carController.getDistance() > MultiplayerConnection.SelectedRoomType.TargetDistance)
			{
				this.recordTargetFinished();
				MultiplayerConnection.GameData.SelfFinished = true;
				this.inGameController.hideUI();
				this.displayFlagAnimation();
				GameController.multiplayerRealFinishTime = Time.realtimeSinceStartup;
				this.soundController.fadeOutCarEngineVolume();
				GameController.gameStatus = GameStatus.GAMEOVER;
			}
		}
	}

	private void UpdateIngameData()
	{
		if (GameController.nextIngameData == null || GameController.nextIngameData.Time > GameController.gameTime)
		{
			return;
		}

		if (GameController.nextIngameData.DataType == 1)
		{
			IngameDataCrash crashData = (IngameDataCrash)GameController.nextIngameData;
			var aiController = this.multiplayerTrafficController.aiControllers[crashData.AIIndex];
			if (crashData.CarCrashed && !aiController.isCrashed)
			{
				GameController.opponentController.carStatus = CarStatus.CRASHED;
				GameController.opponentController.Invoke("MakeInvulnerable", 1f);
				Vector3 opponentPosition = GameController.opponentController.transform.position;
				if (crashData.CollisionType == CollisionType.RIGHT)
				{
					this.playCrashParticleAtPos(opponentPosition + GameController.opponentController.halfWidth * Vector3.right, false);
				}
				else if (crashData.CollisionType == CollisionType.LEFT)
				{
					this.playCrashParticleAtPos(opponentPosition - GameController.opponentController.halfWidth * Vector3.right, false);
				}
				else
				{
					this.playCrashParticleAtPos(opponentPosition + GameController.opponentController.halfLength * Vector3.forward, false);
				}
			}
			float opponentZ = GameController.opponentController.transform.position.z;
			if (Mathf.Abs(aiController.aiTransform.position.z - opponentZ) < 10f && Mathf.Abs(GameController.carController.carTransform.position.z - opponentZ) < 300f)
			{
				GameController.isRecording = false;
				if (crashData.CollisionType == CollisionType.BACK)
				{
					aiController.speed = GameController.opponentController.currentSpeed;
				}
				aiController.isCrashed = true;
				aiController.isColliderEnabled = false;
				aiController.SwitchStops(true);
			}
			GameController.nextIngameData = null;
		}
		else if (GameController.nextIngameData.DataType == 2)
		{
			IngameDataMultiplierChanged multiplierData = (IngameDataMultiplierChanged)GameController.nextIngameData;
			GameController.opponentScoreMultiplier = multiplierData.Multiplier;
			GameController.lastOpponentNearPassTime = Time.time;
			GameController.nextIngameData = null;
		}
		else if (GameController.nextIngameData.DataType == 3)
		{
			GameController.multiplayerOpponentFinishTime = GameController.gameTime;
			GameController.nextIngameData = null;
		}
		else if (GameController.nextIngameData.DataType == 4)
		{
			IngameDataNitroChanged nitroData = (IngameDataNitroChanged)GameController.nextIngameData;
			if (nitroData.isOn)
			{
				GameController.opponentController.TurnExhaustOn();
			}
			else
			{
				GameController.opponentController.TurnExhaustOff();
			}
			GameController.nextIngameData = null;
		}
		else if (GameController.nextIngameData.DataType == 5)
		{
			GameController.nextIngameData = null;
		}
	}

	public void displayFlagAnimation()
	{
		this.flagCamera.SetActive(true);
		this.flagAnimator.Play("flagAnimation");
	}

	public void hideFlagAnimation()
	{
		this.flagCamera.SetActive(false);
	}

	public static float getSelfScoreMultiplierTimeLeftPercent()
	{
		if (GameController.selfScoreMultiplier == 1)
		{
			return 1f;
		}
		return (GameController.nearPassMaximumDuration + GameController.lastSelfNearPassTime - Time.time) / GameController.nearPassMaximumDuration;
	}

	public static float getOpponentScoreMultiplierTimeLeftPercent()
	{
		if (GameController.opponentScoreMultiplier == 1)
		{
			return 1f;
		}
		return (GameController.nearPassMaximumDuration + GameController.lastOpponentNearPassTime - Time.time) / GameController.nearPassMaximumDuration;
	}

	public void recordCrash(CollisionType collisionType, AIController aiController, bool carCrashed)
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.isRecording)
		{
			GameController.multiplayerDataEvents.Add(new IngameDataCrash(GameController.gameTime, aiController.multiplayerIndex, collisionType, carCrashed));
		}
	}

	public void recordMultiplierChange()
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.isRecording)
		{
			GameController.multiplayerDataEvents.Add(new IngameDataMultiplierChanged(GameController.gameTime, GameController.selfScoreMultiplier));
		}
	}

	public void recordTargetFinished()
	{
		GameController.multiplayerSelfFinishTime = GameController.gameTime;
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.isRecording)
		{
			GameController.multiplayerDataEvents.Add(new IngameDataFinished(GameController.gameTime));
		}
	}

	public void recordNitroChanged(bool isOn)
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.isRecording)
		{
			GameController.multiplayerDataEvents.Add(new IngameDataNitroChanged(GameController.gameTime, isOn));
		}
	}

	public void recordLiftChanged(bool isOn)
	{
		if (GameType.Multiplayer == ApplicationController.currentGameType && GameController.isRecording)
		{
			GameController.multiplayerDataEvents.Add(new IngameDataLiftChanged(GameController.gameTime, isOn));
		}
	}

	public void playerContinuesWithTicket(bool isRace = false)
	{
		GameController.ticketContinueCount++;
		if (isRace)
		{
			DataController.instance.tickets -= 5;
			this.displayRaceEnd(true);
			return;
		}
		DataController.instance.tickets--;
		GameController.carController.RealignCar();
	}

	public void endGame()
	{
		GameController.carController.Invoke("StopCar", 1f);
		this.Invoke("DisplayGameOver", 1f);
	}

	public void playerMadeCrash(CollisionType collisionType)
	{
		this.endNitro();
		GameController.crashCount++;
		if (GameType.Multiplayer == ApplicationController.currentGameType || (GameType.Racing == ApplicationController.currentGameType && RaceMode.NoCrash != this.racingController.currentRace.raceMode))
		{
			return;
		}
		if (GameType.Racing != ApplicationController.currentGameType && GameController.ticketContinueCount < GameController.ticketContinueLimit)
		{
			this.extraLifeUIController.display(false);
			return;
		}
		if (GameType.Racing == ApplicationController.currentGameType)
		{
			this.racingUIController.Invoke("LostRacingDelayed", 1f);
			return;
		}
		this.endGame();
	}

	public void pauseButtonClicked()
	{
		Time.timeScale = 0f;
		GameController.gameStatus = GameStatus.PAUSED;
		this.pauseController.Display();
		if (GameController.gamePaused != null)
		{
			GameController.gamePaused();
		}
	}

	public void resumeButtonClicked()
	{
		InGameController.instance.startTimer();
		this.pauseController.Hide();
	}

	private void settingsButtonClicked()
	{
		SettingsController.display();
	}

	private void displayConnectionLostAndEndGame()
	{
		if (GameController.connectionLostEnumerator != null)
		{
			return;
		}
		GameController.connectionLostEnumerator = this.displayConnectionLostAndEndGameEnumerator();
		this.StartCoroutine(GameController.connectionLostEnumerator);
	}

	private void hideConnectionLost()
	{
		if (GameController.connectionLostEnumerator == null)
		{
			return;
		}
		this.StopCoroutine(GameController.connectionLostEnumerator);
		this.connectionLostLabel.SetActive(false);
		GameController.connectionLostEnumerator = null;
	}

	private IEnumerator displayConnectionLostAndEndGameEnumerator()
	{
		this.connectionLostLabel.SetActive(true);
		yield return new WaitForSeconds(4f);
		this.connectionLostLabel.SetActive(false);
		GameController.connectionLostEnumerator = null;
		this.endMultiplayerGameWithDisconnect();
		yield break;
	}

	private void endMultiplayerGameWithDisconnect()
	{
		GameController.gameStatus = GameStatus.GAMEOVER;
		Time.timeScale = 0f;
		PopupController.display(LocalizationManager.GetTranslation("connectionlost"), LocalizationManager.GetTranslation("youaredisconnected"));
		PopupController.addButton(LocalizationManager.GetTranslation("ok"), this.homeButtonClicked, PopupButtonColor.YELLOW);
	}

	private void restartButtonClicked()
	{
		if (GameController.carController.carData.currentFuel >= RacingController.instance.currentGang.fuelPerRace)
		{
			if (GameController.gameStatus == GameStatus.PAUSED)
			{
				PopupController.display("PLEASE CONFIRM", "Are you sure you want to restart the game?");
				PopupController.addButton("CANCEL", null, PopupButtonColor.GRAY);
				PopupController.addButton("YES", delegate
				{
					GameController.carController.carData.useFuel(RacingController.instance.currentGang.fuelPerRace);
					this.pauseController.Hide();
					GameController.gameStatus = GameStatus.STARTING;
					if (GameController.gameRestarted != null)
					{
						GameController.gameRestarted();
					}
					this.playAgain();
					this.inGameController.displayUI();
				}, PopupButtonColor.YELLOW);
				return;
			}
			GameController.carController.carData.useFuel(RacingController.instance.currentGang.fuelPerRace);
			this.gameOverController.Hide();
			this.racingUIController.Hide();
			this.hideFlagAnimation();
			GameController.gameStatus = GameStatus.STARTING;
			if (GameController.gameRestarted != null)
			{
				GameController.gameRestarted();
			}
			this.playAgain();
			this.inGameController.displayUI();
			return;
		}
		else
		{
			RacingUIController.instance.FullFuel();
		}
	}

	private void homeButtonClicked()
	{
		ApplicationController.hideBanner();
		Time.timeScale = 1f;
		this.loadingController.display(false);
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			if (GameController.gameStatus != GameStatus.GAMEOVER)
			{
				MultiplayerConnection.Instance.SaveGame(null, null, false, false);
			}
			ApplicationController.shouldForwardToRooms = true;
		}
		SceneManager.LoadScene("mainmenu");
	}

	private void garageClicked()
	{
		ApplicationController.hideBanner();
		Time.timeScale = 1f;
		this.loadingController.display(false);
		ApplicationController.shouldForwardToGarage = true;
		SceneManager.LoadScene("mainmenu");
	}

	public void nextButtonClicked()
	{
		ApplicationController.hideBanner();
		Time.timeScale = 1f;
		this.loadingController.display(false);
		if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			if (GameController.gameStatus != GameStatus.GAMEOVER)
			{
				MultiplayerConnection.Instance.SaveGame(null, null, false, false);
			}
			ApplicationController.shouldForwardToMap = true;
		}
		else if (RacingType.Race == this.racingController.currentRacingType)
		{
			ApplicationController.shouldForwardToRaces = true;
		}
		else
		{
			ApplicationController.shouldForwardToMap = true;
		}
		SceneManager.LoadScene("mainmenu");
	}

	private void PrepareFinalValues()
	{
		GameController.finalDistance = GameController.carController.getDistance();
		GameController.finalScore = GameController.selfScore;
		GameController.finalEliminatedPolice = GameController.eliminatedPolice;
		GameController.finalXP = (int)(GameController.selfScore * 0.0033f);
	}

	public void DisplayGameOver()
	{
		this.PrepareFinalValues();
		GameController.gameStatus = GameStatus.GAMEOVER;
		if (GameController.gameEnded != null)
		{
			GameController.gameEnded();
		}
		this.inGameController.hideUI();
		this.gameOverController.Display();
		SoundController.instance.fadeOutMusicVolume();
	}

	public void displayRaceEnd(bool skipRace = false)
	{
		GameController.gameStatus = GameStatus.GAMEOVER;
		if (GameController.gameEnded != null)
		{
			GameController.gameEnded();
		}
		this.inGameController.hideUI();
		this.displayFlagAnimation();
		if (GameType.Racing == ApplicationController.currentGameType)
		{
			this.racingUIController.displayRaceEnd(skipRace);
		}
		else if (GameType.Multiplayer == ApplicationController.currentGameType)
		{
			this.multiplayerUIController.displayRaceEnd();
		}
		SoundController.instance.fadeOutMusicVolume();
	}

	public static void playerMadeNearPass(float direction)
	{
		if (GameController.gameStatus == GameStatus.SCENARIO)
		{
			return;
		}
		GameController.lastSelfNearPassTime = Time.time;
		GameController.selfScore += GameController.nearPassScore * GameController.selfScoreMultiplier;
		GameController.selfScoreMultiplier++;
		GameController.instance.recordMultiplierChange();
		GameController.maxScoreMultiplier = Mathf.Max(GameController.maxScoreMultiplier, GameController.selfScoreMultiplier);
		if (GameType.Racing == ApplicationController.currentGameType && RaceMode.Nitro == RacingController.instance.currentRace.raceMode)
		{
			GameController.nitroTimeLeft = GameController.nitroTotalTime;
		}
		else
		{
			GameController.nitroTimeLeft = Mathf.Min(GameController.nitroTimeLeft + 0.5f, GameController.nitroTotalTime);
		}
		if (0f < GameController.nitroTotalTime && GameController.willDisplayTutorialForNitro)
		{
			GameController.willDisplayTutorialForNitro = false;
			Time.timeScale = 0f;
			TutorialController.displayNitro();
		}
		if (GameController.isNitroDown && !GameController.isNitroActive)
		{
			GameController.instance.nitroPressed();
		}
		GameController.finalNearPassCount++;
	}

	public static float getFinalScore()
	{
		return GameController.finalScore;
	}

	public static int getFinalXP()
	{
		return GameController.finalXP;
	}

	public static float getFinalMaxSpeed()
	{
		return GameController.finalMaxSpeed;
	}

	public static float getFinalDistance()
	{
		return GameController.finalDistance;
	}

	public static int getFinalNearPass()
	{
		return GameController.finalNearPassCount;
	}

	public static string getFinalHighSpeed()
	{
		return GameController.finalHighspeedDuration.ToString("0.0");
	}

	public static string getFinalWrongLane()
	{
		return GameController.finalWrongLaneDuration.ToString("0.0");
	}

	public static string getFinalEliminate()
	{
		return GameController.finalEliminatedPolice.ToString("0");
	}

	public static int getFinalScoreCoins()
	{
		return (int)(GameController.finalScore * 0.01f);
	}

	public static int getFinalEliminateCoins()
	{
		return GameController.finalEliminatedPolice * 100;
	}

	public static int getFinalDistanceCoins()
	{
		return (int)(GameController.finalDistance * 100f);
	}

	public static int getFinalNearPassCoins()
	{
		return (int)(GameController.finalNearPassCount * 20f);
	}

	public static int getFinalHighSpeedCoins()
	{
		return (int)(GameController.finalHighspeedDuration * 10f);
	}

	public static int getFinalWrongLaneCoins()
	{
		return (int)(GameController.finalWrongLaneDuration * 4f);
	}

	public static int getFinalTotalCoins()
	{
		return GameController.getFinalDistanceCoins() + GameController.getFinalNearPassCoins() + GameController.getFinalHighSpeedCoins() + GameController.getFinalWrongLaneCoins() + GameController.getFinalEliminateCoins();
	}

	public static GameStatus _gameStatus = GameStatus.INGAME;

	public static float selfScore;

	public static float opponentScore;

	public static bool isInExtraTime = false;

	public static float currentOppositeLaneDuration = 0f;

	public static float currentHighSpeedDuration = 0f;

	public static bool willDisplayTutorialForHighSpeed = false;

	public static bool willDisplayTutorialForNitro = false;

	public static int crashCount = 0;

	public static bool isNitroActive;

	public static bool isNitroDown;

	public static bool isNitroUsed;

	public static float nitroTimeLeft = 0f;

	public static float nitroTotalTime = 0f;

	public static int selfScoreMultiplier = 1;

	public static int opponentScoreMultiplier = 1;

	public static int maxScoreMultiplier = 1;

	public static float lastSelfNearPassTime;

	public static float lastOpponentNearPassTime;

	private const float nearPassMaximumDuration = 4f;

	private const float nearPassScore = 100f;

	public static CarController carController;

	public static CarController opponentController;

	public Animator flagAnimator;

	public GameObject flagCamera;

	private GameObject crashParticleGO;

	private ParticleSystem crashParticle;

	private GameObject sparkParticleGO;

	private ParticleSystem sparkParticle;

	private GameObject finishLine;

	public PoliceUIController policeUIController;

	public RacingUIController racingUIController;

	public MultiPlayerUIController multiplayerUIController;

	public Shader roadSpecularShader;

	public Shader roadReflectiveSpecularShader;

	public Shader skyBoxShader;

	public Shader unlitTextureShader;

	public InGameController inGameController;

	public GameOverController gameOverController;

	public ExtraLifeUIController extraLifeUIController;

	public PauseController pauseController;

	public LoadingController loadingController;

	public GameObject finishLinePrefab;

	public GameObject waitingOpponentGO;

	private static float timePaused = 0f;

	private LevelController levelController;

	private TrafficController trafficController;

	private RacingController racingController;

	private MultiPlayerTrafficController multiplayerTrafficController;

	private CameraController cameraController;

	private SoundController soundController;

	[NonSerialized]
	public static bool customizedGame;

	public static float gameStartTime;

	private static float finalDistance = 0f;

	private static int finalNearPassCount = 0;

	public static float finalMaxSpeed = 0f;

	public static float finalWrongLaneDuration = 0f;

	public static float finalHighspeedDuration = 0f;

	public static float finalScore = 0f;

	public static int finalXP = 0;

	public static int eliminatedPolice = 0;

	public static int finalEliminatedPolice = 0;

	public static int ticketContinueLimit = 1;

	public static int ticketContinueCount = 0;

	public static bool isRecording = true;

	public static List<float> multiplayerDataCar = new List<float>();

	public static List<IngameData> multiplayerDataEvents = new List<IngameData>();

	public static float multiplayerSelfFinishTime = 0f;

	public static float multiplayerOpponentFinishTime = 0f;

	public static float multiplayerRealFinishTime = 0f;

	private TaskAfterSignIn taskAfterSignIn;

	public static IngameData nextIngameData;

	private static GameController _instance;

	public UnityEngine.GameObject connectionLostLabel;

	private static IEnumerator connectionLostEnumerator;

	public delegate void ExtraTimeStatusHandler();

	public delegate void GameStatusHandler();
}
