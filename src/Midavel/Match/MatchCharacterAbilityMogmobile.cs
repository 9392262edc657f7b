/*
 * Mounts the character on a spawned Mogmobile vehicle for as long as the ability runs. OnStart
 * makes the character invulnerable, adds a MotionManager and a stun trigger, spawns the vehicle
 * with collisions ignored against every match character, remembers the current parent, and
 * attaches. Each frame Update detaches while the character kicks or passes, or after shutdown, and
 * reattaches otherwise. LateUpdate keeps the vehicle's facing and the character's position in
 * step, and FixedUpdate drives the vehicle's rigidbody. The special is a tweened dash of the
 * vehicle with a wider stun trigger, and it ends through OnSkillComplete.
 */
namespace Midavel.Match {
	using UnityEngine;
	using Mode;

	public class MatchCharacterAbilityMogmobile : MatchCharacterAbility {
		
		private MotionManager motionManager;

		private bool isSpecialActive;
		private Mogmobile mogmobile;
		private MatchCharacterTriggerSphere skillTrigger;
		private MatchCharacterTriggerSphere specialTrigger;
		private Transform previousParent;
		private bool isOnMogmobile;
		/// <summary>
		/// OnShutdown sets this before anything else, so any further Update forces a detach instead
		/// of reattaching.
		/// </summary>
		private bool isShutdown;

		private float skillMovespeed;

		public MatchCharacterAbilityMogmobile () {}

		public override void OnStart () {

			base.OnStart();

			character.isInvulnerable = true;

			SetIsSkillActive();
			SetBaseSettings(settings.mogmobileSettings);
			motionManager = this.AddComponent<MotionManager>();
			
			skillMovespeed = settings.mogmobileSettings.skillMovespeed;

			// Skill
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

			skillTrigger = Object.Instantiate(prefabManager.CharacterTriggerPrefab, character.currentTransform, false);
			skillTrigger.ColliderRadius = settings.mogmobileSettings.knockDownRadius;
			skillTrigger.CharacterCollided += OnCharacterCollided;

			MatchAbilityManager abilityManager = MatchAbilityManager.Instance;
			mogmobile = Object.Instantiate(abilityManager.MogmobilePrefab);
			mogmobile.currentTransform.position = character.currentTransform.position;
			mogmobile.currentTransform.rotation = character.currentTransform.rotation;
			// Collision is turned off between the vehicle and every character in the match, the
			// rider included.
			foreach (var charInMatch in matchManager.characters) {
				PhysicsUtil.IgnoreCollision(mogmobile.currentCollider, charInMatch.colliders, true);
			}

			// Recorded before AttachToMogmobile reparents the character to the saddle, so
			// DetachFromMogmobile can put it back.
			previousParent = character.currentTransform.parent;
			character.PlayAudio("Mogmobile Started");
			AttachToMogmobile();
		}

		protected override void Update () {

			base.Update();

			// The rider's forward movement value is passed to the vehicle's animator, but only
			// while the vehicle is shown.
			float movementZ = character.currentAnimator.GetFloat("Movement Z");

			if (mogmobile.gameObject.activeSelf) {
				mogmobile.SetForwardAnimatorMovement(movementZ);
			}

			// For example, while isKicking is true the character is detached, and on the first
			// frame after the kick it reattaches, which starts the rider skill animation again.
			bool ForceDetach = isShutdown || character.isKicking || character.isPassing;

			if (ForceDetach && isOnMogmobile) {
				DetachFromMogmobile();
			} else if (!ForceDetach && !isOnMogmobile) {
				AttachToMogmobile();
			}
		}

		private void LateUpdate () {
			
			if (isOnMogmobile) {
				// Rotation
				var characterTargetRotation = character.currentTransform.rotation;
				// With a factor of 15 * deltaTime, at 60 frames per second the vehicle covers
				// about a quarter of the remaining angle each frame.
				mogmobile.currentTransform.rotation = Quaternion.Slerp(
					mogmobile.currentTransform.rotation,
					characterTargetRotation,
					15 * Time.deltaTime
				);
				// The character is a child of the saddle, so turning the vehicle would turn it as
				// well; writing its own rotation back keeps the character's facing.
				character.currentTransform.rotation = characterTargetRotation;

				// Position
				character.currentTransform.position = Vector3.Lerp(
					character.currentTransform.position, 
					mogmobile.sadleTransform.position,
					30 * Time.deltaTime
				);
			}
		}

		private void FixedUpdate () {

			// Movement
			if (isOnMogmobile) {
				// Horizontal Movement
				float relaxedMagnitude = character.NormalizedMoveSpeed;
				// The step is along z with length NormalizedMoveSpeed * fixedDeltaTime *
				// skillMovespeed; for example 1 * 0.02 * 10 gives 0.2 units per physics step.
				var movement = new Vector3(0f, 0f, relaxedMagnitude * Time.fixedDeltaTime * skillMovespeed);
				var localMovement = mogmobile.currentTransform.InverseTransformDirection(movement);

				// The x component of the vehicle-local direction is negated before it is added to
				// the vehicle's position.
				localMovement.x = localMovement.x * -1;
				var futureLocalPosition = mogmobile.currentTransform.position + localMovement;

				// The vehicle is moved through its rigidbody, so the step happens inside the
				// physics update.
				mogmobile.currentRigidbody.MovePosition(futureLocalPosition);
			}

		}

		public override void OnShutdown () {
			// Set before base.OnShutdown, so Update sees it as soon as shutdown begins.
			isShutdown = true;

			base.OnShutdown();

			character.steeringEntity.isDisabled = false;
			character.isInvulnerable = false;

			if (isOnMogmobile) {
				// Detaching also ends any running dash, restores the parent, hides the vehicle and
				// ends the rider animation.
				DetachFromMogmobile();
			}
			
			// The vehicle goes to the match manager's destroy buffer, while the stun trigger and
			// the MotionManager are destroyed here directly.
			matchManager.AddToDestroyBuffer(mogmobile.gameObject);
			Object.Destroy(skillTrigger.gameObject);
			Object.Destroy(motionManager);
		}

		private void OnCollisionEnter (Collision col) {

			GameObject colGO = col.gameObject;
			// Touching a wall during the dash stops the queued motions and runs the same cleanup
			// as a dash that finished normally.
			if (colGO.CompareTag("Wall")) {
				if (isSpecialActive) {
					motionManager.Clear();
					OnSkillComplete();
				}
			}
		}

		/// <summary>
		/// Locks movement and rotation, stops both animators, and tweens the vehicle with quadratic
		/// ease-out to a point skillDashLength ahead of the character; for example, a length of 8
		/// ends 8 units along the character's forward.
		/// </summary>
		protected override void OnActivateSpecial () {

			isSpecialActive = true;

			character.SetAnimatorEnabled(false);
			character.MovementLockStarted();
			character.RotationLockStarted();

			character.PlayAudio("Mogmobile Charge");

			mogmobile.currentAnimator.enabled = false;

			var endPosition = character.currentTransform.position + (
				character.currentTransform.forward * settings.mogmobileSettings.skillDashLength
			);
			var dashMotion = new PositionMotion();
			dashMotion.SetEaseEquation(Quadratic.easeOut);
			dashMotion.SetParameters(
				endPosition, 
				mogmobile.gameObject
			);
			dashMotion.duration = settings.mogmobileSettings.skillDashDuration;
			// On each tween step the character's position is set to the tween's position, its
			// velocity to that step's delta, and its direction to the velocity normalized.
			dashMotion.onUpdate += () => {

				character.currentPosition = dashMotion.CurrentPosition;
				character.currentVelocity = dashMotion.DeltaPosition;
				character.currentDirection = character.currentVelocity.normalized;
			};
			dashMotion.onComplete += OnSkillComplete;
			motionManager.Add(dashMotion);

			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			// A second, wider trigger uses the same stun handler for the dash only, and
			// OnSkillComplete destroys it.
			this.specialTrigger = Object.Instantiate(prefabManager.CharacterTriggerPrefab, character.currentTransform, false);
			specialTrigger.ColliderRadius = settings.mogmobileSettings.skillDashRadius;
			specialTrigger.CharacterCollided += OnCharacterCollided;
		}

		public override bool CanActivateSpecial {
			get {
				// This blocks a new dash while one is still running.
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}

		#region Listeners

		/// <summary>
		/// Stuns any other active, non-invulnerable, non-goalie character touching either trigger;
		/// there is no side check, so teammates are stunned too.
		/// </summary>
		private void OnCharacterCollided (MatchCharacter colCharacter) {

			if (
				colCharacter == character || colCharacter.isInvulnerable ||
				colCharacter.isInactive || colCharacter.IsPositionGoalie
			) {
				return;
			}

			colCharacter.SetBehaviourStunned();
		}

		private void OnSkillComplete () {

			// A wall hit, the tween finishing and a detach can all call this method, and the flag
			// makes the cleanup run only once.
			if (isSpecialActive) {
				isSpecialActive = false;

				character.SetAnimatorEnabled(true);
				character.MovementLockReleased();
				character.RotationLockReleased();
				mogmobile.currentAnimator.enabled = true;
			
				Object.Destroy(specialTrigger.gameObject);
			}
		}

		/// <summary>
		/// Called from OnStart and from Update; it shows the vehicle, seats the character at the
		/// saddle's origin, turns off the character's steering entity and starts the rider
		/// animation.
		/// </summary>
		private void AttachToMogmobile () {
			isOnMogmobile = true;
			mogmobile.gameObject.SetActive(true);

			// Assign to transform to mogmobile holder
			character.currentTransform.SetParent(mogmobile.sadleTransform);
			character.currentTransform.localPosition = Vector3.zero;

			// Disable collision detection
			character.steeringEntity.isDisabled = true;

			// Trigger Skill Animation
			character.SkillStart(MatchCharacterSkillType.MOGMOBILE_RIDER);
		}

		private void DetachFromMogmobile () {

			isOnMogmobile = false;
			// Restore collision detection
			character.steeringEntity.isDisabled = false;

			// A running dash is ended first, so it never keeps going after the rider leaves the
			// vehicle.
			if (isSpecialActive) {
				motionManager.Clear();
				OnSkillComplete();
			}

			// Return transform to initial parent
			character.currentTransform.SetParent(previousParent);

			// Hide Skill Prefabs
			mogmobile.gameObject.SetActive(false);

			// Untrigger Skill Animation
			character.SkillEnd();
		}
		#endregion

		public override MatchCharacterAbilityType Type {
			get {
				return MatchCharacterAbilityType.MOGMOBILE;
			}
		}
	}
}
