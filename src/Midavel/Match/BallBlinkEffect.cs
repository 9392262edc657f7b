/*
 * Fades a ball-attached mesh in and out, then hands the object to the match manager for
 * destruction. Start copies the renderer's material, and Update writes a sine-driven alpha into
 * that copy each frame until durationTime has passed.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effect once char gets ball back.
	/// </summary>
	public class BallBlinkEffect : MonoBehaviour
	{
		public float passedTime = 0.0f;
		public float durationTime = 0.2f;

		private float blinkPosition = 0;

		private MeshRenderer meshRenderer;
		private Material curentMaterial;
		private Color currentColor;

		private void Start()
		{
			meshRenderer = GetComponent<MeshRenderer>();
			curentMaterial = meshRenderer.material;

			currentColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		}

		private void Update()
		{
			// The phase grows by 0.4 per frame, not per second, so the blink speed follows the
			// frame rate. After 4 frames it is 1.6, with sin ≈ 0.9996; after 8 frames it is 3.2,
			// with sin ≈ -0.058.
			blinkPosition += 0.4f;
			
			currentColor.a = Mathf.Sin(blinkPosition);
			curentMaterial.color = currentColor;
			meshRenderer.material = curentMaterial;

			// Once durationTime has passed, the object is queued for destruction again on each
			// later frame until it is removed.
			passedTime += Time.deltaTime;
			if (passedTime > durationTime)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.AddToDestroyBuffer(gameObject);
			}
		}
	}
}
