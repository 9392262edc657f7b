/*
 * Drives the camera during a goal replay, choosing a phase from the replay's playback time. Until
 * one second before the last possession it follows the shooter or the ball, as the follow-ball
 * camera does. From then until the goal it slows playback toward 0.3, moves in behind the ball and
 * turns toward it. After the goal it eases playback back to 0.8 and leaves the camera where it is.
 * Startup sets playback to 0.8 and registers with the pause manager.
 */
using UnityEngine;
using Midavel.Match.Replay;

namespace Midavel.Match
{
    public sealed class GoalReplayCameraBehaviour : GameCameraBehaviour, IPauseable
    {
        private Transform currentTransform;
        private MatchManager matchManager;
        private ReplayManager replayManager;
        private Vector3 offsetPosition;
        private float limitZ;
        /// <summary>
        /// Rate per second used for all position, rotation and playback-rate smoothing in this
        /// camera.
        /// </summary>
        private float easing = 4f;

        public override void Startup()
        {
            currentTransform = transform;

            matchManager = MatchManager.Instance;
            matchManager.pauseManager.RegisterObject(this);
            replayManager = ReplayManager.Instance;
            offsetPosition = matchManager.cameraOriginPOV.position;
            limitZ = matchManager.FieldBreadth - 24;
            replayManager.playbackRate = 0.8f;
        }

        private void LateUpdate()
        {
            if(!isActive)
                return;

            float playbackTime = replayManager.PlaybackTime;
            float lastPossessionTime = replayManager.lastBallPossessionTime;
            // Example: a last possession at 5 s keeps the tracking phase running until 4 s of
            // playback.
            float trackingOffsetSec = lastPossessionTime - 1f;

            if(playbackTime < trackingOffsetSec)
            {
                // Tracking ball position
                Vector3 ballPosition;

                // The last shooter's position is preferred, and the ball is used only when there
                // is no shooter.
                if(matchManager.lastShootCharacter != null)
                {
                    MatchCharacter character = matchManager.lastShootCharacter;
                    ballPosition = character.currentTransform.position;
                }
                else
                {
                    Ball ball = matchManager.currentBall;
                    ballPosition = ball.currentTransform.position;
                }

                // An out-of-bounds position leaves the camera unchanged for that frame.
                if(!ballPosition.GetIsPositionInBounds(-0.5f))
                    return;

                Vector3 targetPosition = GetTrackingPosiiton(ballPosition);
                Vector3 currentPosition = currentTransform.position;

                currentTransform.position = Vector3.Slerp(currentPosition, targetPosition, Time.deltaTime * easing);
                // Rotation is fixed to the origin viewpoint while tracking, and only the position
                // eases.
                currentTransform.forward = matchManager.cameraOriginPOV.forward;
            }
            else if(playbackTime > replayManager.lastGoalTime)
            {
                // Example: a rate of 0.3 with a factor of 0.067 (60 fps) becomes about 0.33 in one
                // frame.
                replayManager.playbackRate = Mathf.Lerp(replayManager.playbackRate, 0.8f, Time.deltaTime * easing);
            }
            else
            {
                Vector3 currentPosition = currentTransform.position;

                replayManager.playbackRate = Mathf.Lerp(replayManager.playbackRate, 0.3f, Time.deltaTime * easing);

                Ball ball = matchManager.currentBall;
                // This value is the ball's current position, and it is used both as the point to
                // stand behind and as the point to look at.
                Vector3 shootVelocityDirection = ball.currentTransform.position;
                Goal goal = matchManager.GetGoal(matchManager.lastGoalSide);
                Vector3 goalPosition = goal.currentTransform.position;
                Vector3 currentCameraDirection = currentTransform.forward;

                // Direction from the camera toward the scoring goal with the vertical part
                // removed, so the camera stands behind the ball on the camera's side of the goal.
                Vector3 shootedCharacterDirection = (goalPosition - currentPosition).normalized;
                shootedCharacterDirection.y = 0;

                // Just in time, Remove goalpost without aiming at
                if(playbackTime > replayManager.lastGoalTime - 0.2f)
                {
                    // In the last 0.2 s before the goal, the direction becomes the goal's position
                    // lowered by 3 and normalized, instead of the camera-to-goal direction.
                    Vector3 textTarget = goalPosition;
                    textTarget.y -= 3;
                    textTarget.Normalize();

                    shootedCharacterDirection = textTarget;
                }

                Vector3 targetDirection = (shootVelocityDirection - currentPosition).normalized;

                // The behind distance comes from playback time inside the window from
                // trackingOffsetSec to half a second after possession, using the values 12 and 6.
                float followDistance = FloatExtensions.Normalize(playbackTime, 
                    trackingOffsetSec, 
                    lastPossessionTime + 0.5f, 
                    12, 
                    6,
                    true);

                Vector3 targetPosiiton = GetBehindPostion(shootVelocityDirection, shootedCharacterDirection, followDistance);

                currentTransform.position = Vector3.Slerp(currentPosition, targetPosiiton, Time.deltaTime * easing);
                // Rotation eases toward the ball at the same rate as the position.
                currentTransform.forward = Vector3.Slerp(currentCameraDirection, targetDirection, Time.deltaTime * easing);
            }
        }

        /// <summary>
        /// Works like the follow-ball camera's target, with three differences: the character blend
        /// reaches only 6 units, there is no x clamp, and z is clamped symmetrically around zero.
        /// Example: a shooter 3 units from the character gives a gap of 0.5, so the target is the
        /// midpoint between them. The z offset persists between calls and eases a tenth per frame.
        /// </summary>
        public Vector3 GetTrackingPosiiton(Vector3 targetPosition)
        {
            Vector3 newTargetPosition;

            if(matchManager.HasCurrentCharacter)
            {
                Vector3 characterPosition = matchManager.currentCharacter.currentTransform.position;
                float maxFollowDistance = 6f;
                float followDistanceGap = Vector3.Distance(characterPosition, targetPosition) / maxFollowDistance;

                if(followDistanceGap < 1f)
                    newTargetPosition = (targetPosition * followDistanceGap) + (characterPosition * (1f - followDistanceGap));
                else
                    newTargetPosition = targetPosition;
            }
            else
            {
                newTargetPosition = targetPosition;
            }

            // easing offset position z when lateral
            if(Mathf.Abs(newTargetPosition.z) > 2)
            {
                var offsetZ = (newTargetPosition.z * 0.4f);
                offsetPosition.z += (offsetZ - offsetPosition.z) / 10;
            }
            else
            {
                offsetPosition.z += (0f - offsetPosition.z) / 10;
            }

            newTargetPosition += offsetPosition;

            if(newTargetPosition.z > limitZ)
            {
                newTargetPosition.z = limitZ;
            }
            else if(newTargetPosition.z < -limitZ)
            {
                newTargetPosition.z = -limitZ;
            }

            return newTargetPosition;
        }

        /// <summary>
        /// Steps back from the target against targetForward, clamps x to half the field depth minus
        /// 2 and z to half the breadth, and keeps y at least 2. Example: target (0,0,0), forward
        /// (1,0,0) and distance 12 give (-12, 2, 0) before clamping.
        /// </summary>
        public Vector3 GetBehindPostion(Vector3 targetPosition, Vector3 targetForward, float distance)
        {
            Vector3 position = targetPosition - (targetForward * distance);
            float limitX = matchManager.FieldDepth * 0.5f - 2;
            float limitZ = matchManager.FieldBreadth * 0.5f;

            position.x = Mathf.Clamp(position.x, -limitX, limitX);
            position.y = Mathf.Max(targetPosition.y, 2);
            position.z = Mathf.Clamp(position.z, -limitZ, limitZ);

            return position;
        }

        public override void Shutdown()
        {
            // Unregisters only while the match manager still exists.
            if(MatchManager.IsAvailable)
                matchManager.pauseManager.UnregisterObject(this);
        }

        public void Pause()
        {
            enabled = false;
        }

        public void Resume()
        {
            enabled = true;
        }
    }
}
