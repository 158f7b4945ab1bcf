/*
 * Loops the object from startPos toward endPos: after startDelay seconds the Invoke sets move,
 * then each frame it steps speed units per second and snaps back to startPos on arrival.
 */
using UnityEngine;

public class LocomotiveController : MonoBehaviour {

	public Transform startPos;
	public Transform endPos;
	public float speed = 1f;
	public float startDelay;

	private bool move;

	private Transform myTransform;


	// Use this for initialization
	void Start () {
		myTransform = transform;
		myTransform.position = startPos.position;
		Invoke ("StartMove", startDelay);
	}

	void StartMove ()
	{
		move = true;
	}


	// Update is called once per frame
	void Update () {
		if (move) {
			if (Vector3.Distance (myTransform.position, endPos.position) < 0.01f) {
				myTransform.position = startPos.position;
			}
			// MoveTowards caps the step at the remaining distance, so it never overshoots endPos.
			myTransform.position = Vector3.MoveTowards (myTransform.position, endPos.position, Time.deltaTime * speed);
		}
	}

}
