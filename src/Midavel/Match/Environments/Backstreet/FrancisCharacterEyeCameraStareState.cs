/*
 * Points the iris at the main camera each frame. It takes the camera's position in the eye
 * transform's local space, reduces it to a unit direction, and sets the texture offset from its x
 * and y with no easing.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class FrancisCharacterEyeCameraStareState : FrancisCharacterEyeState
    {
		private float minMaterialOffsetX = 0.25f;
		private float maxMaterialOffsetX = -0.5f;

		private float minMaterialOffsetY = -0.3f;
		private float maxMaterialOffsetY = 0.3f;

		Transform targetTransform;
		Transform eyeTransform;

		/// <summary>
		/// Start runs after Startup has set francisCharacter, and before this state's first Update.
		/// It needs Camera.main to exist.
		/// </summary>
		void Start()
		{
			eyeTransform = francisCharacter.eyeTransform;
			Camera camera = Camera.main;
			targetTransform = camera.transform;
		}

		void Update()
		{
			Vector3 targetPosition = targetTransform.position;
			Vector3 position = eyeTransform.InverseTransformPoint(targetPosition);
			// After normalizing, x and y lie within -1..1, matching the input range passed below.
			// A camera exactly at the eye's position gives a zero vector.
			position.Normalize();
			Vector2 value;
			value.x = FloatExtensions.Normalize(position.x, -1, 1, minMaterialOffsetX, maxMaterialOffsetX, false);
			value.y = FloatExtensions.Normalize(position.y, -1, 1, minMaterialOffsetY, maxMaterialOffsetY, false);
			EyeTextureOffset = value;
		}
	}
}
