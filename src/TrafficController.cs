using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's AI cars and the road they drive on. A pool of Traffic/&lt;model&gt; cars is spread
/// over the lanes ahead of the player, and each car comes back to the pool once it leaves the band
/// around the player (AIController). Police cars chase the player from behind in police mode and
/// in races with a police rate; a race's racers start beside the player and stay for the whole
/// race. The cars are children of this object, so hiding it hides the traffic.
/// </summary>
public class TrafficController : MonoBehaviour {

	/// <summary>
	/// Lane centres from the road's centre, 3.75 wide each. On a two-way road lanes 0-1 come the
	/// other way, or lanes 2-3 when the traffic drives on the left.
	/// </summary>
	public static float[] lanePositions = new float[] { -5.625f, -1.875f, 1.875f, 5.625f };
	public static TrafficController instance;

	public string[] trafficModels;
	public int carsPerModel = 5;
	public string policeModel = "police";
	public int policeCount = 3;
	/// <summary>
	/// Share of the pool on the road in free and police mode; a race brings its own rates.
	/// </summary>
	public float trafficRate = 0.5f;
	public float trafficMobility = 0.5f;
	public float trafficSpeed = 1f;

	public List<AIController> activeAI;
	public float policeDifficulty;

	private CarController carController;
	private List<AIController> trafficPool = new List<AIController>();
	private List<AIController> policePool = new List<AIController>();
	private List<AIController> racers = new List<AIController>();
	private float maxTraffic;
	private float policeRate;
	private float nextPoliceTime;

	void Awake() {
		instance = this;
		// The racers exist from the start, as the race's UI looks them up by name before this
		// controller is enabled.
		if (ApplicationController.currentGameType == GameType.Racing) {
			foreach (RacerLabels label in RacingController.instance.currentRace.racers) {
				AIController ai = NewCar(RacingController.instance.getRacerDataFromName(label).vehicleModel);
				ai.name = label.ToString();
				racers.Add(ai);
				activeAI.Add(ai);
			}
		}
	}

	void Start() {
		carController = GameController.carController;
		if (ApplicationController.currentGameType == GameType.Racing) {
			RaceData race = RacingController.instance.currentRace;
			trafficRate = race.trafficRate;
			trafficMobility = race.trafficMobility;
			policeRate = race.policeRate;
			policeDifficulty = race.difficulty;
		} else if (ApplicationController.currentGameType == GameType.Police) {
			policeRate = GameController.customizedGame ? DataController.instance.customizableModePoliceRate : 1f;
		}
		foreach (string model in trafficModels) {
			for (int i = 0; i < carsPerModel; i++) {
				trafficPool.Add(NewCar(model));
			}
		}
		maxTraffic = trafficRate * trafficPool.Count;
		for (int i = 0; policeRate > 0f && i < policeCount; i++) {
			policePool.Add(NewCar(policeModel));
		}
		foreach (AIController ai in GetComponentsInChildren<AIController>()) {
			ai.Setup();
			ai.ResetAI();
		}
		ResetTraffic();
	}

	void FixedUpdate() {
		float playerZ = carController.carTransform.position.z;
		if (carsPerModel * trafficModels.Length - trafficPool.Count < maxTraffic) {
			SpawnTraffic(playerZ + Random.Range(200f, 290f));
		}
		// Police mode gets harder over the first 10 km.
		if (ApplicationController.currentGameType == GameType.Police) {
			policeDifficulty = Mathf.Clamp01(carController.getDistance() / 10f);
		}
		// One more police car every 5 seconds, up to three times the rate as the difficulty grows.
		if (policePool.Count > 0 && GameController.gameStatus == GameStatus.INGAME && Time.time > nextPoliceTime
			&& policeCount - policePool.Count < Mathf.CeilToInt(policeRate * (1f + policeDifficulty * 2f))
			&& isFree(carController.currentLaneIndex, playerZ - 80f, playerZ - 60f, null)) {
			AIController police = policePool[0];
			policePool.RemoveAt(0);
			police.actionMode = true;
			police.actionDifficulty = policeDifficulty;
			Place(police, carController.currentLaneIndex, playerZ - 70f);
			nextPoliceTime = Time.time + 5f;
		}
	}

	private AIController NewCar(string model) {
		AIController ai = (Instantiate(Resources.Load("Traffic/" + model), transform) as GameObject).GetComponent<AIController>();
		ai.trafficController = this;
		return ai;
	}

	private void SpawnTraffic(float z) {
		int lane = Random.Range(0, lanePositions.Length);
		if (trafficPool.Count > 0 && isFree(lane, z - 20f, z + 20f, null)) {
			AIController ai = trafficPool[Random.Range(0, trafficPool.Count)];
			trafficPool.Remove(ai);
			Place(ai, lane, z);
		}
	}

	private void Place(AIController ai, int lane, float z) {
		ai.isCrashed = false;
		ai.canGiveScore = true;
		ai.currentBlinkDuration = ai.totalBlinkDuration = 0f;
		foreach (MeshRenderer r in ai.renderers) {
			r.enabled = true;
		}
		ai.currentLaneIndex = ai.targetLaneIndex = lane;
		ai.aiTransform.position = new Vector3(getPosXForLane(lane, z), getPosY(z), z);
		ai.trafficSpeed = trafficSpeed;
		ai.trafficMobility = trafficMobility;
		ai.SetProperties(ApplicationController.currentLaneType != LaneType.Twoway || (lane < 2) != DataController.instance.trafficDirRight);
		ai.isActive = true;
		activeAI.Add(ai);
	}

	private void Recycle(AIController ai) {
		ai.ResetAI();
		activeAI.Remove(ai);
		if (ai.type == AIType.POLICE) {
			policePool.Add(ai);
		} else if (ai.type != AIType.RACER) {
			trafficPool.Add(ai);
		}
	}

	/// <summary>
	/// A police car left behind counts as eliminated.
	/// </summary>
	public void makeReusable(AIController ai) {
		if (ai.type == AIType.POLICE) {
			GameController.eliminatedPolice++;
		}
		Recycle(ai);
	}

	/// <summary>
	/// Puts the racers back on the start line beside the player and spreads new traffic ahead.
	/// </summary>
	public void ResetTraffic() {
		gameObject.SetActive(true);
		foreach (AIController ai in activeAI.ToArray()) {
			Recycle(ai);
		}
		for (int i = 0; i < racers.Count; i++) {
			RacerData racer = RacingController.instance.getRacerDataFromName(RacingController.instance.currentRace.racers[i]);
			racers[i].ChangeBody(racer.vehicleModel, racer.vehicleColor, racer.vehicleTexture);
			racers[i].actionMode = true;
			racers[i].actionDifficulty = RacingController.instance.currentRace.difficulty;
			Place(racers[i], i % 2 == 0 ? 3 : 1, -6f * (i / 2));
		}
		nextPoliceTime = Time.time + 5f;
		float playerZ = carController.carTransform.position.z;
		for (int i = 0; i < maxTraffic; i++) {
			SpawnTraffic(playerZ + 50f + 240f * i / maxTraffic);
		}
	}

	public void resetAllPoliceAIs() {
		foreach (AIController ai in activeAI.ToArray()) {
			if (ai.type == AIType.POLICE) {
				Recycle(ai);
			}
		}
		nextPoliceTime = Time.time + 5f;
	}

	public static void hideTraffic() {
		instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// The road loops: the cars move back with the player and keep their distance in totalDistance.
	/// </summary>
	public void moveTraffic(float distance) {
		foreach (AIController ai in activeAI) {
			ai.MoveToPosition(distance);
			ai.totalDistance += distance;
		}
	}

	/// <summary>
	/// The road runs straight along z, its centre at x 0; only its height follows the level.
	/// </summary>
	public float getPosX(float z) {
		return 0f;
	}

	public float getPosY(float z) {
		return LevelController.instance.getPosY(z);
	}

	public float getPosXForLane(int lane, float z) {
		return getPosX(z) + lanePositions[lane];
	}

	/// <summary>
	/// The nearest car ahead in the car's lane, ahead in its own direction. distance is the z of
	/// that car's near end.
	/// </summary>
	public bool getNextCar(AIController ai, out float distance, out float frontSpeed, out bool frontCrashed) {
		AIController front = null;
		float dir = ai.isSameDirection ? 1f : -1f;
		float nearest = float.MaxValue;
		foreach (AIController other in activeAI) {
			float gap = (other.aiTransform.position.z - ai.aiTransform.position.z) * dir;
			if (other != ai && other.isActive && other.currentLaneIndex == ai.currentLaneIndex && gap > 0f && gap < nearest) {
				front = other;
				nearest = gap;
			}
		}
		distance = frontSpeed = 0f;
		frontCrashed = false;
		if (front == null) {
			return false;
		}
		distance = front.aiTransform.position.z - front.halfLength * dir;
		frontSpeed = front.speed;
		frontCrashed = front.isCrashed;
		return true;
	}

	/// <summary>
	/// Whether the car can move into the lane (nothing beside it there), with the clear gap ahead
	/// in that lane and the speed of the car that ends it; an empty lane gives a gap of 1000.
	/// </summary>
	public bool getAICarInArea(int lane, AIController ai, out float speed, out float distance) {
		speed = 0f;
		distance = 1000f;
		foreach (AIController other in activeAI) {
			float gap = other.aiTransform.position.z - other.halfLength - ai.aiTransform.position.z - ai.halfLength;
			if (other != ai && other.isActive && other.currentLaneIndex == lane && gap > 0f && gap < distance) {
				distance = gap;
				speed = other.speed;
			}
		}
		return checkLaneAvailable(lane, ai);
	}

	public bool checkLaneAvailable(int lane, AIController ai) {
		float z = ai.aiTransform.position.z;
		return isFree(lane, z - ai.halfLength - 5f, z + ai.halfLength + 5f, ai);
	}

	/// <summary>
	/// No other car and not the player in the lane between minZ and maxZ. A car changing lanes
	/// holds both lanes.
	/// </summary>
	private bool isFree(int lane, float minZ, float maxZ, AIController self) {
		foreach (AIController ai in activeAI) {
			float z = ai.aiTransform.position.z;
			if (ai != self && ai.isActive && (ai.currentLaneIndex == lane || ai.targetLaneIndex == lane) && z + ai.halfLength > minZ && z - ai.halfLength < maxZ) {
				return false;
			}
		}
		float playerZ = carController.carTransform.position.z;
		return carController.currentLaneIndex != lane || playerZ + carController.halfLength < minZ || playerZ - carController.halfLength > maxZ;
	}

	/// <summary>
	/// The distance to the nearest police car, 1000 with none, and the police cars counted by
	/// their difficulty in thirds.
	/// </summary>
	public float getPoliceDistance(out int level1, out int level2, out int level3) {
		level1 = level2 = level3 = 0;
		float distance = 1000f;
		foreach (AIController ai in activeAI) {
			if (ai.type == AIType.POLICE) {
				distance = Mathf.Min(distance, Mathf.Abs(ai.aiTransform.position.z - carController.carTransform.position.z));
				if (ai.actionDifficulty < 0.34f) {
					level1++;
				} else if (ai.actionDifficulty < 0.67f) {
					level2++;
				} else {
					level3++;
				}
			}
		}
		return distance;
	}
}
