/*
 * An AI goalie behaviour for the moment the goalie holds the ball. Startup puts the ball in the
 * right hand. Each Update then calls CalculatePass, which picks a target and starts a pass through
 * PassStart. Until isPassing is set, HandleMoveToGoal walks the goalie to a spot in front of its
 * own goal. The target comes from the best pass character if one is found. Otherwise it comes from
 * a 5 m scan of nearby characters, and a max-power kick follows once passedTime exceeds waitTime.
 * OnAnimatorIK keeps the holding hand on the ball, and OnPassComplete chooses the next behaviour.
 */
using UnityEngine;

namespace Midavel.Match {
    public class AIGoalCharacterPassBehaviour : MatchCharacterPassBehaviour {

        GoalieCharacter character;
        Animator characterAnimator;
        /// <summary>
        /// Seconds spent in CalculatePass without a pass started. It is compared with waitTime
        /// before the fallback kick.
        /// </summary>
        public float passedTime;
        /// <summary>
        /// Kept between frames, so the RANDOM branch only picks a new target when the previous
        /// frame's strategy was something else.
        /// </summary>
        GoaliePassStrategyType strategyType;

        MatchSettingData matchSettingsData;

        public override void Startup() {
            base.Startup();

            character = GetComponent<GoalieCharacter>();
            characterAnimator = character.currentAnimator;
            matchSettingsData = matchManager.SettingsData;

            // Startup dereferences currentBall, so the goalie must already have a ball when this
            // behaviour starts.
            character.CollectedBallToHand(character.currentBall.gameObject, MatchCharacterHandType.RIGHT);
        }

        protected override void Update() {

            // Once the pass has gone, Update does nothing more. The next behaviour is chosen in
            // OnPassComplete.
            if (hasPassed) {
                return;
            }

            if (character.hasBall) {

                // Calculate
                CalculatePass();

                // Attempt
                if (isPassing) {
                    // HandleAttemptPass is only reached after CalculatePass has set isPassing.
                    // This happens either immediately for a pass character, or after waitTime for
                    // the fallback kick.
                    HandleAttemptPass();
                }

                // Moving
                else {
                    HandleMoveToGoal();
                }

            }
            // No Ball
            //  Just Idle around goal
            else if (tutorialPass) {
                // In the tutorial, a goalie without the ball walks back to its origin. It becomes
                // inactive when that move completes.
                character.SetBehaviourState<MatchCharacterMoveToOriginBehaviour>(x => {
                    x.Completed += character.SetBehaviourInactive;
                });
            } else {
                character.SetDefaultBehaviour();
            }
        }

        /// <summary>
        /// Unity calls this during the animator's IK pass. It only steers the hand that holds the
        /// ball, at full weight.
        /// </summary>
        void OnAnimatorIK(int layerIndex) {
            if (character.hasBall) {
                var ccdata = character.GoalieConfigurationData;
                var ballHandDistance = ccdata.ballCatchHandDistance;
                var ballPosition = character.currentBall.currentTransform.position;
                var selfPosition = currentTransform.position;

                // prevent ball from going fully behind
                var inverseBP = currentTransform.InverseTransformPoint(ballPosition);
                var leeway = 0.5f;
                // Clamps the ball to at least 0.5 m in front of the goalie in local space. For
                // example, a ball at local z 0.2 is treated as being at z 0.5. This keeps the hand
                // target from swinging behind the body.
                if (inverseBP.z < leeway) {
                    inverseBP.z = leeway;
                    ballPosition = currentTransform.TransformPoint(inverseBP);
                }

                var dir = ballPosition - selfPosition;
                dir.Normalize();

                // Perpendicular To Ball - Hand Placement
                var perpBallRight = Quaternion.LookRotation(dir) * Vector3.right;
                // The two hand targets sit ballCatchHandDistance either side of the ball. They lie
                // along the sideways axis of a rotation looking from the goalie to the ball.
                var leftHandBallPosition = ballPosition - (perpBallRight * ccdata.ballCatchHandDistance);
                var rightHandBallPosition = ballPosition + (perpBallRight * ccdata.ballCatchHandDistance);

                // IK Left Hand Position
                if (character.currentHandType == MatchCharacterHandType.LEFT) {
                    var ikLeftHandGoal = AvatarIKGoal.LeftHand;
                    characterAnimator.SetIKPosition(ikLeftHandGoal, leftHandBallPosition);
                    characterAnimator.SetIKPositionWeight(ikLeftHandGoal, 1f);
                }
                // IK Right Hand Position
                else {
                    var ikRightHandGoal = AvatarIKGoal.RightHand;
                    characterAnimator.SetIKPosition(ikRightHandGoal, rightHandBallPosition);
                    characterAnimator.SetIKPositionWeight(ikRightHandGoal, 1f);
                }
            }
        }

        /// <summary>
        /// The target is defendGoalTransform.position plus forward times goalSize. For example, a
        /// goalSize of 3 puts the target 3 m out along the goal's forward axis.
        /// </summary>
        void HandleMoveToGoal() {
            var targetGoalPosition = (
                defendGoalTransform.position +
                (defendGoalTransform.forward * matchSettingsData.goalSize));
            var targetGoalDirection = defendGoalTransform.forward;

            // update target forces
            SetTargetPosition(targetGoalPosition);
            SetTargetDirection(targetGoalDirection);

            // The face flag and the weighted list are reset every frame. Without this, behaviours
            // would pile up in the list and facing could stick from an earlier frame.
            isFaceSteering = false;
            weightedSteeringBehaviour.RemoveAll();

            var distance = Vector3.Distance(targetGoalPosition, character.currentPosition);
            // Uses fixed thresholds of 2 and 3 here rather than the decision settings. The current
            // isMoving state is passed in, so being already in motion is taken into account.
            if (MatchCharacterUtil.GetShouldCharacterMove(
                distance,
                nearDistance: 2f /* enough wise value */,
                nearDistanceStill: 3f /* enough wise value */,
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

            // Avoidance is added in both branches, but it only contributes when the goalie is
            // seeking, because the face branch never evaluates the weighted list.
            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

            var weightedSteeringForce = Vector3.zero;
            var faceSteeringForce = Vector3.zero;

            // Only one of the two forces is computed, so MoveBySteering receives at most one
            // non-zero force.
            if (isFaceSteering) {
                faceSteeringBehaviour.ClearForces();
                faceSteeringForce = faceSteeringBehaviour.GetSteering(faceSteeringForce);
            }
            else {
                weightedSteeringBehaviour.ClearForces();
                weightedSteeringForce = weightedSteeringBehaviour.GetSteering(Vector3.zero);
            }

            // Move By Steering
            MoveBySteering(weightedSteeringForce, faceSteeringForce, false, 1f);
        }

        /// <summary>
        /// Returns at once while a pass is under way. Otherwise it reruns every frame, so in the
        /// fallback branches the target is recomputed until the kick starts.
        /// </summary>
        void CalculatePass() {
            if (isPassing) {
                return;
            }

            passedTime += Time.deltaTime;

            var selfPosition = currentTransform.position;
            var matchDecisionGoalieSettings = matchManager.matchData.decisionSettings.goalieSettings;

            /*
                -        Determine the pass strategy:

                -            Nearby Allys ---> Closest Passed Ally
                */
            var passCharacter = this.passCharacter;
            // Strat 0: Keep the pass character if in tutorial
            if (!tutorialPass) {
                // Outside the tutorial, the pass character is chosen again on every call. In the
                // tutorial, the preassigned passCharacter is kept.
                passCharacter = MatchCharacterUtil.GetBestPassCharacter(
                    character,
                    areaCheck : matchDecisionGoalieSettings.passRange,
                    minPassDistance : matchDecisionGoalieSettings.minPassDistance,
                    maxPassDistance : matchDecisionGoalieSettings.maxPassDistance,
                    withinAngle : matchDecisionGoalieSettings.passAngleLimit);
            }

            var ccdata = character.ConfigurationData;

            if (passCharacter != null) {
                this.passCharacter = passCharacter;

                var passCharacterTransform = passCharacter.currentTransform;
                // The lead is taken along the ally's facing direction, scaled by FinalMoveSpeed,
                // not from a measured velocity.
                var passCharacterCurrentVelocity = passCharacterTransform.forward * passCharacter.FinalMoveSpeed;
                var passTargetPosition = passCharacterTransform.position;

                var distance = Vector3.Distance(passTargetPosition, selfPosition);
                // The ally's expected travel is used to lead the pass: frames per second times the
                // distance ratio. For example, at 50 Hz physics, 10 m away and passMaxDistance 20,
                // that is 25 steps. FinalMoveSpeed is a distance per physics step, so the aim is
                // 25 steps (half a second) of the ally's forward travel ahead.
                var distanceCurveRatio = distance / ccdata.passMaxDistance;
                var passDecisionTime = (1f / Time.fixedDeltaTime) * distanceCurveRatio;
                this.passTargetPosition = passCharacterTransform.position + (passCharacterCurrentVelocity * passDecisionTime);

                var passTargetDirection = this.passTargetPosition - selfPosition;
                passTargetDirection.Normalize();

                var isFacingDirection = MatchCharacterUtil.IsCharacterInFacingDirection(character, passTargetDirection, distance, character.OpponentSideType);
                strategyType = GoaliePassStrategyType.TO_ALLY_CHARACTER;

                /*
                    -        Pass Strategies:

                    -            On Nearby Ally
                    -                    Pass Weakly if not facing
                    -                    Pass Softly if facing
                    -                    Pass Hard if far
                        */
                // Pass weakly if not facing
                if (!isFacingDirection && distance < 6f) {
                    // Under 6 m and not facing, the pass uses power 2 with PassStart(1). Under 6 m
                    // and facing, it uses 8 with PassStart(0). At 6 m or more, it uses 10 with
                    // PassStart(2) whatever the facing. For example, an ally 4 m away behind the
                    // goalie gets the power 2 pass.
                    character.passPower = 2f;
                    character.PassStart(1);
                }
                // Pass softly, facing
                else if (distance < 6f) {
                    character.passPower = 8f;
                    character.PassStart(0);
                }
                // Pass fully
                else {
                    character.passPower = 10f;
                    character.PassStart(2);
                }

                isPassing = true;
            }
            // Otherwise, No Nearby Ally, look else where
            else {

                // This scan only runs when no pass character was found.
                var checkRadius = 5f;
                var passTargetPosition = Vector3.zero;
                var oppositionTargetPosition = Vector3.zero;
                var allyCount = 0;
                var oppositionCount = 0;

                var colliders = PhysicsUtil.colliderBuffer;
                // Fills the shared PhysicsUtil buffer and returns how many entries were written.
                // Trigger colliders are skipped, and hits beyond the buffer's length are dropped.
                var colliderSize = Physics.OverlapSphereNonAlloc(
                    selfPosition,
                    checkRadius,
                    colliders,
                    (int)GameLayerMask.character,
                    QueryTriggerInteraction.Ignore);

                for (int pointer = 0; pointer < colliderSize; pointer++) {
                    var item = colliders[pointer];
                    var itemTransform = item.transform;

                    // Skips the goalie's own collider when it sits on the goalie's own transform.
                    if (itemTransform == currentTransform) {
                        continue;
                    }

                    var itemPosition = itemTransform.position - currentTransform.position;
                    var itemAngle = Vector3.Angle(itemPosition, currentTransform.forward);
                    // Only characters within passAngleLimit of the goalie's forward count. Any
                    // counted collider whose tag differs from the goalie's is treated as
                    // opposition.
                    if (itemAngle < matchDecisionGoalieSettings.passAngleLimit) {
                        if (item.CompareTag(character.tag)) {
                            passTargetPosition += itemTransform.position;
                            allyCount++;
                        } else {
                            oppositionTargetPosition += itemTransform.position;
                            oppositionCount++;
                        }
                    }
                }

                /*
                    -            -------

                    -            Strategies:

                    -            Pass where no one is
                    -            Pass where the opposition is aiming
                    -            Randomly
                 */
                // Pass near Allies
                // Pass Softly
                if (allyCount > 0) {
                    strategyType = GoaliePassStrategyType.TO_ALLY_AREA;

                    // The target is the average position of the counted allies. For example,
                    // allies at (2,0,4) and (4,0,8) give (3,0,6).
                    passTargetPosition /= allyCount;
                    this.passTargetPosition = passTargetPosition;
                }
                // Pass away from opposition
                // Pass Hard
                else if (oppositionCount > 0) {
                    strategyType = GoaliePassStrategyType.AWAY_OPPOSITION_AREA;

                    var fieldDepth = matchManager.FieldDepth;
                    var fieldBreadth = matchManager.FieldBreadth;
                    // contrast the opposition target position
                    oppositionTargetPosition /= oppositionCount;
                    // The target x is placed on the side opposite the opposition's average x, at
                    // 0.3 of FieldDepth. For example, with FieldDepth 40 and opposition x at -3,
                    // the target x becomes 12. The target z is the opposition z shifted by half of
                    // FieldBreadth, times the x component of the goal facing direction.
                    var depthXDirection = (oppositionTargetPosition.x < 0) ? 1 : -1;
                    var breadYContrastDirection = matchManager.GetGoalFacingDirection(character.sideType);
                    this.passTargetPosition = new Vector3(
                        depthXDirection * fieldDepth * 0.3f,
                        0,
                        oppositionTargetPosition.z + (breadYContrastDirection.x * fieldBreadth * 0.5f));
                }
                // Randomly pass around goalie
                // Pass Softly
                else if(strategyType != GoaliePassStrategyType.RANDOM) {
                    // This branch is entered only when the previous frame's strategy was not
                    // RANDOM. That keeps the random target fixed over the following frames instead
                    // of redrawing it each time.
                    strategyType = GoaliePassStrategyType.RANDOM;

                    var fieldDepth = matchManager.FieldDepth;
                    var fieldBreadth = matchManager.FieldBreadth;
                    var breadYContrastDirection = matchManager.GetGoalFacingDirection(character.sideType);
                    this.passTargetPosition = new Vector3(
                        RandomUtil.GetDirection(fieldDepth * 0.3f),
                        0,
                        currentTransform.position.z + (breadYContrastDirection.x * fieldBreadth * 0.5f));
                }

                // Otherwise
                // Just Kick Straight
                if (passedTime > waitTime) {
                    // Until passedTime passes waitTime (1 s by default), isPassing stays false.
                    // During that time the goalie keeps walking to its goal spot. After it, a
                    // max-power PassStart(2) kick starts toward whichever fallback target is set.
                    character.passPower = character.ConfigurationData.maxKickPower;
                    character.PassStart(2);

                    isPassing = true;
                }
            }
        }

        /// <summary>
        /// Facing has priority. A non-zero face force ends movement and sprint and only turns the
        /// goalie. A steering force moves it. If both are zero, movement stops.
        /// </summary>
        protected override void MoveBySteering(Vector3 steeringForce, Vector3 faceDirectionForce, bool shouldSprint, float movementFactor) {
            if (faceDirectionForce != Vector3.zero) {
                character.MovementEnd();
                character.SetSprintOff();

                character.FaceTowardsDirection(faceDirectionForce);
            } else if (steeringForce != Vector3.zero) {
                if (shouldSprint) {
                    character.AttemptSprintToTarget(targetPosition);
                } else {
                    character.SetSprintOff();
                }

                // The movement factor is scaled by CalculateForwardFactor for the steering force
                // and target.
                var forwardFactor = character.CalculateForwardFactor(steeringForce, targetPosition);
                character.MoveTowardsSteerForce(steeringForce, targetDirection, movementFactor * forwardFactor);
            } else {
                character.MovementEnd();
                character.SetSprintOff();
            }
        }

        public override void OnPassApply() {
            // The base class applies the pass before the goalie kick sound is played.
            base.OnPassApply();

            // Apply Pass
            character.PlayAudio("Goalie Kicks Ball", 1.5f, 1.0f, 0f, false, true);
        }

        public override void OnPassComplete() {
            // The behaviour lock is released first, so the following state change can take effect.
            character.SetBehaviourLockReleased();

            // Move To Origin
            if (tutorialPass) {
                character.SetBehaviourState<MatchCharacterMoveToOriginBehaviour>(x => {
                    x.Completed += character.SetBehaviourInactive;
                });
            }
            // OR Default Behaviour
            else {
                base.OnPassComplete();
            }
        }

        /// <summary>
        /// The delay in seconds before the fallback kick in CalculatePass.
        /// </summary>
        public float waitTime = 1f;
    }
}
