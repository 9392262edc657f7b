/*
 * Speeds up the character while the ability runs: OnStart registers the ability as a movement
 * speed effector and OnShutdown removes it. The special is a dash. OnActivateSpecial box-casts
 * ahead for opponents and builds a curve of sideways offset against forward distance that bends
 * around each nearby opponent. A MotionManager then plays that curve, moving and turning the
 * character on every update. The dash ends in OnSpecialComplete when the motion completes, when
 * the character hits a wall, or at shutdown; that method releases the locks, invulnerability and
 * the optional dash effect.
 */
namespace Midavel.Match
{
	using UnityEngine;
	using Mode;
	using System.Linq.Expressions;

	public class MatchCharacterAbilitySonic : MatchCharacterAbility, IMatchCharacterMovementSpeedEffector
	{

		/// <summary>
		/// Copied from settings in OnStart; the effector property returns this field.
		/// </summary>
		public float movementSpeedFactor;

		protected Ball sonicBall;
		private MotionManager motionManager;
		private bool isSpecialActive;
		private SonicDashEffect dashEffect;

		public MatchCharacterAbilitySonic ()
		{
		}

		public override void OnStart ()
		{
			base.OnStart();

			SetBaseSettings(settings.sonicSettings);
			SetIsSkillActive();

			motionManager = this.AddComponent<MotionManager>();

			movementSpeedFactor = settings.sonicSettings.movementSpeedFactor;
			character.AddMovementSpeedEffector(this);
		}

		/// <summary>
		/// A dash that is still running is ended here, so its locks and invulnerability are not
		/// left behind.
		/// </summary>
		public override void OnShutdown ()
		{
			base.OnShutdown();

			character.RemoveMovementSpeedEffector(this);

			if (isSpecialActive) {
				OnSpecialComplete();
			}

			Object.Destroy(motionManager);
		}

		private void OnCollisionEnter (Collision col)
		{
			var colGO = col.gameObject;
			if (colGO.CompareTag("Wall")) {
				if (isSpecialActive) {
					motionManager.Clear();
					OnSpecialComplete();
				}
			}
		}

		protected override void OnActivateSpecial ()
		{
			isSpecialActive = true;

			character.SpecialStart(MatchCharacterSpecialType.SONIC_DASH);
			character.MovementLockStarted();
			character.RotationLockStarted();

			character.PlayAudio("Sonic Dash");

			// Invulnerable only for the dash; OnSpecialComplete turns it off.
			character.isInvulnerable = true;

			var characterTransform = character.currentTransform;
			var characterPosition = characterTransform.position;
			var characterRotation = characterTransform.rotation;
			var length = settings.sonicSettings.skillDashLength;

			// Compute an evasive path for dodging the opponents
			var keyFrame0 = new Keyframe(0f, 0f);
			// The curve starts straight: a sideways offset of 0 at distance 0 and at the full dash
			// length.
			var keyFrame1 = new Keyframe(length, 0f);
			var dashCurve = new AnimationCurve(keyFrame0, keyFrame1);

			var hits = PhysicsUtil.raycastHitBuffer;
			// The cast sweeps a box of skillDashSearchSize, with the character's rotation, forward
			// over the dash length. It checks only the character layer, ignores triggers, and
			// fills the shared buffer, of which only hitCount entries are read.
			var hitCount = Physics.BoxCastNonAlloc(
				characterPosition,
				settings.sonicSettings.skillDashSearchSize,
				characterTransform.forward,
				hits,
				characterRotation,
				settings.sonicSettings.skillDashLength,
				(int) GameLayerMask.character,
				QueryTriggerInteraction.Ignore
			);
			for (int i = 0; i < hitCount; i++) {
				var hit = hits[i];
				// The MatchCharacter is looked up on the hit collider's parent transform.
				var foundCharacter = hit.collider.transform.parent.GetComponent<MatchCharacter>();
				var validCharacter = foundCharacter != null && foundCharacter != character;
				if (validCharacter && foundCharacter.sideType == character.OpponentSideType) {
					// In the character's local space, z is the distance ahead and x the sideways
					// offset of the opponent.
					var hitPosition = characterTransform.InverseTransformPoint(foundCharacter.currentPosition);
					var curveX = dashCurve.Evaluate(hitPosition.z);
					var absDis = Mathf.Abs(curveX - hitPosition.x);
					var avoidDis = settings.sonicSettings.skillDashAvoidDistance;
					// For example, with avoidDis 2 and an opponent at local (0.5, 0, 4) on a flat
					// curve, the gap is 0.5, which is under 2, so a key is added at (4, 0.5 - 2 =
					// -1.5); Mathf.Sign returns 1 for 0, so an opponent dead ahead is passed on
					// the negative x side.
					if (absDis < settings.sonicSettings.skillDashAvoidDistance) {
						var newX = hitPosition.x - avoidDis * Mathf.Sign(hitPosition.x);
						dashCurve.AddKey(hitPosition.z, newX);
					}
				}
			}

			// Smooth the path
			var keyFrames = dashCurve.keys;
			var keyFrameCount = keyFrames.Length;
			var ease = Quadratic.easeInOut;
			var duration = length / 2f;
			// Each key's time is wrapped into half the dash length and eased to get the
			// SmoothTangents weight; for example, with length 10 a key at 7 uses local time 2 of
			// 5.
			for (int i=0; i<keyFrameCount; i++) {
				var keyFrame = dashCurve[i];
				var localTime = keyFrame.time % duration;
				var localPosition = ease.Update(localTime, 0f, 1f, duration, 0f, 0f);
				dashCurve.SmoothTangents(i, localPosition);
			}

			// Use the curve (x,x) as an animation
			// to set the character's direction
			var dashMotion = new AnimationCurveMotion
			{
				duration = settings.sonicSettings.skillDashDuration,
			};
			// The curve is played from 0 to length: the motion's Time is the forward distance and
			// its Value is the sideways offset.
			dashMotion.SetParameters(dashCurve, 0f, length);
			dashMotion.SetEaseEquation(Quadratic.easeInOut);
			dashMotion.onComplete += OnSpecialComplete;
			dashMotion.onUpdate += () => {

				var dashOffset = new Vector3(
					dashMotion.Value,
					0f,
					dashMotion.Time
				);
				var currentCharacterPosition = characterTransform.position;

				// The offset is rotated by the starting rotation and added to the starting
				// position, both captured at activation, so the path is fixed in the world.
				var newCharacterPosition = characterPosition + characterRotation * dashOffset;

				var newDirection = newCharacterPosition - currentCharacterPosition;
				Quaternion lookRotation;
				// LookRotation needs a non-zero vector, so a step with no movement keeps the
				// current direction.
				if (newDirection.IsZero()) {
					lookRotation = Quaternion.LookRotation(character.currentDirection);
				} else {
					lookRotation = Quaternion.LookRotation(newDirection);
				}
				// The blend weight comes from Progress taken over the 0.75 to 1 range, which
				// steers the facing back toward the starting rotation in the last part of the
				// dash.
				var newCharacterRotation = Quaternion.Slerp(
					lookRotation, 
					characterRotation, 
					dashMotion.Progress.Normalize(0.75f, 1f, 0f, 1f, true)
				);

				character.currentPosition = newCharacterPosition;
				character.currentRotation = newCharacterRotation;

				// The velocity is the displacement of this update, not a rate per second.
				character.currentVelocity = newCharacterPosition - currentCharacterPosition;
				character.currentDirection = character.currentVelocity.normalized;
				characterTransform.SetPositionAndRotation(
					newCharacterPosition,
					newCharacterRotation
				);
			};
			motionManager.Add(dashMotion);
			
			// Show Dash Effect
			var prefabManager = MatchPrefabManager.Instance;
			var sonicDashEffectPrefab = prefabManager.SonicDashEffectPrefab;
			if (sonicDashEffectPrefab != null) {
				// The effect is not parented; it follows the character through its target field.
				var sonicDashEffectGO = GameObject.Instantiate(sonicDashEffectPrefab);
				this.dashEffect = sonicDashEffectGO.GetComponent<SonicDashEffect>();
				dashEffect.target = character.currentTransform;
				dashEffect.Startup();
			}
		}

		private void OnSpecialComplete ()
		{
			isSpecialActive = false;
			
			character.SpecialEnd();
			character.MovementLockReleased();
			character.RotationLockReleased();
			
			character.isInvulnerable = false;

			if (dashEffect != null) {
				dashEffect.Shutdown();
				dashEffect = null;
			}
		}

		public override bool CanActivateSpecial {
			get {
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}

		/// <summary>
		/// The ability cannot be deactivated while a kick is powering up.
		/// </summary>
		public override bool CanDeactivate {
			get {
				return !character.isKickPowering;
			}
		}

		public override MatchCharacterAbilityType Type {
			get {
				return MatchCharacterAbilityType.SONIC;
			}
		}

		float IMatchCharacterMovementSpeedEffector.MovementSpeedFactor {

			get {
				return movementSpeedFactor;
			}
		}

		MatchCharacterMovementSpeedEffectorTypes IMatchCharacterMovementSpeedEffector.MovementEffectorType {

			get {
				return MatchCharacterMovementSpeedEffectorTypes.SONIC;
			}
		}

	}

}
