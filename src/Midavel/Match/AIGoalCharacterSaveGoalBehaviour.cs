using System;
using UnityEngine;

namespace Midavel.Match {
    /// <summary>
    /// Goalie reacting to a shot: it steps toward the ball's predicted intersection point and hands
    /// over to the saving behaviour when the ball is close enough in time.
    /// </summary>
    public class AIGoalCharacterSaveGoalBehaviour : AISteeringGoalCharacterBehaviour {

        GoalieCharacter character;
        Ball targetBall;
        Vector3 ballIntersectionPoint;
        MatchCharacterGoalieConfigurationData configData;

        float passedTime;

        public override void Startup() {
            base.Startup();
            character = GetComponent<GoalieCharacter>();
            configData = character.GoalieConfigurationData;
            // Field collisions are ignored and Y is unlocked for the save; Shutdown restores both,
            // so the two must stay paired.
            character.SetFieldCharacterCollisionIgnored(true);
            character.isYLocked = false;
            character.MovementEnd();

            // Make Kinematic
            character.SetIsKinematic(false);

            // The ball is captured here; if the match ball changes later, the behaviour aborts.
            targetBall = matchManager.currentBall;
        }

        protected override void Update() {
            CommonPreInternalUpdate();

            passedTime += Time.deltaTime;

            /*
                -        --------------
                -        Strategy:
                -            Move to Ball Intersection Point
                -            Face Towards Ball
                -            --------------
                -            Save Strategy
                -                0 - Jump Save (Sideways)
                -                        If block angle is greater than x
                -                1 - Jump Catch (Altitude)
                -                        If has reached XZ, Jump
                -                2 - Diving Save
                -                        If is near ground
                -                3 - Diving Catch
                -                        If is at targetPosition
                */
            // No longer a ball on field
            if (matchManager.currentBall != targetBall) {
                character.SetDefaultBehaviour();
                return;
            }

            var currentBallTransform = targetBall.currentTransform;
            var ballVelocity = targetBall.Velocity;
            var ballPosition = currentBallTransform.position;

            ballIntersectionPoint = MatchCharacterUtil.CalculateBallIntersectionPoint(
                targetBall,
                character.currentPosition,
                character.currentDirection);

            // The goalie steers to the intersection point on the ground plane, while facing the
            // ball itself.
            var goalPosition = new Vector3(ballIntersectionPoint.x, 0f, ballIntersectionPoint.z);

            var gdir = ballPosition - character.currentPosition;
            gdir.Normalize();

            SetTargetPosition(goalPosition);
            SetTargetDirection(gdir);

            var distance = Vector3.Distance(goalPosition, character.currentPosition);

            // shouldMove
            if (MatchCharacterUtil.GetShouldCharacterMove(
                distance,
                nearDistance: decisionSettings.nearDistance,
                nearDistanceStill: decisionSettings.minGoalieMoveDistance,
                isMoving : character.isMoving)) {
                    // Arrive
                    seekSteeringBehaviour.targetPosition = targetPosition;
                    weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
            // Reached position, need to Face
            else {
                // Apply Facing
                isFaceSteering = true;
                faceSteeringBehaviour.targetDirection = targetDirection;
            }

            var steeringForce = Vector3.zero;
            var faceSteeringForce = Vector3.zero;

            faceSteeringBehaviour.ClearForces();
            weightedSteeringBehaviour.ClearForces();
            // Always run face Behaviour
            if(isFaceSteering) {
                faceSteeringForce = faceSteeringBehaviour.GetSteering(faceSteeringForce);
            }
            // Always run steer behaviour
            else {
                steeringForce = weightedSteeringBehaviour.GetSteering(steeringForce);
            }

            MoveBySteering(steeringForce, faceSteeringForce, false, 1f);

            /*
                -        --------------
                -        Save Values:

                -            saveType
                -                0 = Strong
                -                1 = Slight

                -            saveMoveType
                -                0 = Strong Sideways
                -                1 = Slight Sideways
                -                2 = Strong Altitude
                -                3 = Slight Altitude
                */
            int saveMoveType = -1;
            int saveMoveDirection = 0;

            var distanceOfBallToIP = (ballIntersectionPoint - ballPosition).magnitude;
            // This is the time until the ball reaches the intersection point. A ball with zero
            // velocity gives infinity or NaN, so none of the save branches fire and the later
            // check for a slow ball takes over.
            var timeElapsed = distanceOfBallToIP / ballVelocity.magnitude;
            var localSavePosition = currentTransform.InverseTransformPoint(ballIntersectionPoint);

            /*
                - Assign Save Type
                    */
            if (Mathf.Abs(localSavePosition.x) > configData.saveWithinCatchXDistance) {
                if (timeElapsed < configData.saveJumpReactionTime) {
                    // Jump Wise
                    if (localSavePosition.y > configData.saveJumpSidewaysHeight) {
                        saveMoveType = 0;
                    }
                    // Dive Wise
                    else {
                        saveMoveType = 1;
                    }

                    saveMoveDirection = (localSavePosition.x < 0) ? -1 : 1;
                }
            }
            // Try to Catch Immeniately
            else {
                if (timeElapsed < configData.saveCatchReactionTime) {
                    // Jump Wise
                    if (localSavePosition.y > configData.saveJumpCatchHeight) {
                        saveMoveType = 2;
                    }
                    // Dive Wise
                    else {
                        saveMoveType = 3;
                    }
                }
            }

            /*
                - If saveMoveType is applicable, start save
                - Otherwise continue to steer
                    */
            if (saveMoveType != -1) {
                character.SetBehaviourState<AIGoalCharacterSavingGoalBehaviour>(x => {
                    x.moveType = saveMoveType;
                    x.movementDirection = saveMoveDirection;
                    x.targetBall = targetBall;
                });
            }
            // Back to default if ball is behind
            // Or if the ball isn't moving at all
            // Or if waiting has been too long
            else if (localSavePosition.z < 0f || ballVelocity.magnitude < 2f || passedTime > 3f) {
                character.SetDefaultBehaviour();
            }
        }

        public override void Shutdown() {
            character.isYLocked = true;

            // Make Non Kinematic
            character.SetIsKinematic(true);

            character.SetFieldCharacterCollisionIgnored(false);
            character.SynchTransform();
        }
    }
}
