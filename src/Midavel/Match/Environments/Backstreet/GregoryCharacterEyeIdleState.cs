/*
 * Eases the iris toward a settable targetOffset, zero by default, at a rate set by smoothTime.
 * When smoothTime is zero or negative, it jumps straight to the target.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class GregoryCharacterEyeIdleState : GregoryCharacterEyeState
    {
		public float smoothTime = 5f;
		public Vector2 targetOffset;

		void Update()
		{
			if(smoothTime > 0f) {
				EyeTextureOffset = Vector2.Lerp(EyeTextureOffset, targetOffset, Time.deltaTime * smoothTime);
			}
			else {
				EyeTextureOffset = targetOffset;
			}
		}
	}
}
