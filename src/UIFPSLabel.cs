/*
 * Shows frames per second on the attached TextMeshProUGUI. A coroutine counts frames over each
 * `frequency`-second window of real time. The coroutine stops when the component is disabled and
 * is started again when it is enabled.
 */
using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Add to a TextMeshProUGUI to show the FPS on screen for debugging
/// </summary>
public class UIFPSLabel : MonoBehaviour
{
	public int fps;

	private TextMeshProUGUI labelText;

	private void Start ()
	{
		StartCoroutine (RunCalculate ());
		labelText = this.GetComponent<TextMeshProUGUI> ();
	}

	private void OnEnable ()
	{
		StartCoroutine (RunCalculate ());
	}

	public float frequency = 0.5f;

	private void OnDisable ()
	{
		StopAllCoroutines ();
	}

	private IEnumerator RunCalculate ()
	{
		while (true) {
			int lastFrameCount = Time.frameCount;
			// Real time since startup does not slow with Time.timeScale, so the reading stays
			// valid when the game is paused or slowed.
			float lastTime = Time.realtimeSinceStartup;
			var lastFps = fps;

			yield return new WaitForSeconds (frequency);

			var timeSpan = Time.realtimeSinceStartup - lastTime;
			var frameCount = Time.frameCount - lastFrameCount;

			// For example, 30 frames over 0.5 seconds gives 60.
			fps = Mathf.RoundToInt (frameCount / timeSpan);

			// The label text is rewritten only when the rounded value changes.
			if (labelText != null && lastFps != fps) {
				labelText.text = fps + " fps";
			}
		}
	}
}
