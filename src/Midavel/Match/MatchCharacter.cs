/*
 * Drives one match character as a Unity component. Awake caches its transform, rigidbody, animator
 * and renderer, and Start registers the character with the match manager's pause manager and
 * steering map. Each frame runs sprint, cooldown, ignore-ball and boundary upkeep before the
 * OnUpdate hook. Movement goes through the steering helpers, which smooth the steering force, step
 * the move and turn speeds toward attribute-scaled caps, and write the transform, rigidbody,
 * cached pose and SteeringEntity together. Behaviours, timed conditions and skills are all added
 * as components: SetBehaviourState adds behaviours, AddCondition adds conditions and ActivateSkill
 * adds skills. Ball possession, kick charging, tackles and team skill charge are handled here,
 * with animator triggers and virtual hooks left for subclasses.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Midavel.Match.Replay;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
	/// <summary>
	/// Most fields below are public runtime state rather than fixed settings. The methods in this
	/// class overwrite the speed and timer fields as play goes on, so Inspector values for them act
	/// mainly as starting values.
	/// </summary>
	[SelectionBase]
	public class MatchCharacter : MonoBehaviour, IPauseable
	{
		[Space]
		public MatchSideType sideType;
		public MatchTeamType teamType;
		public MatchPositionType positionType;

		/// <summary>
		/// moveSpeed grows by FinalMoveAccel on each steering call and is capped by
		/// OnMovementSpeedChange. sprintSpeed is an extra amount that is added only while moveSpeed
		/// is positive. turningSpeed is the signed number of degrees per fixed step that
		/// MoveRotationBySpeed applies. KickPowerUpUpdate fills kickPower and chargedPower, and
		/// KickPowerUpStart resets them.
		/// </summary>
		[Space]
		public float moveSpeed;
		public float sprintSpeed;
		public float turningSpeed;
		public float kickPower;
		public float passPower;
		public float chargedPower;

		/// <summary>
		/// sprintTime measures sprint use: it rises while sprinting and falls while resting, so it
		/// is not the time left. Each cooldown counts down only while its enabled flag is false.
		/// ignoreCollideBallTime counts down while ignoreBallCollideEnabled is set. ballHoldTime
		/// counts up while hasBall is set and restarts at each pickup and release.
		/// </summary>
		[Space]
		public float sprintTime;
		public float tackleCooldownTime;
		public float trickCooldownTime;
		public float ignoreCollideBallTime;
		public float ballHoldTime;

		/// <summary>
		/// Holds the displacement from the last MovePositionBySpeed call, already scaled by the
		/// frame factor, so it is per frame, not per second. localMoveDirection is that move
		/// direction in the character's local space.
		/// </summary>
		[NonSerialized]
		public Vector3 moveVelocity;
		[NonSerialized]
		public Vector3 localMoveDirection;

		public SteeringEntity steeringEntity;

		/// <summary>
		/// isYLocked makes LateUpdate keep the transform at y = 0 with yaw only. The lock flags
		/// here are set and cleared by the matching LockStarted and LockReleased methods.
		/// </summary>
		[Space]
		public bool isYLocked = true;
		public bool isMovementLocked;
		public bool isRotationLocked;
		public bool isBehaviourLocked;
		public bool ignoreBallCollideEnabled;

		[Space]
		public bool isAttackable;
		public bool isMoving;
		public bool isShocked;
		public bool isInactive;
		public bool isInvulnerable;
		public bool isShockEnabled;
		public bool isSkillActive;
		public bool isSkillChargingEnabled = true;
		public bool isBallCollectionEnabled = true;
		public bool hasBall;
		public bool hasFallen;

		/// <summary>
		/// These two flags choose which parts of the animator's root motion OnAnimatorMove copies
		/// onto the transform and rigidbody. With both false, root motion is dropped.
		/// </summary>
		[NonSerialized]
		public bool isAnimatorDeltaPositionEnabled = true;
		[NonSerialized]
		public bool isAnimatorDeltaRotationEnabled = true;

		// TACKLING
		[Space]
		public bool isTackling;
		public bool isTackleEnabled;
		public bool isTackleActive;
		public bool isTricking;
		public bool isTrickEnabled;
		public bool isTrickActive;
		public bool isTrueTrickTackleEnabled;

		/// <summary>
		/// Lists the characters this character failed to tackle in AttemptTackle. Later
		/// AttemptTackle calls skip them.
		/// </summary>
		[NonSerialized]
		public List<MatchCharacter> ignoreTackleCharacters = new List<MatchCharacter>();

		// KICKING
		public bool isKicking;
		public bool isPassing;
		public bool isRecievingPass;

		[Space]
		public bool isKickPowering;
		public bool isPassPowering;

		// RUNNING
		public bool isTryingSprint;
		public bool isSprintEnabled;

		// AFFLICTIONS
		[Space]
		[SerializeField]
		private bool isLazy;
		[SerializeField]
		private bool isClumsy;
		[SerializeField]
		private bool isSleepy;
		[SerializeField]
		private bool isConfused;

		[NonSerialized]
		public GameObject feetObject;
		[NonSerialized]
		public GameObject leftHandObject;
		[NonSerialized]
		public GameObject rightHandObject;
		[NonSerialized]
		public GameObject leftFootObject;
		[NonSerialized]
		public GameObject rightFootObject;

		[NonSerialized]
		public MatchCharacterAbility currentSkill;
		[NonSerialized]
		public Ball currentBall;
		[NonSerialized]
		public Rigidbody currentRigidBody;
		[NonSerialized]
		public Animator currentAnimator;
		[NonSerialized]
		public Collider currentBodyCollider;
		[NonSerialized]
		public Collider[] colliders;
		[NonSerialized]
		public SkinnedMeshRenderer currentRenderer;
		[NonSerialized]
		public Material[] currentMaterials;
		[NonSerialized]
		public Transform currentTransform;
		[NonSerialized]
		public Transform originTransform;
		[NonSerialized]
		public CharacterFaceController faceController;
		[NonSerialized]
		public AudioPlayer currentAudioPlayer;
		[NonSerialized]
		public GameObject shadowObject;

		[Space]
		public Vector3 currentPosition;
		public Quaternion currentRotation;
		public Vector3 currentDirection;
		public Vector3 currentVelocity;
		public Vector3 currentAngularVelocity;

		/// <summary>
		/// Holds the recent steering forces from AddSteeringForceToQueue, at most
		/// directionAverageMaxCount of them, so heading changes are smoothed over several calls.
		/// </summary>
		private List<Vector3> averageSteeringQueue = new List<Vector3>();
		private List<MatchCharacterCondition> currentConditions = new List<MatchCharacterCondition>();
		/// <summary>
		/// Each effector list refuses duplicates and NONE-typed entries. FinalMoveSpeed averages
		/// the movement factors and FinalThreatValue combines the threat factors. The sticky list
		/// drives the animator's Sticky bool.
		/// </summary>
		private List<IMatchCharacterMovementSpeedEffector> movementSpeedEffectors = new List<IMatchCharacterMovementSpeedEffector>();
		private List<IMatchCharacterThreatEffector> threatEffectors = new List<IMatchCharacterThreatEffector>();
		private List<IMatchCharacterStickyEffector> stickyEffectors = new List<IMatchCharacterStickyEffector>();

		[NonSerialized]
		public MatchCharacterHandType currentHandType;

		/// <summary>
		/// behaviourState is the single behaviour component that SetBehaviourState keeps live. It
		/// is shut down and destroyed before a new one is added.
		/// </summary>
		protected MatchManager matchManager;
		protected MatchCharacterBehaviour behaviourState;
		
		// Events
		public event Action<MatchCharacter, bool> TackleAttempted;
		public event Action<MatchCharacter> PassRecieved;
		public event Action SkillComplete;

		// Data
		public MatchCharacterSettingData characterSettings;
		[NonSerialized]
		public MatchTeamGameData teamGameData;

		/// <summary>
		/// The matching properties build these on first use and then reuse them, so callers that
		/// pass them to queries do not create a new delegate each time.
		/// </summary>
		private Func<MatchCharacter, bool> canDetectCharacterDelegate;
		private Func<MatchCharacter, bool> isOpponentThreatDelegate;
		/// <summary>
		/// Shared predicate that keeps only characters whose isInactive flag is false.
		/// </summary>
		public static readonly Func<MatchCharacter,bool> isActiveDelegate = character => !character.isInactive;

		/// <summary>
		/// Caches components, makes per-character material copies, optionally sets up replay
		/// recording and finds attach points by child name. colliders[1] is taken as the body
		/// collider, so GetComponentsInChildren must return at least two colliders in the expected
		/// order. The five named children are expected to exist, because .gameObject is read
		/// straight from each search result.
		/// </summary>
		private void Awake()
		{
			this.matchManager = MatchManager.Instance;

			this.currentTransform = this.transform;
			this.currentAnimator = this.GetComponent<Animator>();
			this.currentRigidBody = this.GetComponent<Rigidbody>();
			this.currentRenderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
			this.faceController = this.GetComponent<CharacterFaceController>();
			this.currentAudioPlayer = this.GetComponent<AudioPlayer>();

			this.colliders = this.GetComponentsInChildren<Collider>();
			this.currentBodyCollider = this.colliders[1];

			// The face controller does not assign its own material. This handler writes the face
			// material into the copied array at faceMaterialIndex and assigns the array back to
			// the renderer so the change takes effect. It then refreshes the outline width so the
			// new material gets the current value.
			faceController.applyFaceMaterial = false;
			faceController.FaceMaterialSet += faceMaterial => {
				currentMaterials[faceController.faceMaterialIndex] = faceMaterial;
				currentRenderer.materials = currentMaterials;
				UpdateOutlineWidth();
			};
			
			this.steeringEntity = new SteeringEntity();

			// Each renderer material is copied and the copies are assigned back. Later _Outline
			// writes and face swaps therefore change only this character's materials.
			var rendererMaterials = this.currentRenderer.materials;
			this.currentMaterials = new Material[rendererMaterials.Length];

			for (var i = 0; i < currentMaterials.Length; i++)
			{
				this.currentMaterials[i] = new Material(rendererMaterials[i]);
			}
			
			this.currentRenderer.materials = this.currentMaterials;
			this.currentRenderer.sortingOrder = 3; // This is to keep characters in front of goal nets

			// Physics may turn the body only about the vertical axis, which matches the flattening
			// done in LateUpdate.
			this.currentRigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

			// When replay is on, an existing ReplayObject is reused or a new one is added. The
			// skinned renderer is registered only if one was found.
			if (matchManager.replayEnabled)
			{
				var replayObject = this.GetComponent<ReplayObject>();
				if (replayObject == null)
				{
					replayObject = this.gameObject.AddComponent<ReplayObject>();
				}
				replayObject.recordChildren = true;
				replayObject.useLocal = false;
				replayObject.recordScale = true;
				replayObject.targetObject = this.gameObject;

				var replayRendererData = new ReplayRendererData();
				replayRendererData.renderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
				replayRendererData.properties = new List<ReplayRendererPropertyData>();
				
				if (replayRendererData.renderer != null)
				{
					replayObject.targetRenderers.Add(replayRendererData);
				}
			}

			this.feetObject = this.currentTransform.FindDeepChildByBreadth("feetContainer").gameObject;

			this.leftFootObject = this.currentTransform.FindDeepChildByBreadth("LeftFootPoint").gameObject;
			this.rightFootObject = this.currentTransform.FindDeepChildByBreadth("RightFootPoint").gameObject;

			this.leftHandObject = this.currentTransform.FindDeepChildByBreadth("LeftHandAttackPoint").gameObject;
			this.rightHandObject = this.currentTransform.FindDeepChildByBreadth("RightHandAttackPoint").gameObject;

			{
				// A shadow instance from the prefab manager is parented under this character
				// without keeping its world position, so the shadow follows the character.
				var prefabManager = MatchPrefabManager.Instance;
				this.shadowObject = Instantiate(prefabManager.CharacterShadowPrefab);
				this.shadowObject.transform.SetParent(this.transform, false);
			}
		}

		/// <summary>
		/// Runs after every Awake, so the match manager's data is ready. It registers the character
		/// for pause, maps the rigidbody to this SteeringEntity, picks the team data for sideType,
		/// and seeds the cached pose and steering state from the transform. OnStart runs last, so
		/// subclasses see a fully set-up character.
		/// </summary>
		private void Start()
		{
			matchManager.pauseManager.RegisterObject(this);
			matchManager.matchData.steeringEntities[this.currentRigidBody] = this.steeringEntity;

			this.teamGameData = matchManager.GetTeamGameData(this.sideType);

			this.currentPosition = this.currentTransform.position;
			this.currentRotation = this.currentTransform.rotation;
			this.currentDirection = this.currentTransform.forward;

			this.steeringEntity.velocity = Vector3.zero;
			this.steeringEntity.direction = this.currentDirection;
			this.steeringEntity.position = this.currentPosition;

			if (this.teamType == MatchTeamType.SIKERS)
			{
				this.gameObject.AddComponent<CharacterFaceRandomizer>();
			}

			// For this team and character type, the replay entry for the main renderer also
			// records the _Color property. The loop stops at the first matching renderer and does
			// nothing when there is no ReplayObject.
			if (this.teamType == MatchTeamType.PAWS && this.characterSettings.characterType == MatchCharacterType.PLAYER_4)
			{
				var replayObject = this.GetComponent<ReplayObject>();

				for (var i = 0; replayObject != null && i < replayObject.targetRenderers.Count; i++)
				{
					var replayRendererData = replayObject.targetRenderers[i];
					
					if (replayRendererData.renderer == this.currentRenderer)
					{
						replayRendererData.properties.Add(new ReplayRendererPropertyData()
						{
							name = "_Color",
							type = ReplayRendererPropertyType.COLOR
						});

						break;
					}
				}
			}

			this.OnStart();
		}

		protected virtual void OnStart() { }

		/// <summary>
		/// The timers run before OnUpdate, so subclass logic sees this frame's sprint, cooldown and
		/// ignore-ball state.
		/// </summary>
		private void Update()
		{
			this.HandleSprintDuration();
			this.HandleTackleCooldown();
			this.HandleTrickCooldown();
			this.HandleIgnoreBallCollide();
			this.HandleOutOfBoundary();

			if (this.hasBall)
			{
				this.ballHoldTime += Time.deltaTime;
			}

			this.OnUpdate();
		}

		private void LateUpdate()
		{
			if (this.isYLocked)
			{
				var positionPart = this.currentTransform.position;
				var rotationPart = this.currentTransform.rotation;

				positionPart.y = 0f;
				// Zeroing the quaternion's x and z parts leaves only its y and w parts, which
				// strips the pitch and roll that physics or root motion added.
				rotationPart.x = 0f;
				rotationPart.z = 0f;

				this.currentTransform.SetPositionAndRotation(positionPart, rotationPart); // Ensure the character does not change in 'y' axis position or in x,z rotation
			}

			// Velocities are cached here, after the frame's movement. OnCollisionEnter and
			// OnCollisionStay write them back when this character touches another one.
			this.currentVelocity = this.currentRigidBody.velocity;
			this.currentAngularVelocity = this.currentRigidBody.angularVelocity;

			// Between refreshes the outline width lags behind camera moves. A face material change
			// refreshes it at once through the handler set up in Awake.
			if (Time.frameCount % 10 == 0) // to reduce frame lag - Not really important to stay up to date at all times
			{
				this.UpdateOutlineWidth();
			}
		}

		/// <summary>
		/// Applies the animator's root motion to the transform according to the two enable flags.
		/// MovePosition and MoveRotation then keep the physics body matched to the transform.
		/// </summary>
		private void OnAnimatorMove()
		{
			if (this.isAnimatorDeltaPositionEnabled && this.isAnimatorDeltaRotationEnabled)
			{
				var position = this.currentTransform.position;
				position += this.currentAnimator.deltaPosition;

				var rotation = this.currentTransform.rotation;
				rotation *= this.currentAnimator.deltaRotation;

				this.currentTransform.SetPositionAndRotation(position, rotation);

				this.currentRigidBody.MovePosition(this.currentTransform.position);
				this.currentRigidBody.MoveRotation(this.currentTransform.rotation);
			}
			else if (this.isAnimatorDeltaPositionEnabled)
			{
				var position = this.currentTransform.position;
				position += this.currentAnimator.deltaPosition;
				
				this.currentTransform.position = position;
				this.currentRigidBody.MovePosition(this.currentTransform.position);
			}
			else if (this.isAnimatorDeltaRotationEnabled)
			{
				var rotation = this.currentTransform.rotation;
				rotation *= this.currentAnimator.deltaRotation;
				
				this.currentTransform.rotation = rotation;
				this.currentRigidBody.MoveRotation(this.currentTransform.rotation);
			}
		}

		protected virtual void OnUpdate() { }

		/// <summary>
		/// Measures the straight-line distance from the match camera to this character. It passes
		/// that distance to Normalize with the bounds 0, 26, 1 and 3, and writes the result as
		/// _Outline on every copied material.
		/// </summary>
		public void UpdateOutlineWidth()
		{
			var cameraPosition = matchManager.cameraTransform.position;
			var characterPosition = this.currentTransform.position;
			var offset = cameraPosition - characterPosition;
			var distance = offset.magnitude;
			var outlineWidth = FloatExtensions.Normalize(distance, 0f, 26f, 1f, 3f);

			for (var i = 0; i < this.currentMaterials.Length; i++)
			{
				var material = this.currentMaterials[i];
				material.SetFloat("_Outline", outlineWidth);
			}
		}

		/// <summary>
		/// Returns a unit heading smoothed over recent calls. The queue is trimmed with Dequeue
		/// until it holds fewer than directionAverageMaxCount entries, and then the new force is
		/// added. With two or more entries their sum is normalised, which points the same way as
		/// their mean. Example: (1,0,0) and (0,0,1) sum to (1,0,1), giving about (0.707,0,0.707). A
		/// zero sum, or a single zero force, gives Vector3.zero, which the move methods treat as a
		/// stop.
		/// </summary>
		public Vector3 AddSteeringForceToQueue(Vector3 steeringForce)
		{
			steeringForce.y = 0f; // Make sure 'y' axis is 0, spring joint steering yields 'y' axis and causes the character rotation to flicker

			var averageMaxCount = this.ConfigurationData.directionAverageMaxCount;

			while (this.averageSteeringQueue.Count >= averageMaxCount)
			{
				this.averageSteeringQueue.Dequeue();
			}

			this.averageSteeringQueue.Enqueue(steeringForce);

			var queueCount = this.averageSteeringQueue.Count;

			if (queueCount > 1)
			{
				var average = Vector3.zero;

				for (var i = 0; i < queueCount; i++)
				{
					var forcePart = this.averageSteeringQueue[i];
					average.x += forcePart.x;
					average.y += forcePart.y;
					average.z += forcePart.z;
				}

				return average.normalized;
			}

			return steeringForce.normalized;
		}

		/// <summary>
		/// Returns +1 when direction lies to the right of currentDirection as seen from above, and
		/// -1 when it lies to the left. Mathf.Sign returns 1 for 0, so parallel or opposite
		/// directions also give +1.
		/// </summary>
		public float GetRotationTurnSide(Vector3 direction)
		{
			var turningSide = Vector3.Cross(this.currentDirection, direction);
			return Mathf.Sign(turningSide.y);
		}

		/// <summary>
		/// Turns the character by speed degrees per fixed step about its up axis. Scaling by
		/// deltaTime / fixedDeltaTime keeps the turn rate the same at any frame rate. Example: with
		/// 0.01 s frames and a 0.02 s fixed step the factor is 0.5, so a speed of 10 turns the
		/// character 5 degrees this frame.
		/// </summary>
		public void MoveRotationBySpeed(float speed)
		{
			var fixedSpeedFactor = Time.deltaTime / Time.fixedDeltaTime;
			var nextRotation = this.currentRotation;
			var nextDirection = this.currentDirection;
			
			// While the hurricane skill is spinning, only the cached currentRotation is advanced.
			// The transform and rigidbody are not rotated here, and currentDirection and the
			// steering direction are read from the transform's present forward.
			if (this.IsSkillActive(MatchCharacterAbilityType.HURRICANE) && this.GetSkill<MatchCharacterAbilityHurricane>().isSpinning)
			{
				nextRotation *= Quaternion.AngleAxis(speed * fixedSpeedFactor, this.currentTransform.up);
				nextDirection = this.currentTransform.forward;

				this.currentRotation.Set(nextRotation.x, nextRotation.y, nextRotation.z, nextRotation.w);
				this.currentDirection.Set(nextDirection.x, nextDirection.y, nextDirection.z);
				this.steeringEntity.direction = this.currentDirection;

				return;
			}

			// On the normal path the transform is rotated and the rigidbody gets the same rotation
			// through MoveRotation. The cached rotation, the cached direction and the steering
			// direction are then refreshed so all of them agree.
			var transformRotation = this.currentTransform.rotation;
			transformRotation *= Quaternion.AngleAxis(speed * fixedSpeedFactor, this.currentTransform.up);
			this.currentTransform.rotation = transformRotation;

			nextDirection = this.currentTransform.forward;

			this.currentRigidBody.MoveRotation(transformRotation);
			this.currentRotation.Set(transformRotation.x, transformRotation.y, transformRotation.z, transformRotation.w);
			this.currentDirection.Set(nextDirection.x, nextDirection.y, nextDirection.z);
			// Do not enable Rigidbody.angularVelocity as we want physics-based character movement
			
			this.steeringEntity.direction = this.currentDirection;
		}

		/// <summary>
		/// Teleports the character. The transform, rigidbody and cached position all take the new
		/// position. The local move direction and steering velocity are cleared so no earlier
		/// motion carries over.
		/// </summary>
		public void SetPosition(Vector3 position)
		{
			this.currentTransform.position = position;
			this.localMoveDirection.Set(0f, 0f, 0f);

			this.currentPosition.Set(position.x, position.y, position.z);
			this.currentRigidBody.MovePosition(this.currentPosition);

			this.steeringEntity.position = this.currentPosition;
			this.steeringEntity.velocity = Vector3.zero;
		}

		/// <summary>
		/// Sets the rotation on the transform and rigidbody, and takes currentDirection from the
		/// new forward so steering sees the new heading at once.
		/// </summary>
		public void SetRotation(Quaternion rotation)
		{
			this.currentTransform.rotation = rotation;
			
			var nextDirection = this.currentTransform.forward;

			this.currentRotation.Set(rotation.x, rotation.y, rotation.z, rotation.w);
			this.currentDirection.Set(nextDirection.x, nextDirection.y, nextDirection.z);
			this.currentRigidBody.MoveRotation(this.currentRotation);

			this.steeringEntity.direction = this.currentDirection;
		}

		/// <summary>
		/// Moves along direction by speed per fixed step, scaled by the same frame factor that
		/// MoveRotationBySpeed uses.
		/// </summary>
		public void MovePositionBySpeed(Vector3 direction, float speed)
		{
			var fixedSpeedFactor = Time.deltaTime / Time.fixedDeltaTime;
			this.moveVelocity = direction * speed * fixedSpeedFactor;

			// If a skill in movementStaticTypes is active, the position is not changed.
			// moveVelocity, localMoveDirection and the steering velocity are still recorded, so
			// steering still sees the intended motion.
			if (!this.IsSkillActive(MatchCharacterAbilitySettings.movementStaticTypes))
			{
				this.currentTransform.position += this.moveVelocity;
				this.currentRigidBody.MovePosition(this.currentTransform.position);
			}

			this.localMoveDirection = this.currentTransform.InverseTransformDirection(direction);

			this.currentPosition = this.currentTransform.position;
			this.steeringEntity.position = this.currentPosition;
			this.steeringEntity.velocity = this.moveVelocity;
		}

		/// <summary>
		/// Copies the transform and rigidbody state into the cached fields and the SteeringEntity.
		/// Unlike SynchTransform, it also refreshes the velocities and the steering entity.
		/// </summary>
		public void UpdateTransform()
		{
			var position = this.currentTransform.position;
			var direction = this.currentTransform.forward;
			var rotation = this.currentTransform.rotation;
			var velocity = this.currentRigidBody.velocity;
			var angularVelocity = this.currentRigidBody.angularVelocity;

			this.currentPosition = position;
			this.currentDirection = direction;
			this.currentRotation = rotation;
			this.currentVelocity = velocity;
			this.currentAngularVelocity = angularVelocity;

			this.steeringEntity.position = position;
			this.steeringEntity.direction = direction;
			this.steeringEntity.velocity = velocity;
		}

		/// <summary>
		/// Turns collision on or off between each of this character's colliders and each collider
		/// in the match manager's characterColliders list. A pair made of the same collider is
		/// skipped.
		/// </summary>
		public void SetFieldCharacterCollisionIgnored(bool value)
		{
			for (var i = 0; i < this.colliders.Length; i++)
			{
				var colliderA = this.colliders[i];
				
				for (var j = 0; j < matchManager.characterColliders.Count; j++)
				{
					var colliderB = matchManager.characterColliders[j];

					if(colliderA != colliderB) {
						Physics.IgnoreCollision(colliderA, colliderB, value);
					}
				}
			}
		}

		/// <summary>
		/// Only trigger colliders are switched against the ball's collider, and the solid colliders
		/// keep colliding. A null ball is ignored.
		/// </summary>
		public void SetBallColliderIgnored(Ball ball, bool value)
		{
			if (ball == null) return;

			var ballCollider = ball.currentCollider;
			
			for (var i = 0; i < this.colliders.Length; i++)
			{
				var characterCollider = this.colliders[i];

				if (characterCollider.isTrigger)
				{
					Physics.IgnoreCollision(ballCollider, characterCollider, value);
				}
			}
		}

		/// <summary>
		/// Starts a timed window in which the current ball does not touch this character's trigger
		/// colliders. HandleIgnoreBallCollide counts the window down and calls
		/// EndBallCollideIgnored, and AttemptCollectBall refuses the ball until then.
		/// </summary>
		public void StartBallCollideIgnored(float duration)
		{
			this.ignoreBallCollideEnabled = true;
			this.ignoreCollideBallTime = duration;
			this.SetBallColliderIgnored(matchManager.currentBall, true);
		}

		public void EndBallCollideIgnored()
		{
			this.ignoreBallCollideEnabled = false;
			this.ignoreCollideBallTime = 0f;
			this.SetBallColliderIgnored(matchManager.currentBall, false);
        }

        /// <summary>
        /// Refreshes only the cached position, rotation and direction from the transform. The
        /// velocities and the SteeringEntity stay as they are.
        /// </summary>
        public void SynchTransform()
		{
			var position = this.currentTransform.position;
			var rotation = this.currentTransform.rotation;
			var direction = this.currentTransform.forward;

			this.currentPosition.Set(position.x, position.y, position.z);
			this.currentRotation.Set(rotation.x, rotation.y, rotation.z, rotation.w);
			this.currentDirection.Set(direction.x, direction.y, direction.z);
		}

		public void MoveForwardBySpeed(float speed)
		{
			this.MovePositionBySpeed(this.currentDirection, speed);
		}

		public void MoveBackwardBySpeed(float speed)
		{
			this.MovePositionBySpeed(-this.currentDirection, speed);
		}

		/// <summary>
		/// Outputs the distance and the unsigned angle, 0 to 180 degrees, from currentDirection to
		/// the target, using the cached position. If the target is at that position, the normalised
		/// direction is zero and Unity's Vector3.Angle returns 0.
		/// </summary>
		public void GetDistanceAngleBetween(Vector3 targetPosition, out float distanceBetween, out float angleBetween)
		{
			var direction = targetPosition - this.currentPosition;
			distanceBetween = direction.magnitude;
			direction.Normalize();

			angleBetween = Vector3.Angle(this.currentDirection, direction);
		}

		public void FaceTowardsPosition(Vector3 targetPosition)
		{
			var direction = targetPosition - this.currentPosition;
			direction.Normalize();

			this.FaceTowardsDirection(direction);
		}

		/// <summary>
		/// Turns one step toward direction without moving. The step uses
		/// ConfigurationData.turnAccel directly, without the attribute scaling in FinalTurnAccel. A
		/// zero direction sets the turning speed to 0, and MoveRotationBySpeed(0) still resyncs the
		/// cached pose.
		/// </summary>
		public void FaceTowardsDirection(Vector3 direction)
		{
			var nextTurningSpeed = 0f;

			if(direction != Vector3.zero)
			{
				direction.Normalize();

				var configurationData = this.ConfigurationData;
				var turningSide = Vector3.Cross(this.currentDirection, direction);
				var turningSideSign = Mathf.Sign(turningSide.y);
				var angleBetween = Vector3.Angle(this.currentDirection, direction);

				// The step is the smaller of the acceleration and the angle left after the
				// previous turn speed, signed toward the target. Example: turnAccel 5, angle 30
				// and a previous speed of 28 give min(5, 2) = 2. When the angle is smaller than
				// the previous speed, the result is negative and the step turns away from the
				// target side.
				nextTurningSpeed = Mathf.Min(configurationData.turnAccel, angleBetween - Mathf.Abs(this.FinalTurnSpeed)) * turningSideSign;
				this.ApplyAngleTurnAccelSmoothing(ref nextTurningSpeed, angleBetween);
			}
			else
			{
				nextTurningSpeed = 0f;
			}

			// OnTurningSpeedChange caps only the upper end, so a negative turn speed passes
			// through unchanged.
			this.turningSpeed = nextTurningSpeed;
			this.OnTurningSpeedChange();

			this.MoveRotationBySpeed(this.FinalTurnSpeed);
		}

		/// <summary>
		/// Returns 0.8 only when both the target and the force point more than 90 degrees away from
		/// the facing direction. Otherwise it returns 1.
		/// </summary>
		public float CalculateForwardFactor(Vector3 force, Vector3 targetPosition)
		{
			var targetDirection = targetPosition - this.currentPosition;
			targetDirection.Normalize();

			var directionAngle = Vector3.Angle(this.currentDirection, targetDirection);
			var forceAngle = Vector3.Angle(this.currentDirection, force);

			if(directionAngle > 90f && forceAngle > 90f)
			{
				return 0.8f;
			}

			return 1f;
		}

		/// <summary>
		/// Returns 0 when both the target and the force lie outside moveWithinAngle of the facing
		/// direction. Otherwise it returns 1.
		/// </summary>
		public float CalculateTurnFactor(Vector3 force, Vector3 targetPosition)
		{
			var targetDirection = targetPosition - this.currentPosition;
			targetDirection.Normalize();
			
			var directionAngle = Vector3.Angle(this.currentDirection, targetDirection);
			var forceAngle = Vector3.Angle(this.currentDirection, force);
			var configurationData = this.ConfigurationData;

			if(directionAngle > configurationData.moveWithinAngle && forceAngle > configurationData.moveWithinAngle) // Prevent back-forth spasms when close and the queue average angle is switched
			{
				return 0f;
			}
			
			return 1f;
		}

		/// <summary>
		/// Moves along the smoothed steering direction while turning toward a separate
		/// facingDirection, so the character can move sideways or backwards while facing a point.
		/// moveFactor scales only the final move speed. The steer force passes through
		/// AddSteeringForceToQueue, so each call also affects the next few.
		/// </summary>
		public void MoveTowardsSteerForce(Vector3 steerDirection, Vector3 facingDirection, float moveFactor = 1f)
		{
			var nextDirection = this.AddSteeringForceToQueue(steerDirection);
			var nextMoveSpeed = 0f;
			var nextTurningSpeed = 0f;
			
			if (nextDirection != Vector3.zero)
			{
				var turningSide = Vector3.Cross(this.currentDirection, facingDirection);
				var turningSideSign = Mathf.Sign(turningSide.y);
				
				nextMoveSpeed = this.FinalMoveAccel;
				var angleBetween = Vector3.Angle(this.currentDirection, facingDirection);
				// This is the same capped, signed turn step as in FaceTowardsDirection, but it
				// uses the attribute-scaled FinalTurnAccel. ApplyAngleTurnAccelSmoothing then
				// damps it near alignment.
				nextTurningSpeed = Mathf.Min(this.FinalTurnAccel, angleBetween - Mathf.Abs(this.FinalTurnSpeed)) * turningSideSign;
				this.ApplyAngleTurnAccelSmoothing(ref nextTurningSpeed, angleBetween);
			}

			// A nonzero heading starts movement: MovementStart sets moveSpeed to startMoveSpeed
			// and turns off isKinematic. A zero heading ends movement: MovementEnd zeroes all
			// speeds and makes the body kinematic.
			if (nextMoveSpeed > 0f && !this.isMoving)
			{
				this.MovementStart();
			}
			else if (nextMoveSpeed == 0f && this.isMoving)
			{
				this.MovementEnd();
			}

			// moveSpeed gains one FinalMoveAccel per call and is capped at FinalMaxMoveSpeed.
			// Example: startMoveSpeed 1, accel 0.5 and a cap of 3 give 1.5, 2, 2.5, 3 and 3 on
			// successive calls. turningSpeed is replaced on each call rather than added to.
			this.moveSpeed += nextMoveSpeed;
			this.turningSpeed = nextTurningSpeed;
			this.OnMovementSpeedChange();
			this.OnTurningSpeedChange();

			this.MoveRotationBySpeed(this.FinalTurnSpeed);
			// Rotation is applied first, but the position moves along the averaged steer
			// direction, not along the new facing.
			this.MovePositionBySpeed(nextDirection, this.FinalMoveSpeed * moveFactor);
		}

		/// <summary>
		/// This variant has no separate facing. It turns toward the smoothed steer direction and
		/// then moves along currentDirection after that turn, so the character moves forward along
		/// an arc rather than sideways.
		/// </summary>
		public void MoveTowardsSteerForce(Vector3 steerDirection, float moveFactor = 1f)
		{
			var nextDirection = this.AddSteeringForceToQueue(steerDirection);
			var nextMoveSpeed = 0f;
			var nextTurningSpeed = 0f;
			
			if (nextDirection != Vector3.zero)
			{
				var turningSide = Vector3.Cross(this.currentDirection, nextDirection);

				var turningSideSign = Mathf.Sign(turningSide.y);
				
				nextMoveSpeed = this.FinalMoveAccel;
				var angleBetween = Vector3.Angle(this.currentDirection, nextDirection);
				nextTurningSpeed = Mathf.Min(this.FinalTurnAccel, angleBetween - Mathf.Abs(this.FinalTurnSpeed)) * turningSideSign;
				this.ApplyAngleTurnAccelSmoothing(ref nextTurningSpeed, angleBetween);
			}

			if (nextMoveSpeed > 0f && !this.isMoving)
			{
				this.MovementStart();
			}
			else if (nextMoveSpeed == 0f && this.isMoving)
			{
				this.MovementEnd();
			}

			this.moveSpeed += nextMoveSpeed;
			this.turningSpeed = nextTurningSpeed;
			this.OnMovementSpeedChange();
			this.OnTurningSpeedChange();

			this.MoveRotationBySpeed(this.FinalTurnSpeed);
			this.MoveForwardBySpeed(this.FinalMoveSpeed * moveFactor);
		}

		/// <summary>
		/// Scales the turn step down when the remaining angle is below smoothingAngle, which
		/// Normalize(30, 60, 30, 0) derives from the current frame rate. Example: with
		/// smoothingAngle 20 and 5 degrees left, the step is multiplied by 0.25. Vector3.Angle is
		/// never negative, so a smoothingAngle of 0 or less skips both the scaling and the
		/// division.
		/// </summary>
		private void ApplyAngleTurnAccelSmoothing(ref float turnAccel, float angleBetween)
		{
			var framerate = 1f / Time.deltaTime;
			var smoothingAngle = framerate.Normalize(30f, 60f, 30f, 0f); // arbitrary formula to find when to sustain normal rotation (approx one second)

			if (angleBetween < smoothingAngle)
			{
				turnAccel = turnAccel * (angleBetween / smoothingAngle);
			}
		}

		/// <summary>
		/// Sprints only when the target lies within 20 degrees of the facing direction. Otherwise
		/// SetSprintOff also drops sprintSpeed to 0. The offset keeps its height, so a height
		/// difference adds to the angle.
		/// </summary>
		public void AttemptSprintToTarget(Vector3 targetPosition)
		{
			var direction = targetPosition - this.currentPosition;
			var angle = Vector3.Angle(this.currentDirection, direction);

			if (angle < 20f)
			{
				this.SetSprintOn();
			}
			else
			{
				this.SetSprintOff();
            }
		}

		public void SetAnimatorEnabled(bool value)
		{
			this.currentAnimator.enabled = value;
		}

		public void SetBodyColliderEnabled(bool value)
		{
			this.currentBodyCollider.enabled = value;
		}

		/// <summary>
		/// The base setters below for default, defend, attack, pass, trick, kick charging,
		/// attacking a character and being tackled only log a warning, for subclasses to override.
		/// The other setters add shared behaviour components through SetBehaviourState.
		/// </summary>
		public virtual void SetDefaultBehaviour()
		{
			Debug.LogWarning("No default behaviour");
		}

		public virtual void SetBehaviourDefend()
		{
			Debug.LogWarning("No defend behaviour");
		}

		public virtual void SetBehaviourAttack()
		{
			Debug.LogWarning("No attack behaviour");
		}

		public virtual void SetBehaviourPass(MatchCharacter passCharacter = null)
		{
			Debug.LogWarning("No pass behaviour");
		}

		public virtual void SetBehaviourTrick()
		{
			Debug.LogWarning("No trick behaviour");
        }

        public virtual void SetBehaviourKickCharging()
		{
			Debug.LogWarning("No kick charging behaviour");
		}
		
		public virtual void SetBehaviourAttackCharacter(MatchCharacter targetCharacter = null)
		{
			Debug.LogWarning("No tackle behaviour");
		}

		public virtual void SetBehaviourTackled()
		{
			Debug.LogWarning("No tackled behaviour");
        }

        public virtual void SetBehaviourGoalLose()
		{
			this.SetBehaviourState<MatchCharacterGoalLoseBehaviour>();
		}

		public virtual void SetBehaviourGoalWin(SteeringFormation steeringFormation, MatchCharacter followCharacter)
		{
			this.SetBehaviourState<MatchCharacterGoalWinBehaviour>(x => {
				x.formation = steeringFormation;
				x.followCharacter = followCharacter;
			});
		}

		/// <summary>
		/// Skips when a fumble behaviour component is already present, so repeated calls do not
		/// restart it.
		/// </summary>
		public virtual void SetBehaviourFumble()
		{
			if (!this.HasBehaviourState<MatchCharacterFumbleBehaviour>())
			{
                this.SetBehaviourState<MatchCharacterFumbleBehaviour>();
            }
		}

		public void SetBehaviourHesitation(float waitTime)
		{
			this.SetBehaviourState<MatchCharacterHesitationBehaviour>(x => x.waitTime = waitTime);
		}

		public void SetBehaviourSquashed(float duration)
		{
			this.SetBehaviourState<MatchCharacterSquashedBehaviour>(x => x.durationTime = duration);
		}

		public virtual void SetBehaviourStunned()
		{
			this.SetBehaviourState<MatchCharacterStunnedBehaviour>();
		}

		public virtual void SetBehaviourKnockedBack(Vector3 sourcePosition, float knockBackPower)
		{
			this.SetBehaviourState<MatchCharacterKnockedBackBehaviour>(x =>
			{
				x.sourcePosition = sourcePosition;
				x.knockBackPower = knockBackPower;
            });
		}

		public void SetBehaviourConsumed(MatchCharacter consumedByCharacter)
		{
			this.SetBehaviourState<MatchCharacterConsumedBehaviour>(x => x.consumedByCharacter = consumedByCharacter);
		}

		/// <summary>
		/// Skips while isShocked is set. ShockStart sets that flag and OnShockComplete clears it.
		/// </summary>
		public virtual void SetBehaviourShocked(Vector3 shockPosition, Quaternion shockRotation)
		{
			if (!this.isShocked)
			{
				this.SetBehaviourState<MatchCharacterShockedBehaviour>(x => { x.shockPosition = shockPosition; x.shockRotation = shockRotation; });
			}
		}

		public virtual void SetBehaviourKick()
		{
			this.SetBehaviourState<FieldCharacterKickBehaviour>();
		}

		public virtual void SetBehaviourReceivePass(MatchCharacter fromCharacter, Vector3 passTarget, bool tutorialPass = false)
		{
			this.SetBehaviourState<AIFieldCharacterPassRecieveBehaviour>(x => { x.fromCharacter = fromCharacter; x.passTarget = passTarget; x.tutorialPass = tutorialPass; });
		}

		public void SetBehaviourInactive()
		{
			this.SetBehaviourState<MatchCharacterInactiveBehaviour>();
		}

		public void SetBehaviourLockStarted()
		{
			this.isBehaviourLocked = true;
		}

		public void SetBehaviourLockReleased()
		{
			this.isBehaviourLocked = false;
		}
		
		/// <summary>
		/// Looks for any component of type T on the game object, not only the tracked
		/// behaviourState. Unity's Destroy takes effect at the end of the frame, so a behaviour
		/// removed this frame can still be found.
		/// </summary>
		public bool HasBehaviourState<T>()
		{
			return this.GetComponent<T>() != null;
		}
		
		/// <summary>
		/// Switches the single active behaviour. The previous one is shut down and destroyed, and
		/// the new component is added and tracked. onBeforeStartup sets its fields before Startup
		/// runs, so Startup sees those values. The new instance is returned for further setup.
		/// </summary>
		public T SetBehaviourState<T>(Action<T> onBeforeStartup = null) where T : MatchCharacterBehaviour, new()
		{
			this.RemoveBehaviourState();

			var behaviourState = this.gameObject.AddComponent<T>();
			this.behaviourState = behaviourState;
			
			onBeforeStartup?.Invoke(behaviourState);
			behaviourState.Startup();

			return behaviourState;
		}

		public T GetBehaviourState<T>() where T : MatchCharacterBehaviour, new()
		{
			return this.GetComponent<T>();
		}

		/// <summary>
		/// Does nothing when no behaviour is tracked. Otherwise Shutdown runs before Destroy, and
		/// the reference is cleared so Pause, Resume and the next SetBehaviourState leave the old
		/// component alone.
		/// </summary>
		public void RemoveBehaviourState()
		{
			if (this.behaviourState == null)
			{
				return;
			}

			this.behaviourState.Shutdown();
			Destroy(this.behaviourState);
			this.behaviourState = null;
		}

		/// <summary>
		/// Starts the ball's dribble and attaches it to the feet container with no offset.
		/// </summary>
		public void CollectedBallToFeet(GameObject ballObject)
		{
			var ball = ballObject.GetComponent<Ball>();
			ball.StartDribble();

			this.AddBallTo(ball, this.feetObject.transform, Vector3.zero);
		}

		/// <summary>
		/// With ANY, picks the hand nearer the ball, choosing the left hand on a tie, and records
		/// the choice in currentHandType. The ball stops dribbling and is attached to that hand's
		/// attack point at ballHandOffset.
		/// </summary>
		public void CollectedBallToHand(GameObject ballObject, MatchCharacterHandType handType)
		{
			if (handType == MatchCharacterHandType.ANY)
			{
				var ballTransform = ballObject.transform;
				var ballPosition = ballTransform.position;

				var distanceLeftHand = Vector3.Distance(ballPosition, this.leftHandObject.transform.position);
				var distanceRightHand = Vector3.Distance(ballPosition, this.rightHandObject.transform.position);

				handType = (distanceLeftHand <= distanceRightHand) ? MatchCharacterHandType.LEFT : MatchCharacterHandType.RIGHT;
			}

			this.currentHandType = handType;

			var ball = ballObject.GetComponent<Ball>();
			var ballContainerTransform = (handType == MatchCharacterHandType.LEFT) ? this.leftHandObject : this.rightHandObject;

			ball.StopDribble();

			this.AddBallTo(ball, ballContainerTransform.transform, this.ConfigurationData.ballHandOffset);
		}

		/// <summary>
		/// Takes possession of the ball. A ball this character already holds is ignored. A ball
		/// held by another character is first released by that holder through RemoveBallFrom.
		/// hasBall is then set, ballHoldTime restarts at 0, and the ball is told its holder and its
		/// attach point.
		/// </summary>
		public void AddBallTo(Ball ball, Transform containerTransform, Vector3 localPoint)
		{
			if (this.currentBall == ball) return;

			if (ball.HasCharacter)
			{
				ball.currentCharacter.RemoveBallFrom();
			}

			this.hasBall = true;
			this.ballHoldTime = 0f;
			this.currentBall = ball;
			this.currentBall.SetCharacter(this);
			this.currentBall.SetAttach(containerTransform, localPoint);
		}

		/// <summary>
		/// Clears the ball's holder and attachment, then clears this character's hold state. Does
		/// nothing when no ball is held.
		/// </summary>
		public virtual void RemoveBallFrom()
		{
			if (this.currentBall == null) return;

			this.currentBall.RemoveCharacter();
			this.currentBall.RemoveAttach();
			this.currentBall = null;

			this.hasBall = false;
			this.ballHoldTime = 0f;
		}

		public virtual void MovementLockStarted()
		{
			this.isMovementLocked = true;
		}

		public virtual void MovementLockReleased()
		{
			this.isMovementLocked = false;
		}

		public virtual void RotationLockStarted()
		{
			this.isRotationLocked = true;
		}

		public virtual void RotationLockReleased()
		{
			this.isRotationLocked = false;
		}

		/// <summary>
		/// sprintTime acts as a fatigue meter. While sprinting is tried and allowed, sprintTime
		/// rises by deltaTime and sprintSpeed grows by sprintAccel per second, until sprint is
		/// disabled at FinalMaxSprintTime. While sprinting is tried but disabled, sprintTime falls
		/// and sprintSpeed loses 10 percent per Update call. Sprint is allowed again once
		/// sprintTime drops below half the maximum. Example: with a 4 s maximum, the character
		/// sprints 4 s, then recovers for just over 2 s.
		/// </summary>
		private void HandleSprintDuration()
		{
			if (this.isTryingSprint)
			{
				if (!this.isSprintEnabled)
				{
					this.sprintTime = Mathf.Max(0f, this.sprintTime - Time.deltaTime);
					this.sprintSpeed -= this.sprintSpeed * 0.1f;

					if (this.sprintTime < this.FinalMaxSprintTime * 0.5f)
					{
						this.isSprintEnabled = true;
					}
				}

				if (this.isSprintEnabled)
				{
					if (this.sprintTime < this.FinalMaxSprintTime)
					{
						this.sprintTime += Time.deltaTime;
						this.sprintSpeed += this.ConfigurationData.sprintAccel * Time.deltaTime;
						this.OnSprintSpeedChange();
					}
					else
					{
						this.isSprintEnabled = false;
					}
				}
			}
			else if (this.sprintTime > 0f || this.sprintSpeed > 0f)
			{
				// When sprint is not being tried, both values drain in the same way. sprintTime is
				// clamped at 0, while sprintSpeed only shrinks toward 0.
				this.sprintTime = Mathf.Max(0f, this.sprintTime - Time.deltaTime);
				this.sprintSpeed -= this.sprintSpeed * 0.1f;
			}
		}

		/// <summary>
		/// Counts down only while tackling is disabled. Once the timer drops below 0 it is reset to
		/// 0 and tackling is enabled again.
		/// </summary>
		private void HandleTackleCooldown()
		{
			if (!this.isTackleEnabled)
			{
				this.tackleCooldownTime -= Time.deltaTime;

				if (this.tackleCooldownTime < 0f)
				{
					this.tackleCooldownTime = 0f;
					this.isTackleEnabled = true;
				}
			}
		}

		/// <summary>
		/// Uses the same countdown pattern as the tackle cooldown, here for tricks.
		/// </summary>
		private void HandleTrickCooldown()
		{
			if (!this.isTrickEnabled)
			{
				this.trickCooldownTime -= Time.deltaTime;

				if (this.trickCooldownTime < 0f)
				{
					this.trickCooldownTime = 0f;
					this.isTrickEnabled = true;
				}
			}
		}

		/// <summary>
		/// Ends the ignore-ball window once its timer passes below 0, which restores trigger
		/// contact with the current ball.
		/// </summary>
		private void HandleIgnoreBallCollide()
		{
			if (this.ignoreBallCollideEnabled)
			{
				this.ignoreCollideBallTime -= Time.deltaTime;

				if (this.ignoreCollideBallTime < 0f)
				{
					this.EndBallCollideIgnored();
				}
			}
		}

		/// <summary>
		/// Adds team charge at FinalSkillChargeRate per fixed step under these conditions: this
		/// character holds the ball, has held it for under 5 seconds, is active, has no skill
		/// running, may charge, and has a positive skillChargeFactor. It then refreshes the HUD bar
		/// and runs the auto-activation check.
		/// </summary>
		private void HandleSkillCharge()
		{
			if (this.hasBall && !this.isInactive && !this.isSkillActive && this.isSkillChargingEnabled && this.ballHoldTime < 5f && Attributes.skillChargeFactor > 0f)
			{
                this.teamGameData.AddSkillChargeAmount(this.FinalSkillChargeRate * Time.fixedDeltaTime);
                this.OnSkillChargeChanged();
            }
		}

		/// <summary>
		/// Snaps an out-of-bounds position to the closest in-bounds point. Both the transform's
		/// localPosition and the rigidbody's position are set so the two agree.
		/// </summary>
		private void HandleOutOfBoundary()
		{
			if (Time.frameCount % 4 == 0 && !MatchUtil.GetIsPositionInBounds(this.currentTransform.position)) // Do bounds check every fourth frame for performance
			{
				var clampedPosition = MatchUtil.GetClosestPositionInBounds(this.currentTransform.position);
				this.currentTransform.localPosition = clampedPosition;
				this.currentRigidBody.position = clampedPosition;
			}
		}

		/// <summary>
		/// With showNotification, the amount is passed to the HUD notification and not added here.
		/// Otherwise it is added straight to the team data. AttemptTackle passes whether the
		/// scoring character is the current one as showNotification.
		/// </summary>
		public void GainTeamSkillCharge(float skillChargeAmount, bool showNotification, string notificationMessage)
		{
			var gameHud = this.matchManager.currentHud;

			if (showNotification)
			{
				gameHud.ShowSkillChargeNotification(notificationMessage, skillChargeAmount);
			}
			else
			{
				this.teamGameData.AddSkillChargeAmount(skillChargeAmount);
			}

			this.OnSkillChargeChanged();
		}

		public void SetIsKinematic(bool value)
		{
			this.currentRigidBody.isKinematic = value;
		}

		public void SetRendererEnabled(bool value)
		{
			this.currentRenderer.enabled = value;
		}

		/// <summary>
		/// Stops sprint attempts and movement, zeroes the animator's Movement X and Movement Z
		/// parameters, and triggers Idle.
		/// </summary>
		public void IdleStart()
		{
			this.isTryingSprint = false;
			this.MovementEnd();

			this.currentAnimator.SetFloat("Movement Z", 0f);
			this.currentAnimator.SetFloat("Movement X", 0f);
			this.currentAnimator.SetTrigger("Idle");
		}

		/// <summary>
		/// Clears every speed and velocity, including the rigidbody's, the steering entity's and
		/// the local move direction. It leaves isMoving and the kinematic state to MovementEnd.
		/// </summary>
		public virtual void ZeroMovement()
		{
			this.moveSpeed = 0f;
			this.sprintSpeed = 0f;
			this.turningSpeed = 0f;
			this.OnMovementSpeedChange();
			this.OnSprintSpeedChange();

			this.moveVelocity = Vector3.zero;
			this.currentRigidBody.velocity = Vector3.zero;
			this.steeringEntity.velocity = Vector3.zero;
			this.localMoveDirection.Set(0f, 0f, 0f);
		}

		/// <summary>
		/// The isMoving guard makes this run once per start. It seeds moveSpeed from startMoveSpeed
		/// and turns off isKinematic so physics moves the body again.
		/// </summary>
		public virtual void MovementStart()
		{
			if (this.isMoving) return;

			this.isMoving = true;
			this.moveSpeed = this.ConfigurationData.startMoveSpeed;
			this.SetIsKinematic(false);
			this.OnMovementSpeedChange();
		}

		/// <summary>
		/// The isMoving guard makes this run once per stop. It zeroes all motion and makes the body
		/// kinematic, so the body holds still once it is no longer steered.
		/// </summary>
		public virtual void MovementEnd()
		{
			if (!this.isMoving) return;

			this.isMoving = false;
			this.ZeroMovement();
			this.SetIsKinematic(true);
			this.OnMovementSpeedChange();
		}

		public virtual void RotationEnd()
		{
			this.turningSpeed = 0f;
			this.OnTurningSpeedChange();
		}

		public virtual void SetSprintOn()
		{
			this.isTryingSprint = true;
		}

		public virtual void SetSprintOff()
		{
			this.sprintSpeed = 0f;
			this.isTryingSprint = false;
        }

		public void SetScale(Vector3 scale)
		{
			this.currentTransform.localScale = scale;
		}

		public virtual void ReactionDisappointedStart(MatchCharacterDisappointedType poseType)
		{
			this.currentAnimator.SetInteger("Disappointed Type", (int)poseType);
			this.currentAnimator.SetTrigger("Disappointed");
		}

		public virtual void ReactionCelebrateStart(MatchCharacterCelebrateType poseType)
		{
			this.currentAnimator.SetInteger("Celebrate Type", (int)poseType);
			this.currentAnimator.SetTrigger("Celebrate");
		}

		/// <summary>
		/// Each of the three On*SpeedChange hooks caps its speed at the attribute-scaled maximum
		/// after every change, and caps only from above.
		/// </summary>
		public virtual void OnTurningSpeedChange()
		{
			this.turningSpeed = Mathf.Min(this.FinalMaxTurnSpeed, this.turningSpeed);
		}

		public virtual void OnSprintSpeedChange()
		{
			this.sprintSpeed = Mathf.Min(this.FinalMaxSprintSpeed, this.sprintSpeed);
		}

		public virtual void OnMovementSpeedChange()
		{
			this.moveSpeed = Mathf.Min(this.FinalMaxMoveSpeed, this.moveSpeed);
		}

		/// <summary>
		/// Ignored while charging is already under way. Resets the kick and charged power and
		/// spawns a charging effect that follows the right foot and is given this character.
		/// </summary>
		public virtual void KickPowerUpStart()
		{
			if (this.isKickPowering) return;
			this.isKickPowering = true;
			this.kickPower = 0f;
			this.chargedPower = 0f;
			
			var prefabManager = MatchPrefabManager.Instance;

			var chargingKickEffect = Instantiate(prefabManager.ChargingKickEffectPrefab);
			var chargingKickEffectController = chargingKickEffect.GetComponent<ChargingKickEffect>();
			chargingKickEffectController.followTransform = this.rightFootObject.transform;
			chargingKickEffectController.character = this;
			chargingKickEffectController.Startup();
		}

		/// <summary>
		/// Called each frame while charging. kickPower rises by kickPowerAccel per second up to
		/// maxKickPower.
		/// </summary>
		public virtual void KickPowerUpUpdate()
		{
			var configurationData = this.ConfigurationData;

			this.kickPower += configurationData.kickPowerAccel * Time.deltaTime;
			this.kickPower = Mathf.Min(this.kickPower, configurationData.maxKickPower);
			this.OnKickPowerChange();

			// Only a SONIC character holding the ball builds chargedPower. It gains one unit per
			// second once kickPower is at its maximum, capped at maxChargedPower. At 1
			// (IsMaxChargedPower) the ball gets one SonicBallEffector, guarded by HasEffector.
			// Example: kickPowerAccel 10, maxKickPower 10 and maxChargedPower of at least 1 add
			// the effector about 2 seconds in.
			if (this.hasBall && this.characterSettings.ability == MatchCharacterAbilityType.SONIC)
			{
				if (this.IsMaxKickPower)
				{
					this.chargedPower += Time.deltaTime;
					this.chargedPower = Mathf.Min(this.chargedPower, configurationData.maxChargedPower);
					this.OnChargedPowerChanged();
				}

				if (this.IsMaxChargedPower && !this.currentBall.HasEffector<SonicBallEffector>())
				{
					this.currentBall.AddSonicBallEffector();
				}
			}
		}

		public virtual void KickPowerUpEnd()
		{
			if (!this.isKickPowering) return;
			this.isKickPowering = false;
		}

		public virtual void OnKickPowerChange()
		{}

		public virtual void OnChargedPowerChanged()
		{ }

		/// <summary>
		/// Builds the kick's launch velocity. The horizontal speed is kickPower times kickStrength
		/// along currentDirection, turned about the up axis by a random error angle. The vertical
		/// part is kickPower as a fraction of maxKickPower, times kickHeight. Example: kickPower 5,
		/// maxKickPower 10 and kickHeight 4 give y = 2.
		/// </summary>
		public Vector3 CalculateKickVelocity()
		{
			var configurationData = this.characterSettings.configurationData;
			var nextKickPower = this.kickPower * configurationData.kickStrength;
			var angle = 0f;
			var tutorialController = TutorialController.Instance;
			var useKickRandomness = true;

			if (useKickRandomness && !tutorialController.isPlaying)
			{
				// Outside tutorial play, an error angle is applied when the random draw falls
				// below the accuracy attribute. The angle is scaled by accuracyAngle and by 4
				// minus accuracyValue. For field characters, the clumsy-condition adjustment then
				// modifies it.
				if (RandomUtil.GetValue(1.6f) < this.Attributes.accuracy) // 0 to 1.6 value
				{
					angle = RandomUtil.GetDirection() * configurationData.accuracyAngle * (4 - this.Attributes.accuracyValue);
				}

				if (this.IsPositionField)
				{
					angle = MatchCharacterConditionCommon.ApplyClumsyKickInaccuracy(this as FieldCharacter, angle);
				}
			}

			var rotation = Quaternion.AngleAxis(angle, Vector3.up);
			var velocity = rotation * this.currentDirection * nextKickPower;
			velocity.y = (this.kickPower / configurationData.maxKickPower) * configurationData.kickHeight;

			return velocity;
		}

		/// <summary>
		/// Refuses when no ball is held. Otherwise picks the kick animation by type and sets
		/// isKicking until OnKickComplete clears it.
		/// </summary>
		public virtual void KickStart(MatchCharacterKickType kickType)
		{
			if (!this.hasBall) return;

			this.isKicking = true;
			this.currentAnimator.SetInteger("Kick Type", (int)kickType);
			this.currentAnimator.SetTrigger("Kick");
		}

		public virtual void OnKickApply() { }

		public virtual void OnKickComplete()
		{
			this.isKicking = false;
		}

		public virtual void PassPowerUpStart()
		{
			this.isPassPowering = true;
		}

		public virtual void PassPowerUpEnd()
		{
			this.isPassPowering = false;
		}

		public virtual void OnPassPowerChange()
		{ }

		public virtual void PassStart(int type)
		{
			this.isPassing = true;
		}

		public virtual void OnPassApply()
		{ }

		public virtual void OnPassAttachToFoot()
		{
			if (!this.hasBall) return;

			this.currentBall.SetAttach(this.rightFootObject.transform, this.ConfigurationData.ballFootOffset);
		}

		public virtual void OnPassComplete()
		{
			this.isPassing = false;
			this.MovementLockReleased();
		}

		/// <summary>
		/// Does not restart while the animator's base layer is in a state tagged Trick Moving.
		/// isTricking covers the whole move. isTrickActive covers only the span from
		/// OnTrickMoveApply to OnTrickMoveComplete, which is what AttemptTackle checks for a trick
		/// win.
		/// </summary>
		public virtual void TrickMoveStart()
		{
			if (this.IsAnimatorTrickMoving) return;

			this.currentAnimator.SetTrigger("Trick");
			this.isTricking = true;
		}

		public virtual void OnTrickMoveApply()
		{
			this.isTrickActive = true;
		}

		public virtual void OnTrickMoveComplete()
		{
			this.isTrickActive = false;
			this.isTricking = false;
		}

		public void OnTacklingStart()
		{
			this.isTackleActive = true;
		}

		public void OnTacklingEnd()
		{
			this.isTackleActive = false;
		}

		/// <summary>
		/// When this character touches another character, the velocities cached in LateUpdate are
		/// written back, so that contact does not shove this body. Other collisions are left to
		/// physics.
		/// </summary>
		protected virtual void OnCollisionEnter(Collision collision)
		{
			var colliderGameObject = collision.gameObject;

			if(MatchCharacterUtil.IsGameObjectCharacter(colliderGameObject))
			{
				this.currentRigidBody.velocity = this.currentVelocity;  // Replace the colliding force velocity with the previous velocity before collision
				this.currentRigidBody.angularVelocity = this.currentAngularVelocity;  // Replace the colliding force velocity with the previous velocity before collision
			}
		}

		/// <summary>
		/// Repeats the same restore on every frame of contact, so a lasting overlap cannot build up
		/// a push either.
		/// </summary>
		protected virtual void OnCollisionStay(Collision collision)
		{
			var colliderGameObject = collision.gameObject;

			if (MatchCharacterUtil.IsGameObjectCharacter(colliderGameObject))
			{
				this.currentRigidBody.velocity = this.currentVelocity;
				this.currentRigidBody.angularVelocity = this.currentAngularVelocity;
			}
		}

		/// <summary>
		/// Does not retrigger while the base layer is in a state tagged Attacking.
		/// </summary>
		public virtual void TackleStart()
		{
			if (this.IsAnimatorAttacking) return;

			this.currentAnimator.SetTrigger("Tackle");
		}

		/// <summary>
		/// Credits the passer with a completed pass and makes them the last assist before notifying
		/// PassRecieved listeners.
		/// </summary>
		public virtual void OnPassRecieved(MatchCharacter fromCharacter)
		{
			fromCharacter.StatsData.passCompleteCount++;
			this.matchManager.SetLastAssistCharacter(fromCharacter);

			this.PassRecieved?.Invoke(fromCharacter);
		}

		/// <summary>
		/// Returns true only when a ball with no holder, moving slower than collectBallMaxSpeed, is
		/// taken to the feet. It refuses at once while a ball is held, while collection is
		/// disabled, or during an ignore-ball window.
		/// </summary>
		public virtual bool AttemptCollectBall(Collider ballCollider)
		{
			if (this.hasBall || !this.isBallCollectionEnabled || this.ignoreBallCollideEnabled) return false;

			var ballAttachedRigidBody = ballCollider.attachedRigidbody;
			var ballSpeed = ballAttachedRigidBody.velocity.magnitude;
			var ballGameObject = ballCollider.gameObject;
			var ball = ballGameObject.GetComponent<Ball>();

			// A fire ball that should stun this character stuns it and refuses the ball before any
			// collection, so the pass-receive routine never runs for it.
			if (ball.HasEffector<FireBallEffector>())
			{
				var fireBallEffector = ball.GetEffector<FireBallEffector>();
				if (fireBallEffector.ShouldStunCharacter(this))
				{
					// Clear velocity / stop characters from receiving ball and calling pass recieve routine, which would not stun character
					this.SetBehaviourStunned();
					return false;
				}
			}

			if (!ball.HasCharacter && ballSpeed < this.ConfigurationData.collectBallMaxSpeed)
			{
				this.CollectedBallToFeet(ballGameObject);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Searches a sphere around the right foot, of radius tackleWithinDistance times the tackle
		/// attribute, for balls and characters, trigger colliders included. Candidates are tried in
		/// hit order. Returns true at the first successful tackle. Failed targets are added to
		/// ignoreTackleCharacters.
		/// </summary>
		public bool AttemptTackle()
		{
			var tackleDistance = this.ConfigurationData.tackleWithinDistance * this.Attributes.tackle;
			// Hits are written into the shared PhysicsUtil.colliderBuffer, and only its first
			// colliderCount entries belong to this query.
			var colliderCount = Physics.OverlapSphereNonAlloc(this.rightFootObject.transform.position, tackleDistance, PhysicsUtil.colliderBuffer, GameLayerMask.ball | GameLayerMask.character, QueryTriggerInteraction.Collide);
			var colliderBuffer = PhysicsUtil.colliderBuffer;

			// We hit something, figure out if its the ball or character
			for (var i = 0; i < colliderCount; i++)
			{
				var colliderItem = colliderBuffer[i];
				var colliderGameObject = colliderItem.gameObject;
				MatchCharacter tackledCharacter = null;

				// A held ball maps to its holder, so a hit on the ball counts as a tackle on the
				// carrier. A ball with no holder gives no target.
				if (colliderGameObject.CompareTag("Ball"))
				{
					var ball = colliderGameObject.GetComponent<Ball>();

					if (ball.HasCharacter)
					{
						tackledCharacter = ball.currentCharacter;
					}
				}

				if (MatchCharacterUtil.IsGameObjectCharacter(colliderGameObject))
				{
					tackledCharacter = colliderGameObject.GetComponent<MatchCharacter>();
				}

				if (tackledCharacter != null)
				{
					var hasBallControl = MatchCharacterUtil.CanBeTackled(this, tackledCharacter);
					var isIgnoring = false;

					// A character reached through both the ball and its own body can appear twice.
					// After a failed first attempt that character is already in the ignore list,
					// so the second hit is skipped.
					for (var j = 0; j < this.ignoreTackleCharacters.Count; j++)
					{
						var ignoreCharacter = this.ignoreTackleCharacters[j];

						if (ignoreCharacter == tackledCharacter)
						{
							isIgnoring = true;
							break;
						}
					}

					if (hasBallControl && !isIgnoring)
					{
						var isTackled = MatchCharacterUtil.EvaluateTackleResult(this, tackledCharacter);
						this.TackleAttempted?.Invoke(tackledCharacter, isTackled);

						if (isTackled)
						{
							this.StatsData.tackleWinCount++;

							// The steal is checked before RemoveBallFrom below clears hasBall.
							if (tackledCharacter.hasBall)
							{
								this.StatsData.steals++;
								var isCurrentCharacter = this.matchManager.IsCurrentCharacter(this);
								this.GainTeamSkillCharge(this.matchManager.matchData.settings.skillChargeSteal, isCurrentCharacter, "Steal");
							}
						}
						else if (tackledCharacter.isTrickActive)
						{
							// A failed tackle on a character mid-trick counts as a trick win for
							// that character. It plays a celebrate sound and gives skill charge to
							// that character's team.
							tackledCharacter.StatsData.trickWinCount++;
							this.PlayAudio("Celebrate");
							var isCurrentCharacter = this.matchManager.IsCurrentCharacter(tackledCharacter);
							tackledCharacter.GainTeamSkillCharge(this.matchManager.matchData.settings.skillChargeTrick, isCurrentCharacter, RandomUtil.GetValue(GameHudNotificationMessages.TRICK));
						}

						// On success the target loses the ball and enters the tackled behaviour,
						// and no further candidates are tried.
						if (isTackled)
						{
							tackledCharacter.RemoveBallFrom();
							tackledCharacter.SetBehaviourTackled();

							return true;
						}
						else
						{
							this.ignoreTackleCharacters.Add(tackledCharacter);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Drops the held ball, pushes it forward with a velocity of 3 along this character's
		/// forward, and sets its power to 0. Does nothing when no ball is held.
		/// RecieveConsumedStart repeats the same steps inline.
		/// </summary>
		public virtual void LoseBallPossession()
		{
			if (this.hasBall)
			{
				var ball = this.currentBall;
				this.RemoveBallFrom();
				ball.AddVelocity(this.currentTransform.forward * 3f);
				ball.SetPower(0f);
			}
		}

		public virtual void OnAttackComplete()
		{
			this.isTackling = false;
		}

		/// <summary>
		/// Plays the fall for the given type, drops any held ball, and sets hasFallen until
		/// GetUpStart clears it.
		/// </summary>
		public virtual void FallStart(MatchCharacterFallType fallType)
		{
			this.currentAnimator.SetInteger("Fall Type", (int)fallType);
			this.currentAnimator.SetTrigger("Fall");
			this.LoseBallPossession();
			this.hasFallen = true;
		}

		public void SkillStart(MatchCharacterSkillType type)
		{
			this.currentAnimator.SetInteger("Skill Type", (int)type);
			this.currentAnimator.SetBool("Skill", true);
			this.currentAnimator.ResetTrigger("Skill Start");
			this.currentAnimator.SetTrigger("Skill Start");
		}

		public void SkillEnd()
		{
			this.currentAnimator.SetBool("Skill", false);
			this.currentAnimator.SetInteger("Skill Type", 0);
			this.currentAnimator.ResetTrigger("Skill End");
			this.currentAnimator.SetTrigger("Skill End");
		}

		/// <summary>
		/// Resetting Special End first clears any end trigger still pending, so the new special
		/// does not end at once.
		/// </summary>
		public void SpecialStart(MatchCharacterSpecialType type)
		{
			this.currentAnimator.SetInteger("Special Type", (int)type);
			this.currentAnimator.SetBool("Special", true);
			this.currentAnimator.ResetTrigger("Special End");
			this.currentAnimator.ResetTrigger("Special Start");
			this.currentAnimator.SetTrigger("Special Start");
		}

		public void SpecialEnd()
		{
			this.currentAnimator.SetBool("Special", false);
			this.currentAnimator.SetInteger("Special Type", 0);
			this.currentAnimator.ResetTrigger("Special Start");
			this.currentAnimator.ResetTrigger("Special End");
			this.currentAnimator.SetTrigger("Special End");
		}

		public virtual void OnFallOnGround() { }
		public virtual void OnFallOnGroundImpact()
		{
			var prefabManager = MatchPrefabManager.Instance;
			var hitGroundEffectPrefab = prefabManager.HitGroundEffectPrefab;

			if (hitGroundEffectPrefab != null)
			{
				Instantiate(hitGroundEffectPrefab, this.currentBodyCollider.transform, false);
			}
		}

		public void GetUpStart()
		{
			this.currentAnimator.SetTrigger("Get Up");
			this.hasFallen = false;
		}

		public void OnGetUpComplete() {}
		
		/// <summary>
		/// isShocked is set here and cleared only by OnShockComplete, not by ShockEnd.
		/// </summary>
		public void ShockStart()
		{
			this.isShocked = true;
			this.currentAnimator.SetTrigger("Shock Start");
		}

		public void ShockEnd()
		{
			this.currentAnimator.SetTrigger("Shock End");
		}
		
		public virtual void OnShockComplete() { this.isShocked = false; }

        public virtual void RecieveSquashStart()
        {
            this.LoseBallPossession();
		}

		public virtual void RecieveSquashComplete()
		{
        }

		public virtual void RecieveConsumedStart()
        {
			if (this.hasBall)
			{
				var ball = this.currentBall;
				this.RemoveBallFrom();
				ball.AddVelocity(this.currentTransform.forward * 3f);
				ball.SetPower(0f);
			}
        }

        public virtual void RecieveConsumedComplete() { }

        public void OnStomp() { }

		public void OnForcePower() {}

		public void OnDashComplete() {}

		public void OnFootstep(int footIndex) { }

		/// <summary>
		/// Adds or restarts a lazy condition for the given duration. Before Startup, a handler is
		/// attached that clears isLazy when the condition's lifetime elapses. The flag is set after
		/// AddCondition, so it ends up true whatever replacing an earlier lazy condition did to it.
		/// </summary>
		public virtual void AddLazyCondition(float duration)
		{
			void BeforeCondition(MatchCharacterLazyCondition condition)
			{
				condition.onLifetimeElapsed += () => this.isLazy = false;
			}

			this.AddCondition<MatchCharacterLazyCondition>(duration, BeforeCondition);
			this.isLazy = true;
		}

		/// <summary>
		/// Follows the same pattern as AddLazyCondition, but for the clumsy flag. The sleepy and
		/// confused methods below follow it as well.
		/// </summary>
		public virtual void AddClumsyCondition(float duration)
		{
			void BeforeCondition(MatchCharacterClumsyCondition condition)
			{
				condition.onLifetimeElapsed += () => this.isClumsy = false;
			}

			this.AddCondition<MatchCharacterClumsyCondition>(duration, BeforeCondition);
			this.isClumsy = true;
		}

        public virtual void AddSleepyCondition(float duration)
        {
            void BeforeCondition(MatchCharacterSleepyCondition condition)
            {
                condition.onLifetimeElapsed += () => this.isSleepy = false;
            }

            this.AddCondition<MatchCharacterSleepyCondition>(duration, BeforeCondition);
            this.isSleepy = true;
        }

		public virtual void AddConfusedCondition(float duration)
		{
			void BeforeCondition(MatchCharacterConfusedCondition condition)
			{
				condition.onLifetimeElapsed += () => this.isConfused = false;
			}

			this.AddCondition<MatchCharacterConfusedCondition>(duration, BeforeCondition);
			this.isConfused = true;
		}

		/// <summary>
		/// Keeps at most one condition of each type, removing an existing one first. The new
		/// component removes itself through RemoveCondition&lt;T&gt; when its lifetime elapses.
		/// lifeTime and the caller's setup are applied before Startup, and the condition is then
		/// stored in currentConditions.
		/// </summary>
		protected virtual void AddCondition<T>(float duration, Action<T> onBeforeStartup = null) where T : MatchCharacterCondition, new()
		{
			var itemFound = this.GetCondition(out T _);

			if (itemFound)
			{
				this.RemoveCondition<T>();
			}

			var condition = this.gameObject.AddComponent<T>();
			condition.onLifetimeElapsed += this.RemoveCondition<T>;
			condition.lifeTime = duration;

			onBeforeStartup?.Invoke(condition);
			condition.Startup();

			this.currentConditions.Push(condition);
		}

		/// <summary>
		/// Removes the first tracked condition of type T, if there is one. If its lifetime has not
		/// elapsed, the self-removal handler is detached so it cannot fire later, and ForceShutdown
		/// ends the condition early. Shutdown, removal from the list and Destroy follow in every
		/// case.
		/// </summary>
		protected virtual void RemoveCondition<T>() where T : MatchCharacterCondition, new()
		{
			var itemFound = this.GetCondition(out T condition);

			if (!itemFound)
			{
				return;
			}

			if (!condition.hasLifetimeElapsed)
			{
				condition.onLifetimeElapsed -= this.RemoveCondition<T>;
				condition.ForceShutdown();
			}

			condition.Shutdown();
			this.currentConditions.Remove(condition);
			Destroy(condition);
		}

		/// <summary>
		/// Walks the list from the end so that removals do not skip entries. Conditions whose
		/// lifetime has elapsed are shut down, removed and destroyed here. The others only get
		/// ForceShutdown and stay in the list.
		/// </summary>
		public virtual void RemoveAllConditions()
		{
			for (var i = this.currentConditions.Count - 1; i >= 0; i--)
			{
				var condition = this.currentConditions[i];

				if (!condition.hasLifetimeElapsed)
				{
					condition.ForceShutdown();
				}
				else
				{
					condition.Shutdown();
					this.currentConditions.Remove(condition);
					Destroy(condition);
				}
			}
		}

		/// <summary>
		/// Returns the first tracked condition of type T. Returns false and null when none is
		/// tracked.
		/// </summary>
		public bool GetCondition<T>(out T condition) where T : MatchCharacterCondition, new()
		{
			condition = this.currentConditions.OfType<T>().FirstOrDefault();
			return condition != null;
		}

		/// <summary>
		/// Freezes the character for the pause manager. Disabling this component stops Update,
		/// LateUpdate and their timers. The animator stops, the rigidbody sleeps and the active
		/// behaviour is disabled. Resume reverses each step.
		/// </summary>
		public void Pause()
		{
			this.enabled = false;
			this.currentAnimator.enabled = false;
			this.currentRigidBody.Sleep();

			if (this.behaviourState != null)
			{
				this.behaviourState.enabled = false;
			}
		}

		public void Resume()
		{
			this.enabled = true;
			this.currentAnimator.enabled = true;
			this.currentRigidBody.WakeUp();

			if (this.behaviourState != null)
			{
				this.behaviourState.enabled = true;
			}
		}

		/// <summary>
		/// Starts this character's ability as a component, and returns at once while a skill is
		/// already running. The first time a player-side character activates a skill outside the
		/// tutorial, a one-off tutorial message is shown. The message is recorded in the player's
		/// data, saved, and hidden after 2 seconds if it is still present.
		/// </summary>
		public void ActivateSkill()
		{
			if (this.currentSkill != null)
			{
				return;
			}

			var currentPlayer = GameData.CurrentPlayer;

			if (this.sideType == MatchSideType.PLAYER && !TutorialController.Instance.isPlaying && !currentPlayer.ContainsTutorial(GameTutorialId.SKILL_ACTIVATED_FIRST_TIME))
			{
				var tutorialCharacter = this.matchManager.currentHud.InstantiateTutorialController();
				tutorialCharacter.ShowMessages(GameTutorialId.SKILL_ACTIVATED_FIRST_TIME);
				tutorialCharacter.Completed += () =>
				{
					tutorialCharacter.Hide(() => Destroy(tutorialCharacter.gameObject));
				};
				currentPlayer.AddTutorial(GameTutorialId.SKILL_ACTIVATED_FIRST_TIME);
				GameDataUtil.SavePlayer();

				 // Previous tutorial skips on skill activate, till then, just auto hide
				this.DelayedAction(2f, () => {
					if (tutorialCharacter != null)
					{
						tutorialCharacter.Hide(() => Destroy(tutorialCharacter.gameObject));
					}
				});
			}

			MatchCharacterAbility skillAction;

			// Each listed ability type maps to one ability component. Any other value, including
			// NONE, adds nothing and leaves the team charge untouched.
			switch (this.characterSettings.ability)
			{
				case MatchCharacterAbilityType.SONIC:
					skillAction = this.AddComponent<MatchCharacterAbilitySonic>();
					break;
				case MatchCharacterAbilityType.BIG_BOY:
					skillAction = this.AddComponent<MatchCharacterAbilityBigBoy>();
					break;
				case MatchCharacterAbilityType.FIRE_BALL:
					skillAction = this.AddComponent<MatchCharacterAbilityFireBall>();
					break;
				case MatchCharacterAbilityType.BOO:
					skillAction = this.AddComponent<MatchCharacterAbilityBoo>();
					break;
				case MatchCharacterAbilityType.MOGMOBILE:
					skillAction = this.AddComponent<MatchCharacterAbilityMogmobile>();
					break;
				case MatchCharacterAbilityType.HURRICANE:
					skillAction = this.AddComponent<MatchCharacterAbilityHurricane>();
					break;
				case MatchCharacterAbilityType.TOXIC_SPLAT: 
					skillAction = this.AddComponent<MatchCharacterAbilityToxicSplat>();
					break;
				case MatchCharacterAbilityType.FUR_BALL: 
					skillAction = this.AddComponent<MatchCharacterAbilityFurBall>();
					break;
				case MatchCharacterAbilityType.INVINCIBLE:
					skillAction = this.AddComponent<MatchCharacterAbilityInvincible>();
					break;
				default:
					skillAction = null;
					break;
			}

			// currentSkill is set before the team charge is cleared and OnSkillChargeChanged runs.
			// Its auto-activation call therefore returns early instead of starting a second skill.
			if (skillAction != null)
			{
				this.StatsData.skillUsed++;
				skillAction.OnStart();
				this.currentSkill = skillAction;

				this.teamGameData.ClearSkillChargeAmount();
				this.OnSkillChargeChanged();
			}
		}

		/// <summary>
		/// Shuts down and destroys the running ability and clears currentSkill, which allows
		/// ActivateSkill to run again.
		/// </summary>
		public void DeactivateSkill()
		{
			if (this.currentSkill != null)
			{
				this.currentSkill.OnShutdown();
				Destroy(this.currentSkill);
				this.currentSkill = null;
			}
		}
		
		/// <summary>
		/// Both overloads check the isSkillActive flag rather than currentSkill, and compare
		/// against the configured ability type.
		/// </summary>
		public bool IsSkillActive(MatchCharacterAbilityType skillType)
		{
			return this.isSkillActive && this.characterSettings.ability == skillType;
		}

		public bool IsSkillActive(params MatchCharacterAbilityType[] skillTypes)
		{
			if (!this.isSkillActive) return false;

			var currentAbility = this.characterSettings.ability;

			for (var i = 0; i < skillTypes.Length; i++)
			{
				if (skillTypes[i] == currentAbility)
				{
					return true;
				}
			}

			return false;
		}

		public T GetSkill<T>() where T : MatchCharacterAbility
		{
			return this.currentSkill as T;
		}

		public void OnSkillComplete()
		{
			this.SkillComplete?.Invoke();
		}

		/// <summary>
		/// Refuses an effector already in the list or one typed NONE, so each effector counts once
		/// in the average.
		/// </summary>
		public void AddMovementSpeedEffector(IMatchCharacterMovementSpeedEffector movementSpeedEffector)
		{
			if (this.movementSpeedEffectors.Contains(movementSpeedEffector) || movementSpeedEffector.MovementEffectorType == MatchCharacterMovementSpeedEffectorTypes.NONE)
			{
				return;
			}

			this.movementSpeedEffectors.Add(movementSpeedEffector);
		}

		public void RemoveMovementSpeedEffector(IMatchCharacterMovementSpeedEffector movementSpeedEffector)
		{
			this.movementSpeedEffectors.Remove(movementSpeedEffector);
        }

		public void AddThreatEffector(IMatchCharacterThreatEffector threatEffector)
		{
			if (this.threatEffectors.Contains(threatEffector) || threatEffector.ThreatEffectorType == MatchCharacterThreatEffectorTypes.NONE)
			{
				return;
			}

			this.threatEffectors.Add(threatEffector);
		}

		public void RemoveThreatEffector(IMatchCharacterThreatEffector threatEffector)
		{
			this.threatEffectors.Remove(threatEffector);
		}

		public void AddStickyEffector(IMatchCharacterStickyEffector stickyEffector)
		{
			if (this.stickyEffectors.Contains(stickyEffector) || stickyEffector.StickyEffectorType == MatchCharacterStickEffectorTypes.NONE)
			{
				return;
			}

			this.stickyEffectors.Add(stickyEffector);
			this.currentAnimator.SetBool("Sticky", true);
		}

		/// <summary>
		/// The animator's Sticky bool stays true while any sticky effector remains.
		/// </summary>
		public void RemoveStickyEffector(IMatchCharacterStickyEffector stickyEffector)
		{
			this.stickyEffectors.Remove(stickyEffector);
			this.currentAnimator.SetBool("Sticky", (this.stickyEffectors.Count > 0));
		}

		/// <summary>
		/// Pushes the team's charge to this side's HUD bar. It then activates the skill when all of
		/// these hold: abilities are enabled, the team is fully charged, this is a field character
		/// allowed to use skills, and it has an ability.
		/// </summary>
		public void OnSkillChargeChanged()
		{
			var gameHud = this.matchManager.currentHud;

			if (this.sideType == MatchSideType.PLAYER)
			{
				gameHud.playerSkillChargeBar.targetValue = teamGameData.skillChargeAmount;
			}
			else
			{
				gameHud.oppositionSkillChargeBar.targetValue = teamGameData.skillChargeAmount;
			}

			if (teamGameData.abilitiesEnabled && teamGameData.IsSkillCharged && this.Attributes.skillAllowed && this.IsPositionField && this.characterSettings.ability != MatchCharacterAbilityType.NONE)
			{
				this.ActivateSkill();
			}
		}

		public bool CanDetectCharacter(MatchCharacter otherCharacter)
		{
			return MatchCharacterUtil.CanDetectCharacter(this, otherCharacter);
		}

		/// <summary>
		/// Plays a sound only when the camera-distance volume is above MIN_DISTANCE_VOLUME. The
		/// sound plays at that volume times VOLUME, capped at 1, with a random pitch. Returns null
		/// when the character is too far.
		/// </summary>
		public AudioChannel PlayAudio(string audioName)
		{
			var distanceVolume = this.DistanceAudioVolume;
			AudioChannel audioChannel = null;

			if (distanceVolume > MatchCharacterAudioSfxValues.MIN_DISTANCE_VOLUME)
			{
				audioChannel = this.currentAudioPlayer.PlayAudio(audioName, Mathf.Min(1f, distanceVolume * MatchCharacterAudioSfxValues.VOLUME), AudioLayerType.SFX, RandomUtil.GetPitch());
			}

			return audioChannel;
		}


		/// <summary>
		/// Uses the same distance gate, but multiplies in the caller's volume before the threshold
		/// test, so a quiet sound cuts out at a shorter distance. Pitch and playback options are
		/// passed through.
		/// </summary>
		public AudioChannel PlayAudio(
			string audioName,
            float volume = 1f,
            float pitch = 1f,
			float spatialBlend = 0f,
			bool looping = false,
            bool selfDestroy = true
        )
		{
			var distanceVolume = this.DistanceAudioVolume * volume;
			AudioChannel audioChannel = null;

			if (distanceVolume > MatchCharacterAudioSfxValues.MIN_DISTANCE_VOLUME)
			{
				audioChannel = this.currentAudioPlayer.PlayAudio(audioName, Mathf.Min(1f, distanceVolume * MatchCharacterAudioSfxValues.VOLUME), AudioLayerType.SFX, pitch, spatialBlend, looping, selfDestroy);
			}

			return audioChannel;
        }

		/// <summary>
		/// Uses a fixed threshold of 0.2, not MIN_DISTANCE_VOLUME.
		/// </summary>
		public bool CanPlayAudio
		{
			get
			{
				return this.DistanceAudioVolume > 0.2f;
			}
		}

		/// <summary>
		/// Falls linearly from 1 to 0 with distance and is clamped at 0. The reference point is the
		/// camera position minus the cameraOriginPOV position. Example: with MAX_AUDIO_DISTANCE 50,
		/// a distance of 10 gives 0.8, and 50 or more gives 0.
		/// </summary>
		public float DistanceAudioVolume
		{
			get
			{
				var matchManager = MatchManager.Instance;
				var cameraPosition = matchManager.cameraTransform.position - matchManager.cameraOriginPOV.position;
				var characterPosition = this.currentTransform.position;
				var distance = Vector3.Distance(cameraPosition, characterPosition);
				return Mathf.Max(0f, 1f - distance / MatchCharacterAudioSfxValues.MAX_AUDIO_DISTANCE);
			}
		}

		/// <summary>
		/// Created on first use and then cached, so repeated use does not create a new delegate.
		/// IsOpponentThreatDelegate below works the same way.
		/// </summary>
		public Func<MatchCharacter, bool> CanDetectCharacterDelegate
		{
			get
			{
				return this.canDetectCharacterDelegate ?? (this.canDetectCharacterDelegate = this.CanDetectCharacter);
			}
		}

		public Func<MatchCharacter, bool> IsOpponentThreatDelegate
		{
			get
			{
				return this.isOpponentThreatDelegate ?? 
				       (this.isOpponentThreatDelegate = character => MatchCharacterUtil.IsCharacterPotentialTackleThreat(this, character));
			}
		}

		public MatchSideType OpponentSideType
		{
			get
			{
				return this.sideType == MatchSideType.PLAYER ? MatchSideType.OPPOSITION : MatchSideType.PLAYER;
			}
		}

		/// <summary>
		/// Decided by this object's tag. Any tag other than Player Character makes Player Character
		/// the opponent tag.
		/// </summary>
		public string OpponentSideTagName
		{
			get
			{
				return this.gameObject.CompareTag("Player Character") ? "Opponent Character" : "Player Character";
			}
		}

		public string AllySideTagName
		{
			get
			{
				return this.gameObject.CompareTag("Player Character") ? "Player Character" : "Opponent Character";
			}
		}

		public bool IsOpponentSide
		{
			get
			{
				return this.sideType == MatchSideType.OPPOSITION;
			}
		}
		public bool IsPlayerSide
		{
			get
			{
				return this.sideType == MatchSideType.PLAYER;
			}
		}
		
		/// <summary>
		/// Setting this property also disables or enables the steering entity, keeping the two
		/// matched. Writing isInactive directly skips that.
		/// </summary>
		public bool IsInactive
		{
			get
			{
				return this.isInactive;
			}
			set
			{
				this.isInactive = this.steeringEntity.isDisabled = value;
			}
		}

		/// <summary>
		/// Normalised against maxKickPower, the same scale that KickPowerAmount uses.
		/// </summary>
		public float PassPowerAmount
		{
			get
			{
				return this.passPower / this.ConfigurationData.maxKickPower;
			}
		}

		public float KickPowerAmount
		{
			get
			{
				return this.kickPower / this.ConfigurationData.maxKickPower;
			}
		}

		public float ChargedPowerAmount
		{
			get
			{
				return this.chargedPower / this.ConfigurationData.maxChargedPower;
			}
		}

		public float KickPowerMax
		{
			get
			{
				return this.ConfigurationData.maxKickPower;
			}
		}

		public bool IsAnimatorTrickMoving
		{
			get
			{
				return this.currentAnimator.GetCurrentAnimatorStateInfo(MatchCharacterAnimatorLayers.BASE_LAYER).IsTag("Trick Moving");
			}
		}

		public bool IsAnimatorAttacking
		{
			get
			{
				return this.currentAnimator.GetCurrentAnimatorStateInfo(MatchCharacterAnimatorLayers.BASE_LAYER).IsTag("Attacking");
			}
		}

		public bool IsMaxKickPower
		{
			get
			{
				return this.kickPower >= this.ConfigurationData.maxKickPower;
			}
		}

		public bool IsMaxPassPower
		{
			get
			{
				return this.passPower >= this.ConfigurationData.maxPassPower;
			}
		}

		/// <summary>
		/// Compares chargedPower with 1, not with maxChargedPower, whereas ChargedPowerAmount
		/// divides by maxChargedPower.
		/// </summary>
		public bool IsMaxChargedPower
		{
			get
			{
				return this.chargedPower >= 1f;
			}
		}
		
		/// <summary>
		/// Returns +1 for the player side and -1 otherwise.
		/// </summary>
		public int SideDirection
		{
			get
			{
				return this.sideType == MatchSideType.PLAYER ? 1 : -1;
			}
		}

		public float FinalTurnSpeed
		{
			get
			{
				return this.turningSpeed;
			}
		}

		/// <summary>
		/// Each Final cap multiplies a configuration value by attribute factors, and fitness scales
		/// every speed and acceleration value.
		/// </summary>
		public float FinalMaxTurnSpeed
		{
			get
			{
				return this.ConfigurationData.maxTurnSpeed * Attributes.turnSpeed * Attributes.fitness;
			}
		}

		public float FinalMaxMoveSpeed
		{
			get
			{
				return this.ConfigurationData.maxMoveSpeed * Attributes.moveSpeed * Attributes.fitness;
			}
		}

		public float FinalMoveAccel
		{
			get
			{
				return this.ConfigurationData.moveAccel * Attributes.moveSpeed * Attributes.fitness;
			}
		}

		public float FinalTurnAccel
		{
			get
			{
				return this.ConfigurationData.turnAccel * Attributes.turnSpeed * Attributes.fitness;
			}
		}

		/// <summary>
		/// Sprint speed is added only while moveSpeed is positive, and the sum is scaled by the
		/// mean of all movement effector factors. Example: moveSpeed 4, sprintSpeed 2 and factors
		/// 0.5 and 1.0 give 6 times 0.75 = 4.5. With no effectors the factor is 1.
		/// </summary>
		public float FinalMoveSpeed
		{
			get
			{
				var moveSpeedWithSprint = this.moveSpeed + (this.moveSpeed > 0f ? this.sprintSpeed : 0f);
				var movementSpeedFactorAverage = 1f;

				if (this.movementSpeedEffectors.Count > 0)
				{
					var total = 0f;

					for(var i = 0; i < this.movementSpeedEffectors.Count; i++)
					{
						total += this.movementSpeedEffectors[i].MovementSpeedFactor;
					}

					movementSpeedFactorAverage = total / this.movementSpeedEffectors.Count;
				}

				return moveSpeedWithSprint * movementSpeedFactorAverage;
			}
		}

		public float FinalMaxSprintSpeed
		{
			get
			{
				return this.ConfigurationData.maxSprintSpeed * Attributes.moveSpeed * Attributes.fitness;
			}
		}

		/// <summary>
		/// Scales the base sprint limit by stamina. HandleSprintDuration uses it as the exhaustion
		/// point and, halved, as the recovery point.
		/// </summary>
		public float FinalMaxSprintTime
		{
			get
			{
				return this.ConfigurationData.maxSprintTime * Attributes.stamina;
			}
		}

		public float FinalTackleRecoveryTime
		{
			get
			{
				return this.ConfigurationData.tackleRecoverTime * Attributes.recovery;
			}
		}

		/// <summary>
		/// Effectors are grouped by type, each group's factors are averaged, and the group averages
		/// are multiplied together. Example: two effectors of one type at 0.5 and 1.0 (mean 0.75)
		/// and one of another type at 2 give 1.5 times the base threat.
		/// </summary>
		public float FinalThreatValue
		{
			get
			{
				var threatValue = Attributes.threatValue;
				var threatFactor = 1f;

				if(this.threatEffectors.Count > 0)
				{
					var uniqueThreatEffectors = this.threatEffectors.GroupBy(x => x.ThreatEffectorType);

					foreach(var threadEffectorGroup in uniqueThreatEffectors)
					{
						threatFactor *= threadEffectorGroup.Average(x => x.ThreatFactor);
					}
				}

				return threatValue * threatFactor;
			}
		}

		public MatchCharacterAttributes Attributes
		{
			get
			{
				return this.characterSettings.attributes;
			}
		}

		public MatchCharacterConfigurationData ConfigurationData
		{
			get
			{
				return this.characterSettings.configurationData;
			}
		}

		public MatchCharacterStatsData StatsData
		{
			get
			{
				return this.characterSettings.statsData;
			}
		}

		/// <summary>
		/// Reads moveSpeed, so it can differ from the isMoving field that MovementStart and
		/// MovementEnd maintain.
		/// </summary>
		public bool IsMoving
		{
			get
			{
				return this.moveSpeed > 0f;
			}
		}
 
		/// <summary>
		/// Both position checks return false here, for subclasses to override. IsPositionField
		/// gates skill activation and the clumsy kick adjustment.
		/// </summary>
		public virtual bool IsPositionField
		{
			get { return false; }
		}

		public virtual bool IsPositionGoalie
		{
			get { return false; }
		}

		public bool IsCurrentCharacter
		{
			get
			{
				return this.matchManager.IsCurrentCharacter(this);
			}
		}

		public Bounds ColliderBounds
		{
			get
			{
				return this.currentBodyCollider.bounds;
			}
		}

		/// <summary>
		/// Each affliction getter reports its flag only while the match manager does not report
		/// this character as the current one.
		/// </summary>
		public bool IsLazy
		{
			get
			{
				return this.isLazy && this.CanBeAffectedByCondition;
			}
		}

		public bool IsClumsy
		{
			get
			{
				return this.isClumsy && this.CanBeAffectedByCondition;
			}
		}

		public bool IsSleepy
		{
			get
			{
				return this.isSleepy && this.CanBeAffectedByCondition;
			}
		}

		public bool IsConfused
		{
			get
			{
				return this.isConfused && this.CanBeAffectedByCondition;
			}
		}

		bool CanBeAffectedByCondition
		{
			get
			{
				return !this.IsCurrentCharacter;
			}
		}

		public float MoveSpeedFactor
		{
			get
			{
				return this.Attributes.moveSpeed * this.Attributes.fitness;
			}
		}

		public float FinalSkillChargeRate
		{
			get
			{
				return this.ConfigurationData.sillChargeRate * Attributes.skillChargeFactor;
			}
		}

		public float NormalizedMoveSpeed
		{
			get
			{
				return this.FinalMoveSpeed.Normalize(this.FinalMaxMoveSpeed);
			}
		}

		/// <summary>
		/// Applies the same activity, skill and charging checks as HandleSkillCharge, without the
		/// ball and hold-time conditions.
		/// </summary>
		public bool CanGainSkillCharge
		{
			get
			{
				return !this.isInactive && !this.isSkillActive && this.isSkillChargingEnabled;
			}
		}

		/// <summary>
		/// Skips unregistering from the pause manager when MatchManager.IsAvailable is false.
		/// </summary>
		private void OnDestroy()
		{
			if (MatchManager.IsAvailable)
			{
				var matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
