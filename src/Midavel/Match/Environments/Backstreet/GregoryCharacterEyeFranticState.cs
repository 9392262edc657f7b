/*
 * Makes the iris dart around. For each target it draws a duration from 0.3 to 0.7 and an offset
 * from -0.3 to 0.3 on each axis, then eases quickly toward that offset. Shutting down snaps the
 * offset back to zero.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class GregoryCharacterEyeFranticState : GregoryCharacterEyeState
    {
		Vector2 durationRange = new Vector2(0.3f, 0.7f);
		Vector2 offsetRange = new Vector2(0.3f, 0.3f);


		float passedTime;
		float durationTime;

		Vector2 targetOffset;

		public override void Startup()
		{
			base.Startup();
			SetNewTargetOffset();
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;
			passedTime += deltaTime;
			// The timer is reset inside SetNewTargetOffset, so each target lasts for its own drawn
			// duration.
			if(passedTime > durationTime) {
				SetNewTargetOffset();
			}
			// A factor of 15 * deltaTime closes a quarter of the gap per frame at 60 fps.
			eyeMaterial.mainTextureOffset = Vector2.Lerp(eyeMaterial.mainTextureOffset, targetOffset, deltaTime * 15f);
		}

		void SetNewTargetOffset()
		{
			durationTime = RandomUtil.GetRange(durationRange.x, durationRange.y);

			float x = RandomUtil.GetRange(-offsetRange.x, offsetRange.x);
			float y = RandomUtil.GetRange(-offsetRange.y, offsetRange.y);
			targetOffset = new Vector2(x, y);
			passedTime = 0f;
		}

		public override void Shutdown()
		{
			eyeMaterial.mainTextureOffset = Vector2.zero;
		}
	}
}
