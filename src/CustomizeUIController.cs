using UnityEngine;

public class CustomizeUIController : MonoBehaviour {
	public static CustomizeUIController instance;
	public void display() {}
}
