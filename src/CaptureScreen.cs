/*
 * Saves screen captures as PNG files named fileName-index in savePath. The index is kept in
 * PlayerPrefs under "screenshotID", so file names continue across sessions.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using System.IO;

public class CaptureScreen : MonoBehaviour {

	public string savePath;
	public string fileName;

	public bool startOnPlay = true;
	public bool captureOneShot = true;

	// Use this for initialization
	void Start () {
		// A captureFramerate of 60 makes game time advance a fixed 1/60 s per rendered frame while
		// capturing; 0 returns to real time.
		if (startOnPlay)
			Time.captureFramerate = 60;
		else
			Time.captureFramerate = 0;

		screenshotIndex = PlayerPrefs.GetInt("screenshotID", 0);

	}
	
	// Update is called once per frame
	int screenshotIndex = 0;
	void Update () {

		if (startOnPlay) {
			// One capture is taken per frame while capture is on; captureOneShot turns it off
			// after the first.
			StartCoroutine (TakeScreenshot (savePath, fileName + "-" + screenshotIndex));
			screenshotIndex++;
			PlayerPrefs.SetInt("screenshotID", screenshotIndex);
			if (captureOneShot) {
				startOnPlay = false;
				Time.captureFramerate = 0;
			}
		}

		// R toggles continuous capture.
		if (Input.GetKeyDown (KeyCode.R)) {
			startOnPlay = !startOnPlay;
			if(startOnPlay)
				Time.captureFramerate = 60;
			else
				Time.captureFramerate = 0;
			
		}
	}

	IEnumerator TakeScreenshot(string savePath, string fileName)
	{
		// Waits for the frame to finish rendering so that ReadPixels copies the complete image.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		// Encode texture into PNG
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);



		// For fileName "shot" and index 3, this writes savePath/shot-3.png.
		File.WriteAllBytes(savePath + "/" + fileName + ".png", screenshot);
	}
}
