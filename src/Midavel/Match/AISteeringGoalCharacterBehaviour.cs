/*
 * Drives an AI match character by merging several steering behaviours into one weighted force and
 * turning that force into movement each frame. Startup must run first: it resolves the character,
 * the match settings and the character's own goal, builds every steering behaviour from those
 * settings, and gives the match's steering entity list to the pursue and character-avoid
 * behaviours. CommonPreInternalUpdate re-applies settings and clears the weighted set, face mode
 * and ignore list. CommonPostInternalUpdate stores the update data that Update later reads. Update
 * does nothing while that data is null or the character's movement is locked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public abstract class AISteeringGoalCharacterBehaviour : MatchCharacterBehaviour
    {
        /// <summary>
        /// Taken from MatchManager.Instance in Startup; the goal lookup, the settings and the
        /// all-characters ignore helper all read from it.
        /// </summary>
        public MatchManager matchManager;
        public Transform goalTransform;

        [System.NonSerialized]
        public MatchSteeringSettingData steeringSettings;

        [System.NonSerialized]
        public MatchDecisionSettingsData decisionSettings;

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

        public SteeringWeightBehaviour weightedSteeringBehaviour;

        [System.NonSerialized]
        public List<GameObject> ignoreCharacterObjects;

        /// <summary>
        /// Movement parameters (sprint flag and movement factor) stored by
        /// CommonPostInternalUpdate. A null value makes Update stop early and reset instead of
        /// moving.
        /// </summary>
        [System.NonSerialized]
        protected MatchCharacterAIBehaviourUpdateData updateData;

        //
        // Fields
        //

        public bool isFaceSteering = false;
        /// <summary>
        /// Copied from the character in Startup.
        /// </summary>
        public Transform currentTransform;

        //
        // Positions
        //

        public Vector3 targetPosition;
        /// <summary>
        /// Passed to the character as the facing hint while it moves along a steering force.
        /// </summary>
        public Vector3 targetDirection;

        //
        // Startup & Shutdown
        //

        public override void Startup()
        {
            // Must come first, because every later step reads the character's transform, steering
            // entity, side or speed.
            character = GetComponent<MatchCharacter>();
            currentTransform = character.currentTransform;
            matchManager = MatchManager.Instance;

            steeringSettings = matchManager.matchData.steeringSettings;
            decisionSettings = matchManager.matchData.decisionSettings;

            // Each character is given the goal that belongs to its own side type, as looked up by
            // MatchManager.GetGoal.
            goalTransform = matchManager.GetGoal(character.sideType).currentTransform;

            var steeringEntities = matchManager.matchData.steeringEntities;

            pursueSteeringBehaviour = new PursueSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.pursueWithinDistance,
                    steeringSettings.pursueMaxPredictionTime,
                    steeringSettings.moveFactor);

            faceSteeringBehaviour = new FaceSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.faceAngleLimit,
                    steeringSettings.moveFactor);

            fleeSteeringBehaviour = new FleeSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.fleeWithinDistance,
                    steeringSettings.moveFactor);

            seekSteeringBehaviour = new SeekSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.seekWithinDistance,
                    steeringSettings.moveFactor);

            // Character avoidance queries the character layer, while wall avoidance below queries
            // the wall layer. Both get their distances from the same settings object.
            characterAvoidSteeringBehaviour = new CollisionAvoidSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.collisionAvoidNearDistance,
                    steeringSettings.collisionAvoidSeparationDistance,
                    steeringSettings.collisionAvoidWithinDistance,
                    GameLayerMask.character);

            // The wall-avoid behaviour also receives collisionAvoidWithinDistance as its within
            // distance, so both avoidance behaviours share one reach setting.
            wallAvoidSteeringBehaviour = new ObstacleAvoidanceSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.wallAvoidForwardNearDistance,
                    steeringSettings.wallAvoidSideNearDistance,
                    steeringSettings.wallAvoidSideNearAngle,
                    steeringSettings.wallAvoidSeparationDistance,
                    GameLayerMask.wall,
                    steeringSettings.collisionAvoidWithinDistance,
                    steeringSettings.moveFactor);

            wanderSteeringBehaviour = new WanderSteeringBehaviour(
                    character.steeringEntity,
                    steeringSettings.wanderJitter,
                    steeringSettings.wanderRadius,
                    steeringSettings.wanderDistance);

            // Holds the list returned by the character-avoid behaviour's ignoreObjects at startup.
            ignoreCharacterObjects = characterAvoidSteeringBehaviour.ignoreObjects;

            // Both behaviours are given the same entity collection from the match data, so they
            // look at the same set of steering entities.
            pursueSteeringBehaviour.entities = steeringEntities;
            characterAvoidSteeringBehaviour.entities = steeringEntities;

            // Starts with nothing added. CommonPreInternalUpdate calls RemoveAll before each
            // decision, so behaviours have to be added again on every cycle.
            weightedSteeringBehaviour = new SteeringWeightBehaviour();

            // Applies the speed-scaled distances and the weights straight away, so the behaviours
            // are configured even before the first pre-update.
            SetSteeringBehaviourValues();
        }

        /// <summary>
        /// Re-run on every CommonPreInternalUpdate so the wall-avoid look-ahead follows the
        /// character's current speed. Example: wallAvoidForwardNearDistance 4 with
        /// NormalizedMoveSpeed 0.5 gives forwardNearDistance 2. The other values are copied
        /// unchanged from the settings.
        /// </summary>
        protected virtual void SetSteeringBehaviourValues()
        {
            seekSteeringBehaviour.withinDistance = steeringSettings.seekWithinDistance;

            pursueSteeringBehaviour.withinDistance = steeringSettings.pursueWithinDistance;
            pursueSteeringBehaviour.maxPredictionTime = steeringSettings.pursueMaxPredictionTime;

            wanderSteeringBehaviour.jitter = steeringSettings.wanderJitter;
            wanderSteeringBehaviour.radius = steeringSettings.wanderRadius;
            wanderSteeringBehaviour.distance = steeringSettings.wanderDistance;

            float normalizedMoveSpeed = character.NormalizedMoveSpeed;
            wallAvoidSteeringBehaviour.forwardNearDistance = steeringSettings.wallAvoidForwardNearDistance * normalizedMoveSpeed;
            wallAvoidSteeringBehaviour.sideNearDistance = steeringSettings.wallAvoidSideNearDistance * normalizedMoveSpeed;
            wallAvoidSteeringBehaviour.sideNearAngle = steeringSettings.wallAvoidSideNearAngle;
            wallAvoidSteeringBehaviour.avoidDistance = steeringSettings.wallAvoidDistance;

            characterAvoidSteeringBehaviour.nearDistance = steeringSettings.collisionAvoidNearDistance;
            characterAvoidSteeringBehaviour.seperationDistance = steeringSettings.collisionAvoidSeparationDistance;

            faceSteeringBehaviour.withinAngle = steeringSettings.faceAngleLimit;

            // Unlike the distances, the weights are fixed constants here rather than settings, so
            // a subclass changes them by overriding this method. Wall avoidance gets the largest
            // weight (2.5) and wander gets 0.
            weightedSteeringBehaviour.totalWeight = 2.0f;
            wallAvoidSteeringBehaviour.weight = 2.5f;
            faceSteeringBehaviour.weight = 0.5f;
            seekSteeringBehaviour.weight = 2.0f;
            pursueSteeringBehaviour.weight = 1.0f;
            fleeSteeringBehaviour.weight = 0.5f;
            characterAvoidSteeringBehaviour.weight = 0.75f;
            wanderSteeringBehaviour.weight = 0.0f;
        }

        public void AddIgnoreAvoidObject(GameObject gameObject)
        {
            characterAvoidSteeringBehaviour.AddIgnoreObject(gameObject);
        }

        public void AddIgnoreAvoidObjects(IEnumerable<GameObject> objects)
        {
            characterAvoidSteeringBehaviour.AddRangeIgnoreObjects(objects);
        }

        /// <summary>
        /// Uses the shared PhysicsUtil collider buffer through a non-allocating overlap query. Any
        /// colliders beyond the buffer's length are dropped, and trigger colliders are ignored. A
        /// null or empty tagName adds every hit object, while any other value keeps only objects
        /// with that tag.
        /// </summary>
        public void AddIgnoreAvoidObjectsAroundTransform(Transform transform, LayerMask layerMask, string tagName, float withinDistance)
        {
            var colliderBuffer = PhysicsUtil.colliderBuffer;
            int count = UnityEngine.Physics.OverlapSphereNonAlloc(transform.position, withinDistance, colliderBuffer, layerMask, QueryTriggerInteraction.Ignore);

            for(int i = 0; i < count; i += 1)
            {
                Collider collider = colliderBuffer[i];
                GameObject gameObject = collider.gameObject;

                if(string.IsNullOrEmpty(tagName) || gameObject.CompareTag(tagName))
                    characterAvoidSteeringBehaviour.AddIgnoreObject(gameObject);
            }
        }

        /// <summary>
        /// The list comes from every character in the match manager, with no filter, so this
        /// character is included if it is listed there.
        /// </summary>
        public void AddIgnoreAvoidObjectsAllCharacters()
        {
            AddIgnoreAvoidObjects(matchManager.characters.Select(x => x.gameObject));
        }

        /// <summary>
        /// Exposes this component as a plain MonoBehaviour.
        /// </summary>
        public UnityEngine.MonoBehaviour MonoBehaviour
        {
            get { return this; }
        }

        //
        // Update & Movement
        //

        protected void MoveBySteering(Vector3 steeringForce, Vector3 faceDirectionForce, bool shouldSprint, float movementFactor)
        {
            // A face force takes priority over a steering force. The character stops, drops its
            // sprint and turns in place, and the steering force is ignored for that frame.
            if(faceDirectionForce != Vector3.zero)
            {
                character.MovementEnd();
                character.SetSprintOff();

                character.FaceTowardsDirection(faceDirectionForce);
            }
            else if(steeringForce != Vector3.zero)
            {
                // Sprinting is attempted toward targetPosition, not along the steering force.
                if(shouldSprint)
                    character.AttemptSprintToTarget(targetPosition);
                else
                    character.SetSprintOff();

                // The forward factor from the character scales the caller's movement factor.
                // Example: a movementFactor of 0.8 with a forwardFactor of 0.5 moves the character
                // at factor 0.4.
                float forwardFactor = character.CalculateForwardFactor(steeringForce, targetPosition);

                character.MoveTowardsSteerForce(steeringForce, targetDirection, movementFactor * forwardFactor);
            }
            else
            {
                // With neither force set, the character stops and sprint is turned off.
                character.MovementEnd();
                character.SetSprintOff();
            }
        }

        protected virtual void Update()
        {
            // Clears the stored data while movement is locked, so a fresh CommonPostInternalUpdate
            // is needed before the character moves again.
            if(character.isMovementLocked || updateData == null)
            {
                ResetUpdateData();
                return;
            }

            Vector3 steeringForce = Vector3.zero;
            Vector3 faceDirectionForce = Vector3.zero;

            // Forces are cleared before sampling so nothing carries over from the previous frame.
            faceSteeringBehaviour.ClearForces();
            weightedSteeringBehaviour.ClearForces();

            // Only one of the two forces is ever computed, so MoveBySteering sees either a face
            // force or a steering force but never both.
            if(isFaceSteering)
                faceDirectionForce = faceSteeringBehaviour.GetSteering(faceDirectionForce);
            else
                steeringForce = weightedSteeringBehaviour.GetSteering(steeringForce);

            MoveBySteering(steeringForce, faceDirectionForce, updateData.shouldSprint, updateData.movementFactor);
        }
         
        //
        // Pre/Post Update
        //

        protected bool CommonPreInternalUpdate()
        {
            // Without a ball, the stored update data is dropped and false is returned, and the
            // steering state is left as it was.
            if(!matchManager.HasCurrentBall)
            {
                ResetUpdateData();
                return false;
            }

            // Order matters: values are refreshed, then the weighted set is emptied, face mode is
            // turned off and the avoid ignore list is cleared, so each decision cycle builds its
            // steering from scratch.
            SetSteeringBehaviourValues();
            weightedSteeringBehaviour.RemoveAll();
            isFaceSteering = false;
            characterAvoidSteeringBehaviour.ClearIgnoreObjects();

            return true;
        }

        protected void CommonPostInternalUpdate(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Stores the decision result that Update uses on the following frames until it is
            // reset.
            updateData = behaviourData;
        }

        //
        // Debug
        //

        protected virtual void OnDrawGizmosSelected()
        {
            // Marks the current target position in the editor when the object is selected.
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(targetPosition, 0.1f);
        }

        //
        // Reset
        //

        protected void ResetUpdateData()
        {
            // A null value halts steering in Update until new data is stored.
            updateData = null;
        }

        //
        // Targets
        //

        public void SetTargetPosition(Vector3 position)
        {
            targetPosition = position;
        }

        public void SetTargetDirection(Vector3 direction)
        {
            targetDirection = direction;
        }
    }
}
