using UnityEngine;

/// <summary>
/// One sample of a recorded car track: the race time, the front axle's x and its z along the whole
/// road, and the steering angle.
/// </summary>
public class CarPositionData {
	public float time;
	public Vector3 position;
	public float steeringAngle;
}
