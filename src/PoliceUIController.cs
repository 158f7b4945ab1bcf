/*
 * Draws the police-mode HUD. In other game modes Start disables the component, so Update never
 * runs. Each frame it asks TrafficController for the nearest police distance and the count at each
 * of three levels. From these it sets the warning-light alpha, the difficulty bar and label, the
 * eliminated count and the per-level badges.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Police UI controller. Polis modunda polis ışıklarının, zorluk göstergesinin,
/// etkisiz hale getirilen polis sayısının ve seviyelere göre polis sayılarının gösterilmesini sağlar.
/// </summary>
public class PoliceUIController : MonoBehaviour {
	
	public GameObject policeContainer;
	
	public CanvasGroup policeLights;
	
	public Image difficultyFG;
	public Text difficultyLabel;
	
	public GameObject police1;
	public Text police1Value;

	public GameObject police2;
	public Text police2Value;
	
	public GameObject police3;
	public Text police3Value;
	
	public Text eliminatedValueLabel;
	
	private int level1Count;
	private int level2Count;
	private int level3Count;
	
	static PoliceUIController _instance;
	public static PoliceUIController instance {
		get {
			if (_instance == null) _instance = FindObjectOfType<PoliceUIController>();
			return _instance;
		}
	}

	void Start () {
		
		_instance = this;
		if(ApplicationController.currentGameType != GameType.Police)
			enabled = false;
		else
			policeContainer.SetActive(true);
	}
	
	void Update () {
		UpdatePoliceCursors();
	}
	
	void UpdatePoliceCursors() {
		// getPoliceDistance returns the distance and fills the three level counts through out
		// parameters.
		float policeDistance = TrafficController.instance.getPoliceDistance(out level1Count, out level2Count, out level3Count);
	
		// The lights brighten linearly as police close in: distance 40 gives (80-40)/80 = 0.5
		// alpha, and 80 or more gives 0.
		if(policeDistance < 81)
			policeLights.alpha = Mathf.Clamp01((80 - policeDistance) / 80.0f);
		else
			policeLights.alpha = 0;
		
		difficultyFG.fillAmount = TrafficController.instance.policeDifficulty;

		// The 0-1 difficulty is shown as a whole number from 0 to 10, so 0.73 becomes "7".
		difficultyLabel.text = Mathf.Floor(TrafficController.instance.policeDifficulty * 10).ToString();
		
		eliminatedValueLabel.text = GameController.eliminatedPolice.ToString();
		
		// A badge is shown only when its level has at least one car, and activeSelf is checked so
		// SetActive is called only when the state changes.
		if(level1Count > 0) {
			if(!police1.activeSelf)
				police1.SetActive(true);
			
			police1Value.text = level1Count.ToString();
		}
		else {
			if(police1.activeSelf)
				police1.SetActive(false);
		}
		
		if(level2Count > 0) {
			if(!police2.activeSelf)
				police2.SetActive(true);
			
			police2Value.text = level2Count.ToString();
		}
		else {
			if(police2.activeSelf)
				police2.SetActive(false);
		}

		if(level3Count > 0) {
			if(!police3.activeSelf)
				police3.SetActive(true);
			
			police3Value.text = level3Count.ToString();
		}
		else {
			if(police3.activeSelf)
				police3.SetActive(false);
		}
	}
}
