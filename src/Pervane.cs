using UnityEngine;

/// <summary>
/// Pervane. Nesneyi Y ekseni etrafında sürekli döndürür.
/// </summary>
public class Pervane : MonoBehaviour {
	
	private Transform myTransform;
	
	public float speed = 50.0f;
	
	void Start () {
		myTransform = transform;
	}
	
	void Update () {
		// speed is in degrees per second around local Y. Scaling by deltaTime keeps it independent
		// of frame rate.
		myTransform.Rotate (new Vector3 (0, Time.deltaTime * speed, 0));
	}
	
}
