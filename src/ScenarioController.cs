using UnityEngine;

/// <summary>
/// A scripted drive with its own car, played while GameController.gameStatus is SCENARIO. Nothing
/// in the game starts one, so only the members that the car and the camera read are here.
/// </summary>
public class ScenarioController : MonoBehaviour {

	public static ScenarioController instance;
	public static CarController carController;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The scenario's car crashed at position; the scenario stops driving it.
	/// </summary>
	public void endScenario(Vector3 position) {
		carController.enabled = false;
	}
}
