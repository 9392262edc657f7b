/*
 * Eases the camera each LateUpdate toward followCharacter plus a fixed offset, and registers with
 * the match pause manager so that pausing disables the component. followCharacter is read without
 * a null check, so it must be set before LateUpdate runs while the camera is active.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class FollowCharacterCameraBehaviour : GameCameraBehaviour, IPauseable
    {
        public MatchCharacter followCharacter;
        public float easeMovementSpeed = 8;
        /// <summary>
        /// Default offset is x:17,y:8,z:0
        /// </summary>
        public Vector3 offsetPosition;

        private Transform currentTransform;
        private MatchManager matchManager;

        public override void Startup()
        {
            matchManager = MatchManager.Instance;

            matchManager.pauseManager.RegisterObject(this);

            // Startup always overwrites any offset set in the inspector with (17, 8, 0).
            offsetPosition = new Vector3(17, 8.0f, 0);
            currentTransform = transform;
        }

        public void Resume()
        {
            enabled = true;
        }

        public void Pause()
        {
            enabled = false;
        }

        private void LateUpdate()
        {
            if(!isActive)
                return;

            Vector3 targetPosition = followCharacter.currentTransform.position + offsetPosition;
            Vector3 currentPosition = currentTransform.position;


            // The factor is 8 × deltaTime, about 0.13 per frame at 60 fps, and Slerp clamps it at
            // 1. Only the position changes here, never the rotation.
            currentTransform.position = Vector3.Slerp(currentPosition, targetPosition, easeMovementSpeed * Time.deltaTime);
        }

        public override void Shutdown()
        {
            if(MatchManager.IsAvailable)
                matchManager.pauseManager.UnregisterObject(this);
        }
    }
}
