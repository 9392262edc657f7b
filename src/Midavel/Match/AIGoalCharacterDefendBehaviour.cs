/*
 * Keeps the goalkeeper positioned between threats and its goal, and decides when to hand over to
 * the save, attack-character or move-to-ball behaviours. Startup registers it with AIUpdateManager
 * and Shutdown removes it. Each OnUpdate computes a threat-weighted target from opponents heading
 * at the goal, or from the ball when no opponent in the threat box carries it. It then branches on
 * who holds the ball. Separately, LateUpdate, gated by isRunning, predicts the ball's path and
 * switches to a save when the path calls for one. hitPoints, neighbourCount and hasBallCount are
 * rebuilt on every CalculateMoveTarget call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Midavel.Match
{
    public class AIGoalCharacterDefendBehaviour : AISteeringGoalCharacterBehaviour, IUpdate
    {
        private GoalieCharacter character;
        private LayerMask characterLayerMask;
        private LayerMask goalLayerMask;
        private LayerMask ballLayerMask;
        private Vector3 goalAreaCenter;
        private Vector3 threatAreaCenter;
        private Vector3 ballIntersectionPoint;
        private Vector3 goalIntersectionPoint;

        private MatchCharacterGoalieConfigurationData configData;
        private MatchSettingData matchSettingsData;

        /// <summary>
        /// neighbourCount is the number of threats (characters, plus possibly the ball) that fed
        /// the last target. hasBallCount is the number of those threats that were carrying the
        /// ball. Both are reset on each call.
        /// </summary>
        public int neighbourCount;
        public int hasBallCount;

        /// <summary>
        /// Projected goal or goal-line points, one per contributing opponent, cleared at the start
        /// of each CalculateMoveTarget.
        /// </summary>
        private List<Vector3> hitPoints = new List<Vector3>();

        /// <summary>
        /// LateUpdate is driven by Unity rather than AIUpdateManager, so this flag limits save
        /// checks to the span between Startup and Shutdown.
        /// </summary>
        private bool isRunning;

        public override void Startup()
        {
            base.Startup();
            character = GetComponent<GoalieCharacter>();
            configData = character.GoalieConfigurationData;

            goalLayerMask = GameLayerMask.goal;
            characterLayerMask = GameLayerMask.character;
            ballLayerMask = GameLayerMask.ball;

            matchManager = MatchManager.Instance;
            matchSettingsData = matchManager.SettingsData;

            // Both centres sit in front of the goal by their area's z plus goalSize, converted
            // from goal-local to world space.
            threatAreaCenter = goalTransform.TransformPoint(new Vector3(0, 0, configData.threatArea.z + matchSettingsData.goalSize));
            goalAreaCenter = goalTransform.TransformPoint(new Vector3(0, 0, configData.goalArea.z + matchSettingsData.goalSize));

            AIUpdateManager.Add(this);
            isRunning = true;
        }

        public override void Shutdown()
        {
            AIUpdateManager.Remove(this);
            isRunning = false;
        }

        private void OnTriggerEnter(Collider collider)
        {
            GameObject other = collider.gameObject;

            if(other.CompareTag("Ball"))
            {
                character.AttemptCollectBall(collider);
            }
        }

        void IUpdate.OnUpdate()
        {
            // A false result skips the whole frame, including CommonPostInternalUpdate.
            if(!CommonPreInternalUpdate())
            {
                return;
            }

            // An existing updateData is reset and reused; otherwise a fresh one is built from the
            // keeper's moving flag.
            MatchCharacterAIBehaviourUpdateData matchCharacterAIBehaviourUpdateData = this.updateData == null 
                ? new MatchCharacterAIBehaviourUpdateData(character.isMoving)
                : this.updateData.Reset(character.isMoving);
            
            // The move target is set before the ball checks, so steering is prepared even when one
            // of them changes behaviour.
            CalculateMoveTarget(matchCharacterAIBehaviourUpdateData);

            AddIgnoreAvoidObjectsAroundTransform(character.currentTransform, GameLayerMask.character, character.AllySideTagName, 3.0f);

            Ball currentBall = matchManager.currentBall;

            // Neither branch runs while the keeper's own side holds the ball.
            if(!currentBall.HasCharacter)
            {
                HandleWithoutBall(matchCharacterAIBehaviourUpdateData);
            }
            else if(matchManager.GetSideHasBall(character.OpponentSideType))
            {
                HandleOpponentWithBall(matchCharacterAIBehaviourUpdateData);
            }

            CommonPostInternalUpdate(matchCharacterAIBehaviourUpdateData);
        }

        /// <summary>
        /// Runs after this frame's Update calls. The save check therefore sees the ball's position
        /// and velocity as left by them.
        /// </summary>
        private void LateUpdate()
        {
            if(isRunning && matchManager.HasCurrentBall)
            {
                this.HandleSaveBall();
            }
        }

        private void HandleSaveBall()
        {
            Ball ball = matchManager.currentBall;

            var ballTransform = ball.currentTransform;

            Vector3 ballPosition = ballTransform.position;
            Vector3 ballVelocity = ball.Velocity;

            // Linear prediction. A ball at goal-local z 10 moving at -20 per second with
            // saveReactionTime 0.3 gives a predicted z of 4.
            Vector3 ballPositionInFuture = ballPosition + ballVelocity * configData.saveReactionTime;

            ballIntersectionPoint = MatchCharacterUtil.CalculateBallIntersectionPoint(ball, character.currentPosition, character.currentDirection);
            goalIntersectionPoint = MatchCharacterUtil.CalculateBallIntersectionPoint(ball, goalTransform.position, goalTransform.forward);

            Vector3 characterBallIntersectionLocalPoint = currentTransform.InverseTransformPoint(ballIntersectionPoint);
            Vector3 ballPositionInFutureLocalPosition = goalTransform.InverseTransformPoint(ballPositionInFuture);
            Vector3 goalIntersectionPointLocalPoint = goalTransform.InverseTransformPoint(goalIntersectionPoint);

            // The ball's path must cross within 2.6 either side of the goal centre in goal-local
            // x. Its predicted position must also be less than 0.5 in front of the goal plane, or
            // behind it.
            float threshold = 2.6f;
            float maxZOffsetToGoalLine = 0.5f;

            // All three conditions are needed. The first requires the crossing point on the
            // keeper's own line to be within saveWithinXDistance sideways of the keeper.
            if(
                Mathf.Abs(characterBallIntersectionLocalPoint.x) < configData.saveWithinXDistance 
                && ballPositionInFutureLocalPosition.z < maxZOffsetToGoalLine
                && Mathf.Abs(goalIntersectionPointLocalPoint.x) < threshold)
            {
                character.SetBehaviourSave();
            }
        }

        private void CalculateMoveTarget(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // This shared buffer caps how many hits are seen. The ball cast later reuses it, after
            // the character hits have been consumed.
            RaycastHit[] raycastHitBuffer = PhysicsUtil.raycastHitBuffer;
            // BoxCast takes half extents, so threatArea here is half the box size. Note that
            // Bounds treats goalArea as the full size. The box is swept along world forward,
            // unrotated, for up to goalThreatMaxDistance.
            int hitCount = Physics.BoxCastNonAlloc(threatAreaCenter, configData.threatArea, Vector3.forward, raycastHitBuffer, 
                Quaternion.identity, configData.goalThreatMaxDistance, characterLayerMask, QueryTriggerInteraction.Ignore);

            neighbourCount = 0;
            hasBallCount = 0;

            Vector3 contribution = Vector3.zero;
            Vector3 threatContribution = Vector3.zero;
            hitPoints.Clear();
            float threatTotals = 0;

            for(int i = 0; i < hitCount; i++)
            {
                RaycastHit raycastHit = raycastHitBuffer[i];
                Transform hitTransform = raycastHit.transform;

                // The keeper's own collider is skipped.
                if(hitTransform == currentTransform)
                {
                    continue;
                }

                GameObject otherGameObject = hitTransform.gameObject;

                MatchCharacter matchCharacter = otherGameObject.GetComponentInParent<MatchCharacter>();

                // The tag is checked on the hit object itself while the MatchCharacter comes from
                // its parents. Only opponent-tagged characters that CanDetectCharacter accepts
                // count.
                if(!otherGameObject.CompareTag(character.OpponentSideTagName) || !MatchCharacterUtil.CanDetectCharacter(character, matchCharacter))
                {
                    continue;
                }

                Vector3 characterDirection = matchCharacter.currentDirection;
                Vector3 characterPosition = matchCharacter.currentPosition;
                // Flattening y keeps the rays in the ground plane.
                characterPosition.y = 0;

                bool hitGoal = false;
                bool hitSideline = false;
                Vector3 hitPoint;

                // The actual goal is tried first. Only a miss falls back to projecting onto the
                // goal-front line.
                hitGoal = GetGoalHitPoint(characterPosition, characterDirection, out hitPoint);
                
                if(!hitGoal)
                {
                    hitSideline = GetSidelineHitPoint(characterPosition, characterDirection, out hitPoint);
                }

                if(hitGoal || hitSideline)
                {
                    hitPoints.Add(hitPoint);

                    float threatValue = matchCharacter.FinalThreatValue;
                    float distanceToGoal = Vector3.Distance(characterPosition, goalTransform.position);
                    float interceptOffset = 0;

                    // Carrier states are checked in a fixed order: kicking, kick powering,
                    // passing, pass powering, then plain possession. Only the first match scales
                    // the threat.
                    if(matchCharacter.hasBall)
                    {
                        hasBallCount++;

                        if(matchCharacter.isKicking)
                        {
                            threatValue *= configData.kickingBallThreatFactor;
                        }
                        else if(matchCharacter.isKickPowering)
                        {
                            // The factor never drops below half the kicking factor. With a factor
                            // of 2, a power amount of 0.2 gives max(0.4, 1) = 1 and a power amount
                            // of 0.8 gives 1.6.
                            threatValue *= Mathf.Max(configData.kickingBallThreatFactor * matchCharacter.KickPowerAmount, configData.kickingBallThreatFactor * 0.5f);
                        }
                        else if(matchCharacter.isPassing)
                        {
                            threatValue *= configData.passingBallThreatFactor;
                        }
                        else if(matchCharacter.isPassPowering)
                        {
                            threatValue *= configData.passPoweringBallThreatFactor;
                        }
                        else
                        {
                            threatValue *= configData.hasBallThreatFactor;
                        }

                        // The target is pushed out toward a carrier by a fifth of its goal
                        // distance, capped at 5. At 15 away this gives 3; at 40 away it gives 5,
                        // not 8.
                        interceptOffset = Mathf.Min(5, distanceToGoal * 0.2f);
                    }
                    else
                    {
                        // A non-carrier uses half its distance instead, so one 6 away gives 3.
                        interceptOffset = Mathf.Min(5, distanceToGoal * 0.5f);
                        if(matchCharacter.isRecievingPass)
                        {
                            threatValue *= configData.recievingPassThreatFactor;
                        }
                    }

                    // Points from the hit point back toward the opponent, so the offset moves the
                    // target out from the goal.
                    Vector3 dirToGoalieGoal = characterPosition - hitPoint;
                    dirToGoalieGoal.Normalize();

                    // These are weighted sums that are later divided by threatTotals. Two threats
                    // of weight 1 and 3 whose offset points sit at x 0 and x 4 average to x 3.
                    contribution += (hitPoint + dirToGoalieGoal * (interceptOffset)) * threatValue;
                    threatContribution += dirToGoalieGoal * threatValue;
                    neighbourCount++;
                    threatTotals += threatValue;
                }
            }

            // The ball is only considered as a threat when no character in the box has it.
            if(hasBallCount == 0)
            {
                RaycastHit[] boxRaycastHitBuffer = PhysicsUtil.raycastHitBuffer;

                int boxHitCount = Physics.BoxCastNonAlloc(threatAreaCenter, configData.threatArea, Vector3.forward, boxRaycastHitBuffer, 
                    Quaternion.identity, configData.goalThreatMaxDistance, ballLayerMask, QueryTriggerInteraction.Ignore);

                if(boxHitCount > 0)
                {
                    // Only the first ball hit is used.
                    RaycastHit raycastHit = boxRaycastHitBuffer[0];
                    Transform hitTransform = raycastHit.transform;
                    Ball ball = hitTransform.GetComponent<Ball>(); 
                  
                    Vector3 hitPosition = hitTransform.position;
                    Vector3 hitVelocity = ball.Velocity;
                    Vector3 hitVelocityDirection = hitVelocity.normalized;

                    // A free ball always counts; a carried one counts only if its carrier is
                    // detectable.
                    if (!ball.HasCharacter || MatchCharacterUtil.CanDetectCharacter(character, ball.currentCharacter))
                    {
                        bool hitGoal = false;
                        bool hitSideline = false;
                        Vector3 hitPoint;

                        hitGoal = GetGoalHitPoint(hitPosition, hitVelocityDirection, out hitPoint);
                    
                        if(!hitGoal)
                        {
                            hitSideline = GetSidelineHitPoint(hitPosition, hitVelocityDirection, out hitPoint);
                        }

                        if(hitGoal || hitSideline)
                        {
                            Vector3 dirToGoalieGoal = hitPosition - hitPoint;
                            dirToGoalieGoal.Normalize();
                            float distanceToGoal = Vector3.Distance(hitPosition, goalTransform.position);
                            // Unlike the character case, this offset has no cap of 5.
                            float interceptOffset = distanceToGoal * 0.2f;
                            float threatValue = configData.hasBallThreatFactor;
                            
                            contribution += (hitPoint + dirToGoalieGoal * interceptOffset) * threatValue;
                            threatContribution += dirToGoalieGoal * threatValue;
                            neighbourCount++;
                            threatTotals += threatValue;
                        }
                    }
                }
            }

            Vector3 target;
            Vector3 targetThreat;

            // With no threats, the keeper holds a point goalSize in front of the goal and faces
            // the goal's forward direction.
            if(neighbourCount == 0 || threatTotals == 0)
            {
                target = goalTransform.position + goalTransform.forward * matchSettingsData.goalSize;
                targetThreat = goalTransform.forward;
            }
            else
            {
                target = contribution = contribution / threatTotals;
                targetThreat = threatContribution = threatContribution / threatTotals;
            }

            // The averaged threat direction is not re-normalized, so opposing threats shorten it.
            // Two equal threats in opposite directions make it zero, removing the playerSize push
            // and the facing direction.
            Vector3 movePosition = target + goalTransform.forward * matchSettingsData.goalSize + targetThreat * matchSettingsData.playerSize;
            Vector3 direction = targetThreat;
            
            SetTargetDirection(direction);
            SetTargetPosition(movePosition);

            float dist = Vector3.Distance(movePosition, character.currentPosition);

            // Chooses between seeking the point and only turning, based on nearDistance,
            // minGoalieMoveDistance and whether the keeper is already moving.
            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                    dist, this.decisionSettings.nearDistance, this.decisionSettings.minGoalieMoveDistance, behaviourData.isMoving);

            if(shouldMove)
            {
                seekSteeringBehaviour.targetPosition = this.targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);

                float lengthToEnd = (movePosition - character.currentPosition).sqrMagnitude;
                // movementFactor is derived from the squared distance rather than the distance,
                // using the 0 to 4 and 1 to 1.6 ranges passed to Normalize.
                behaviourData.movementFactor = FloatExtensions.Normalize(lengthToEnd, 0, 4, 1, 1.6f);
            }
            else
            {
                this.isFaceSteering = true;
                faceSteeringBehaviour.targetDirection = this.targetDirection;
            }
        }

        private void HandleOpponentWithBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // The attack check only happens while the keeper is inside defendingArea, treated as a
            // full-size box around goalAreaCenter.
            Bounds area = new Bounds(goalAreaCenter, configData.defendingArea);

            if(area.Contains(character.currentPosition))
            {
                RaycastHit[] raycastHitBuffer = PhysicsUtil.raycastHitBuffer;
                // Here goalArea is the cast's half extents, swept up to goalDefendMaxDistance.
                int hitCount = Physics.BoxCastNonAlloc(goalAreaCenter, configData.goalArea, Vector3.forward, raycastHitBuffer, 
                    Quaternion.identity, configData.goalDefendMaxDistance, characterLayerMask, QueryTriggerInteraction.Ignore);

                MatchCharacter closestPlayer = null;
                float closestDistance = float.MaxValue;

                for(int i = 0; i < hitCount; i++)
                {
                    RaycastHit raycastHit = raycastHitBuffer[i];
                    Transform hitTransform = raycastHit.transform;

                    if(hitTransform == currentTransform)
                    {
                        continue;
                    }

                    MatchCharacter matchCharacter = hitTransform.GetComponentInParent<MatchCharacter>();

                    // Skips hits with no MatchCharacter, no ball, or a side other than the
                    // opponent's.
                    if(!matchCharacter || !matchCharacter.hasBall || matchCharacter.sideType != character.OpponentSideType)
                    {
                        continue;
                    }

                    float distance = Vector3.Distance(matchCharacter.currentPosition, character.currentPosition);

                    // Keeps the nearest carrier that is also within attackMaxDistance. If none
                    // qualifies, no switch happens.
                    if(distance < configData.attackMaxDistance && distance < closestDistance)
                    {
                        closestPlayer = matchCharacter;
                        closestDistance = distance;
                    }
                }

                if(closestPlayer != null)
                {
                    character.SetBehaviourAttackCharacter(closestPlayer);
                }
            }
        }

        private void HandleWithoutBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            Ball currentBall = matchManager.currentBall;
            Transform ballTransform = currentBall.currentTransform;

            Vector3 delta = ballTransform.position - currentTransform.position;

            float ballDistance = delta.magnitude;

            if(ballDistance < configData.collectBallMaxDistance)
            {
                delta.Normalize();

                bool inFacingDirection = MatchCharacterUtil.IsCharacterInFacingDirection(character, delta, ballDistance, character.OpponentSideType);

                int neighbourCount = MatchCharacterUtil.GetCharactersNearPosition(ballTransform.position, ballDistance, character.OpponentSideType);

                float distanceToBallFromGoalie = Vector3.Distance(goalTransform.position, ballTransform.position);

                // Collection needs a false facing check, at most maxOpponentPickupCount nearby
                // opponents, and the ball within collectBallMaxDistance of the goal as well as of
                // the keeper.
                if(!inFacingDirection && neighbourCount <= configData.maxOpponentPickupCount && distanceToBallFromGoalie < configData.collectBallMaxDistance)
                {
                    character.SetBehaviourMoveToBall();
                }
            }
        }

        /// <summary>
        /// The ray includes triggers and must hit this goal's own transform. The hit x is then
        /// clamped to goal x ± goalArea.x, so with goal x 0 and goalArea.x 3 a hit at x 5 becomes
        /// 3.
        /// </summary>
        private bool GetGoalHitPoint(Vector3 shootPosition, Vector3 shootDirection, out Vector3 hitPoint)
        {
            RaycastHit rayCastHit;
            bool hitGoal = Physics.Raycast(shootPosition, shootDirection, out rayCastHit, configData.goalThreatMaxDistance,
                goalLayerMask, QueryTriggerInteraction.Collide);

            hitPoint = Vector3.zero;

            if(hitGoal && rayCastHit.transform == goalTransform)
            {
                hitPoint = rayCastHit.point;

                Vector3 position = goalTransform.position;
                hitPoint.x = Mathf.Max(position.x - configData.goalArea.x,
                                        Mathf.Min(hitPoint.x, position.x + configData.goalArea.x));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Projects onto the line goalSize in front of the goal, along the goal's right axis.
        /// Shooters within goalThreatFacingMaxAngle of facing the goal project along their own
        /// direction. Others project straight back along the reverse of the goal's forward axis.
        /// Results farther than goalThreatMaxDistance are rejected, and kept ones are clamped in x
        /// like goal hits.
        /// </summary>
        private bool GetSidelineHitPoint(Vector3 shootPosition, Vector3 shootDirection, out Vector3 hitPoint)
        {
            float facingAngle = Vector3.Angle(goalTransform.forward, -shootDirection);
            bool usingFacingDirection;

            Vector3 planePosition = goalTransform.position + goalTransform.forward * matchSettingsData.goalSize;
            
            if(facingAngle < configData.goalThreatFacingMaxAngle)
            {
                usingFacingDirection = RayRayIntersection(out hitPoint, planePosition, goalTransform.right, shootPosition, shootDirection);
            }
            else
            {
                usingFacingDirection = RayRayIntersection(out hitPoint, planePosition, goalTransform.right, shootPosition, -goalTransform.forward);
            }

            if(usingFacingDirection)
            {
                float distance = Vector3.Distance(hitPoint, shootPosition);

                if(distance < configData.goalThreatMaxDistance)
                {
                    hitPoint.x =  Mathf.Max(planePosition.x - configData.goalArea.x,
                                            Mathf.Min(hitPoint.x, planePosition.x + configData.goalArea.x));
                }
                else
                {
                    usingFacingDirection = false;
                }
            }

            return usingFacingDirection;
        }

        /// <summary>
        /// Intersects two infinite lines. planarFactor near zero means they are coplanar, and a
        /// non-zero cross1 means they are not parallel. s may be negative. For example, origin with
        /// direction (1,0,0) against (2,0,5) with direction (0,0,-1) gives cross1 (0,1,0), cross2
        /// (0,2,0), s = 2 and an intersection at (2,0,0).
        /// </summary>
        private bool RayRayIntersection(out Vector3 intersection, Vector3 rayPos1, Vector3 rayDirection1, Vector3 rayPos2, Vector3 rayDirection2)
        {
            Vector3 diff = rayPos2 - rayPos1;
            Vector3 cross1 = Vector3.Cross(rayDirection1, rayDirection2);
            Vector3 cross2 = Vector3.Cross(diff, rayDirection2);
            
            float planarFactor = Vector3.Dot(diff, cross1);

            float smallNumber = 0.0001f;

            if(Mathf.Abs(planarFactor) < smallNumber && cross1.sqrMagnitude > smallNumber) 
            {
                // Lines are not parallel
                float s = Vector3.Dot( cross2, cross1) / cross1.sqrMagnitude;

                intersection = rayPos1 + (rayDirection1 * s);
                return true;
            }
            else
            {
                intersection = Vector3.zero;
                return false;
            }
        }
    }
}
