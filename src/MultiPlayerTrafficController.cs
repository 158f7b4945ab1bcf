using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online race's traffic, the same for both players so that the opponent's recorded crashes
/// (IngameDataCrash.AIIndex) meet the same car. AIController does not move cars online: here each
/// car keeps its lane at its lane's speed, placed from the race's time, and comes again every
/// period metres of the road; the repetition in the band from 100 behind the player is the one on
/// the road, counted by multiplayerOffset. A crashed car stops where it is, and a repetition where
/// it crashed stays off the road. The road geometry comes from the TrafficController beside this
/// one, which stays disabled and moves these cars with the player when the road loops.
/// </summary>
public class MultiPlayerTrafficController : MonoBehaviour {

	public string[] trafficModels;
	public int carCount = 12;
	public float period = 400f;

	public List<AIController> aiControllers;

	private CarController carController;
	private float runTime;

	void Start() {
		carController = GameController.carController;
		for (int i = 0; i < carCount; i++) {
			AIController ai = (Instantiate(Resources.Load("Traffic/" + trafficModels[i % trafficModels.Length]), transform) as GameObject).GetComponent<AIController>();
			ai.multiplayerIndex = i;
			ai.currentLaneIndex = i % TrafficController.lanePositions.Length;
			ai.Setup();
			ai.SetProperties(true);
			// Lane 0 runs at 60, each lane to the right 20 faster, so a lane's cars never meet.
			ai.speed = ai.targetSpeed = 60f + 20f * ai.currentLaneIndex;
			ai.isActive = true;
			aiControllers.Add(ai);
			TrafficController.instance.activeAI.Add(ai);
		}
	}

	void FixedUpdate() {
		runTime += Time.deltaTime;
		float playerZ = carController.carTransform.position.z;
		foreach (AIController ai in aiControllers) {
			float z = ai.aiTransform.position.z;
			if (z < playerZ - 100f || z >= playerZ + period - 100f) {
				ai.multiplayerOffset += z < playerZ - 100f ? 1 : -1;
				Renew(ai);
			}
			if (!ai.isCrashed) {
				z = period * (ai.multiplayerIndex / (float)carCount + ai.multiplayerOffset) + ai.targetSpeed * 0.36f * runTime - carController.totalDistance;
				ai.aiTransform.position = new Vector3(TrafficController.instance.getPosXForLane(ai.currentLaneIndex, z), TrafficController.instance.getPosY(z), z);
			}
		}
	}

	/// <summary>The traffic as at the race's start, for a restart.</summary>
	public void ResetTraffic() {
		gameObject.SetActive(true);
		runTime = 0f;
		foreach (AIController ai in aiControllers) {
			ai.multiplayerOffset = 0;
			ai.multiplayerCrashedOffsets.Clear();
			// Where a new car stands, inside the band around the player, so that FixedUpdate
			// places it at its first repetition.
			ai.aiTransform.position = Vector3.zero;
			Renew(ai);
		}
	}

	/// <summary>Puts a car back on the road uncrashed at its repetition, unless it crashed there.</summary>
	private void Renew(AIController ai) {
		ai.gameObject.SetActive(!ai.multiplayerCrashedOffsets.Contains(ai.multiplayerOffset));
		ai.isCrashed = false;
		ai.isColliderEnabled = true;
		ai.canGiveScore = true;
		ai.currentBlinkDuration = ai.totalBlinkDuration = 0f;
		foreach (MeshRenderer r in ai.renderers) {
			r.enabled = true;
		}
		ai.speed = ai.targetSpeed;
	}
}
