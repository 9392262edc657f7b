/*
 * Provides the shared steering layer for AI field characters. Startup pulls the match, coach and
 * goal references from singletons and builds one set of steering behaviours on the character's
 * steering entity. Each decision pass should call CommonPreInternalUpdate, which resets the blend
 * and aborts when there is no ball. It then fills weightedSteeringBehaviour and a
 * MatchCharacterAIBehaviourUpdateData, and calls CommonPostInternalUpdate, which adds avoidance
 * and stores that data. Update reads the stored data each frame, runs either the face behaviour or
 * the weighted blend, and MoveBySteering turns the result into facing, movement or a stop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Midavel.Match
{
    /// <summary>
    /// Abstract base: concrete subclasses supply the per-pass decisions and drive it through the
    /// protected hooks below.
    /// </summary>
    public abstract class AISteeringFieldCharacterBehaviour : MatchCharacterBehaviour
    {
        public MatchManager matchManager = null;
        public Transform defendGoalTransform = null;
        public Transform attackGoalTransform = null;
        public Transform currentTransform = null;
        /// <summary>
        /// Filled from matchData in Startup; not serialized, so it never comes from the inspector.
        /// </summary>
        [System.NonSerialized]
        public MatchSteeringSettingData steeringSettings;
        [System.NonSerialized]
        public MatchDecisionSettingsData decisionSettings;
        public MatchCoach coach = null;
        [System.NonSerialized]
        public PursueSteeringBehaviour pursueSteeringBehaviour;
        [System.NonSerialized]
        public FaceSteeringBehaviour faceSteeringBehaviour;
        [System.NonSerialized]
        public FleeSteeringBehaviour fleeSteeringBehaviour;
        [System.NonSerialized]
        public SeekSteeringBehaviour seekSteeringBehaviour;
        [System.NonSerialized]
        public WanderSteeringBehaviour wanderSteeringBehaviour;
        [System.NonSerialized]
        public CollisionAvoidSteeringBehaviour characterAvoidSteeringBehaviour;
        [System.NonSerialized]
        public ObstacleAvoidanceSteeringBehaviour wallAvoidSteeringBehaviour;
        [System.NonSerialized]
        public CohesionSteeringBehaviour cohesionSteeringBehaviour;
        [System.NonSerialized]
        public SeperationSteeringBehaviour seperationSteeringBehaviour;
        [System.NonSerialized]
        public SteeringWeightBehaviour weightedSteeringBehaviour;
        [System.NonSerialized]
        public List<GameObject> ignoreCharacterObjects;
        /// <summary>
        /// Null means there is nothing to act on, and Update then does nothing but clear it; only
        /// CommonPostInternalUpdate sets it to a value.
        /// </summary>
        [System.NonSerialized]
        protected MatchCharacterAIBehaviourUpdateData updateData;

        /// <summary>
        /// Chooses what Update computes: true runs only the face behaviour, false only the weighted
        /// blend. The Face* methods set it and CommonPreInternalUpdate clears it each pass.
        /// </summary>
        public bool isFaceSteering = false;

        /// <summary>
        /// Used for sprinting, the turn factor, the gizmo and DistanceToTargetPosition; only
        /// SetTargetPosition changes it here.
        /// </summary>
        public Vector3 targetPosition = Vector3.zero;
        public Vector3 targetDirection = Vector3.zero;
        /// <summary>
        /// Must run after MatchManager.Instance and MatchCoachManager.Instance exist. character is
        /// fetched first because every later lookup reads its team, side, transform and steering
        /// entity.
        /// </summary>
        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();
            currentTransform = character.currentTransform;
            matchManager = MatchManager.Instance;
            steeringSettings = matchManager.matchData.steeringSettings;
            decisionSettings = matchManager.matchData.decisionSettings;
            
            var coachManager = MatchCoachManager.Instance;
            coach = coachManager.GetTeamCoach(character.teamType);
            // The goal from GetGoal for the character's side is the one it defends; the attack
            // goal comes from GetAttackGoal for the same side.
            defendGoalTransform = matchManager.GetGoal(character.sideType).currentTransform;
            attackGoalTransform = matchManager.GetAttackGoal(character.sideType).currentTransform;
            Dictionary<Rigidbody, SteeringEntity> entities = matchManager.matchData.steeringEntities;

            // Every behaviour acts on the same character.steeringEntity, so they all steer one
            // body.
            pursueSteeringBehaviour = new PursueSteeringBehaviour(character.steeringEntity, steeringSettings.pursueWithinDistance, steeringSettings.pursueMaxPredictionTime, steeringSettings.moveFactor);
            faceSteeringBehaviour = new FaceSteeringBehaviour(character.steeringEntity, steeringSettings.faceAngleLimit, steeringSettings.moveFactor);
            fleeSteeringBehaviour = new FleeSteeringBehaviour(character.steeringEntity, steeringSettings.fleeWithinDistance, steeringSettings.moveFactor);
            seekSteeringBehaviour = new SeekSteeringBehaviour(character.steeringEntity, steeringSettings.seekWithinDistance, steeringSettings.moveFactor);
            characterAvoidSteeringBehaviour = new CollisionAvoidSteeringBehaviour(character.steeringEntity, steeringSettings.collisionAvoidNearDistance, steeringSettings.collisionAvoidSeparationDistance, steeringSettings.collisionAvoidWithinDistance, GameLayerMask.character);
            wallAvoidSteeringBehaviour = new ObstacleAvoidanceSteeringBehaviour(character.steeringEntity, steeringSettings.wallAvoidForwardNearDistance, steeringSettings.wallAvoidSideNearDistance, steeringSettings.wallAvoidSideNearAngle, steeringSettings.wallAvoidSeparationDistance, GameLayerMask.wall, steeringSettings.collisionAvoidWithinDistance,  steeringSettings.moveFactor);
            wanderSteeringBehaviour = new WanderSteeringBehaviour(character.steeringEntity, steeringSettings.wanderJitter, steeringSettings.wanderRadius, steeringSettings.wanderDistance);
            cohesionSteeringBehaviour = new CohesionSteeringBehaviour(character.steeringEntity, steeringSettings.cohesionNearDistance, steeringSettings.cohesionWithinDistance, GameLayerMask.character, steeringSettings.moveFactor);
            seperationSteeringBehaviour = new SeperationSteeringBehaviour(character.steeringEntity, steeringSettings.seperationNearDistance, steeringSettings.seperationWithinDistance, GameLayerMask.character, steeringSettings.moveFactor);
            ignoreCharacterObjects = characterAvoidSteeringBehaviour.ignoreObjects;
            
            // The Rigidbody-to-SteeringEntity lookup from match data goes to pursue, character
            // avoidance and cohesion; separation is instead limited by the opponent side's tag.
            pursueSteeringBehaviour.entities = entities;
            characterAvoidSteeringBehaviour.entities = entities;
            cohesionSteeringBehaviour.entities = entities;
            seperationSteeringBehaviour.tagName = character.OpponentSideTagName;

            // The weighted blend starts with no behaviours; they are added during each decision
            // pass.
            weightedSteeringBehaviour = new SteeringWeightBehaviour();
            SetSteeringBehaviourValues();
        }

        /// <summary>
        /// Reapplies settings and weights from steeringSettings on every pass (from
        /// CommonPreInternalUpdate), so values changed during the previous pass are reset. An
        /// example is the face angle set to shootAngleMin by FaceAttackGoalDirection. Overrides
        /// should call this base first, then adjust.
        /// </summary>
        protected virtual void SetSteeringBehaviourValues()
        {
            seekSteeringBehaviour.withinDistance = steeringSettings.seekWithinDistance;
            pursueSteeringBehaviour.withinDistance = steeringSettings.pursueWithinDistance;
            pursueSteeringBehaviour.maxPredictionTime = steeringSettings.pursueMaxPredictionTime;
            wanderSteeringBehaviour.jitter = steeringSettings.wanderJitter;
            wanderSteeringBehaviour.radius = steeringSettings.wanderRadius;
            wanderSteeringBehaviour.distance = steeringSettings.wanderDistance;
            cohesionSteeringBehaviour.nearDistance = steeringSettings.cohesionNearDistance;
            cohesionSteeringBehaviour.withinDistance = steeringSettings.cohesionWithinDistance;
            fleeSteeringBehaviour.withinDistance = steeringSettings.fleeWithinDistance;fleeSteeringBehaviour.useWithinDistance = true;
            // Only the wall-avoid look-ahead distances scale with move speed. For example, a
            // forward near distance of 4 with a NormalizedMoveSpeed of 0.5 gives 2. Every other
            // distance is used as configured.
            var moveFactor = character.NormalizedMoveSpeed;
            wallAvoidSteeringBehaviour.forwardNearDistance = steeringSettings.wallAvoidForwardNearDistance * moveFactor;
            wallAvoidSteeringBehaviour.sideNearDistance = steeringSettings.wallAvoidSideNearDistance * moveFactor;
            wallAvoidSteeringBehaviour.sideNearAngle = steeringSettings.wallAvoidSideNearAngle;
            wallAvoidSteeringBehaviour.avoidDistance = steeringSettings.wallAvoidDistance;
            characterAvoidSteeringBehaviour.nearDistance = steeringSettings.collisionAvoidNearDistance;
            characterAvoidSteeringBehaviour.seperationDistance = steeringSettings.collisionAvoidSeparationDistance;
            faceSteeringBehaviour.withinAngle = steeringSettings.faceAngleLimit;

            // Weights are fixed here rather than read from settings; wander gets weight 0, so
            // adding it to the blend has no effect unless a subclass changes that.
            weightedSteeringBehaviour.totalWeight = 2;
            wallAvoidSteeringBehaviour.weight = 2.5f;
            faceSteeringBehaviour.weight = 0.5f;
            seekSteeringBehaviour.weight = 2f;
            pursueSteeringBehaviour.weight = 1;
            fleeSteeringBehaviour.weight = 0.5f;
            characterAvoidSteeringBehaviour.weight = 1.2f;
            wanderSteeringBehaviour.weight = 0;
        }

        /// <summary>
        /// Ignored objects stay ignored by character avoidance until CommonPreInternalUpdate clears
        /// the list on the next pass.
        /// </summary>
        public void AddIgnoreAvoidObject(GameObject gameObject)
        {
            characterAvoidSteeringBehaviour.AddIgnoreObject(gameObject);
        }

        public void AddIgnoreAvoidObjects(IEnumerable<GameObject> objects)
        {
            characterAvoidSteeringBehaviour.AddRangeIgnoreObjects(objects);
        }

        /// <summary>
        /// Ignores, for character avoidance, every collider within withinDistance of transform on
        /// layerMask, triggers included. A null or empty tagName accepts every hit; otherwise only
        /// objects with that tag are added.
        /// </summary>
        public void AddIgnoreAvoidObjectsAroundTransform(Transform transform, LayerMask layerMask, string tagName, float withinDistance)
        {
            // Shared buffer: OverlapSphereNonAlloc writes at most its length, so hits beyond that
            // are dropped, and its contents are only valid until the next query using it.
            var colliderBuffers = PhysicsUtil.colliderBuffer;
            var overlappingCount = Physics.OverlapSphereNonAlloc(transform.position, withinDistance, colliderBuffers, layerMask, QueryTriggerInteraction.Collide);
            for (var i = 0; i < overlappingCount; i++)
            {
                var overlappingCollider = colliderBuffers[i];
                var gameObject = overlappingCollider.gameObject;
                if (string.IsNullOrEmpty(tagName) || gameObject.CompareTag(tagName))
                {
                    characterAvoidSteeringBehaviour.AddIgnoreObject(gameObject);
                }
            }
        }

        /// <summary>
        /// The list includes this character's own object as well.
        /// </summary>
        public void AddIgnoreAvoidObjectsAllCharacters()
        {
            AddIgnoreAvoidObjects(matchManager.characters.Select(x => x.gameObject));
        }

        /// <summary>
        /// Runs every frame, separately from the decision pass that fills updateData.
        /// </summary>
        protected virtual void Update()
        {
            // A movement lock discards the current decision, so after the lock a new pass must
            // store data before the character moves again.
            if (character.isMovementLocked || updateData == null)
            {
                ResetUpdateData();
                return;
            }

            // Kick charging begins once, then updates every frame while shouldChargeKick stays
            // true, and ends on the first frame the flag is false while still powering.
            if (updateData.shouldChargeKick)
            {
                if (!character.isKickPowering)
                {
                    character.KickPowerUpStart();
                }
                character.KickPowerUpUpdate();
            }
            else
            {
                if (character.isKickPowering)
                {
                    character.KickPowerUpEnd();
                }
            }

            var steeringForce = Vector3.zero;
            var faceDirectionForce = Vector3.zero;

            // Forces are cleared before computing so nothing carries over from last frame; at most
            // one of the two results below is non-zero.
            faceSteeringBehaviour.ClearForces();
            weightedSteeringBehaviour.ClearForces();
            if (isFaceSteering) {
                //Face
	            faceDirectionForce = faceSteeringBehaviour.GetSteering(faceDirectionForce);
            } else {
                //  WSB
	            steeringForce = weightedSteeringBehaviour.GetSteering(steeringForce);
            }

            MoveBySteering(steeringForce, faceDirectionForce, updateData.shouldSprint, updateData.movementFactor);
        }

        /// <summary>
        /// Priority is facing first, then steering, then stopping. Facing in place ends movement
        /// and sprint. A zero force in both cases also ends movement and sprint.
        /// </summary>
        protected virtual void MoveBySteering(Vector3 steeringForce, Vector3 faceDirectionForce, bool shouldSprint, float movementFactor)
        {
            if (faceDirectionForce != Vector3.zero)
            {
                character.MovementEnd();
                character.SetSprintOff();
                character.FaceTowardsDirection(faceDirectionForce);
            }
            else if (steeringForce != Vector3.zero)
            {
                if (shouldSprint)
                {
                    character.AttemptSprintToTarget(targetPosition);
                }
                else
                {
                    character.SetSprintOff();
                }

                // The turn factor is scaled by movementFactor, e.g. a turn factor of 0.8 and a
                // movementFactor of 0.5 give 0.4.
                var turnFactor = character.CalculateTurnFactor(steeringForce, targetPosition);
                character.MoveTowardsSteerForce(steeringForce, turnFactor * movementFactor);
            }
            else
            {
                character.MovementEnd();
                character.SetSprintOff();
            }
        }

        #region Virtual Methods.

        protected virtual void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(targetPosition, 0.1f);
        }

        /// <summary>
        /// Runs the checks in a fixed order: conditions first, then ability checks. It returns true
        /// at the first check that reports true, so later checks are skipped. With a skill active,
        /// the general skill-opportunity check comes before the ability-specific group, and SONIC
        /// has none. Without an active skill, only the pickup opportunity is checked.
        /// </summary>
        protected virtual bool CheckForCommonBehaviourOverride(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            //  Condition check
            if (MatchCharacterConditionCommon.CheckForSleepyWithBall(this, behaviourData))
            {
                return true;
            }
            if (MatchCharacterConditionCommon.CheckForSleepyWithoutBall(this, behaviourData))
            {
                return true;
            }
            if (MatchCharacterConditionCommon.CheckForConfusedWithBall(this, behaviourData))
            {
                return true;
            }
            if (MatchCharacterConditionCommon.CheckForClumsyWithBall(this, behaviourData))
            {
                return true;
            }
            if (MatchCharacterConditionCommon.CheckForLazyWithBall(this, behaviourData))
            {
                return true;
            }

            if (character.isSkillActive)
            {
                var abilityType = character.characterSettings.ability;
                if (MatchCharacterAbilityBehaviourCommon.CheckForSkillOpportunity(this, behaviourData))
                {
                    return true;
                }
                switch (abilityType)
                {
                    case MatchCharacterAbilityType.BIG_BOY:
                    case MatchCharacterAbilityType.FIRE_BALL:
                    case MatchCharacterAbilityType.MOGMOBILE:
                    case MatchCharacterAbilityType.HURRICANE:
                    case MatchCharacterAbilityType.FUR_BALL:
                    case MatchCharacterAbilityType.INVINCIBLE:
                        if (MatchCharacterAbilityBehaviourCommon.CheckForAggressiveWithBall(this, behaviourData))
                        {
                            return true;
                        }
                        if (MatchCharacterAbilityBehaviourCommon.CheckForAggressiveWithoutBall(this, behaviourData))
                        {
                            return true;
                        }
                        break;
                    case MatchCharacterAbilityType.BOO:
                    case MatchCharacterAbilityType.TOXIC_SPLAT:
                        if (MatchCharacterAbilityBehaviourCommon.CheckForPassiveWithBall(this, behaviourData))
                        {
                            return true;
                        }
                        if (MatchCharacterAbilityBehaviourCommon.CheckForPassiveWithoutBall(this, behaviourData))
                        {
                            return true;
                        }
                        break;
                    case MatchCharacterAbilityType.SONIC:
                        //  Dont do anything for sonic.
                        break;
                }
            }
            else
            {
                if (MatchCharacterAbilityBehaviourCommon.CheckForPickupOpportunity(this, behaviourData))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both are applied on every post pass, whatever the pass decided; CommonPostInternalUpdate
        /// calls this before it adds the avoidance behaviours.
        /// </summary>
        protected virtual void ApplyCommonConditionBehaviourOverride(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            MatchCharacterConditionCommon.ApplyLazyWithoutBall(this, behaviourData);
            MatchCharacterConditionCommon.ApplyConfusedWithBall(this, behaviourData);
        }

        #endregion

        #region FaceDirection Methods.

        /// <summary>
        /// Unlike the other Face methods, this also cancels kick charging and sprinting. The target
        /// is the current direction, so the character simply holds its facing.
        /// </summary>
        public void FaceForwardDirection(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            behaviourData.shouldChargeKick = false;
            behaviourData.shouldSprint = false;
            isFaceSteering = true;
            faceSteeringBehaviour.withinAngle = steeringSettings.faceAngleLimit;
            faceSteeringBehaviour.facingDirection = 1;
            faceSteeringBehaviour.targetDirection = character.currentDirection;
        }

        /// <summary>
        /// Height is removed so the character turns only on the ground plane toward the ball.
        /// </summary>
        public void FaceBallDirection(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var ballPosition = matchManager.BallPosition;
            var ballDirection = ballPosition - character.currentPosition;
            ballDirection.y = 0;
            ballDirection.Normalize();
			isFaceSteering = true;
            faceSteeringBehaviour.withinAngle = steeringSettings.faceAngleLimit;
            faceSteeringBehaviour.facingDirection = 1;
            faceSteeringBehaviour.targetDirection = ballDirection;
        }

        /// <summary>
        /// Unlike FaceBallDirection, the height difference is kept in the direction before
        /// normalizing.
        /// </summary>
        public void FaceCharacterDirection(MatchCharacterAIBehaviourUpdateData behaviourData, MatchCharacter targetCharacter)
        {
            var targetDirection = (targetCharacter.currentPosition - character.currentPosition).normalized;
        	isFaceSteering = true;
            faceSteeringBehaviour.withinAngle = steeringSettings.faceAngleLimit;
            faceSteeringBehaviour.facingDirection = 1;
            faceSteeringBehaviour.targetDirection = targetDirection;
        }

        /// <summary>
        /// Uses decisionSettings.shootAngleMin as the facing tolerance instead of faceAngleLimit;
        /// SetSteeringBehaviourValues restores faceAngleLimit on the next pass.
        /// </summary>
        public void FaceAttackGoalDirection(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var targetDirection = attackGoalTransform.position - character.currentPosition;
            targetDirection.y = character.currentPosition.y;
            targetDirection.Normalize();
            faceSteeringBehaviour.withinAngle = decisionSettings.shootAngleMin;
			isFaceSteering = true;
            faceSteeringBehaviour.facingDirection = 1;
            faceSteeringBehaviour.targetDirection = targetDirection;
        }

        public void  FaceDefendGoalDirection(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var targetDirection = defendGoalTransform.position - character.currentPosition;
            targetDirection.y = character.currentPosition.y;
            targetDirection.Normalize();
            faceSteeringBehaviour.withinAngle = decisionSettings.shootAngleMin;
			isFaceSteering = true;
            faceSteeringBehaviour.facingDirection = 1;
            faceSteeringBehaviour.targetDirection = targetDirection;
        }

        #endregion

        /// <summary>
        /// Clearing this makes Update stop acting on the last decision until
        /// CommonPostInternalUpdate stores a new one.
        /// </summary>
        protected void ResetUpdateData()
        {
            updateData = null;
        }

        public void SetTargetPosition(Vector3 position)
        {
            targetPosition = position;
        }

        public void SetTargetDirection(Vector3 direction)
        {
            targetDirection = direction;
        }

        /// <summary>
        /// Returns false, and clears updateData, when the match has no current ball; the caller
        /// should then skip the pass. Otherwise it resets values, empties the blend, turns face
        /// steering off and rebuilds the avoid-ignore list.
        /// </summary>
        protected bool CommonPreInternalUpdate()
        {
            if (!matchManager.HasCurrentBall)
            {
                ResetUpdateData();
                return false;
            }

            SetSteeringBehaviourValues();
            weightedSteeringBehaviour.RemoveAll();
            isFaceSteering = false;
            characterAvoidSteeringBehaviour.ClearIgnoreObjects();
            // A character with BOO active is added to the ignore list, so avoidance does not steer
            // around it.
            if (matchManager.GetCharacterWithActiveSpecialAbility(MatchCharacterAbilityType.BOO, out var booCharacter))
            {
                AddIgnoreAvoidObject(booCharacter.gameObject);
            }

            return true;
        }

        /// <summary>
        /// Call after the pass has filled the blend: storing behaviourData at the end is what lets
        /// Update act on it.
        /// </summary>
        protected void CommonPostInternalUpdate(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            ApplyCommonConditionBehaviourOverride(behaviourData);
            if (behaviourData.useWallAvoid)
            {
                // Wall avoidance is inserted at index 0, so it always comes ahead of the pass's
                // own behaviours in the blend.
                weightedSteeringBehaviour.Insert(0, wallAvoidSteeringBehaviour);
            }
            // Character avoidance is skipped when IsNearWall reports true with 3, so it is only
            // added away from walls.
            if (behaviourData.useCharacterAvoid && !MatchCharacterUtil.IsNearWall(character, 3))
            {
                weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);
            }

            updateData = behaviourData;
        }

        /// <summary>
        /// Goalies get 0. Any other character is treated as a FieldCharacter, so it must be one.
        /// For example, a defender with maxShootRange 10 and an active SONIC maxShootRangeFactor of
        /// 1.5 gets 15.
        /// </summary>
        public float FinalMaxShootRange
        {
            get
            {
                if (character.IsPositionGoalie)
                {
                    return 0;
                }
                var fieldCharacter = character as FieldCharacter;
                float shootRange;
                if (fieldCharacter.roleType == FieldRoleType.ATTACKER)
                {
                    shootRange = decisionSettings.attackerSettings.maxShootRange;
                }
                else
                {
                    shootRange = decisionSettings.defenderSettings.maxShootRange;
                }
                float factor = 1;
                if (fieldCharacter.IsSkillActive(MatchCharacterAbilityType.SONIC))
                {
                    var superShootSettings = matchManager.matchData.abilitySettings.sonicSettings;
                    factor *= superShootSettings.maxShootRangeFactor;
                }

                return shootRange * factor;
            }
        }

        /// <summary>
        /// Straight-line distance in 3D, so height differences count.
        /// </summary>
        public float DistanceToTargetPosition
        {
            get
            {
                return Vector3.Distance(character.currentPosition, targetPosition);
            }
        }

        public MonoBehaviour MonoBehaviour => this;
    }
}
