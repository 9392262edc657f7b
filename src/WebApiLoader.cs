/*
 * Keeps a single WebApiLoader alive across scene loads, and defines serializable shapes for API
 * error and status responses.
 */
using UnityEngine;


public class WebApiLoader : MonoBehaviour {

	private static WebApiLoader instance;

	public int waiting;

	public static WebApiLoader Instance {
		get {
			if (instance == null) {
				// The first access with no registered instance searches the scene, and stays null
				// if none exists.
				instance = FindObjectOfType<WebApiLoader> ();
			}
			return instance;
		}
	}

	private void Start() {
		// Any later copy is destroyed at once, so only the first instance survives.
		if (instance != this && instance != null) {
			DestroyImmediate (gameObject);
			return;
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}
}

[System.Serializable]
public class APIErrorResponse {
	public string message;

	public APIErrorResponse(string message) {
		this.message = message;
	}
}

[System.Serializable]
public class APIResponse {
	public bool success;
	public int code;
	public string message;
}
