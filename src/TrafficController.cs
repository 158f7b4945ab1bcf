using System;
using System.Collections.Generic;
using UnityEngine;

public class TrafficController : MonoBehaviour {
	public static float[] lanePositions = new float[4];
	public static TrafficController instance;
	public List<AIController> activeAI;
	public float policeDifficulty;
	public static void hideTraffic() {}
	public float getPosX(float z) { return 0; }
	public float getPosY(float z) { return 0; }
	public float getPosXForLane(int lane, float z) { return 0; }
	public bool getNextCar(AIController ai, out float distance, out float frontSpeed, out bool frontCrashed) { distance = 0; frontSpeed = 0; frontCrashed = false; return false; }
	public bool getAICarInArea(int lane, AIController ai, out float speed, out float distance) { speed = 0; distance = 0; return false; }
	public bool checkLaneAvailable(int lane, AIController ai) { return true; }
	public void makeReusable(AIController ai) {}
	public void moveTraffic(float distance) {}
	public void resetAllPoliceAIs() {}
	public void ResetTraffic() {}
	public float getPoliceDistance(out int level1, out int level2, out int level3) { level1 = level2 = level3 = 0; return 0; }
}
