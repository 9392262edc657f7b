/*
 * Moves the camera toward the ball, or toward the carrier's position while a character holds it.
 * When the controlled character is near, the target is pulled toward that character, and a
 * sideways offset and clamp keep the view around the origin viewpoint. Startup registers with the
 * pause manager, sets the clamp limits from the field size and snaps to the first target.
 * LateUpdate then eases toward GetTargetPosition each frame. Pause and Resume toggle enabled,
 * which stops or restarts LateUpdate.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class FollowBallCameraBehaviour : GameCameraBehaviour, IPauseable
    {
        public float easeMovementSpeed = 15;
        public Vector3 offsetPosition;
        public Vector3 originPosition;
        public float limitZ;
        public float limitX;

        private Transform currentTransform;
        private MatchManager matchManager;

        public override void Startup()
        {
            matchManager = MatchManager.Instance;

            matchManager.pauseManager.RegisterObject(this);

            // The limits are half-ranges around originPosition: the field breadth minus 24 on z
            // and the field depth minus 17 on x.
            limitZ = matchManager.FieldBreadth - 24;
            limitX = matchManager.FieldDepth - 17;

            currentTransform = transform;

            offsetPosition = matchManager.cameraOriginPOV.position;
            originPosition = matchManager.cameraOriginPOV.position;
            // Snaps straight to the target so the first frame does not sweep in from wherever the
            // camera was placed.
            currentTransform.position = GetTargetPosition();
            currentTransform.forward = matchManager.cameraOriginPOV.forward;
        }

        public void Pause()
        {
            enabled = false;
        }

        public void Resume()
        {
            enabled = true;
        }

        private void LateUpdate()
        {
            if(!matchManager.HasCurrentBall || !isActive)
                return;

            Vector3 ballPosition = GetBallPosition();
            Vector3 currentPosition = currentTransform.position;

            // While the ball is outside the bounds check (margin -0.5), the camera holds its last
            // position.
            if(!ballPosition.GetIsPositionInBounds(-0.5f))
                return;


            // The interpolation factor is 15 × deltaTime, so at 60 fps the camera covers about a
            // quarter of the gap each frame. Slerp clamps the factor at 1, so below 15 fps it
            // jumps straight to the target.
            currentTransform.position = Vector3.Slerp(currentPosition, GetTargetPosition(), easeMovementSpeed * Time.deltaTime);
        }

        public Vector3 GetBallPosition()
        {
            Vector3 ballPosition = Vector3.zero;

            // The carrier's position is used while a character holds the ball.
            if(matchManager.CharacterHasBall)
                ballPosition = matchManager.currentBall.currentCharacter.currentPosition;
            else
                ballPosition = matchManager.currentBall.currentTransform.position;

            return ballPosition;
        }

        public Vector3 GetTargetPosition()
        {
            Vector3 ballPosition = GetBallPosition();
            Vector3 targetPosition;

            if(matchManager.HasCurrentCharacter)
            {
                Vector3 characterPosition = matchManager.currentCharacter.currentTransform.position;
                float maxFollowDistance = 15f;
                // Distances under 15 blend toward the character. Example: a gap of 6 gives 0.4, so
                // the target is 40% ball and 60% character. At 15 or more the target is the ball
                // alone.
                float followDistanceGap = Vector3.Distance(characterPosition, ballPosition) / maxFollowDistance;

                if(followDistanceGap < 1f)
                    targetPosition = (ballPosition * followDistanceGap) + (characterPosition * (1f - followDistanceGap));
                else
                    targetPosition = ballPosition;
            }
            else
            {
                targetPosition = ballPosition;
            }

            // easing offset position z when lateral
            if(Mathf.Abs(targetPosition.z) > 2)
            {
                var pos = (targetPosition.z * 0.4f);
                offsetPosition.z += (pos - offsetPosition.z) / 10;
            }
            else
            {
                offsetPosition.z += (0 - offsetPosition.z) / 10;
            }

            targetPosition += offsetPosition;

            // Clamps around originPosition rather than around zero, using the limits set in
            // Startup.
            targetPosition.x = Mathf.Clamp(targetPosition.x, originPosition.x - limitX, originPosition.x + limitX);
            targetPosition.z = Mathf.Clamp(targetPosition.z, originPosition.z - limitZ, originPosition.z + limitZ);

            return targetPosition;
        }

        public override void Shutdown()
        {
            // Skips unregistering when the match manager is no longer available or its pause
            // manager is null.
            if(MatchManager.IsAvailable)
            {
                if(matchManager.pauseManager != null)
                    matchManager.pauseManager.UnregisterObject(this);
            }
        }
    }
}
