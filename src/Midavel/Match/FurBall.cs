/*
 * Handles a ball-shaped object that sits under a MatchCharacter, rolls with it and reports when
 * its trigger touches another character. Start finds the parent character and the trigger
 * collider, then makes physics ignore contact between the ball's solid colliders and every other
 * non-goalie character. Each physics step adds roll torque scaled by the character's normalized
 * move speed. Each late frame pulls the character toward the trigger's centre while moving the
 * ball back by the same amount. It also builds scale motions for appearing, disappearing and a
 * two-part skill pulse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
	public class FurBall : MonoBehaviour
	{
		public GameObject currentGameObject;
		public Transform currentTransform;
		public Collider[] colliders;
		public Renderer currentRenderer;
		public Rigidbody currentRigidbody;
		public float rollSpeedFactor;
		public List<GameObject> ignoreObjects = new List<GameObject>();

		private MatchCharacter parentCharacter;
		private Collider triggerCollider;
		private Vector3 originalScale;

		public event Action<MatchCharacter> CharacterCollided;

		private void Start()
		{
			// The parent transform must carry the MatchCharacter, because FixedUpdate and
			// LateUpdate read parentCharacter every frame.
			parentCharacter = currentTransform.parent.GetComponent<MatchCharacter>();
			// Get the trigger collider.
			triggerCollider = colliders.First(x => x.isTrigger == true);
			
			var matchManager = MatchManager.Instance;
			// Ignore collisions with other field characters.
			for (var i = 0; i < colliders.Length; i++)
			{
				var currentCollider = colliders[i];
				// Ignore trigger.
				if (currentCollider.isTrigger)
				{
					continue;
				}
				for (var j = 0; j < matchManager.characters.Count; j++)
				{
					var character = matchManager.characters[j];
					// The owner and goalies are skipped, so goalies still collide with the ball's
					// solid colliders.
					if (character == parentCharacter || character.IsPositionGoalie)
					{
						continue;
					}
					PhysicsUtil.IgnoreCollision(currentCollider, character.colliders, true /* do ignore */);
				}
			}
		}

		// Effect for roll motion.
		private void FixedUpdate()
		{
			var normalizedSpeed = parentCharacter.NormalizedMoveSpeed;
			// Torque about the character's right axis rolls the ball along its heading. With
			// rollSpeedFactor 10 and normalized speed 0.5, each step adds 5 to angular velocity,
			// and VelocityChange makes that independent of mass.
			var rollTorque = parentCharacter.currentTransform.right * rollSpeedFactor * normalizedSpeed;
			currentRigidbody.AddTorque(rollTorque, ForceMode.VelocityChange);
		}

		// Keep character position attached to FurBall.
		private void LateUpdate()
		{
			var characterPosition = parentCharacter.currentTransform.position;
			var targetPosition = triggerCollider.bounds.center;
			// Only the horizontal offset is corrected, because the target takes the character's
			// own height.
			targetPosition.y = characterPosition.y;
			// At 60 fps the factor is about 0.83, so the character closes most of the gap in one
			// frame. Lerp clamps it to 1 once a frame takes 0.02 s or more.
			var newPosition = Vector3.Lerp(characterPosition, targetPosition, 50f * Time.deltaTime);
			var changePosition = newPosition - characterPosition;
			// The threshold is squared, so offsets under 0.05 units are left alone.
			if (changePosition.sqrMagnitude > 0.0025f)
			{
				parentCharacter.currentTransform.position = newPosition;
				// The ball is a child of the character, so subtracting the same delta keeps its
				// world position still while the character moves onto it.
				currentTransform.position -= changePosition;
			}
		}

		public Mode.IMotion GetAnimateInMotion(float radius, float duration, Action onComplete)
		{
			// The radius is kept as originalScale for the shrink-back in GetSkillMotion. Until
			// this method runs, originalScale is the zero vector.
			originalScale = new Vector3(radius, radius, radius);
			var scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(originalScale, currentGameObject);
			scaleMotion.SetEaseEquation(Mode.Bounce.easeOut);
			scaleMotion.duration = duration;
			scaleMotion.onComplete += onComplete;
			return scaleMotion;
		}

		public Mode.IMotion GetAnimateOutMotion(float duration, Action onComplete)
		{
			var scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(Vector3.zero, currentGameObject);
			scaleMotion.duration = duration;
			scaleMotion.onComplete += onComplete;
			return scaleMotion;
		}

		/// <summary>
		/// The first half bounces up to skillRadius and the second half returns to originalScale
		/// without easing. For example, a duration of 2 gives 1 s for each half.
		/// </summary>
		public Mode.IMotion GetSkillMotion(float skillRadius, float duration)
		{
			var sequenceMotion = new Mode.SequenceMotion();
			var targetScale = new Vector3(skillRadius, skillRadius, skillRadius);
			var animateInScale = new Mode.ScaleMotion();
			animateInScale.SetParameters(targetScale, currentGameObject);
			animateInScale.SetEaseEquation(Mode.Bounce.easeOut);
			animateInScale.duration = duration / 2f;
			sequenceMotion.Add(animateInScale);
			var animateOutScale = new Mode.ScaleMotion();
			animateOutScale.SetParameters(originalScale, currentGameObject);
			animateOutScale.duration = duration / 2f;
			sequenceMotion.Add(animateOutScale);
			return sequenceMotion;
		}

		public void OnTriggerEnter(Collider other)
		{
			var otherGameObject = other.gameObject;
			// Listed objects never raise CharacterCollided.
			if (ignoreObjects.Contains(otherGameObject))
			{
				return;
			}
			if (MatchCharacterUtil.IsGameObjectCharacter(otherGameObject))
			{
				var otherCharacter = otherGameObject.GetComponent<MatchCharacter>();
				if (otherCharacter != null)
				{
					if (CharacterCollided != null)
					{
						CharacterCollided(otherCharacter);
					}
				}
			}
		}
	}
}
