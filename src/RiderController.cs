/*
 * Poses a rider model on a car and controls which of its parts are shown. Start snaps the pelvis
 * onto the car's pivot. Other methods curl the hand bones into a grip and lean the pelvis and
 * spine with steering and speed. A hidden flag changes what toggling the renderers does, while
 * parts named "body" are always treated apart.
 */
using UnityEngine;

public class RiderController : MonoBehaviour {
	
	public bool editMode = false;
	
	[Header("From Rider")]
	public Transform riderPelvis;
	public Transform leftHand;
	public Transform rightHand;
	public Transform headPivot;
	public GameObject[] renderers;
	
	[Header("From Car Prefab")]
	public CarController carController;
	public Transform pelvisPivot;
	public Transform spinePivot;
	public Transform leftFootPivot;
	public Transform rightFootPivot;
	public Transform camPivot;
	public Transform lookatPivot;
	
	private Vector3 spinePos;
	private float dirFactor;
	private Vector3 spineBasePos;
	private Animator animator;
	private bool isVisible = true;
	
	// Use this for initialization
	void Start () {
		spinePos = spinePivot.localPosition;
		// The starting spine position is the rest pose that the speed lean is added to.
		spineBasePos = this.spinePos;
		
		this.riderPelvis.position = this.pelvisPivot.position;
		this.riderPelvis.rotation = this.pelvisPivot.rotation;
	}
	
	private void SetRider() {
		// Expects at least five finger children per hand, each with two nested joints. The thumb,
		// found by name, gets fixed angles, and the other fingers curl about z by 75, 70 and 30
		// degrees.
		for(int i = 0; i < 5; i++) {
			Transform finger = this.leftHand.GetChild(i);
			
			if(finger.name == "Biped_LeftHandThumb1") {
				finger.localEulerAngles = new Vector3(37f, 50, 45);
				finger.GetChild(0).localEulerAngles = new Vector3(0, 7, 6);
				finger.GetChild(0).GetChild(0).localEulerAngles = new Vector3(7f, -26, 13f);
			} else {
				finger.localEulerAngles = new Vector3(finger.localEulerAngles.x, finger.localEulerAngles.y, 75f);
				finger.GetChild(0).localEulerAngles = new Vector3(finger.GetChild(0).localEulerAngles.x, finger.GetChild(0).localEulerAngles.y, 70f);
				finger.GetChild(0).GetChild(0).localEulerAngles = new Vector3(finger.GetChild(0).GetChild(0).localEulerAngles.x, finger.GetChild(0).GetChild(0).localEulerAngles.y, 30f);
			}
		}
		
		for(int i = 0; i < 5; i++) {
			Transform finger = this.rightHand.GetChild(i);
			
			if(finger.name == "Biped_RightHandThumb1") {
				finger.localEulerAngles = new Vector3(0f, 23, 338);
				finger.GetChild(0).localEulerAngles = new Vector3(0, 343, 16);
				finger.GetChild(0).GetChild(0).localEulerAngles = new Vector3(7f, 334, 13f);
			} else {
				// The right hand mirrors the left's curl with negative z angles.
				finger.localEulerAngles = new Vector3(finger.localEulerAngles.x, finger.localEulerAngles.y, -75f);
				finger.GetChild(0).localEulerAngles = new Vector3(finger.GetChild(0).localEulerAngles.x, finger.GetChild(0).localEulerAngles.y, -70f);
				finger.GetChild(0).GetChild(0).localEulerAngles = new Vector3(finger.GetChild(0).GetChild(0).localEulerAngles.x, finger.GetChild(0).GetChild(0).localEulerAngles.y, -30f);
			}
		}
	}
	
	private void UpdateXX () {
		float spinesBackAmmount = 1f;
		float raiseHandsAmmount = 1f;
		float groundPass = 1;
		
		// Lean grows with speed up to 150, so a speed of 75 gives 0.5.
		float speedFactor = Mathf.Clamp(this.carController.currentSpeed/150.0F, 0, 1f);
		
		if(editMode) {
			float bodyAngle = this.carController.bodyTransform.localEulerAngles.z;
			// Folds a negative tilt stored as 270 to 360 into a positive one, so 350 becomes 10.
			if(bodyAngle > 90f) {
				bodyAngle = (360f-bodyAngle);
			}
			
			speedFactor = Mathf.Clamp(100f/150.0F, 0, 1f); 
			// In edit mode the lean follows the car body's tilt at a fixed speed factor of
			// 100/150. Otherwise it eases toward the steering angle.
			dirFactor = Mathf.Lerp(dirFactor, bodyAngle/10f, Time.deltaTime*5f);
		} else {
			dirFactor = Mathf.Lerp(dirFactor, this.carController.steeringAngle, Time.deltaTime*10f);
		}
		
		// Steering shifts the pelvis sideways by dirFactor * 0.005, so 20 moves it by 0.1.
		riderPelvis.localPosition = new Vector3(pelvisPivot.localPosition.x + (dirFactor*raiseHandsAmmount)*0.005f, pelvisPivot.localPosition.y, pelvisPivot.localPosition.z);
		
		if(!editMode){
			float spineLeanScale = 1f;
			// The spine is pushed along its forward axis by speedFactor and moved sideways against
			// the steering, then eased toward that target.
			spinePos = spineBasePos + spinePivot.forward * (spinesBackAmmount * spineLeanScale) * speedFactor;
			spinePos.x = -dirFactor*raiseHandsAmmount*0.01f;
			spinePivot.localPosition = Vector3.Lerp(spinePivot.localPosition, spinePos, Time.deltaTime*10f);
		}
		
		//Test avatar position
		if(editMode) {
			riderPelvis.position = pelvisPivot.position;
			riderPelvis.rotation = pelvisPivot.rotation;
		}
	}
	
	/// <summary>
	/// Parts whose name contains "body" always stay active, and every other part follows the hide
	/// flag.
	/// </summary>
	public void HideRider(bool hide=true) {
		this.isVisible = !hide;
		
		foreach( GameObject go in this.renderers ) {
			if(go.name.Contains("body")) {
				go.SetActive(true);
			} else {
				go.SetActive(!hide);	
			}
		}

	}
	
	/// <summary>
	/// While the rider is visible, every part flips its active state. While hidden, only body parts
	/// flip and all other parts are forced off.
	/// </summary>
	public void ToggleRenderers() {
		foreach( GameObject go in this.renderers ) {
			if(this.isVisible) {
				go.SetActive(!go.activeSelf);
			} else {
				if(go.name.Contains("body")) {
					go.SetActive(!go.activeSelf);
				} else {
					go.SetActive(false);
				}
			}			
		}
	}
}
