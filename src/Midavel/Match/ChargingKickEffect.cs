using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The charging kick effect that follows a character.
	/// </summary>
	public class ChargingKickEffect : MonoBehaviour
	{
		public Transform followTransform;
		public MatchCharacter character;

		private Transform currentTransform;
		
		public void Startup()
		{
			currentTransform = transform;
			// Snaps to the target at once so the first frame is not drawn at the spawn point.
			currentTransform.position = followTransform.position;
		}

		private void LateUpdate()
		{
			// Follows in LateUpdate so it picks up the target's position after that frame's
			// movement.
			currentTransform.position = followTransform.position;
		}

		private void Update()
		{
			// Keep check of charging state
			if (!character.isKickPowering || character.isInactive)
			{
				// No longer charging, so start to destroy our effect
				MatchManager matchManager = MatchManager.Instance;
				matchManager.AddToDestroyBuffer(gameObject);
			}
		}
	}
}
