/*
 * Drives each character's celebration after its team scores. The character whose followCharacter
 * is itself is the leader. It becomes kinematic, plays a random celebrate pose and, after
 * waitTime, walks to a point at local z 4 in front of its side's goal, then turns to face opposite
 * the goal's forward. Every other character first chases the leader, then after one second takes
 * its slot in the shared steering formation. Startup builds and weights the steering behaviours,
 * Update combines them each frame, and OnGetUpComplete releases the movement lock set when a
 * fallen character stands up.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterGoalWinBehaviour : MatchCharacterBehaviour
    {
        /// <summary>
        /// Shared formation that followers reserve slots in; the leader doesn't use it.
        /// </summary>
        public SteeringFormation formation;
        /// <summary>
        /// The leader; set to the character itself for the leader and to the leader for every
        /// follower.
        /// </summary>
        public MatchCharacter followCharacter;

        protected SteeringFormationPoint formationPoint;
        protected MatchManager matchManager;

        [System.NonSerialized]
        protected FaceSteeringBehaviour faceSteeringBehaviour;
        [System.NonSerialized]
        protected SeekSteeringBehaviour seekSteeringBehaviour;
        [System.NonSerialized]
        protected CollisionAvoidSteeringBehaviour avoidObstacleSteeringBehaviour;
        [System.NonSerialized]
        protected SeperationSteeringBehaviour seperationSteeringBehaviour;
        [System.NonSerialized]
        protected ObstacleAvoidanceSteeringBehaviour wallAvoidSteeringBehaviour;
        [System.NonSerialized]
        protected WanderSteeringBehaviour wanderSteeringBehaviour;

        public SteeringWeightBehaviour weightedSteeringBehaviour;

        /// <summary>
        /// Seconds the leader stands still in its pose before it starts moving; followers don't
        /// wait on it.
        /// </summary>
        public float waitTime = 1.0f;
        /// <summary>
        /// Seconds since the behaviour started, advanced every frame in Update. It also moves
        /// followers from chasing the leader to their formation slots after 1 s.
        /// </summary>
        public float passedTime;

        public bool isLeader;
        /// <summary>
        /// World point and heading the leader walks to and then faces, fixed in Startup from the
        /// goal transform.
        /// </summary>
        public Vector3 leaderTargetPosition;
        public Vector3 leaderTargetDirection;

        MatchCharacterCelebrateType poseType;
        bool hasMoved;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.isInvulnerable = true;
            character.isSkillChargingEnabled = false;
            character.MovementEnd();

            matchManager = MatchManager.Instance;

            var steeringEntities = matchManager.matchData.steeringEntities;
            var steeringSettings = matchManager.matchData.steeringSettings;

            faceSteeringBehaviour = new FaceSteeringBehaviour(character.steeringEntity, steeringSettings.faceAngleLimit, steeringSettings.moveFactor);
            seekSteeringBehaviour = new SeekSteeringBehaviour(character.steeringEntity, steeringSettings.seekWithinDistance, steeringSettings.moveFactor);
            avoidObstacleSteeringBehaviour = new CollisionAvoidSteeringBehaviour(character.steeringEntity, steeringSettings.collisionAvoidNearDistance, steeringSettings.collisionAvoidSeparationDistance, steeringSettings.collisionAvoidWithinDistance, GameLayerMask.character);
            seperationSteeringBehaviour = new SeperationSteeringBehaviour(character.steeringEntity, steeringSettings.seperationNearDistance, steeringSettings.seperationWithinDistance, GameLayerMask.character, steeringSettings.moveFactor);
            wallAvoidSteeringBehaviour = new ObstacleAvoidanceSteeringBehaviour(character.steeringEntity, steeringSettings.wallAvoidForwardNearDistance, steeringSettings.wallAvoidSideNearDistance ,steeringSettings.wallAvoidSideNearAngle, steeringSettings.wallAvoidSeparationDistance, GameLayerMask.wall, steeringSettings.collisionAvoidWithinDistance, steeringSettings.moveFactor);
            wanderSteeringBehaviour = new WanderSteeringBehaviour(character.steeringEntity, steeringSettings.wanderJitter, steeringSettings.wanderRadius, steeringSettings.wanderDistance);
            weightedSteeringBehaviour = new SteeringWeightBehaviour();

            avoidObstacleSteeringBehaviour.entities = steeringEntities;
            seperationSteeringBehaviour.entities = steeringEntities;
            wallAvoidSteeringBehaviour.tagName = "Wall";
            // Weights for the weighted steering set. Update adds wall avoidance (followers after 1
            // s), collision avoidance, separation and seek. Face steering is sampled on its own
            // once the character is within 2 units of the target.
            weightedSteeringBehaviour.totalWeight = 2.0f;
            faceSteeringBehaviour.weight = 1.5f;
            wallAvoidSteeringBehaviour.weight = 2.0f;
            avoidObstacleSteeringBehaviour.weight = 0.5f;
            seperationSteeringBehaviour.weight = 0.5f;
            wanderSteeringBehaviour.weight = 0.25f;
            seekSteeringBehaviour.weight = 1.0f;

            // Leadership is decided only by comparing followCharacter with this character, so
            // exactly one character must be assigned as its own follow target.
            if(followCharacter == character)
            {
                isLeader = true;

                character.SetIsKinematic(true);

                var goal = matchManager.GetGoal(character.sideType);
                var goalTransform = goal.currentTransform;
                float spawnZ = 4.0f;

                // TransformPoint applies the goal's rotation, position and scale, so the 4 is in
                // the goal's local units along its forward axis.
                leaderTargetPosition = goalTransform.TransformPoint(new Vector3(0.0f, 0.0f, spawnZ));
                leaderTargetDirection = -goalTransform.forward;

                poseType = (MatchCharacterCelebrateType)RandomUtil.GetRange(1, 3);

                // A fallen leader stands up first with movement locked; OnGetUpComplete releases
                // the lock and plays the chosen pose.
                if(character.hasFallen)
                {
                    character.GetUpStart();
                    character.MovementLockStarted();
                }
                else
                {
                    character.ReactionCelebrateStart(poseType);
                }
            }
            else
            {
                // Each follower reserves a point in the formation here; Update reads
                // formationPoint only after the first second.
                formation.AssignObject(character.currentRigidBody, out formationPoint);

                if (character.hasFallen)
                {
                    character.GetUpStart();
                    character.MovementLockStarted();
                }
            }

            character.faceController.SetFaceMaterial(CharacterFaceTypes.HAPPY);

            // The last shooter cheers at once at full volume. Everyone else starts 0.5–1 s later
            // at 0.3–0.5 volume, and both are scaled by 0.18 on playback.
            bool isCurrentCharacter = character == matchManager.lastShootCharacter;
            float celebrateVolume = !isCurrentCharacter ? RandomUtil.GetRange(0.3f, 0.5f) : 1.0f;
            float delayTime = !isCurrentCharacter ? RandomUtil.GetRange(0.5f, 1.0f) : 0.0f;

            this.DelayedAction(delayTime, () =>
            {
                character.PlayAudio("Celebrate", celebrateVolume * 0.18f, RandomUtil.GetPitch(0.02f, 0.02f));
            });
        }

        public void OnGetUpComplete()
        {
            character.MovementLockReleased();
            
            // Only the leader plays a pose after getting up; followers just regain movement and
            // resume steering in Update.
            if(character == followCharacter)
                character.ReactionCelebrateStart(poseType);
        }

        public override void Shutdown()
        {
            character.faceController.SetDefaultFaceMaterial();

            character.isInvulnerable = false;
            character.isSkillChargingEnabled = character.teamGameData.abilitiesEnabled;
            character.MovementLockReleased();
        }

        void Update()
        {
            passedTime += UnityEngine.Time.deltaTime;

            // The leader holds its pose for waitTime. Anyone still movement-locked, such as while
            // getting up, skips steering this frame, but passedTime keeps counting.
            if ((isLeader && passedTime < waitTime) || character.isMovementLocked)
                return;

            // The set is rebuilt every frame because followers add wall avoidance only in the
            // formation phase.
            weightedSteeringBehaviour.RemoveAll();

            Vector3 targetPosition;
            Vector3 targetDirection;
            float moveFactor;

            if(isLeader)
            {
                targetPosition = leaderTargetPosition;
                targetDirection = leaderTargetDirection;
                // The leader's turn-scaled speed is raised by 20% over followers.
                moveFactor = 1.2f;
            }
            else
            {
                // For the first second followers head for the leader's current position and
                // heading. After that, e.g. at passedTime 1.2, they take their slot point and the
                // formation's forward, and Invalidate runs every frame before the slot is read.
                if(passedTime > 1.0f)
                {
                    formation.Invalidate();
                    
                    targetPosition = formationPoint.targetPoint;
                    targetDirection = formation.targetTransform.forward;

                    weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);
                }
                else
                {
                    targetPosition = followCharacter.currentTransform.position;
                    targetDirection = followCharacter.currentTransform.forward;
                }

                moveFactor = 1.0f;
            }

            seekSteeringBehaviour.targetPosition = targetPosition;
            faceSteeringBehaviour.targetDirection = targetDirection;

            weightedSteeringBehaviour.Add(avoidObstacleSteeringBehaviour);
            weightedSteeringBehaviour.Add(seperationSteeringBehaviour);
            weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            // ClearForces runs after the set is assembled and before GetSteering samples it below.
            weightedSteeringBehaviour.ClearForces();

            float targetDistance = Vector3.Distance(targetPosition, character.currentPosition);
            // Beyond 2 units the character walks on the weighted steering, its speed scaled by the
            // turn factor times moveFactor. Within 2 units it stops and only turns toward
            // targetDirection using face steering.
            if(targetDistance > 2.0f)
            {
                Vector3 steering = weightedSteeringBehaviour.GetSteering(Vector3.zero);
                float turnFactor = character.CalculateTurnFactor(steering, targetPosition);

                character.MoveTowardsSteerForce(steering, turnFactor * moveFactor);
            }
            else
            {
                Vector3 steering = faceSteeringBehaviour.GetSteering(Vector3.zero);

                character.MovementEnd();
                character.FaceTowardsDirection(steering);
            }
        }
    }
}
