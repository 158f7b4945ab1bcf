using UnityEngine;

/// <summary>
/// The showroom camera. Each CameraType has a marker in views, at the type's index, whose local
/// position and rotation the camera glides to.
/// </summary>
public class GarageCameraController : MonoBehaviour {

	public Transform[] views;
	public float duration = 0.5f;

	public void SetCameraType(CameraType type) {
		Transform view = views[(int)type];
		Go.to(transform, duration, new GoTweenConfig().localPosition(view.localPosition, false).setEaseType(GoEaseType.SineInOut));
		Go.to(transform, duration, new GoTweenConfig().localRotation(view.localEulerAngles, false).setEaseType(GoEaseType.SineInOut));
	}
}
