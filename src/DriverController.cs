/*
 * Once at Start, moves and rotates the two arm transforms onto scene objects named locator_left
 * and locator_right. Update does nothing.
 */
using UnityEngine;

public class DriverController : MonoBehaviour {

    public Transform leftArmTransform;
    public Transform rightArmTransform;

	void Start () {
        // GameObject.Find returns null when no active object has this name, so Start would then
        // throw.
        leftArmTransform.position = GameObject.Find("locator_left").transform.position;
        leftArmTransform.rotation = GameObject.Find("locator_left").transform.rotation;
        rightArmTransform.position = GameObject.Find("locator_right").transform.position;
        rightArmTransform.rotation = GameObject.Find("locator_right").transform.rotation;
	}

	void Update () {
	
	}
}
