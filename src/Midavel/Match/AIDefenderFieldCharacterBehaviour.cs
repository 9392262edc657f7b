/*
 * Runs the decisions of an AI defender, one tick at a time. Startup registers the behaviour with
 * AIUpdateManager, caches the team lists and makes a first decision. Each OnUpdate can stop early
 * at the shared pre-update or at the switch to attacker. Otherwise it branches on who holds the
 * ball. Each branch fills a reused MatchCharacterAIBehaviourUpdateData and the inherited weighted
 * steering list, and CommonPostInternalUpdate then consumes both. With the ball the defender
 * shoots, passes, tricks or carries it toward the attack goal; without it, it chases a loose ball,
 * holds a baseline that follows the ball and opponents along z, moves into open space, or runs the
 * coach's defense strategy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Midavel.Match
{
    /// <summary>
    /// Besides being driven by AIUpdateManager through IUpdate, OnUpdate is also called directly
    /// once at the end of Startup.
    /// </summary>
    public class AIDefenderFieldCharacterBehaviour : AISteeringFieldCharacterBehaviour, IUpdate
    {
        /// <summary>
        /// FieldCharacter on the same GameObject, fetched in Startup; every decision reads its
        /// state and drives it.
        /// </summary>
        private FieldCharacter character;
        /// <summary>
        /// Every field character on this side, this one included; HandleBehaviourNoBall picks the
        /// ball chaser from its active members.
        /// </summary>
        private List<FieldCharacter> allyCharacters;
        /// <summary>
        /// Every character on the opposing side; MoveToBaseline scans their z positions to decide
        /// how far up the field the defender may step.
        /// </summary>
        private List<MatchCharacter> opponentCharacters;
        /// <summary>
        /// Same-side field characters with the DEFENDER role, filled at runtime in Startup;
        /// MoveToBaseline counts the active ones and picks which one shifts toward the ball.
        /// </summary>
        [NonSerialized] public List<FieldCharacter> allyDefenders;
		/// <summary>
		/// Point half the defend area depth in front of the defend goal along its local z, drawn as
		/// the centre of the gizmo box.
		/// </summary>
		public Vector3 DefendAreaCenter { get; protected set; }

        public override void Startup()
        {
            // Base setup runs before the inherited goal transform, decision settings and match
            // manager are read below.
            base.Startup();
            this.character = GetComponent<FieldCharacter>();
            // For example, a defendArea depth of 12 puts the centre 6 units out from the goal
            // along its local forward axis.
            this.DefendAreaCenter = this.defendGoalTransform.TransformPoint(new Vector3(0f, 0f, this.decisionSettings.defenderSettings.defendArea.z / 2f));
            AIUpdateManager.Add(this);
            this.allyCharacters = this.matchManager.GetTeamFieldCharacters(this.character.sideType);
            this.opponentCharacters = this.matchManager.GetTeamCharacters(this.character.OpponentSideType);
            this.allyDefenders = this.matchManager.GetTeamFieldCharacters(this.character.sideType, FieldRoleType.DEFENDER);
            // Runs one decision at once, after the three team lists are cached, because OnUpdate
            // and its helpers read them.
            this.OnUpdate();
        }
		protected override void SetSteeringBehaviourValues()
		{
			base.SetSteeringBehaviourValues();
            // Set after the base values so this 0.25 flee weight is the one that stays.
            this.fleeSteeringBehaviour.weight = 0.25f;
		}

        protected virtual void OnTriggerEnter(Collider collider)
        {
            GameObject colliderGameObject = collider.gameObject;
            // Only colliders tagged Ball start a collect attempt; every other trigger contact is
            // ignored.
            if (colliderGameObject.CompareTag("Ball"))
            {
                this.character.AttemptCollectBall(collider);
            }
        }

        public override void Shutdown()
        {
            // Undoes the AIUpdateManager.Add made in Startup.
            AIUpdateManager.Remove(this);
        }

        public void OnUpdate()
        {
            // A false result ends the tick before any steering or update data is touched.
            bool preUpdated = this.CommonPreInternalUpdate();
            if (!preUpdated)
            {
                return;
            }
            // When the role changes to ATTACKER, SetDefaultBehaviour has already swapped
            // behaviours, so this one does no more work this tick.
            bool onBack = this.SetBackFielderToAttacker();
            if (onBack)
            {
                return;
            }
            bool isCharacterMoving = this.character.isMoving;
            // The existing update data is reset and reused when present; otherwise a new one is
            // built, in both cases seeded with whether the character is moving.
            MatchCharacterAIBehaviourUpdateData behaviourData = this.updateData == null ? new MatchCharacterAIBehaviourUpdateData(isCharacterMoving) : this.updateData.Reset(isCharacterMoving);
            // When a common override applies, all ball branches are skipped, but the post-update
            // below still runs.
            bool overrideCommon = this.CheckForCommonBehaviourOverride(behaviourData);
            if (!overrideCommon)
            {
                if (this.character.hasBall)
                {
                    this.HandleBehaviourWithBall(behaviourData);
                }
                else
                {
                    bool characterHasBall = this.matchManager.CharacterHasBall;
                    if (characterHasBall)
                    {
                        MatchCharacter ballCharacter = this.matchManager.BallCharacter;
                        // Only a holder on the opponent side counts as an opponent; every other
                        // side falls to the ally branch.
                        bool isOpponentBall = ballCharacter.sideType == this.character.OpponentSideType;
                        if (isOpponentBall)
                        {
                            this.HandleBehaviourOpponentBall(behaviourData);
                        }
                        else
                        {
                            this.HandleBehaviourAllyBall(behaviourData);
                        }
                    }
                    else
                    {
                        this.HandleBehaviourNoBall(behaviourData);
                    }
                }
            }
            // Runs on every path that got past the two early returns, so the flags and steering
            // set by any branch are applied here.
            this.CommonPostInternalUpdate(behaviourData);
        }
        private void HandleBehaviourWithBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // The sprint decision is made before the pass and shot checks, so it is set even when
            // a pass or trick follows.
            behaviourData.shouldSprint = MatchCharacterUtil.CharacterWithBallSprint(this.character, this.decisionSettings.defenderSettings.tackleThreatDistance, this.decisionSettings.defenderSettings.sprintCheckDistance);

            List<MatchCharacter> charactersInCheckDirectionArea;
            // Looks for opponents inside passCheckArea, passCheck ahead along the current
            // direction and rotated with the character.
            bool isCharactersInCheckDirectionArea = MatchCharacterUtil.GetCharactersInDirection(
                this.character,
                this.character.currentPosition,
                this.character.currentDirection,
                this.decisionSettings.defenderSettings.passCheckArea,
                this.decisionSettings.defenderSettings.passCheck,
                this.character.currentRotation,
                this.character.OpponentSideType,
                out charactersInCheckDirectionArea);
            if (isCharactersInCheckDirectionArea)
            {
                // At least one character is near the pass direction...
                MatchCharacter bestPassCharacter = MatchCharacterUtil.GetBestPassCharacter(
                    this.character,
                    this.decisionSettings.defenderSettings.passRange,
                    this.decisionSettings.defenderSettings.minPassDistance,
                    this.decisionSettings.defenderSettings.maxPassDistance,
                    this.decisionSettings.passAngleLimit,
                    2f,
                    6f,
                    0.8f);
                if (bestPassCharacter == null)
                {
                    // No pass character found...
                    bool isTacklingOpponents = MatchCharacterUtil.IsNearbyTacklingOpponents(this.character, this.decisionSettings.defenderSettings.tackleThreatDistance, this.decisionSettings.defenderSettings.tackleCheckAngle);

                    // A trick needs both permission from the match manager and a nearby tackling
                    // opponent; otherwise the character carries on toward goal.
                    bool canTrick = this.matchManager.GetCanCharacterTrick(this.character);
                    if (canTrick)
                    {
                        if (isTacklingOpponents)
                        {
                            this.character.SetBehaviourTrick();
                            return;
                        }
                    }

                    // False means MoveToTargetGoal has just switched the character to kick
                    // charging, so the update data is reset and the flee below is skipped.
                    bool isGoal = this.MoveToTargetGoal(behaviourData);
                    if (!isGoal)
                    {
                        this.ResetUpdateData();
                        return;
                    }

                    // Move towards goal without obstacles...
                    bool nearEdge = MatchCharacterUtil.IsNearWall(this.character, this.decisionSettings.nearEdgeDistance);
                    if (!nearEdge)
                    {
                        // Not near edge...
                        // Flee pass direction...
                        Vector3 passFleePosition = charactersInCheckDirectionArea.Average(x => x.currentPosition);
                        this.fleeSteeringBehaviour.targetPosition = passFleePosition;
                        // With useWithinDistance off, the flee applies however far away that
                        // average point is.
                        this.fleeSteeringBehaviour.useWithinDistance = false;
                        this.weightedSteeringBehaviour.Add(this.fleeSteeringBehaviour);
                    }
                }
                else
                {
                    // Character pass found...
                    this.character.SetBehaviourPass(bestPassCharacter);
                    return;
                }
            }
            else
            {
                // No characters found, move towards goal...
                bool isGoal = this.MoveToTargetGoal(behaviourData);
                if (!isGoal)
                {
                    this.ResetUpdateData();
                    return;
                }
            }
        }
        private void HandleBehaviourAllyBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            MatchCharacter ballCharacter = this.matchManager.BallCharacter;
            // When the goalie holds the ball, the defender spreads into open space; for any other
            // ally holder it keeps its baseline.
            if (ballCharacter.IsPositionGoalie)
            {
                this.MoveToOpenDefendPosition(behaviourData);
            }
            else
            {
                this.MoveToBaseline(behaviourData);
            }
        }
        private void HandleBehaviourOpponentBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            MatchCharacter ballCharacter = this.matchManager.BallCharacter;
            bool detectBallCharacter = MatchCharacterUtil.CanDetectCharacter(this.character, ballCharacter);
            // When the holder cannot be detected, the defender wanders instead of defending
            // against it.
            if (!detectBallCharacter)
            {
                this.weightedSteeringBehaviour.Add(this.wanderSteeringBehaviour);
            }
            else
            {
                // The coach picks a strategy per character; it receives this behaviour and the
                // update data to fill.
                ICoachDefenseStrategy defenseStrategy = this.coach.GetDefenseStrategy(this.character);
                defenseStrategy.Execute(this, behaviourData);
            }
        }
        private void HandleBehaviourNoBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
			// Inactive characters are filtered out, so only an active field character can be
			// chosen as the chaser.
			var activeCharacters = this.allyCharacters.WhereToList(x => !x.isInactive);
            MatchCharacter closestAllyDefenderToBall = MatchCharacterUtil.GetClosestCharacterToPosition(this.matchManager.BallPosition, activeCharacters);
            // Only the active ally closest to the ball chases it; every other one falls back to
            // its baseline.
            if (closestAllyDefenderToBall == this.character)
            {
                // Chase ball...
                Ball ball = this.matchManager.currentBall;
				Vector3 ballPosition = ball.currentTransform.position;
				// Flattening y keeps the pursue target on the ground plane even while the ball is
				// in the air.
				ballPosition.y = 0f;
                this.SetTargetPosition(ballPosition);
                // Wall avoidance is switched off so the chaser can follow the ball right up to the
                // wall.
                behaviourData.useWallAvoid = false;
                this.pursueSteeringBehaviour.targetPosition = this.targetPosition;
                // The ball's rigidbody velocity lets pursue lead the ball rather than trail it.
                this.pursueSteeringBehaviour.targetVelocity = ball.currentRigidbody.velocity;
                this.weightedSteeringBehaviour.Add(this.pursueSteeringBehaviour);
                behaviourData.shouldSprint = true;
            }
            else
            {
                // Move towards origin...
                this.MoveToBaseline(behaviourData);
            }
        }
        protected override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();

            // Defend area...
            Gizmos.color = Color.yellow;
            // Yellow wire box of size defendArea around DefendAreaCenter, shown while the object
            // is selected.
            Gizmos.DrawWireCube(this.DefendAreaCenter, this.decisionSettings.defenderSettings.defendArea);
        }
        /// <summary>
        /// Same stand-or-seek logic as the end of MoveToBaseline, but the target is the unadjusted
        /// origin transform position.
        /// </summary>
        public void MoveToOrigin(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            Vector3 originPosition = this.character.originTransform.position;
            float distanceToOrigin = Vector3.Distance(originPosition, this.character.currentPosition);
            bool characterShouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                distanceToOrigin,
                this.decisionSettings.nearDistance,
                this.decisionSettings.minMoveDistance,
                behaviourData.isMoving);
            if (!characterShouldMove)
            {
                // Don't move...
                // Character direction to face ball...
                Vector3 ballPosition = this.matchManager.BallPosition;
                float ballDistance = Vector3.Distance(ballPosition, this.character.currentPosition);
                // The ball is faced when it is closer than farBallDistance; for example, with a
                // farBallDistance of 10 and the ball 6 away, FaceBallDirection runs, and otherwise
                // the character faces its origin's forward.
                bool isFarBall = ballDistance < this.decisionSettings.farBallDistance;
                if (isFarBall)
                {
                    // Attacker ball far away...
                    this.FaceBallDirection(behaviourData);
                }
                else
                {
                    // Attacker ball nearby...
                    this.faceSteeringBehaviour.targetDirection = this.character.originTransform.forward;
                    this.faceSteeringBehaviour.facingDirection = 1;
                }
            }
            else
            {
                // Sprinting is requested only when the origin is farther than sprintMoveDistance.
                if (distanceToOrigin > this.decisionSettings.defenderSettings.sprintMoveDistance)
                {
                    behaviourData.shouldSprint = true;
                }

                // Seek origin...
                this.SetTargetPosition(originPosition);
                this.seekSteeringBehaviour.targetPosition = this.targetPosition;
                this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
            }
        }
        /// <summary>
        /// Returns false only after starting kick charging; in every other case it sets up facing
        /// or seeking and returns true.
        /// </summary>
        private bool MoveToTargetGoal(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Flat position values...
            Vector3 currentPosition = character.currentPosition;
            Vector3 goalPosition = this.attackGoalTransform.position;

            // Direction to attacker's goal...
            Vector3 directionToGoal = goalPosition - currentPosition;
            directionToGoal.y = 0f;

            // Angle from attacker's goal face to character...
            float angleToGoal = Vector3.Angle(this.attackGoalTransform.forward, -directionToGoal);
            bool isCharacterToGoalPossible = angleToGoal < this.decisionSettings.shootAngleLimit;
            if (isCharacterToGoalPossible)
            {
                // Distance to goal...
                float goalDistance = Vector3.Distance(goalPosition, currentPosition);
                bool isKickRangePossible = goalDistance < this.decisionSettings.defenderSettings.maxShootRange;
                if (isKickRangePossible)
                {
                    // Check we can perform shot...
                    behaviourData.shouldChargeKick = true;

                    // Get characters in direction...
                    Vector3 shootCheckArea = new Vector3(2f, 1f, 2f);
                    Vector3 shootCheckPosition = currentPosition;
                    Quaternion shootCheckRotation = Quaternion.FromToRotation(this.character.currentDirection, directionToGoal);
                    List<MatchCharacter> charactersInShootDirectionArea;
                    MatchCharacterUtil.GetCharactersInDirection(
                        this.character,
                        shootCheckPosition,
                        this.character.currentDirection,
                        shootCheckArea,
                        goalDistance,
                        shootCheckRotation,
                        this.character.OpponentSideType,
                        out charactersInShootDirectionArea);

                    bool charactersInShootDirection = charactersInShootDirectionArea.Count >= 1;
                    // The facing check runs whenever opponents are in the lane, or when the lane
                    // is clear and the goal is inside shootPreferredRange; only a clear lane
                    // beyond that range falls through to the approach point.
                    if ((charactersInShootDirectionArea.Count < 1 && goalDistance < this.decisionSettings.shootPreferredRange) || charactersInShootDirection)
                    {
						// Check character's direction...
						directionToGoal.y = this.character.currentPosition.y;
						float directionAngle = Vector3.Angle(this.character.currentDirection, directionToGoal);
						// Facing within shootAngleMin of the goal starts the charge, and returning
						// false tells the caller the behaviour has changed.
						bool isDirectionPossible = directionAngle < this.decisionSettings.shootAngleMin;
                        if (isDirectionPossible)
                        {
                            this.character.SetBehaviourKickCharging();
                            return false;
                        }
                        else
                        {
							// Ignore the 180 plane flipping angle issues...
							if (this.faceSteeringBehaviour.withinAngle > this.decisionSettings.shootAngleMin)
							{
								// The face tolerance is kept below shootAngleMin so turning does
								// not stop early; with shootAngleMin 20 it becomes 10.
								this.faceSteeringBehaviour.withinAngle = this.decisionSettings.shootAngleMin - 10f;
							}
                            this.faceSteeringBehaviour.facingDirection = 1;
                            this.faceSteeringBehaviour.targetDirection = directionToGoal;
                            return true;
                        }
                    }
                }
            }

            // Get closest relative point to goal...
            Vector3 closestGoalPoint = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, this.attackGoalTransform, this.decisionSettings.shootApproachOffsetPositions);
            this.SetTargetPosition(closestGoalPoint);
            this.seekSteeringBehaviour.targetPosition = this.targetPosition;
            this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
            return true;
        }
        /// <summary>
        /// Works out a baseline spot from the origin, the ball and the opponents, shifts it
        /// sideways by role, then stands facing or seeks it, and finally flees crowding characters
        /// unless near a wall.
        /// </summary>
        public void MoveToBaseline(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            Vector3 characterPosition = this.character.currentPosition;
			Vector3 originPosition = this.character.originTransform.position;
            // The ball start position's z serves as the far limit on how far up the field the
            // baseline may move.
            Vector3 fieldUpperArea = MatchEnvironment.CurrentEnvironment.ballStartPosition;

            // Baseline offset constraint...
            Vector3 ballPosition = this.matchManager.BallPosition;
			float ballPositionZ = ballPosition.z;
            if (this.opponentCharacters.Count > 0)
            {
                // Closest to defending goal otherwise closest to ball...
                float opponentClosestZPosition = 0f;
                // For the OPPOSITION side, the loop starts at 0 and keeps any lower opponent z;
                // the min with the ball then lets the deepest opponent pull the line back, for
                // example ball -3 and opponents at -8 and 2 give -8.
                if (this.character.sideType == MatchSideType.OPPOSITION)
                {
                    for (int i = 0; i < this.opponentCharacters.Count; i++)
                    {
                        var opponentCharacter = this.opponentCharacters[i];
                        float opponentZPosition = opponentCharacter.currentPosition.z;
                        if (opponentZPosition < opponentClosestZPosition)
                        {
                            opponentClosestZPosition = opponentZPosition;
                        }
                    }
					ballPositionZ = Mathf.Min(ballPositionZ, opponentClosestZPosition);
                }
                else
                {
                    // The other side mirrors this with the highest z and Max.
                    for (int i = 0; i < this.opponentCharacters.Count; i++)
                    {
                        var opponentCharacter = this.opponentCharacters[i];
                        float opponentZPosition = opponentCharacter.currentPosition.z;
                        if (opponentZPosition > opponentClosestZPosition)
                        {
                            opponentClosestZPosition = opponentZPosition;
                        }
                    }
					ballPositionZ = Mathf.Max(ballPositionZ, opponentClosestZPosition);
                }
            }

			// Clamp to baseline area...
			if (this.character.sideType == MatchSideType.OPPOSITION)
            {
				// Keeps the line between the origin z and the field's upper area; for example,
				// ball z -5, offset 4, origin -20 and upper 0 give -9.
				originPosition.z = Mathf.Clamp(ballPositionZ - this.decisionSettings.defenderSettings.baselineOffset, originPosition.z, fieldUpperArea.z);
            }
            else
            {
				// Mirrored for the other side; for example, ball z 5, offset 4, upper 0 and origin
				// 20 give 9.
				originPosition.z = Mathf.Clamp(ballPositionZ + this.decisionSettings.defenderSettings.baselineOffset, fieldUpperArea.z, originPosition.z);
            }

            // Horizontal positioning offset...
            MatchCharacter ballCharacter = this.matchManager.BallCharacter;
            // The Unity object truth test covers a missing holder before the defender list is
            // searched.
            bool isAllyBallCharacter = ballCharacter && this.IsAllyDefenderBallCharacter(ballCharacter);
            bool hasDoubleAllyDefenders = this.ActiveAllyDefendersCount > 1;
            // With two or more active defenders and the ball not held by one of them, only the
            // defender closest to the ball in x shifts.
            if (hasDoubleAllyDefenders && !isAllyBallCharacter)
            {
                MatchCharacter closestCharacterToBall = MatchCharacterUtil.GetClosestCharacterToPositionX(ballPosition, this.allyDefenders, MatchCharacter.isActiveDelegate);
                bool isClosest = closestCharacterToBall == this.character;
                if (isClosest)
                {
                    // The closest defender steps closestOffset along its side direction and moves
                    // 75 percent of the way toward the ball in x; for example, origin x 2 and ball
                    // x 6 give x 5.
                    originPosition.z = originPosition.z + this.character.SideDirection * this.decisionSettings.defenderSettings.closestOffset;
                    float characterOffset = ballPosition.x - originPosition.x;
                    originPosition.x = originPosition.x + (characterOffset * 0.75f);
                }
            }
            else if (isAllyBallCharacter)
            {
                var fieldDepth = this.matchManager.FieldDepth;
                float minFieldDepth = -(fieldDepth * 0.5f);
                float maxFieldDepth = (fieldDepth * 0.5f);
                // The polar factor sets which side of the ball the defender takes; if that spot is
                // not strictly inside the half field depth, the other side is used instead. For
                // example, depth 20, ball x 8 and spacing 4 give 12, outside, so x becomes 4.
                float polarFactor = ballPosition.x >= characterPosition.x ? -this.character.SideDirection : this.character.SideDirection;
				float positionX = ballPosition.x + (this.decisionSettings.defenderSettings.positionSpacingX * polarFactor);
                bool inFieldX = positionX.IsBetweenExculusive(minFieldDepth, maxFieldDepth);
                if (!inFieldX)
                {
					positionX = ballPosition.x + (this.decisionSettings.defenderSettings.positionSpacingX * -polarFactor);
                }
				originPosition.x = positionX;
            }
            // While any goalie holds the ball, every shift above is discarded and the raw origin
            // is used.
            bool isGoalieHoldingBall = MatchCharacterUtil.GetIsGoalieHoldingBall(MatchSideType.ANY);
            if (isGoalieHoldingBall)
            {
                originPosition = this.character.originTransform.position;
            }

            // Final move towards position...
            float distanceFromOrigin = Vector3.Distance(originPosition, this.character.currentPosition);
            bool characterShouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                distanceFromOrigin,
                this.decisionSettings.nearDistance,
                this.decisionSettings.minMoveDistance,
                behaviourData.isMoving);
            if (!characterShouldMove)
            {
                // Don't move...
                // Character direction to face ball...
                float ballDistance = Vector3.Distance(ballPosition, this.character.currentPosition);
                bool isFarBall = ballDistance < this.decisionSettings.farBallDistance;
                if (isFarBall)
                {
                    // Attacker ball far away...
                    this.FaceBallDirection(behaviourData);
                }
                else
                {
                    // Attacker ball nearby...
                    this.isFaceSteering = true;
                    this.faceSteeringBehaviour.targetDirection = this.character.originTransform.forward;
                    this.faceSteeringBehaviour.facingDirection = 1;
                }
            }
            else
            {
                if (distanceFromOrigin > this.decisionSettings.defenderSettings.sprintMoveDistance)
                {
                    behaviourData.shouldSprint = true;
                }

                // Seek origin...
                this.SetTargetPosition(originPosition);
                this.seekSteeringBehaviour.targetPosition = this.targetPosition;
                this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
            }

            bool nearEdge = MatchCharacterUtil.IsNearWall(this.character, this.decisionSettings.nearEdgeDistance);
            if (!nearEdge)
            {
                List<MatchCharacter> fleeCharacters;
                // Gathers characters of any side within fleeDistance; their average position
                // becomes the flee target.
                bool fleeCharactersExist = MatchCharacterUtil.GetCharactersInRange(this.character, this.character.currentPosition, this.decisionSettings.defenderSettings.fleeDistance, MatchSideType.ANY, out fleeCharacters);
                if (fleeCharactersExist)
                {
                    // Not near edge...
                    // Flee nearby opponents...
                    Vector3 fleeAveragePosition = new Vector3();
                    for (int i = 0, l = fleeCharacters.Count; i < l; i++)
                    {
                        Vector3 fleeCharacterPosition = fleeCharacters[i].currentPosition;
                        fleeAveragePosition.x += fleeCharacterPosition.x;
                        fleeAveragePosition.y += fleeCharacterPosition.y;
                        fleeAveragePosition.z += fleeCharacterPosition.z;
                    }
                    // Guards against dividing by zero when the list turns out empty.
                    if (fleeCharacters.Count > 0)
                    {
                        fleeAveragePosition /= fleeCharacters.Count;
                    }
                    this.fleeSteeringBehaviour.targetPosition = fleeAveragePosition;
                    this.fleeSteeringBehaviour.useWithinDistance = false;
                    this.weightedSteeringBehaviour.Add(this.fleeSteeringBehaviour);
                }
            }
        }
        /// <summary>
        /// When anyone is within 4 units, the defender runs to the field's side edge a little ahead
        /// of the ball; otherwise it only turns toward the ball.
        /// </summary>
        public void MoveToOpenDefendPosition(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Character avoidance is turned off so the seek into open space is not deflected by
            // the crowd it is escaping.
            behaviourData.useCharacterAvoid = false;

            // Generic search surrounding defending area for interceptable areas...
            int clearCharactersThreshold = 0;
            for (int i = 0; i < this.matchManager.characters.Count; i++)
            {
                MatchCharacter otherCharacter = this.matchManager.characters[i];
                if (otherCharacter == this.character)
                {
                    continue;
                }
                float characterDist = Vector3.Distance(otherCharacter.currentPosition, this.character.currentPosition);
                const float characterClearRange = 4f;
                if (characterDist < characterClearRange)
                {
                    clearCharactersThreshold++;
                }
            }
            if (clearCharactersThreshold > 0)
            {
                Vector3 ballPosition = this.matchManager.BallPosition;
                float ballPositionDist = Vector3.Distance(this.character.currentPosition, ballPosition);
                // Half the field depth is the sideways target distance from the goal's centre
                // line.
                float pushFieldDepth = this.matchManager.FieldDepth * 0.5f;
                float posFieldEdgeAvoidRange = this.decisionSettings.nearEdgeDistance + 4f;
                // Heads toward the side the character already faces, scaled by SideDirection into
                // goal-relative terms.
                int searchDirection = (int)Mathf.Sign(this.character.currentDirection.x) * this.character.SideDirection;
                if (searchDirection == 0)
                {
                    searchDirection = this.character.SideDirection;
                }
                // Reverses direction when the character is already within the edge margin on that
                // side; for example, half depth 10 and nearEdgeDistance 2 give a margin of 6, so x
                // 5 heading positive flips.
                if (searchDirection > 0 && this.character.currentPosition.x * this.character.SideDirection > pushFieldDepth - posFieldEdgeAvoidRange ||
                    searchDirection < 0 && this.character.currentPosition.x * this.character.SideDirection < -pushFieldDepth + posFieldEdgeAvoidRange)
                {
                    searchDirection *= -1;
                }
                // The target is built in the defend goal's local space, 6 units beyond the ball's
                // local z, then turned back into world space.
                float ballPositionZ = this.defendGoalTransform.InverseTransformPoint(ballPosition).z;
                float searchPositionZ = ballPositionZ + 6f;
                Vector3 searchPosition = new Vector3(pushFieldDepth * searchDirection, 0f, searchPositionZ);
                Vector3 searchTargetPosition = this.defendGoalTransform.TransformPoint(searchPosition);
                this.SetTargetPosition(searchTargetPosition);
                // Uses minGoalieMoveDistance as the move threshold, and sprints whenever it
                // decides to move.
                bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                    this.DistanceToTargetPosition,
                    this.decisionSettings.nearDistance,
                    this.decisionSettings.minGoalieMoveDistance,
                    this.character.isMoving);
                if (shouldMove)
                {
                    behaviourData.shouldSprint = true;
                    this.seekSteeringBehaviour.targetPosition = searchTargetPosition;
                    this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
                }
                else
                {
                    // Face ball relative direction...
                    this.FaceBallDirection(behaviourData);
                }
            }
            else
            {
                this.FaceBallDirection(behaviourData);
            }
        }
        private bool SetBackFielderToAttacker()
        {
            // When the utility says this defender should attack, the role is rewritten and the
            // default behaviour is reapplied for the new role.
            var onBack = MatchCharacterUtil.ShouldCharacterBeAttacker(this);
            if (onBack)
            {
                this.character.roleType = FieldRoleType.ATTACKER;
                this.character.SetDefaultBehaviour();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Counts allyDefenders entries that are not inactive; a result above 1 enables the
        /// closest-defender shift in MoveToBaseline.
        /// </summary>
        private int ActiveAllyDefendersCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < this.allyDefenders.Count; i++)
                {
                    if (!this.allyDefenders[i].isInactive)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Reference comparison against each cached defender.
        /// </summary>
        private bool IsAllyDefenderBallCharacter(MatchCharacter ballCharacter)
        {
            for (int i = 0; i < this.allyDefenders.Count; i++)
            {
                if (this.allyDefenders[i] == ballCharacter)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
