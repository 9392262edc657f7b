/*
 * Drives one field character's attacker-role AI. Startup registers the behaviour with
 * AIUpdateManager, and each OnUpdate tick runs the common pre-check. It then hands the character
 * back to the defender role when it should no longer attack, and otherwise branches on who holds
 * the ball: the coach's offense strategy, opponent pressure, or a free-ball chase. The branch
 * methods do not move the character themselves. They fill the shared steering state
 * (weightedSteeringBehaviour, the seek, pursue, flee and face behaviours, targetPosition) and the
 * per-tick behaviourData flags, which CommonPostInternalUpdate then applies. The public Move*
 * helpers write that same state, and the coach strategies are handed this behaviour.
 */
using Midavel.Match.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class AIAttackerFieldCharacterBehaviour : AISteeringFieldCharacterBehaviour, IUpdate
    {
        /// <summary>
        /// The FieldCharacter on the same GameObject. It is looked up once in Startup, so nothing
        /// may read it before Startup runs.
        /// </summary>
        private FieldCharacter character;
        /// <summary>
        /// Every field character on this character's side, fetched once in Startup. It is used to
        /// choose which ally is closest to the ball.
        /// </summary>
        private List<FieldCharacter> allyCharacters;
        /// <summary>
        /// This side's characters in the ATTACKER role, fetched once in Startup. MoveToAttackLine
        /// copies it each tick and never changes it directly.
        /// </summary>
        private List<FieldCharacter> allyAttackers;

        /// <summary>
        /// base.Startup comes first so that the inherited state is prepared before the team lists
        /// are read. The trailing OnUpdate makes a decision at once rather than waiting for the
        /// first managed tick.
        /// </summary>
        public override void Startup()
        {
            base.Startup();
            character = GetComponent<FieldCharacter>();
            AIUpdateManager.Add(this);

            allyCharacters = matchManager.GetTeamFieldCharacters(character.sideType);
            allyAttackers = matchManager.GetTeamFieldCharacters(character.sideType, FieldRoleType.ATTACKER);

            OnUpdate();
        }

        public override void Shutdown()
        {
            AIUpdateManager.Remove(this);
        }

        /// <summary>
        /// Any trigger contact with an object tagged "Ball" is passed to AttemptCollectBall.
        /// Whether the pickup succeeds is decided there.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider collider)
        {
            GameObject colliderGameObject = collider.gameObject;
            if (colliderGameObject.CompareTag("Ball"))
            {
                character.AttemptCollectBall(collider);
            }
        }

        public void OnUpdate()
        {
            // A failed pre-check ends the tick before CommonPostInternalUpdate, so no steering is
            // applied on this tick.
            if (!CommonPreInternalUpdate())
            {
                return;
            }

            //
            // Field Character back to Defender
            //
            if (SetBackFielderToDefender())
            {
                // After a demotion to defender, the rest of this attacker logic and the
                // post-update are skipped for this tick.
                return;
            }

            // An existing updateData object is reused through Reset. A new one is built only when
            // none exists. Either way, the tick starts with the character's current isMoving
            // state.
            var behaviourData = updateData == null ? new MatchCharacterAIBehaviourUpdateData(character.isMoving) : updateData.Reset(character.isMoving);
            // When a common override applies, none of the ball-ownership branches below run. The
            // post-update still consumes whatever the override wrote into behaviourData.
            bool shouldOverrideCommonBehaviour = CheckForCommonBehaviourOverride(behaviourData);

            if (!shouldOverrideCommonBehaviour)
            {
                //
                // This character has the ball
                //
                if (character.hasBall)
                {
                    HandleBehaviourWithBall(behaviourData);
                }
                //
                // Ball is attached to character
                //
                else if (matchManager.CharacterHasBall)
                {
                    MatchCharacter ballCharacter = matchManager.BallCharacter;

                    // Any carrier that is not on the opponent side is treated as an ally by the
                    // else branch.
                    bool isOpponentHoldingBall = ballCharacter.sideType == character.OpponentSideType;

                    //
                    // Opponent team has the ball
                    //
                    if (isOpponentHoldingBall)
                    {
                        HandleBehaviourOpponentBall(behaviourData);
                    }
                    //
                    // Ally team has the ball
                    //
                    else
                    {
                        HandleBehaviourAllyBall(behaviourData);
                    }
                }
                //
                // Free ball
                //
                else
                {
                    HandleBehaviourNoBall(behaviourData);
                }
            }

            // Runs on every tick that got past the pre-check and the role check, including ticks
            // where a common override took over.
            CommonPostInternalUpdate(behaviourData);
        }

        /// <summary>
        /// The strategy is fetched from the coach on every tick, so a strategy change takes effect
        /// on the next update. The strategy receives this behaviour along with the tick data.
        /// </summary>
        private void HandleBehaviourWithBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var coachStrategy = coach.GetOffenseStrategy(character);
            coachStrategy.ExecuteWithBall(this, behaviourData);
        }

        private void HandleBehaviourAllyBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            //
            // Request Coach Strategy
            //
            var coachStrategy = coach.GetOffenseStrategy(character);
            // The same offense strategy as with the ball, but its without-ball path runs, since a
            // teammate holds it.
            coachStrategy.ExecuteWithoutBall(this, behaviourData);
        }

        /// <summary>
        /// Handles the case where the opponent holds the ball. If the carrier cannot be seen, the
        /// character wanders. If the opposing goalie holds the ball, it intercepts. Otherwise one
        /// or two chasers press the carrier and everyone else keeps the attack line.
        /// </summary>
        private void HandleBehaviourOpponentBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            MatchCharacter ballCharacter = matchManager.BallCharacter;
            // When the carrier cannot be detected, wander is the only steering added and no chase
            // happens this tick.
            bool detectOpponentWithBall = MatchCharacterUtil.CanDetectCharacter(character, ballCharacter);
            if (!detectOpponentWithBall)
            {
                weightedSteeringBehaviour.Add(wanderSteeringBehaviour);
                return;
            }

            // A goalie holding the ball cannot be tackled, so the character instead positions
            // against the opponent's nearest attacker.
            bool isGoalieHoldingBall = MatchCharacterUtil.GetIsGoalieHoldingBall(character.OpponentSideType);
            if (isGoalieHoldingBall)
            {
                MoveToInterceptPosition(behaviourData);
                return;
            }

            bool isClosestFrontAttacker = false;
            // The centre of the own defend area lies half its depth out from the defend goal,
            // along that goal's local z. For example, defendArea.z = 20 gives a point 10 units in
            // front of the goal.
            Vector3 defendPos = defendGoalTransform.TransformPoint(new Vector3(0, 0, decisionSettings.defenderSettings.defendArea.z / 2));
            Vector3 myDefendArea = decisionSettings.defenderSettings.defendArea;
            bool isInMyDefendArea = MatchCharacterUtil.GetIsCharacterWithinArea(ballCharacter, defendPos, myDefendArea);
            // Only while the carrier is outside the own defend area does the front-field ally
            // nearest the ball also chase. Inside that area, only the nearest ally overall chases.
            if (!isInMyDefendArea)
            {
                var frontFieldCharacters = matchManager.GetTeamFrontFieldCharacters(character.sideType);
                FieldCharacter closestFrontAttackerCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(matchManager.BallPosition, frontFieldCharacters);
                if (closestFrontAttackerCharacter == character)
                {
                    isClosestFrontAttacker = true;
                }
            }

            //
            // Am I the closest attacker? (Or if there is a Defender nearby, am I the closest attacker?)
            //
            MatchCharacter closestCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(matchManager.BallPosition, allyCharacters);
            // A character chases if it is the nearest ally of all, or if it is the nearest
            // front-field ally while the carrier is out of the defend area. Otherwise it holds the
            // attack line.
            if (closestCharacter == character || isClosestFrontAttacker)
            {
                SetTargetPosition(ballCharacter.currentPosition);
                float distanceToTarget = Vector3.Distance(character.currentPosition, targetPosition);
                // The move decision takes the distance to the carrier, nearTackleDistance,
                // minPursueDistance and whether the character is already moving. When it says
                // stop, the character is close enough to act on the carrier.
                bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distanceToTarget, decisionSettings.nearTackleDistance, decisionSettings.minPursueDistance, behaviourData.isMoving);
                if (!shouldMove)
                {
                    // The match manager decides whether a tackle is allowed. If it is not, the
                    // character only turns toward the ball.
                    bool shouldTackle = matchManager.GetCanCharacterTackle(character);
                    if (shouldTackle)
                    {
                        character.SetBehaviourAttackCharacter(ballCharacter);
                    }
                    else
                    {
                        FaceBallDirection(behaviourData);
                    }
                }
                else if (MatchCharacterConditionCommon.CheckForLazyTarget(this, behaviourData, targetPosition))
                {
                    FaceBallDirection(behaviourData);
                }
                else
                {
                    // Opponent-tagged character objects within 2 units of the carrier are dropped
                    // from avoidance, and wall avoidance is turned off. This lets the pursuer
                    // close right in on the carrier.
                    AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, character.OpponentSideTagName, 2f);
                    behaviourData.useWallAvoid = false;
                    pursueSteeringBehaviour.targetPosition = targetPosition;
                    // Passing the carrier's velocity lets the pursuit aim ahead of where the
                    // carrier is moving.
                    pursueSteeringBehaviour.targetVelocity = ballCharacter.currentVelocity;
                    weightedSteeringBehaviour.Add(pursueSteeringBehaviour);
                }
            }
            else
            {
                MoveToAttackLine(behaviourData);
            }
        }

        private void HandleBehaviourNoBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Inactive allies are left out of the choice, so an inactive ally next to the ball
            // does not leave it unchased. An inactive character itself is never picked and falls
            // through to the attack line.
            List<FieldCharacter> nonInactiveCharacters = allyCharacters.WhereToList(x => !x.isInactive);
            MatchCharacter closestCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(matchManager.BallPosition, nonInactiveCharacters);

            if (closestCharacter == character)
            {
                //
                // Tutorial
                //
                var tutorialController = TutorialController.Instance;
                // While a tutorial is playing, the nearest character only turns toward the loose
                // ball and does not chase it.
                bool isTutorialRunning = tutorialController.isPlaying;
                if (isTutorialRunning)
                {
                    FaceBallDirection(behaviourData);
                    return;
                }

                Ball ball = matchManager.currentBall;

                Vector3 ballPosition = ball.currentTransform.position;
                // Height is flattened to 0 so the chase target sits on the ground plane even while
                // the ball is in the air.
                ballPosition.y = 0;
                SetTargetPosition(ballPosition);

                behaviourData.useWallAvoid = false;
                pursueSteeringBehaviour.targetPosition = targetPosition;
                // The ball's rigidbody velocity lets pursuit lead a rolling ball. Sprinting is
                // also forced for the chase.
                pursueSteeringBehaviour.targetVelocity = ball.currentRigidbody.velocity;
                weightedSteeringBehaviour.Add(pursueSteeringBehaviour);

                behaviourData.shouldSprint = true;
            }
            else
            {
                MoveToAttackLine(behaviourData);
            }
        }

        /// <summary>
        /// Editor-only gizmo. It draws a red wire box of shootRange's size, centred shootRange.z
        /// along the attack goal's local z. With shootRange.z = 10, the box spans 5 to 15 units out
        /// from that goal.
        /// </summary>
        protected override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();

            //
            // Draw shoot targetPosition Area
            //
            Vector3 shootTargetPosition = attackGoalTransform.TransformPoint(new Vector3(0, 0, decisionSettings.attackerSettings.shootRange.z));
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(shootTargetPosition, decisionSettings.attackerSettings.shootRange);
        }

        /// <summary>
        /// Picks a look-ahead point toward the attack goal from the lane search in
        /// CalculatePathToPosition. If the move check says stop, the character only turns toward
        /// that point. Otherwise it seeks it.
        /// </summary>
        public void MoveToTargetGoal(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            Vector3 goalTargetPosition = attackGoalTransform.position; ;
            Vector3 targetPos = CalculatePathToPosition(character.currentPosition, goalTargetPosition, decisionSettings.attackerSettings.lookAheadDistance);
            float distance = Vector3.Distance(targetPos, character.currentPosition);
            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, decisionSettings.nearDistance, decisionSettings.minMoveDistance, behaviourData.isMoving);
            if (!shouldMove)
            {
                Vector3 dir = (targetPos - character.currentPosition).normalized;
                // Sets face-only steering toward the chosen point, with facingDirection 1, instead
                // of moving.
                isFaceSteering = true;
                faceSteeringBehaviour.targetDirection = dir;
                faceSteeringBehaviour.facingDirection = 1;
            }
            else
            {
                SetTargetPosition(targetPos);
                seekSteeringBehaviour.targetPosition = targetPos;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
        }

        /// <summary>
        /// Places a supporting attacker in one of up to four slots beside the ball. The slot's z is
        /// clamped between the baseline offsets, and the character goes back to its origin while
        /// any goalie holds the ball. It then either seeks the slot or turns to face.
        /// </summary>
        public void MoveToAttackLine(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            //
            // Active attackers hold positions around ball and push upfield if they can
            //
            Vector3 attackPos = matchManager.BallPosition;

            // Try to get elements from the center
            float innerPxSpacing = decisionSettings.attackerSettings.positionSpacingX;
            // The outer slots sit twice as far out as the inner ones. With a spacing of 3, a ball
            // at (0, 0, 0), offsetZ 4 and SideDirection -1, the slots are (3, 0, -4), (-3, 0, -4),
            // (6, 0, -4) and (-6, 0, -4).
            float outerPxSpacing = decisionSettings.attackerSettings.positionSpacingX * 2f;

            // Keep in center
            float pzOffsetDir = character.SideDirection * decisionSettings.attackerSettings.positionOffsetZ;

            // These are based on the ball
            List<Vector3> outAttackTargetPositions = new List<Vector3>(4);
            Vector3 attackTargetPositionRight = attackPos + new Vector3(innerPxSpacing, 0, pzOffsetDir);
            Vector3 attackTargetPositionLeft = attackPos + new Vector3(-innerPxSpacing, 0, pzOffsetDir);
            Vector3 attackTargetPositionRightOut = attackPos + new Vector3(outerPxSpacing, 0, pzOffsetDir);
            Vector3 attackTargetPositionLeftOut = attackPos + new Vector3(-outerPxSpacing, 0, pzOffsetDir);

            float width = 2f;
            // A slot is kept only if it passes the bounds check with a width of 2. The candidates
            // are added in the order inner right, inner left, outer right, outer left.
            if (MatchUtil.GetIsPositionInBounds(attackTargetPositionRight, width))
            {
                outAttackTargetPositions.Add(attackTargetPositionRight);
            }
            if (MatchUtil.GetIsPositionInBounds(attackTargetPositionLeft, width))
            {
                outAttackTargetPositions.Add(attackTargetPositionLeft);
            }
            if (MatchUtil.GetIsPositionInBounds(attackTargetPositionRightOut, width))
            {
                outAttackTargetPositions.Add(attackTargetPositionRightOut);
            }
            if (MatchUtil.GetIsPositionInBounds(attackTargetPositionLeftOut, width))
            {
                outAttackTargetPositions.Add(attackTargetPositionLeftOut);
            }

            //
            // Attackers with the Ball won't protect us so should be removed
            //
            var ballCharacter = matchManager.BallCharacter as FieldCharacter;
            // A copy of allyAttackers serves this tick only: the carrier is left out of it, and
            // GetClosestAllyPositionFromPoints removes allies from the list it is given.
            List<FieldCharacter> spreadAttackers = new List<FieldCharacter>(allyAttackers);
            // The `as` cast yields null when no carrier exists or the carrier is not a
            // FieldCharacter. Unity's bool conversion of the object is false in that case, so
            // nothing is removed.
            if (ballCharacter && allyAttackers.Contains(ballCharacter))
            {
                spreadAttackers.Remove(ballCharacter);
            }

            // Picks this character's slot from the in-bounds candidates, weighing the remaining
            // attackers. The ball position and the X spacing are passed in as well.
            Vector3 targetPosition = MatchCharacterUtil.GetClosestAllyPositionFromPoints(character, outAttackTargetPositions, spreadAttackers, attackPos, decisionSettings.attackerSettings.positionSpacingX);

            //
            // Take into account offset line settings
            //
            float minZ, maxZ;
            float wallMinZ = matchManager.leftWall.position.z;
            float wallMaxZ = matchManager.rightWall.position.z;

            // SideDirection 1 puts this side's defending baseline at the minimum-z wall. For
            // example, walls at z -50 and 50, a defend offset of 10 and an attack offset of 5 give
            // a z range of [-40, 45]. The other side gets [-45, 40].
            if (character.SideDirection == 1)
            {
                minZ = wallMinZ + decisionSettings.attackerSettings.baselineDefendOffset;
                maxZ = wallMaxZ - decisionSettings.attackerSettings.baselineAttackOffset;
            }
            else
            {
                minZ = wallMinZ + decisionSettings.attackerSettings.baselineAttackOffset;
                maxZ = wallMaxZ - decisionSettings.attackerSettings.baselineDefendOffset;
            }

            targetPosition.y = 0;
            // Only z is clamped here, so x stays as the slot selection returned it.
            targetPosition.z = Mathf.Clamp(targetPosition.z, minZ, maxZ);

            //
            // In that case it is a goal kick. Return to origin
            //
            bool isGoalieHoldingBall = MatchCharacterUtil.GetIsGoalieHoldingBall(MatchSideType.ANY);
            // A goalie of either side holding the ball replaces the slot with the character's
            // origin position.
            if (isGoalieHoldingBall)
            {
                targetPosition = character.originTransform.position;
            }

            float distance = Vector3.Distance(targetPosition, character.currentPosition);
            SetTargetPosition(targetPosition);

            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, decisionSettings.nearDistance, decisionSettings.minMoveDistance, behaviourData.isMoving);
            // Once the character is at its spot, it faces the ball when the ball is nearer than
            // farBallDistance. Otherwise it faces its origin's forward direction.
            if (!shouldMove)
            {
                float distanceFromBall = Vector3.Distance(attackPos, character.currentPosition);
                if (distanceFromBall < decisionSettings.farBallDistance)
                {
                    FaceBallDirection(behaviourData);
                }
                else
                {
                    isFaceSteering = true;
                    faceSteeringBehaviour.targetDirection = character.originTransform.forward;
                    faceSteeringBehaviour.facingDirection = 1;
                }
            }
            else
            {
                //
                // Sprint if you should
                //
                if (distance > decisionSettings.attackerSettings.sprintMoveDistance)
                {
                    behaviourData.shouldSprint = true;
                }

                seekSteeringBehaviour.targetPosition = targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
        }

        /// <summary>
        /// Works with fixed numbers: a 5 to 15 unit band and a 45° cone in front of the attack
        /// goal. Inside that band and cone, the character steps away from nearby opponents or faces
        /// the ball. Outside it, the character seeks a point 10 units out.
        /// </summary>
        public void MoveToOpenAttackPosition(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            //
            // Goal is open but we are too close to take a shot. Move to an open position to receive a ball
            //
            float minDistance = 5;
            float maxDistance = 15;
            float angleDistance = 45;
            // This is the middle of the band: 5 + (15 - 5) * 0.5 = 10 units along the attack
            // goal's local z.
            Vector3 defaultTargetPosition = new Vector3(0, 0, minDistance + (maxDistance - minDistance) * 0.5f);
            Vector3 targetedPosition = attackGoalTransform.TransformPoint(defaultTargetPosition);

            Vector3 attackPosition = attackGoalTransform.position;
            float distance = Vector3.Distance(character.currentPosition, attackPosition);
            Vector3 attackDirection = character.currentPosition - attackPosition;
            float angleToAttack = Vector3.Angle(attackGoalTransform.forward, attackDirection);
            // The direction runs from the goal to the character. The angle is therefore measured
            // from the goal's forward axis, and both distance limits are exclusive.
            bool isTooCloseToAttack = distance < maxDistance && distance > minDistance && angleToAttack < angleDistance;

            // Sprinting is requested on every path through this method.
            behaviourData.shouldSprint = true;

            if (isTooCloseToAttack)
            {
                int occupiedGoalAreaCount = 0;
                Vector3 avoidPosition = new Vector3();
                // The loop variable named character shadows the field, so the field has to be
                // reached as this.character inside the loop.
                for (int i = 0; i < matchManager.characters.Count; i++)
                {
                    MatchCharacter character = matchManager.characters[i];
                    if (character.sideType != this.character.OpponentSideType)
                    {
                        continue;
                    }

                    float characterDistance = Vector3.Distance(character.currentPosition, this.character.currentPosition);
                    // Only opponents closer than 3 units are counted and added to the flee
                    // average.
                    if (characterDistance < 3f)
                    {
                        occupiedGoalAreaCount++;
                        avoidPosition += character.currentPosition;
                    }
                }

                if (occupiedGoalAreaCount > 0)
                {
                    //
                    // Move away from nearby opponents
                    //
                    Vector3 avoidAveragePosition = avoidPosition / occupiedGoalAreaCount;
                    fleeSteeringBehaviour.targetPosition = avoidAveragePosition;
                    weightedSteeringBehaviour.Add(fleeSteeringBehaviour);
                }
                else
                {
                    FaceBallDirection(behaviourData);
                }
            }
            else
            {
                SetTargetPosition(targetedPosition);
                seekSteeringBehaviour.targetPosition = targetedPosition;
                // Wall avoidance is added together with seek so that the move toward the 10-unit
                // point keeps off the walls.
                weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
        }

        /// <summary>
        /// Used while the opposing goalie holds the ball. The character marks the opponent's
        /// nearest non-goalie field attacker by standing between that attacker and the ball. If no
        /// such attacker exists, it stands 10 units in front of the attack goal.
        /// </summary>
        public void MoveToInterceptPosition(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            FieldCharacter closestOpponent = null;
            float closestDistance = float.PositiveInfinity;

            //
            // Find closest Forward
            //
            for (int i = 0; i < matchManager.characters.Count; i++)
            {
                MatchCharacter childCharacter = matchManager.characters[i];
                if (childCharacter.sideType != character.OpponentSideType)
                {
                    continue;
                }

                if (childCharacter.IsPositionGoalie)
                {
                    continue;
                }

                FieldCharacter fieldCharacter = childCharacter as FieldCharacter;
                // Only FieldCharacter instances in the ATTACKER role are candidates. Any other
                // character on the opponent side is skipped.
                if (fieldCharacter == null || fieldCharacter.roleType != FieldRoleType.ATTACKER)
                {
                    continue;
                }

                Vector3 opponentPosition = fieldCharacter.currentPosition;
                float opponentDistance = Vector3.Distance(opponentPosition, character.currentPosition);
                if (opponentDistance < closestDistance)
                {
                    closestOpponent = fieldCharacter;
                    closestDistance = opponentDistance;
                }
            }

            if (closestOpponent != null)
            {
                // The marked opponent is left out of avoidance so that the character can stand
                // right beside it.
                AddIgnoreAvoidObject(closestOpponent.gameObject);

                //
                // Calculate intercept based on Closest Forward
                //
                Vector3 opponentPosition = closestOpponent.currentPosition;
                Vector3 ballPosition = matchManager.BallPosition;
                Vector3 interceptDirectionUnscale = ballPosition - opponentPosition;
                Vector3 interceptDirection = interceptDirectionUnscale.normalized;
                float interceptDistance = 1.2f;
                // The mark point lies 1.2 units from the opponent toward the ball. If the ball
                // sits exactly on the opponent, normalized returns zero and the point is the
                // opponent's own position.
                Vector3 interceptPosition = opponentPosition + (interceptDirection * interceptDistance);

                // Setting position
                SetTargetPosition(interceptPosition);
                // This move check reads character.isMoving directly, not behaviourData.isMoving,
                // and it uses minGoalieMoveDistance as the threshold.
                bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(DistanceToTargetPosition, decisionSettings.nearDistance, decisionSettings.minGoalieMoveDistance, character.isMoving);
                if (shouldMove)
                {
                    behaviourData.shouldSprint = true;
                    seekSteeringBehaviour.targetPosition = interceptPosition;
                    weightedSteeringBehaviour.Add(seekSteeringBehaviour);
                }
                else
                {
                    FaceBallDirection(behaviourData);
                }
            }
            else
            {
                //
                // Stand In front of Goal
                //
                Vector3 defaultTargetPosition = new Vector3(0, 0, 10);
                Vector3 targetedPosition = attackGoalTransform.TransformPoint(defaultTargetPosition);

                // Setting position
                SetTargetPosition(targetedPosition);
                bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(DistanceToTargetPosition, decisionSettings.nearDistance, decisionSettings.minGoalieMoveDistance, character.isMoving);
                if (shouldMove)
                {
                    behaviourData.shouldSprint = true;
                    seekSteeringBehaviour.targetPosition = targetedPosition;
                    weightedSteeringBehaviour.Add(seekSteeringBehaviour);
                }
                else
                {
                    FaceBallDirection(behaviourData);
                }
            }
        }

        /// <summary>
        /// Sends the character to its origin. When it arrives, it faces the ball if the ball is
        /// within farBallDistance, and its origin's forward direction otherwise.
        /// </summary>
        public void MoveToOrigin(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            Vector3 originPos = character.originTransform.position;
            SetTargetPosition(originPos);
            float distance = Vector3.Distance(targetPosition, character.currentPosition);
            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, decisionSettings.nearDistance, decisionSettings.minMoveDistance, behaviourData.isMoving);
            if (!shouldMove)
            {
                Vector3 ballPositon = matchManager.BallPosition;
                float distanceFromBall = Vector3.Distance(ballPositon, character.currentPosition);
                if (distanceFromBall < decisionSettings.farBallDistance)
                {
                    FaceBallDirection(behaviourData);
                }
                else
                {
                    isFaceSteering = true;
                    faceSteeringBehaviour.targetDirection = character.originTransform.forward;
                    faceSteeringBehaviour.facingDirection = 1;
                }
            }
            else
            {
                //
                // Sprint if you should
                //
                if (distance > decisionSettings.defenderSettings.sprintMoveDistance)
                {
                    behaviourData.shouldSprint = true;
                }

                seekSteeringBehaviour.targetPosition = targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
        }

        /// <summary>
        /// Splits the field's x span (-FieldDepth/2 to +FieldDepth/2) into movementChannels lanes
        /// and box-casts each lane one step toward the target. It sums the FinalThreatValue of the
        /// opponents it hits, then returns the lane with the least threat. Ties go to the lane
        /// nearest the target's x, then to the lane needing the least sideways movement.
        /// </summary>
        private Vector3 CalculatePathToPosition(Vector3 position, Vector3 targetPostion, float lookAheadDistance)
        {
            List<MovementTargetOption> attackMovementTargets = new List<MovementTargetOption>();
            float fieldWidth = matchManager.FieldDepth;
            // Equal z values count as the positive direction and give a step of zero.
            int sideDirectionZ = targetPostion.z < position.z ? -1 : 1;
            // The step is capped by lookAheadDistance. For example, from z = 0 toward z = 30 with
            // a look-ahead of 10, the step is 10.
            float moveStepZ = Mathf.Min(Mathf.Abs(targetPostion.z - position.z), lookAheadDistance) * sideDirectionZ;
            float channelWidth = fieldWidth / decisionSettings.attackerSettings.movementChannels;
            float leftChannelWidth = -fieldWidth / 2f;
            Vector3 channelHalfExtends = new Vector3(channelWidth * 0.5f, 1, moveStepZ * 0.5f);
            // The lane boxes are centred half a step ahead. Continuing the example, FieldDepth 40
            // with 4 lanes gives 10-unit lanes centred at x = -15, -5, 5 and 15, each box centred
            // at z = 5.
            Vector3 tempMovementPosition = new Vector3(0, 0, position.z + (moveStepZ * 0.5f));

            //
            // Max extend of any axis
            // 
            float maxExtendAxis = Mathf.Max(channelHalfExtends.x, Mathf.Abs(channelHalfExtends.z));

            float maxZ = moveStepZ;
            for (int i = 0; i < decisionSettings.attackerSettings.movementChannels; i++)
            {
                tempMovementPosition.x = leftChannelWidth + ((i + 0.5f) * channelWidth);
                RaycastHit[] castHitArray = PhysicsUtil.raycastHitBuffer;
                // The cast writes into the shared PhysicsUtil buffer, so the hits are read within
                // this iteration before another cast reuses it. Trigger colliders are ignored and
                // only the character layer is tested.
                int hits = Physics.BoxCastNonAlloc(tempMovementPosition, new Vector3(channelHalfExtends.x, channelHalfExtends.y, Mathf.Abs(channelHalfExtends.z)), Vector3.forward * sideDirectionZ, castHitArray, Quaternion.identity, maxExtendAxis, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);
                // The candidate target ends up one and a half steps ahead of the start. In the
                // example that is z = 15 at the lane's centre x.
                Vector3 targetMovementTargetPos = tempMovementPosition + (Vector3.forward * maxZ);

                MovementTargetOption movementTargetOption = new MovementTargetOption();
                Vector3 withinMidPos = new Vector3();
                for (int j = 0; j < hits; j++)
                {
                    RaycastHit raycastHit = castHitArray[j];
                    Transform castTransform = raycastHit.transform;
                    GameObject castGameObject = castTransform.gameObject;
                    MatchCharacter matchCharacter = castGameObject.GetComponent<MatchCharacter>();

                    //
                    // Move away from opponents. This could be defenders or attackers
                    //
                    if (matchCharacter && matchCharacter.sideType == character.OpponentSideType)
                    {
                        // Each opponent the box hits raises the lane's score by its threat value.
                        // Allies and non-characters add nothing.
                        movementTargetOption.calculatedValue += matchCharacter.FinalThreatValue;

                        //
                        // Gather mid point
                        // 
                        withinMidPos += castGameObject.transform.position;
                        movementTargetOption.withinCount++;
                    }
                }

                if (movementTargetOption.withinCount > 0)
                {
                    withinMidPos /= movementTargetOption.withinCount;
                    movementTargetOption.target = targetMovementTargetPos;
                }
                else
                {
                    movementTargetOption.target = targetMovementTargetPos;
                }

                //
                // go to the closer channel side. Seems to make sense. Don't want to peak into a crowd
                //
                Vector3 pos = movementTargetOption.target;
                movementTargetOption.movementAmount = Mathf.Abs(pos.x - position.x);
                // Counts how many half-lane widths the lane centre lies from the target's x,
                // rounded down. With 10-unit lanes, a lane centre 12 units away scores floor(12 /
                // 5) = 2.
                movementTargetOption.goalDistance = Mathf.Floor(Mathf.Abs(pos.x - targetPostion.x) / (channelWidth * 0.5f));
                attackMovementTargets.Add(movementTargetOption);
            }

            //
            // Sort
            //
            IEnumerable<MovementTargetOption> orderedMovementTargets = attackMovementTargets
                .OrderBy(x => x.calculatedValue)
                .ThenBy(x => x.goalDistance)
                .ThenBy(x => x.movementAmount);

            // Finally pick the first
            //
            List<MovementTargetOption> orderedMovementTargetsList = orderedMovementTargets.ToList();
            // Sorting is stable, so lanes tied on all three keys keep their left-to-right order
            // and the leftmost wins.
            return orderedMovementTargetsList[0].target;
        }

        /// <summary>
        /// When the shared rule says this character should no longer attack, it is switched to
        /// DEFENDER and given its default behaviour. The method returns true so the caller ends the
        /// tick.
        /// </summary>
        public bool SetBackFielderToDefender()
        {
            bool isAttacker = MatchCharacterUtil.ShouldCharacterBeAttacker(this);
            if (!isAttacker)
            {
                character.roleType = FieldRoleType.DEFENDER;
                character.SetDefaultBehaviour();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds the score for one candidate lane in CalculatePathToPosition. Lower
        /// calculatedValue, then lower goalDistance, then lower movementAmount ranks first.
        /// </summary>
        public struct MovementTargetOption
        {
            public Vector3 target;
            public int withinCount;
            public float calculatedValue;
            public float movementAmount;
            public float goalDistance;
        }
    }
}
