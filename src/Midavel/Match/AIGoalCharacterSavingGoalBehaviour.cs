/*
 * Plays a goalie save chosen before this behaviour starts. Startup writes moveType and
 * movementDirection into the animator and triggers "Save". While the ball is not held, Update
 * fades hand IK in, steers the goalie toward the ball's intersection point for the first 0.3 s,
 * and turns it to face the ball. OnTriggerEnter catches a loose ball into the nearer hand. The
 * animation event OnBallCollectComplete marks the save done. Once it has fired and at least 1 s
 * has passed, the goalie passes if it holds the ball, or returns to its default behaviour.
 */
using UnityEngine;

namespace Midavel.Match {
    public class AIGoalCharacterSavingGoalBehaviour : AISteeringGoalCharacterBehaviour {

        GoalieCharacter character;
        Animator characterAnimator;
        Vector3 ballIntersectionPoint;

        [Space()]
        Vector3 leftHandBallPosition;
        Vector3 rightHandBallPosition;

        /// <summary>
        /// Assigned through the SetBehaviourState callback before Startup. Startup and OnAnimatorIK
        /// read these fields.
        /// </summary>
        public Ball targetBall;
        public int moveType;
        public int movementDirection;

        [Space]
        public float passedTime;
        /// <summary>
        /// IK weight for the hands. It is lerped by 0.05 of the remaining gap each frame, so the
        /// rate depends on frame rate. For example, from 0 it becomes 0.05 and then 0.0975.
        /// </summary>
        public float blendingAmount;

        public bool isSaveComplete;

        public override void Startup() {
            base.Startup();
            character = GetComponent<GoalieCharacter>();
            characterAnimator = character.currentAnimator;
            // Collisions with field characters are ignored and Y is unlocked for the dive.
            // Shutdown restores both.
            character.SetFieldCharacterCollisionIgnored(true);
            character.isYLocked = false;

            characterAnimator.SetInteger("Save Type", moveType);
            characterAnimator.SetInteger("Movement Direction", movementDirection);
            characterAnimator.SetTrigger("Save");
        }

        void OnTriggerEnter(Collider collider) {
            var objct = collider.gameObject;

            if (objct.CompareTag("Ball")) {
                var ball = objct.GetComponent<Ball>();
                // Only a ball that no character is holding can be caught. The hand is chosen by
                // the ball's side in local space: negative x gives the left hand.
                if (!ball.HasCharacter) {
                    var inverseBallPosition = currentTransform.InverseTransformPoint(objct.transform.position);
                    var handType = (inverseBallPosition.x < 0) ?
                        MatchCharacterHandType.LEFT : MatchCharacterHandType.RIGHT;
                    character.CollectedBallToHand(objct, handType);
                    character.PlayAudio("Goalie Catch Ball", 1.5f, 1.0f, 0f, false, true);
                }
            }
        }

        /// <summary>
        /// Before the catch, both hands follow the ball. After it, only the holding hand keeps the
        /// position stored on the last frame before the catch, while blendingAmount fades it out.
        /// That is why the hand positions are fields.
        /// </summary>
        void OnAnimatorIK(int layerIndex) {
            if (!character.hasBall) {
                var ccdata = character.GoalieConfigurationData;
                var ballHandDistance = ccdata.ballCatchHandDistance;
                var ballPosition = targetBall.currentTransform.position;
                var selfPosition = currentTransform.position;

                // prevent ball from going fully behind
                var inverseBP = currentTransform.InverseTransformPoint(ballPosition);
                var leeway = 0.5f;
                // The same 0.5 m forward clamp as in the pass behaviour, so hand targets never
                // fall behind the goalie.
                if (inverseBP.z < leeway) {
                    inverseBP.z = leeway;
                    ballPosition = currentTransform.TransformPoint(inverseBP);
                }

                var dir = ballPosition - selfPosition;
                dir.Normalize();

                // Perpendicular To Ball - Hand Placement
                var perpBallRight = Quaternion.LookRotation(dir) * Vector3.right;
                leftHandBallPosition = ballPosition - (perpBallRight * ccdata.ballCatchHandDistance);
                rightHandBallPosition = ballPosition + (perpBallRight * ccdata.ballCatchHandDistance);

                // IK Set Position
                var ikLeftHandGoal = AvatarIKGoal.LeftHand;
                var ikRightHandGoal = AvatarIKGoal.RightHand;
                characterAnimator.SetIKPosition(ikLeftHandGoal, leftHandBallPosition);
                characterAnimator.SetIKPosition(ikRightHandGoal, rightHandBallPosition);

                characterAnimator.SetIKPositionWeight(ikLeftHandGoal, blendingAmount);
                characterAnimator.SetIKPositionWeight(ikRightHandGoal, blendingAmount);
            }
            else if(character.currentHandType == MatchCharacterHandType.LEFT) {
                var ikLeftHandGoal = AvatarIKGoal.LeftHand;
                characterAnimator.SetIKPosition(ikLeftHandGoal, leftHandBallPosition);
                characterAnimator.SetIKPositionWeight(ikLeftHandGoal, blendingAmount);
            }
            else {
                var ikRightHandGoal = AvatarIKGoal.RightHand;
                characterAnimator.SetIKPosition(ikRightHandGoal, rightHandBallPosition);
                characterAnimator.SetIKPositionWeight(ikRightHandGoal, blendingAmount);
            }
        }

        protected override void Update() {
            passedTime += Time.deltaTime;

            if (character.hasBall) {
                // With the ball held, the IK weight drifts toward 0 and no steering is done.
                blendingAmount = Mathf.Lerp(blendingAmount, 0f, 0.05f);
            } else {
                blendingAmount = Mathf.Lerp(blendingAmount, 1f, 0.05f);

                var ballPosition = targetBall.currentTransform.position;

                ballIntersectionPoint = MatchCharacterUtil.CalculateBallIntersectionPoint(
                targetBall,
                character.currentPosition,
                character.currentDirection);

                var ipGoalPosition = new Vector3(ballIntersectionPoint.x, 0f, ballIntersectionPoint.z);
                var goalPosition = ipGoalPosition;
                var closedTo = 0.05f;

                /*
                    -        Steering:
                    -            Exact Ball Position for Seek
                    -            By Intersection Target Face
                        */
                // Slightly Forward towards player
                if (movementDirection != 0) {
                    // For a sideways save, the goal is pushed 0.3 m further along the
                    // goalie-to-intersection direction, and the arrival tolerance is widened from
                    // 0.05 to 0.15. The direction is normalized before y is zeroed, so the
                    // horizontal push is shorter when the goalie is above or below the
                    // intersection height.
                    var distVector = ipGoalPosition - character.currentPosition;
                    distVector.Normalize();
                    distVector.y = 0;

                    closedTo = 0.15f;
                    var incrementDistance = 0.3f;
                    goalPosition = goalPosition + (distVector * incrementDistance);
                }

                SetTargetPosition(goalPosition);

                var facedDirection = ballPosition - character.currentPosition;
                facedDirection.Normalize();
                facedDirection.y = 0;
                SetTargetDirection(facedDirection);

                isFaceSteering = false;

                var distanceToTarget = Vector3.Distance(goalPosition, character.currentPosition);
                // Within 0.2 m of the goal position, the goalie only turns toward the ball.
                if (distanceToTarget > 0.2f) {
                    seekSteeringBehaviour.targetPosition = targetPosition;
                }
                // Auto Facing
                else {
                    // Apply Facing
                    isFaceSteering = true;
                    faceSteeringBehaviour.targetDirection = targetDirection;
                }

                var weightedSteeringForce = Vector3.zero;
                var faceSteeringForce = Vector3.zero;

                faceSteeringBehaviour.ClearForces();
                seekSteeringBehaviour.ClearForces();

                // The face force is always computed, because the goalie turns toward the ball in
                // both branches below.
                faceSteeringForce = faceSteeringBehaviour.GetSteering(faceSteeringForce);

                // After 0.3 s from Startup, the goalie stops translating and only turns.
                if (isFaceSteering || passedTime > 0.3f) {
                    character.FaceTowardsDirection(faceSteeringForce);
                } else {

                    weightedSteeringForce = seekSteeringBehaviour.GetSteering(weightedSteeringForce);

                    character.FaceTowardsDirection(faceSteeringForce);
                    character.MovePositionBySpeed(weightedSteeringForce, closedTo);

                    DebugExtensions.DebugArrow(currentTransform.position, weightedSteeringForce, Color.red);
                    DebugExtensions.DebugArrow(currentTransform.position, faceSteeringForce, Color.yellow);
                }
            }

            // Save Complete
            // Restart Behaviour
            if (isSaveComplete && passedTime > 1f) {
                // The save ends only when the animation event has fired and at least 1 s has
                // passed.
                if (character.hasBall) {
                    character.SetBehaviourPass();
                } else {
                    character.SetDefaultBehaviour();
                }
            }
        }

        /*
            Called By - SG - 3 Animation Events
         */
        public void OnBallCollectComplete() {
            // Called from animation events, according to the comment above.
            isSaveComplete = true;
        }

        public override void Shutdown() {
            // Restores the Y lock and field collisions set in Startup, then resynchronizes the
            // transform.
            character.isYLocked = true;
            character.SetFieldCharacterCollisionIgnored(false);
            character.SynchTransform();
        }
    }
}
