using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers.
/// </summary>
public static class Utilities
{
	/// <summary>
	/// Loads an image through WWW on the host's coroutines. A loaded image is kept in
	/// persistentDataPath, and later calls read that copy first. The callback gets null on failure.
	/// </summary>
	public static void loadImageWithCache(string url, MonoBehaviour host, Action<Texture2D> callback) {
		host.StartCoroutine(loadImage(url, callback));
	}

	static IEnumerator loadImage(string url, Action<Texture2D> callback) {
		string hash = BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(url))).Replace("-", "");
		string cachePath = Path.Combine(Application.persistentDataPath, "imagecache", hash);
		WWW www = new WWW(File.Exists(cachePath) ? "file://" + cachePath : url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			callback(null);
			yield break;
		}
		if (!File.Exists(cachePath)) {
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
			File.WriteAllBytes(cachePath, www.bytes);
		}
		callback(www.texture);
	}

	/// <summary>
	/// Seconds since the Unix epoch.
	/// </summary>
	public static int currentTimestamp {
		get { return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }
	}

	/// <summary>
	/// A copy of the prefab as the parent's last child, keeping the prefab's local layout.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject child = UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		return child;
	}

	/// <summary>
	/// Destroys every child of the parent; they are gone at the end of the frame.
	/// </summary>
	public static void ClearChilds(GameObject parent) {
		foreach (Transform child in parent.transform) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}
}
