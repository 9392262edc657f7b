/*
 * Makes the iris follow the current ball by turning the ball's world position into a texture
 * offset for the eye material, then easing toward that offset every frame.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class GregoryCharacterEyeBallTrackState : GregoryCharacterEyeState
    {
		private float minMaterialOffsetX = 0.25f;
		private float maxMaterialOffsetX = -0.5f;

		private float minMaterialOffsetY = -0.3f;
		private float maxMaterialOffsetY = 0.3f;

		Vector2 fieldSize;

		public override void Startup()
		{
			base.Startup();
			MatchManager instance = MatchManager.Instance;
			// x holds half the field breadth and y holds half the depth. The Update code below
			// uses them crosswise: ball x against half depth, ball z against half breadth.
			fieldSize = new Vector2(instance.FieldBreadth * 0.5f, instance.FieldDepth * 0.5f);
		}

		void Update()
		{
			MatchManager matchManager = MatchManager.Instance;
			// With no current ball the target stays zero, so the eye eases back to a zero offset.
			Vector3 targetOffset = Vector2.zero;
			if(matchManager.HasCurrentBall) {
				Transform ballTransform = matchManager.currentBall.currentTransform;
				Vector3 position = ballTransform.position;
				targetOffset.x = FloatExtensions.Normalize(position.x, fieldSize.y, -fieldSize.y, minMaterialOffsetX, maxMaterialOffsetX, true);
				// The vertical target adds a term from the ball's z position to a term from its
				// height. Height is passed with the range 0 to 5 against the offsets 0 to -0.3.
				float y = FloatExtensions.Normalize(position.z, -fieldSize.x, 0f, maxMaterialOffsetY, 0f, true);
				y += FloatExtensions.Normalize(position.y, 0f, 5f, 0f, minMaterialOffsetY, true);
				targetOffset.y = y;
			}
			Vector3 eyeMaterialMainTextureOffset = eyeMaterial.mainTextureOffset;
			// A lerp factor of 8 * deltaTime eases toward the target: at 60 fps each frame closes
			// about 13 percent of the remaining gap.
			eyeMaterial.mainTextureOffset = Vector2.Lerp(eyeMaterialMainTextureOffset, targetOffset, 8f * Time.deltaTime);
		}
	}
}
