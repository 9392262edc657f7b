/*
 * Shows a fully opaque mesh, waits delayTime, fades it out over durationTime, and then queues the
 * object with the match manager for destruction. Timing uses Time.deltaTime, so the delay and the
 * fade run in seconds.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effect when setting KBP.
	/// </summary>
	public class BallPulseEffect : MonoBehaviour
	{
		public float passedTime = 0.0f;
		public float delayTime = 0.2f;
		public float durationTime = 0.2f;

		private float blinkPosition = 0;

		private MeshRenderer meshRenderer;
		private Material curentMaterial;
		private Color currentColor;

		private void Start()
		{
			meshRenderer = GetComponent<MeshRenderer>();
			curentMaterial = meshRenderer.material;

			// The colour is set to opaque white here so the object shows at full alpha during the
			// delay, before Update first writes to the material.
			currentColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			curentMaterial.color = currentColor;
			meshRenderer.material = curentMaterial;
		}

		private void Update()
		{
			passedTime += Time.deltaTime;
			if (passedTime > delayTime)
			{
				// Colour
				float localPassed = passedTime - delayTime;
				// With the defaults, at passedTime 0.3 the local time is 0.1 and alpha is 1 -
				// 0.1/0.2 = 0.5. Past the duration the value goes below zero; Min only caps it at
				// 1.
				currentColor.a = Mathf.Min(1, 1 - localPassed / durationTime);
				curentMaterial.color = currentColor;
				meshRenderer.material = curentMaterial;

				// Finish
				if (localPassed > durationTime)
				{
					MatchManager matchManager = MatchManager.Instance;
					matchManager.AddToDestroyBuffer(gameObject);
				}
			}
		}
	}
}
