using UnityEngine;

/// <summary>
/// The loading screen shown just before a scene is loaded; the new scene replaces it.
/// </summary>
public class LoadingController : MonoBehaviour {

	public static LoadingController instance;

	public GameObject container;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// isRace is true when a race against other racers is loading.
	/// </summary>
	public void display(bool isRace) {
		container.SetActive(true);
	}
}
