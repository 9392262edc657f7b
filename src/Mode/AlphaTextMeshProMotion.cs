/*
 * Fades a world-space TextMeshPro text from its alpha at start to targetAlpha, and marks itself
 * destroyed once the text is gone. This class adds no alpha restore on Reset.
 */
using UnityEngine;
using TMPro;

namespace Mode
{
	public class AlphaTextMeshProMotion: EaseEquationMotion
	{
		public float startAlpha = 0f;
		public float deltaAlpha = 0f;
		public float targetAlpha = 0f;
		float currentAlpha = 0f;
		public TextMeshPro meshText;

		public void 
		SetParameters(float targetAlpha, TextMeshPro labelText)
		{
			targetObject = labelText;
			this.targetAlpha = targetAlpha;
			meshText = labelText;
		}

		protected override void PlayNextFrame()
		{
			if (meshText == null)
			{
				isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		protected override void ApplyValue(float value)
		{
			currentAlpha = startAlpha + deltaAlpha * value;
			var color = meshText.color;
			color.a = currentAlpha;
			meshText.color = color;
			// Rebuilds the text mesh at once so the new alpha shows in the same frame.
			meshText.ForceMeshUpdate();
		}

		protected override void OnBeforeStart()
		{
			startAlpha = meshText.color.a;
			deltaAlpha = targetAlpha - startAlpha;
		}
	}
}
