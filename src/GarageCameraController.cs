using UnityEngine;

public class GarageCameraController : MonoBehaviour {
	public void SetCameraType(CameraType type) {}
}
