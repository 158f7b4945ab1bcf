/*
 * Drives one traffic, rival or police car along a lane-based road on every physics step. It
 * chooses a target speed from the car ahead and, for police in action mode, from the player. It
 * changes lanes with an eased sideways motion, moves the transform along the road's height and
 * lane positions, and reports overlaps with the player's car. Setup caches the transforms and
 * controllers that SetProperties and FixedUpdate then use, so Setup must run first. A
 * TrafficController supplies neighbouring cars, lane availability and recycling through
 * makeReusable, and the player's CarController receives the collision enter, stay and exit calls.
 */
using System;
using UnityEngine;

public class AIController : MonoBehaviour
{
	public AIType type;

	public AudioType hornType;

	public int level = 1;

	public float minSpeed;

	public float maxSpeed;

	public float accelerationRate = 0.5f;

	public float brakeRate = 1f;

	/// <summary>
	/// Scales skidAmount, which runs between about -1 and 1 divided by laneChangeDuration, into the
	/// body's roll angle around z during action-mode lane changes.
	/// </summary>
	public float skidAngle;

	/// <summary>
	/// Half extents of the car's footprint, used by rect, the front-gap and player-distance sums
	/// and the near-pass width test.
	/// </summary>
	public float halfLength;

	public float halfWidth;

	/// <summary>
	/// bodyObjs[0] becomes the body container when the car has no child named "body", so it must be
	/// non-empty in that case.
	/// </summary>
	public Transform[] bodyObjs;

	public Transform[] tireTransforms;

	/// <summary>
	/// Toggled on and off to blink after a crash; entries whose names contain "body" or "wheel" are
	/// also recoloured.
	/// </summary>
	public MeshRenderer[] renderers;

	public Transform shadowTransform;

	public Renderer blinkerLeft;

	public Renderer blinkerRight;

	public GameObject sirenLights;

	/// <summary>
	/// Element 0 also acts as the tail light and gets a shader float; the other elements are simply
	/// shown or hidden by SwitchStops.
	/// </summary>
	public GameObject[] stopLights;

	public GameObject[] farLights;

	public GameObject[] farFlares;

	public TrailRenderer[] trails;

	/// <summary>
	/// An empty array turns ChangeColor and ChangeBody into no-ops.
	/// </summary>
	public Color[] availableColors;

	[NonSerialized]
	public Transform aiTransform;

	[NonSerialized]
	public int currentLaneIndex;

	[NonSerialized]
	public int targetLaneIndex;

	[NonSerialized]
	public int nextLaneId;

	[NonSerialized]
	public int previousLaneId;

	[NonSerialized]
	public TrafficController trafficController;

	[NonSerialized]
	public bool isActive;

	[NonSerialized]
	public bool isSameDirection = true;

	[NonSerialized]
	public bool isColliderEnabled = true;

	[NonSerialized]
	public bool canGiveScore = true;

	[NonSerialized]
	public float yRotation;

	[NonSerialized]
	public float currentBlinkDuration;

	[NonSerialized]
	public float totalBlinkDuration;

	/// <summary>
	/// In traffic mode it scales minSpeed and maxSpeed, and ChangeLane divides speed by it to size
	/// the lane-change duration.
	/// </summary>
	[NonSerialized]
	public float trafficSpeed;

	/// <summary>
	/// Compared against random rolls in WillChangeLane, and it also sets ChangeLane's cooldown of
	/// (1 - trafficMobility) * 10 seconds outside action mode.
	/// </summary>
	[NonSerialized]
	public float trafficMobility;

	[NonSerialized]
	public float totalDistance;

	[NonSerialized]
	public bool actionMode;

	[NonSerialized]
	public float actionDifficulty;

	[NonSerialized]
	public float raceDistance;

	[NonSerialized]
	public float topSpeed;

	[NonSerialized]
	public float targetSpeed;

	private float _speed;

	/// <summary>
	/// Speed units gained per second, set by SetProperties to accelerationRate * 100 (times a
	/// difficulty factor in action mode).
	/// </summary>
	private float accelerationSpeed;

	private float brakeSpeed;

	private float accelerationAngle;

	private Transform playerTransform;

	private CarController carController;

	private float singleblinkDuration = 0.1f;

	/// <summary>
	/// Seconds of renderer blinking after a crash before the car is handed back to the
	/// TrafficController.
	/// </summary>
	private float invulnerableDuration = 1f;

	/// <summary>
	/// Only set when both blinker renderers are assigned, so every blinker access is guarded by it.
	/// </summary>
	private bool _canBlink;

	private bool _isCrashed;

	private float blinkerDuration = 0.15f;

	/// <summary>
	/// Default of 3 s; ChangeLane recomputes it for each lane change.
	/// </summary>
	private float laneChangeDuration = 3f;

	private AIController frontCar;

	private Transform bodyContainer;

	private AudioSource engineAudio;

	private float signalsBeginTime;

	private float laneChangeMovementBeginTime;

	private float lastLaneChangeTime;

	/// <summary>
	/// Starting true lets Setup's SwitchStops(false) switch the stop lights off, but only once
	/// Time.time is more than a second past stopLightTime, which starts at 0.
	/// </summary>
	private bool stopLightState = true;

	private float stopLightTime;

	/// <summary>
	/// True in any weather except Day, which keeps stopLights[0] visible as a tail light.
	/// </summary>
	private bool lightState = true;

	/// <summary>
	/// Gear runs from 1 to 5 and rpm from gear/10 to 1 in the action-mode gearbox; both are reset
	/// by ResetAI.
	/// </summary>
	private float currentGear = 1f;

	private float engineRPM = 0.1f;

	[NonSerialized]
	public float positionZ;

	private float positionX;

	private bool isPlayerFront;

	private float velocityX;

	private float playerPositionZ;

	private float distanceToPlayer;

	private bool isSwitchingLane;

	/// <summary>
	/// Doubles the braking rate for the current step, from brakeSpeed * 100 to brakeSpeed * 200 per
	/// second.
	/// </summary>
	private bool emergencyBrake;

	/// <summary>
	/// Accumulates seconds of failed lane-change attempts and wraps to 0 after 4 s; action mode
	/// uses 2 s as the point where it starts forcing lane changes.
	/// </summary>
	private float laneChangeTryTime;

	/// <summary>
	/// Cached random rolls that WillChangeLane refreshes at most once per second, so a car's
	/// willingness stays stable for that second.
	/// </summary>
	private bool mobilityResult1;

	private bool mobilityResult2;

	private float lastMobilityCalculation;

	private AnimationCurve shakingCurve;

	/// <summary>
	/// Divides z so the shaking curve is sampled from 0 at the road start to 1 at levelLength.
	/// </summary>
	private float totalRoadLenght;

	/// <summary>
	/// NONE means the car is not overlapping the player, so CheckCollisions sends exactly one enter
	/// call and one exit call per contact.
	/// </summary>
	private CollisionType lastCollision = CollisionType.NONE;

	/// <summary>
	/// Converts speed into world units moved per second in FixedUpdate.
	/// </summary>
	private const float speedFactor = 0.36f;

	[HideInInspector]
	public int multiplayerIndex;

	[HideInInspector]
	public float multiplayerPositionMin;

	[HideInInspector]
	public float multiplayerPositionMax;

	[HideInInspector]
	public float multiplayerSinOffset;

	[HideInInspector]
	public int multiplayerOffset;

	[HideInInspector]
	public float multiplayerXOffset;

	[HideInInspector]
	public System.Collections.Generic.List<int> multiplayerCrashedOffsets = new System.Collections.Generic.List<int>();

	public float speed
	{
		get
		{
			return _speed;
		}
		set
		{
			_speed = value;
		}
	}

	/// <summary>
	/// Setting true records the phase start for the hazard blinkers and, in multiplayer, appends
	/// multiplayerOffset; each true assignment appends again.
	/// </summary>
	public bool isCrashed
	{
		get
		{
			return _isCrashed;
		}
		set
		{
			_isCrashed = value;
			if (value)
			{
				signalsBeginTime = Time.time;
				if (ApplicationController.currentGameType == GameType.Multiplayer)
				{
					multiplayerCrashedOffsets.Add(multiplayerOffset);
				}
			}
		}
	}

	/// <summary>
	/// Picks the player's CarController from GameController when an instance exists, otherwise from
	/// ScenarioController. It then caches the body container, audio, lights, shaking curve and road
	/// length. stopLights needs at least one element. The RACER boost multiplies the serialized
	/// maxSpeed and accelerationRate in place, so each call compounds: 100 becomes 130, then 169.
	/// </summary>
	public void Setup()
	{
		if (GameController.instance != null)
		{
			carController = GameController.carController;
		}
		else
		{
			carController = ScenarioController.carController;
		}
		playerTransform = carController.carTransform;
		aiTransform = transform;
		if (aiTransform.Find("body") != null)
		{
			bodyContainer = aiTransform.Find("body").transform;
		}
		else
		{
			bodyContainer = bodyObjs[0];
		}
		engineAudio = GetComponent<AudioSource>();
		volumeChanged(DataController.instance.sfxVolume);
		for (int i = 0; i < farLights.Length; i++)
		{
			farLights[i].SetActive(ApplicationController.currentWeatherType == WeatherType.Night);
		}
		if (blinkerLeft != null && blinkerRight != null)
		{
			blinkerLeft.enabled = false;
			blinkerRight.enabled = false;
			_canBlink = true;
		}
		for (int j = 0; j < farFlares.Length; j++)
		{
			farFlares[j].SetActive(false);
		}
		if (sirenLights != null)
		{
			sirenLights.SetActive(false);
		}
		lightState = ApplicationController.currentWeatherType != WeatherType.Day;
		stopLights[0].SetActive(lightState);
		SwitchStops(false);
		shakingCurve = LevelController.instance.shakingCurve;
		totalRoadLenght = LevelController.instance.levelLength;
		if (type == AIType.RACER)
		{
			maxSpeed *= 1.3f;
			accelerationRate *= 1.3f;
		}
	}

	/// <summary>
	/// Subscribed to DataController.sfxVolumeChanged in OnEnable; it also runs once in Setup to
	/// apply the current volume.
	/// </summary>
	private void volumeChanged(float volume)
	{
		if (engineAudio != null)
		{
			engineAudio.volume = volume;
		}
	}

	/// <summary>
	/// Faces the car along +z or turns it 180 degrees and mirrors the shadow. It then derives the
	/// speed rates. With action police at difficulty 0.5 and maxSpeed 200, the acceleration rate is
	/// 0.5 * 1.0 * 100 = 50, and speed, targetSpeed and topSpeed all start at 200 * 0.75 = 150.
	/// Action non-police keeps its current speed, with topSpeed = min + (max - min) * difficulty.
	/// Traffic starts at a random speed, for example minSpeed 80, maxSpeed 240, trafficSpeed 1 and
	/// mobility 0.3 give topSpeed capped to 200 and a start speed between 80 and 200.
	/// </summary>
	public void SetProperties(bool isSameDir)
	{
		isSameDirection = isSameDir;
		if (isSameDir)
		{
			aiTransform.eulerAngles = new Vector3(0f, 0f, 0f);
			shadowTransform.localScale = Vector3.one;
			for (int i = 0; i < farFlares.Length; i++)
			{
				farFlares[i].SetActive(false);
			}
		}
		else
		{
			aiTransform.eulerAngles = new Vector3(0f, 180f, 0f);
			shadowTransform.localScale = new Vector3(-1f, 1f, 1f);
			if (ApplicationController.currentWeatherType == WeatherType.Night)
			{
				for (int j = 0; j < farFlares.Length; j++)
				{
					farFlares[j].SetActive(true);
				}
			}
		}
		if (actionMode)
		{
			if (type == AIType.POLICE)
			{
				brakeSpeed = brakeRate * (actionDifficulty + 0.5f);
				accelerationSpeed = accelerationRate * (actionDifficulty + 0.5f) * 100f;
				speed = (targetSpeed = (topSpeed = maxSpeed * (actionDifficulty * 0.5f + 0.5f)));
				sirenLights.SetActive(true);
			}
			else
			{
				brakeSpeed = brakeRate;
				accelerationSpeed = accelerationRate * (actionDifficulty + 0.5f) * 100f;
				topSpeed = minSpeed + (maxSpeed - minSpeed) * actionDifficulty;
				targetSpeed = speed;
			}
		}
		else
		{
			brakeSpeed = brakeRate;
			accelerationSpeed = accelerationRate * 100f;
			topSpeed = maxSpeed * trafficSpeed;
			if (trafficMobility <= 0.4f)
			{
				topSpeed = Mathf.Clamp(topSpeed, 0f, 200f);
			}
			speed = (targetSpeed = UnityEngine.Random.Range(minSpeed * trafficSpeed, topSpeed));
			if (type == AIType.POLICE)
			{
				sirenLights.SetActive(false);
			}
		}
		laneChangeTryTime = 0f;
	}

	/// <summary>
	/// Index 1 is a loose roll: mobility 0.5 passes about half the time. Any other index is strict,
	/// because it rolls between 0.5 and 1: mobility 0.5 never passes, and 0.75 passes about half
	/// the time.
	/// </summary>
	private bool WillChangeLane(int index)
	{
		if (Time.time - lastMobilityCalculation > 1f)
		{
			mobilityResult1 = trafficMobility > UnityEngine.Random.Range(0.01f, 1f);
			mobilityResult2 = trafficMobility > UnityEngine.Random.Range(0.5f, 1f);
			lastMobilityCalculation = Time.time;
		}
		return index == 1 ? mobilityResult1 : mobilityResult2;
	}

	/// <summary>
	/// Draws a line of length distanceToFrontCar along trans.forward at height color.b * 0.1,
	/// visible in the editor's scene view.
	/// </summary>
	private void DrawDebugLines(Transform trans, float distanceToFrontCar, Color color)
	{
		Vector3 position = trans.position;
		Vector3 endPosition = trans.position + trans.forward * distanceToFrontCar;
		float lineHeight = 0.3f;
		lineHeight = color.r * 0.1f;
		lineHeight = color.g * 0.1f;
		lineHeight = color.b * 0.1f;
		position.y = lineHeight;
		endPosition.y = lineHeight;
		Debug.DrawLine(position, endPosition, color);
	}

	/// <summary>
	/// Sets targetSpeed from the car ahead each step. The lookAheadDistance grows with speed: at
	/// speed 150, speedRatio=1 and lookAheadDistance=70 (105 in action mode). brakingDistance is
	/// the closer distance, and the closing speed is added to it below.
	/// </summary>
	private void CheckFrontCar()
	{
		float speedRatio = Mathf.Clamp(speed / 150f, 0.5f, 2f);
		float lookAheadDistance = (speedRatio * 50f + 20f) * (actionMode ? 1.5f : 1f);
		float brakingDistance = speedRatio * 20f * (actionMode ? 0.5f : 1f);
		// Both rolls are taken every step, which keeps the once-per-second cache in WillChangeLane
		// fresh.
		bool passedLooseRoll = WillChangeLane(1);
		bool passedStrictRoll = WillChangeLane(2);
		emergencyBrake = false;
		// Action-mode cars ignore the rolls. After 2 s of failed tries they call HandleLaneChange
		// every step with a zero front distance, so any free lane ahead qualifies, until the try
		// timer wraps at 4 s.
		if (actionMode)
		{
			passedLooseRoll = true;
			passedStrictRoll = true;
			if (laneChangeTryTime < 2f)
			{
				targetSpeed = topSpeed;
			}
			else
			{
				HandleLaneChange(0f, 0f);
			}
		}
		else
		{
			targetSpeed = topSpeed;
		}
		// frontGap is the free space between this car's nose and the reported distance. Oncoming
		// cars move toward -z, so the subtraction flips. For example, positionZ 100, halfLength 2
		// and distance 130 give a gap of 28.
		if (trafficController.getNextCar(this, out var distance, out var frontSpeed, out var frontCrashed))
		{
			float frontGap;
			if (isSameDirection)
			{
				frontGap = distance - positionZ - halfLength;
			}
			else
			{
				frontGap = positionZ - halfLength - distance;
			}
			// A crashed car ahead makes both rolls pass, so the car tries to go around it.
			if (frontCrashed)
			{
				passedLooseRoll = true;
				passedStrictRoll = true;
			}
			if (frontGap < lookAheadDistance)
			{
				// Continuing the example at speed 120 behind a car at 90: speedRatio 0.8 gives
				// lookAhead 60 and braking distance 16 + 30 = 46. The gap of 28 then leads either
				// to a lane change, when the strict roll passes, or to following at 81.
				float closingSpeed = Mathf.Clamp(this.speed - frontSpeed, 1f, 200f);
				brakingDistance += closingSpeed;
				if (actionMode)
				{
					brakingDistance *= 0.3f;
				}
				// An overlap of less than 100 units snaps speed to half the front car's speed and
				// flags an emergency brake.
				if (frontGap <= 0f)
				{
					if (frontSpeed <= this.speed && frontGap > -100f)
					{
						targetSpeed = frontSpeed * 0.5f;
						this.speed = targetSpeed;
						emergencyBrake = true;
					}
				}
				else if (frontGap < 1f)
				{
					if (frontSpeed <= this.speed && frontGap > -100f)
					{
						HandleLaneChange(frontSpeed, frontGap);
						targetSpeed = frontSpeed * 0.9f;
						this.speed = targetSpeed;
						emergencyBrake = true;
					}
				}
				else if (frontGap < brakingDistance)
				{
					if (passedStrictRoll && frontSpeed < topSpeed && HandleLaneChange(frontSpeed, frontGap))
					{
						targetSpeed = topSpeed;
					}
					else
					{
						float followSpeed = frontSpeed * 0.9f;
						if (followSpeed <= this.speed)
						{
							targetSpeed = followSpeed;
							emergencyBrake = true;
						}
					}
				}
				else if (frontGap > brakingDistance + 3f)
				{
					if (actionMode && passedStrictRoll && frontSpeed < topSpeed)
					{
						HandleLaneChange(frontSpeed, frontGap);
					}
				}
				else if (passedLooseRoll && frontSpeed < topSpeed && HandleLaneChange(frontSpeed, frontGap))
				{
					targetSpeed = topSpeed;
				}
				else if (actionMode && laneChangeTryTime >= 2f)
				{
					targetSpeed = this.speed * 0.8f;
				}
				else
				{
					targetSpeed = frontSpeed;
				}
			}
		}
		// Police in action mode with the player ahead go to 60% of the player's speed in the same
		// lane. More than 10 units ahead, they step toward the player's lane and otherwise hold or
		// ease speed depending on whether they are within 40 units of the player.
		if (type == AIType.POLICE && actionMode && isPlayerFront)
		{
			if (currentLaneIndex == carController.currentLaneIndex)
			{
				targetSpeed = carController.currentSpeed * 0.6f;
			}
			else if (distanceToPlayer > 10f)
			{
				if (ForceLaneChange(carController.currentLaneIndex))
				{
					targetSpeed = carController.currentSpeed * 0.5f;
				}
				else if (positionZ < playerPositionZ + 40f)
				{
					targetSpeed = carController.currentSpeed;
				}
				else
				{
					targetSpeed = carController.currentSpeed * 0.8f;
				}
			}
		}
		// The 15 floor means even an emergency stop target recovers upward once the car ahead
		// pulls away; speeds set directly above can still drop below it for a step.
		targetSpeed = Mathf.Clamp(targetSpeed, 15f, topSpeed);
	}

	/// <summary>
	/// Returns true only when ChangeLane starts a move. Mid-change and oncoming cars never change
	/// lanes here.
	/// </summary>
	private bool HandleLaneChange(float frontCarSpeed, float frontCarDistance)
	{
		if (isSwitchingLane || !isSameDirection)
		{
			return false;
		}
		int newLaneIndex = -1;
		int[] adjacentLanes = FindLaneToSwitch();
		float speed = 0f;
		float distance = 0f;
		float bestSpeed = 0f;
		float bestDistance = 0f;
		// Action mode scans lanes in a fixed order and keeps a lane only if its free distance
		// beats the best so far. It picks that lane when it beats the front car's distance or
		// speed, so the last qualifying lane in the order wins. From lane 0, lane 2 is only
		// checked when lane 1 is free, and lane 3 only when lane 2 is free. Example: lane 1 free
		// at 30 and lane 2 free at 50, with the front car at 20, gives lane 2, and ChangeLane
		// doubles the duration for two lanes crossed.
		if (actionMode)
		{
			if (currentLaneIndex == 0)
			{
				if (trafficController.getAICarInArea(1, this, out speed, out distance))
				{
					if (distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 1;
						}
					}
					if (trafficController.getAICarInArea(2, this, out speed, out distance))
					{
						if (distance > bestDistance)
						{
							bestSpeed = speed;
							bestDistance = distance;
							if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
							{
								newLaneIndex = 2;
							}
						}
						if (trafficController.getAICarInArea(3, this, out speed, out distance) && distance > bestDistance)
						{
							bestSpeed = speed;
							bestDistance = distance;
							if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
							{
								newLaneIndex = 3;
							}
						}
					}
				}
			}
			else if (currentLaneIndex == 1)
			{
				if (trafficController.getAICarInArea(2, this, out speed, out distance))
				{
					if (distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 2;
						}
					}
					if (trafficController.getAICarInArea(3, this, out speed, out distance) && distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 3;
						}
					}
				}
				if (trafficController.getAICarInArea(0, this, out speed, out distance) && distance > bestDistance)
				{
					bestSpeed = speed;
					bestDistance = distance;
					if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
					{
						newLaneIndex = 0;
					}
				}
			}
			else if (currentLaneIndex == 2)
			{
				// Lanes 1 and 0 can be reached from lanes 2 or 3 only on a Twoway road.
				if (ApplicationController.currentLaneType == LaneType.Twoway && trafficController.getAICarInArea(1, this, out speed, out distance))
				{
					if (distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 1;
						}
					}
					if (trafficController.getAICarInArea(0, this, out speed, out distance) && distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 0;
						}
					}
				}
				if (trafficController.getAICarInArea(3, this, out speed, out distance) && distance > bestDistance)
				{
					bestSpeed = speed;
					bestDistance = distance;
					if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
					{
						newLaneIndex = 3;
					}
				}
			}
			else if (currentLaneIndex == 3 && trafficController.getAICarInArea(2, this, out speed, out distance))
			{
				if (distance > bestDistance)
				{
					bestSpeed = speed;
					bestDistance = distance;
					if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
					{
						newLaneIndex = 2;
					}
				}
				if (ApplicationController.currentLaneType == LaneType.Twoway && trafficController.getAICarInArea(1, this, out speed, out distance))
				{
					if (distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 1;
						}
					}
					if (trafficController.getAICarInArea(0, this, out speed, out distance) && distance > bestDistance)
					{
						bestSpeed = speed;
						bestDistance = distance;
						if (bestDistance > frontCarDistance || bestSpeed > frontCarSpeed)
						{
							newLaneIndex = 0;
						}
					}
				}
			}
		}
		else
		{
			// Traffic looks only at lanes next to its own, and the last free one with more room
			// than the current gap is chosen.
			for (int i = 0; i < adjacentLanes.Length; i++)
			{
				if (adjacentLanes[i] != currentLaneIndex && trafficController.getAICarInArea(adjacentLanes[i], this, out speed, out distance) && distance > frontCarDistance)
				{
					newLaneIndex = adjacentLanes[i];
				}
			}
		}
		if (newLaneIndex > -1)
		{
			laneChangeTryTime = 0f;
			return ChangeLane(newLaneIndex);
		}
		// Failed attempts build up the try timer; wrapping it at 4 s gives action cars a repeating
		// cycle of 2 s cruising and then 2 s of forced attempts.
		laneChangeTryTime += Time.deltaTime;
		if (laneChangeTryTime > 4f)
		{
			laneChangeTryTime = 0f;
		}
		return false;
	}

	/// <summary>
	/// Unlike HandleLaneChange, this does not compare gaps. With -1 it takes the first free
	/// adjacent lane. With a target lane it moves there directly when the lane is adjacent,
	/// otherwise it steps one lane toward it. From lane 0 with a target of 2, only lane 1 is
	/// adjacent, so the car moves to 1 if it is free.
	/// </summary>
	private bool ForceLaneChange(int newLaneIndex = -1)
	{
		if (isSwitchingLane || !isSameDirection)
		{
			return false;
		}
		int[] adjacentLanes = FindLaneToSwitch();
		float speed = 0f;
		float distance = 0f;
		for (int i = 0; i < adjacentLanes.Length; i++)
		{
			if (newLaneIndex == -1)
			{
				if (adjacentLanes[i] != currentLaneIndex && trafficController.getAICarInArea(adjacentLanes[i], this, out speed, out distance))
				{
					return ChangeLane(adjacentLanes[i]);
				}
			}
			else if (adjacentLanes[i] == newLaneIndex && trafficController.getAICarInArea(newLaneIndex, this, out speed, out distance))
			{
				return ChangeLane(newLaneIndex);
			}
		}
		if (newLaneIndex > -1)
		{
			int stepLaneIndex = ((newLaneIndex > currentLaneIndex) ? (currentLaneIndex + 1) : (currentLaneIndex - 1));
			if (trafficController.getAICarInArea(stepLaneIndex, this, out speed, out distance))
			{
				return ChangeLane(stepLaneIndex);
			}
		}
		return false;
	}

	private bool ChangeLane(int newLaneIndex)
	{
		// Outside action mode, a mobility of 0.7 means at least 3 s between lane changes.
		if (actionMode || Time.time - lastLaneChangeTime > (1f - trafficMobility) * 10f)
		{
			isSwitchingLane = true;
			lastLaneChangeTime = Time.time;
			laneChangeMovementBeginTime = Time.time;
			targetLaneIndex = newLaneIndex;
			previousLaneId = currentLaneIndex;
			nextLaneId = newLaneIndex;
			if (type == AIType.RACER)
			{
				// Racers take speed/trafficSpeed/200, clamped to 1 to 2.5 s, per lane crossed;
				// speed 300 with trafficSpeed 1 gives 1.5 s per lane. Traffic instead gets faster
				// changes at higher speed: speed 150 gives 3 - 0.5 = 2.5 s.
				laneChangeDuration = Mathf.Clamp(speed / trafficSpeed / 200f, 1f, 2.5f) * Mathf.Abs(currentLaneIndex - targetLaneIndex);
			}
			else if (actionMode)
			{
				laneChangeDuration = Mathf.Clamp(speed / trafficSpeed / 100f, 1.5f, 3f) * Mathf.Abs(currentLaneIndex - targetLaneIndex);
			}
			else
			{
				laneChangeDuration = Mathf.Clamp(3f - speed / trafficSpeed / 300f, 1.5f, 3f);
			}
			return true;
		}
		return false;
	}

	private void FixedUpdate()
	{
		if (!isActive)
		{
			return;
		}
		SetDrivingDinamics();
		// In multiplayer, speed choice, movement, recycling and lane tracking are all skipped
		// here; only crash blinking, near-pass scoring and collisions run.
		if (ApplicationController.currentGameType != GameType.Multiplayer)
		{
			if (actionMode)
			{
				if (GameController.gameStatus != GameStatus.STARTING)
				{
					CheckFrontCar();
					// Racing rivals more than 200 units ahead of the player drop to half their top
					// speed.
					if (ApplicationController.currentGameType == GameType.Racing && aiTransform.position.z > playerTransform.position.z + 200f)
					{
						targetSpeed = topSpeed * 0.5f;
					}
					if (type == AIType.POLICE && aiTransform.position.z < playerTransform.position.z - 150f)
					{
						trafficController.makeReusable(this);
						return;
					}
				}
			}
			else
			{
				CheckFrontCar();
				// Traffic outside the window from 100 units behind the player to 300 ahead is
				// returned to the pool.
				if (aiTransform.position.z < playerTransform.position.z - 100f || aiTransform.position.z > playerTransform.position.z + 300f)
				{
					trafficController.makeReusable(this);
					return;
				}
			}
		}
		// A crashed traffic car slows by 20 per second. Once it is slow, past x of ±6, or in
		// multiplayer, it blinks its renderers every 0.1 s and is recycled after 1 s, and the
		// early return skips movement. Until then it keeps moving with hazard lights flashing 0.15
		// s on and 0.15 s off.
		if (isCrashed && !actionMode)
		{
			if (speed > 0f)
			{
				speed = Mathf.Max(0f, speed - Time.deltaTime * 20f);
			}
			if (ApplicationController.currentGameType == GameType.Multiplayer || speed < 5f || aiTransform.position.x > 6f || aiTransform.position.x < -6f)
			{
				if (currentBlinkDuration > singleblinkDuration)
				{
					int rendererCount = renderers.Length;
					for (int i = 0; i < rendererCount; i++)
					{
						renderers[i].enabled = !renderers[i].enabled;
					}
					currentBlinkDuration = 0f;
				}
				currentBlinkDuration += Time.deltaTime;
				totalBlinkDuration += Time.deltaTime;
				if (totalBlinkDuration >= invulnerableDuration)
				{
					if (ApplicationController.currentGameType != GameType.Multiplayer)
					{
						trafficController.makeReusable(this);
					}
					if (lastCollision != CollisionType.NONE)
					{
						carController.AIColliderExit();
					}
				}
				return;
			}
			if (_canBlink)
			{
				float signalsElapsedTime = Time.time - signalsBeginTime;
				if (signalsElapsedTime % (blinkerDuration * 2f) < blinkerDuration)
				{
					blinkerLeft.enabled = true;
					blinkerRight.enabled = true;
				}
				else
				{
					blinkerLeft.enabled = false;
					blinkerRight.enabled = false;
				}
			}
		}
		positionZ = aiTransform.position.z;
		playerPositionZ = playerTransform.position.z;
		// With the AI at z 50, the player at 52 and halfLength 2, distanceToPlayer is 0 and the
		// player does not count as ahead.
		distanceToPlayer = positionZ - playerPositionZ + halfLength;
		isPlayerFront = positionZ > playerPositionZ + halfLength;
		if (ApplicationController.currentGameType != GameType.Multiplayer)
		{
			if (actionMode)
			{
				// Simple gearbox: rpm climbs at 1/gear per second and shifts up at 1, resetting to
				// gear/10. Gear 1 takes about 0.9 s, then gear 2 climbs from 0.2 at 0.5 per
				// second. Acceleration is scaled by rpm, so it dips after each shift.
				if (targetSpeed > speed)
				{
					if (engineRPM < 1f)
					{
						engineRPM += Time.deltaTime * (1f / currentGear);
					}
					if (engineRPM >= 1f && currentGear < 5f)
					{
						currentGear += 1f;
						engineRPM = currentGear / 10f;
					}
				}
				else if (targetSpeed < speed)
				{
					if (engineRPM > currentGear / 10f)
					{
						engineRPM -= Time.deltaTime * (1f / currentGear);
					}
					if (engineRPM <= currentGear / 10f && currentGear > 1f)
					{
						currentGear -= 1f;
						engineRPM = currentGear / 10f;
					}
				}
				// Pitches the body up by rpm * 3 degrees only while the car is more than 2 below
				// its target.
				if (targetSpeed > speed + 2f)
				{
					accelerationAngle = engineRPM * 3f;
				}
				else
				{
					accelerationAngle = 0f;
				}
				if (targetSpeed > speed)
				{
					speed = Mathf.MoveTowards(speed, targetSpeed, Time.deltaTime * accelerationSpeed * engineRPM);
				}
				else
				{
					speed = Mathf.MoveTowards(speed, targetSpeed, Time.deltaTime * brakeSpeed * (emergencyBrake ? 200f : 100f));
				}
				if (engineAudio != null)
				{
					engineAudio.pitch = 0.6f + engineRPM;
				}
			}
			else if (targetSpeed > speed)
			{
				speed = Mathf.MoveTowards(speed, targetSpeed, Time.deltaTime * accelerationSpeed);
			}
			else
			{
				speed = Mathf.MoveTowards(speed, targetSpeed, Time.deltaTime * brakeSpeed * (emergencyBrake ? 200f : 100f));
			}
			Vector3 position = aiTransform.position;
			// At speed 100 and a 0.02 s step, the car moves 0.72 units.
			float distanceThisStep = speed * Time.deltaTime * speedFactor;
			if (!isSameDirection)
			{
				distanceThisStep = -distanceThisStep;
			}
			position.z += distanceThisStep;
			position.y = TrafficController.instance.getPosY(position.z);
			float skidAmount = 0f;
			if (isSwitchingLane)
			{
				float laneChangeElapsedTime = Time.time - laneChangeMovementBeginTime;
				float nextLaneX = TrafficController.instance.getPosXForLane(nextLaneId, position.z);
				float previousLaneX = TrafficController.instance.getPosXForLane(previousLaneId, position.z);
				// Lane x values are looked up at the current z, so the easing follows curving
				// lanes. The car reaches nextLaneX when the elapsed time equals
				// laneChangeDuration, and the switch ends once x is within 0.01 of it.
				position.x = EaseInOutQuad(laneChangeElapsedTime, previousLaneX, nextLaneX - previousLaneX, laneChangeDuration);
				if (DataController.instance.qualityLevel > 1 && actionMode)
				{
					// The skid swings from one side to the other across the move, flipping the
					// roll direction at the halfway point, while the trail time follows a sine arc
					// that peaks at 0.1 halfway through.
					if (previousLaneId > nextLaneId)
					{
						skidAmount = EaseInOutQuad(laneChangeElapsedTime, 1f, -2f, laneChangeDuration);
					}
					else
					{
						skidAmount = EaseInOutQuad(laneChangeElapsedTime, -1f, 2f, laneChangeDuration);
					}
					skidAmount /= laneChangeDuration;
					if (trails.Length > 0)
					{
						for (int j = 0; j < trails.Length; j++)
						{
							trails[j].time = Mathf.Sin(Mathf.PI * (laneChangeElapsedTime / laneChangeDuration)) * 0.1f;
						}
					}
				}
				float blinkerElapsedTime = Time.time - laneChangeMovementBeginTime;
				if (_canBlink)
				{
					// A move toward a lower lane id flashes the left blinker and any other move
					// flashes the right, each 0.15 s on and 0.15 s off.
					if (nextLaneId < previousLaneId)
					{
						if (blinkerElapsedTime % (blinkerDuration * 2f) < blinkerDuration)
						{
							if (!blinkerLeft.enabled)
							{
								blinkerLeft.enabled = true;
							}
						}
						else if (blinkerLeft.enabled)
						{
							blinkerLeft.enabled = false;
						}
					}
					else if (blinkerElapsedTime % (blinkerDuration * 2f) < blinkerDuration)
					{
						if (!blinkerRight.enabled)
						{
							blinkerRight.enabled = true;
						}
					}
					else if (blinkerRight.enabled)
					{
						blinkerRight.enabled = false;
					}
				}
				if (Mathf.Abs(position.x - nextLaneX) < 0.01f)
				{
					isSwitchingLane = false;
					if (_canBlink)
					{
						blinkerRight.enabled = false;
						blinkerLeft.enabled = false;
					}
				}
				// If the target lane becomes unavailable before currentLaneIndex reaches it, both
				// lane ids are set to the lane the car is in. The next step's easing then has zero
				// change, places the car on that lane's x and ends the switch.
				if (currentLaneIndex != targetLaneIndex && !trafficController.checkLaneAvailable(targetLaneIndex, this))
				{
					targetLaneIndex = currentLaneIndex;
					laneChangeMovementBeginTime = Time.time;
					laneChangeDuration *= 0.5f;
					previousLaneId = currentLaneIndex;
					nextLaneId = targetLaneIndex;
				}
			}
			else
			{
				position.x = TrafficController.instance.getPosXForLane(currentLaneIndex, position.z);
			}
			// The car turns toward its movement at a slerp rate of 10 per second, and keeps its
			// rotation on a step with no movement.
			Vector3 normalized = (position - aiTransform.position).normalized;
			if (normalized != Vector3.zero)
			{
				Quaternion targetRotation = Quaternion.LookRotation(normalized);
				aiTransform.rotation = Quaternion.Slerp(aiTransform.rotation, targetRotation, Time.deltaTime * 10f);
				if (DataController.instance.qualityLevel > 1 && actionMode)
				{
					bodyContainer.localRotation = Quaternion.Lerp(bodyContainer.localRotation, Quaternion.Euler(-accelerationAngle, bodyContainer.localEulerAngles.y, skidAmount * skidAngle), Time.deltaTime * 5f);
				}
			}
			aiTransform.position = position;
			// Each lane spans ±1.875 around its centre x. The first match wins, and when none
			// matches, currentLaneIndex keeps its last value.
			for (int k = 0; k < TrafficController.lanePositions.Length; k++)
			{
				if (aiTransform.position.x > TrafficController.instance.getPosXForLane(k, aiTransform.position.z) - 1.875f && aiTransform.position.x < TrafficController.instance.getPosXForLane(k, aiTransform.position.z) + 1.875f)
				{
					currentLaneIndex = k;
					break;
				}
			}
		}
		// A near pass scores once per car, when the player is at 100 or more and this car's nose
		// is 0.3 to 3 units behind the player's z. canGiveScore is cleared even when the car is
		// too far sideways to score. The sign is +1 when this car is on the player's right.
		if (carController.currentSpeed >= 100f && carController.carStatus == CarStatus.NORMAL && canGiveScore && positionZ > 0f && distanceToPlayer > -3f && distanceToPlayer < -0.3f)
		{
			float lateralGap = Mathf.Abs(aiTransform.position.x - playerTransform.position.x);
			canGiveScore = false;
			if (lateralGap < halfWidth + carController.halfWidth + 0.8f)
			{
				if (aiTransform.position.x > playerTransform.position.x)
				{
					GameController.playerMadeNearPass(1f);
				}
				else
				{
					GameController.playerMadeNearPass(-1f);
				}
				SoundController.instance.playFromPool(AudioType.NEAR_PASS);
			}
		}
		if (isActive)
		{
			CheckCollisions();
		}
	}

	private void LateUpdate()
	{
	}

	/// <summary>
	/// Rects lie in the x/z plane, with Rect.y holding world z. The smaller penetration axis
	/// decides the side. For AI x 0–2, z 10–14 and player x 1.5–3.5, z 12–16, the side depth 0.5
	/// beats the front depth 2, and the AI centre x of 1 is less than 2.5, giving LEFT. A disabled
	/// collider counts as separated and sends the exit call.
	/// </summary>
	private void CheckCollisions()
	{
		if (isColliderEnabled && rect.Overlaps(carController.rect))
		{
			if (lastCollision == CollisionType.NONE)
			{
				float leftOverlap = carController.rect.max.x - rect.min.x;
				float rightOverlap = rect.max.x - carController.rect.min.x;
				float frontOverlap = rect.max.y - carController.rect.min.y;
				float backOverlap = carController.rect.max.y - rect.min.y;
				if (Mathf.Min(frontOverlap, backOverlap) < Mathf.Min(rightOverlap, leftOverlap))
				{
					if (rect.center.y > carController.rect.center.y)
					{
						lastCollision = CollisionType.FRONT;
					}
					else
					{
						lastCollision = CollisionType.BACK;
					}
				}
				else if (rect.center.x > carController.rect.center.x)
				{
					lastCollision = CollisionType.RIGHT;
				}
				else
				{
					lastCollision = CollisionType.LEFT;
				}
				carController.AIColliderEnter(lastCollision, this);
			}
			else
			{
				carController.AIColliderStay(lastCollision, this);
			}
		}
		else if (lastCollision != CollisionType.NONE)
		{
			lastCollision = CollisionType.NONE;
			carController.AIColliderExit();
		}
	}

	/// <summary>
	/// Tire spin, at speed * dt * 50 degrees, runs only while the first tire's renderer is visible,
	/// so that tire needs a Renderer. Body shake, reduced to 70% for SPORT and POLICE, is skipped
	/// for oncoming cars. Stop lights come on when the target is more than 3 below the current
	/// speed.
	/// </summary>
	private void SetDrivingDinamics()
	{
		if (DataController.instance.qualityLevel > 1)
		{
			if (tireTransforms[0].GetComponent<Renderer>().isVisible)
			{
				for (int i = 0; i < tireTransforms.Length; i++)
				{
					float angle = speed * Time.deltaTime * 50f;
					tireTransforms[i].Rotate(angle, 0f, 0f);
				}
			}
			if (isSameDirection)
			{
				float shakeHeight = shakingCurve.Evaluate(aiTransform.position.z / totalRoadLenght);
				if (type == AIType.SPORT || type == AIType.POLICE)
				{
					shakeHeight *= 0.7f;
				}
				bodyContainer.localPosition = new Vector3(bodyContainer.localPosition.x, shakeHeight, bodyContainer.localPosition.z);
			}
		}
		if (isSameDirection && ApplicationController.currentGameType != GameType.Multiplayer)
		{
			if (targetSpeed < speed - 3f)
			{
				SwitchStops(true);
			}
			else
			{
				SwitchStops(false);
			}
		}
	}

	/// <summary>
	/// Action-mode crash motion: it lowers targetSpeed by 20 per second, and while moving along +z
	/// it yaws at yRotation * 5 degrees per second and slides sideways yRotation units per second.
	/// The blink-and-recycle stage starts below 25 instead of 5.
	/// </summary>
	private void CrashSimulation()
	{
		if (!actionMode)
		{
			return;
		}
		if (speed > 0f)
		{
			targetSpeed = Mathf.Max(0f, targetSpeed - Time.deltaTime * 20f);
			if (isSameDirection)
			{
				aiTransform.Rotate(new Vector3(0f, yRotation * 5f * Time.deltaTime, 0f));
				aiTransform.position += new Vector3(yRotation * Time.deltaTime, 0f, 0f);
			}
		}
		if (ApplicationController.currentGameType == GameType.Multiplayer || speed < 25f || aiTransform.position.x > 6f || aiTransform.position.x < -6f)
		{
			if (currentBlinkDuration > singleblinkDuration)
			{
				int rendererCount = renderers.Length;
				for (int i = 0; i < rendererCount; i++)
				{
					renderers[i].enabled = !renderers[i].enabled;
				}
				currentBlinkDuration = 0f;
			}
			currentBlinkDuration += Time.deltaTime;
			totalBlinkDuration += Time.deltaTime;
			if (totalBlinkDuration >= invulnerableDuration)
			{
				if (ApplicationController.currentGameType != GameType.Multiplayer)
				{
					trafficController.makeReusable(this);
				}
				if (lastCollision != CollisionType.NONE)
				{
					carController.AIColliderExit();
				}
			}
			return;
		}
		if (_canBlink)
		{
			float signalsElapsedTime = Time.time - signalsBeginTime;
			if (signalsElapsedTime % (blinkerDuration * 2f) < blinkerDuration)
			{
				blinkerLeft.enabled = true;
				blinkerRight.enabled = true;
			}
			else
			{
				blinkerLeft.enabled = false;
				blinkerRight.enabled = false;
			}
		}
	}

	public void SwitchStops(bool isOn)
	{
		// Once lit, the lights cannot go off until a second after they were lit: lit at t = 10, a
		// call at 10.5 is ignored and a call at 11.1 applies.
		if (stopLightState && !(Time.time > stopLightTime + 1f))
		{
			return;
		}
		if (stopLightState != isOn)
		{
			stopLightState = isOn;
			for (int i = 0; i < stopLights.Length; i++)
			{
				if (i == 0)
				{
					// Element 0 is only hidden or shown in Day weather; in other weather it stays
					// visible as a tail light and only its shader value changes.
					if (!lightState)
					{
						stopLights[i].SetActive(isOn);
					}
					stopLights[i].GetComponent<Renderer>().material.SetFloat("_StopLight", isOn ? 1f : -0.4f);
				}
				else
				{
					stopLights[i].SetActive(isOn);
				}
			}
			if (isOn)
			{
				stopLightTime = Time.time;
			}
		}
	}

	public void SwitchSignals(bool isOn)
	{
		if (_canBlink)
		{
			blinkerLeft.enabled = isOn;
			blinkerRight.enabled = isOn;
		}
	}

	/// <summary>
	/// Applies the given colour and, when carTexture is non-empty, a texture loaded from Resources
	/// under "Traffic/&lt;carModel&gt;/&lt;carTexture&gt;" to renderers named body or wheel, but
	/// only if availableColors is non-empty.
	/// </summary>
	public void ChangeBody(string carModel, Color carColor, string carTexture)
	{
		if (availableColors.Length > 0)
		{
			int colorIndex = UnityEngine.Random.Range(0, availableColors.Length);
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].name.Contains("body") || renderers[i].name.Contains("wheel"))
				{
					renderers[i].material.SetColor("_Color", carColor);
					if (carTexture != string.Empty)
					{
						renderers[i].material.SetTexture("_MainTex", Resources.Load("Traffic/" + carModel + "/" + carTexture) as Texture2D);
					}
				}
			}
		}
	}

	public void ChangeColor()
	{
		if (availableColors.Length > 0)
		{
			int colorIndex = UnityEngine.Random.Range(0, availableColors.Length);
			Color color = availableColors[colorIndex];
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].name.Contains("body") || renderers[i].name.Contains("wheel"))
				{
					renderers[i].material.SetColor("_Color", color);
				}
			}
		}
	}

	/// <summary>
	/// Shifts the car back by moveSize along z without changing speed or lane.
	/// </summary>
	public void MoveToPosition(float moveSize)
	{
		aiTransform.position = new Vector3(aiTransform.position.x, aiTransform.position.y, aiTransform.position.z - moveSize);
	}

	/// <summary>
	/// Parks the car at z -2000, stops it, inactivates it and clears lane-change, gearbox, light
	/// and trail state, so FixedUpdate returns at once until it is activated again.
	/// </summary>
	public void ResetAI()
	{
		totalDistance = 0f;
		aiTransform.position = new Vector3(0f, 0f, -2000f);
		speed = 0f;
		currentGear = 1f;
		engineRPM = 0.1f;
		ChangeColor();
		SwitchStops(false);
		SwitchSignals(false);
		isActive = false;
		actionMode = false;
		isSwitchingLane = false;
		if (trails.Length > 0)
		{
			for (int i = 0; i < trails.Length; i++)
			{
				trails[i].time = 0f;
			}
		}
	}

	/// <summary>
	/// Paired with OnDisable, so the volume handler is attached only while the component is
	/// enabled.
	/// </summary>
	private void OnEnable()
	{
		DataController.sfxVolumeChanged += volumeChanged;
	}

	private void OnDisable()
	{
		DataController.sfxVolumeChanged -= volumeChanged;
	}

	/// <summary>
	/// For example, a totalDistance of 1500 with z at 500 returns 2.
	/// </summary>
	public float getDistance()
	{
		return (totalDistance + aiTransform.position.z) / 1000f;
	}

	/// <summary>
	/// True when this car's nose reaches the other car's tail along z.
	/// </summary>
	private bool isCollidingFrontCar(AIController otherCar)
	{
		if (aiTransform.position.z + halfLength >= otherCar.transform.position.z - otherCar.halfLength)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lane 0 returns {1} and lane 3 returns {2}. Lane 2 returns only {3} on a Twoway road and {1,
	/// 3} otherwise. Lane 1 returns {0, 2}.
	/// </summary>
	private int[] FindLaneToSwitch()
	{
		if (currentLaneIndex == 0)
		{
			return new int[1] { 1 };
		}
		if (currentLaneIndex == 3)
		{
			return new int[1] { 2 };
		}
		if (currentLaneIndex == 2 && ApplicationController.currentLaneType == LaneType.Twoway)
		{
			return new int[1] { 3 };
		}
		return new int[2]
		{
			currentLaneIndex - 1,
			currentLaneIndex + 1
		};
	}

	public Rect rect
	{
		get
		{
			return new Rect(aiTransform.position.x - halfWidth, aiTransform.position.z - halfLength, halfWidth * 2f, halfLength * 2f);
		}
	}

	/// <summary>
	/// Quadratic ease in and out. With start 0, change 4 and duration 2, time 0.5 gives 0.5, time 1
	/// gives 2, time 1.5 gives 3.5 and time 2 gives 4.
	/// </summary>
	private float EaseInOutQuad(float time, float startValue, float changeInValue, float duration)
	{
		time /= duration / 2f;
		if (time < 1f)
		{
			return changeInValue / 2f * time * time + startValue;
		}
		time -= 1f;
		return -changeInValue / 2f * (time * (time - 2f) - 1f) + startValue;
	}

	/// <summary>
	/// Draws the car's half-extent footprint as a 1.5-unit-tall box when it is selected in the
	/// editor.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position + new Vector3(0f, 0.75f, 0f), new Vector3(halfWidth * 2f, 1.5f, halfLength * 2f));
	}
}
