/*
 * A puddle that slows characters and applies a sticky effect to those who enter its trigger.
 * Startup waits 0.2 s, then grows the puddle over splatGrowDuration through the motion manager. It
 * then counts splatLifetime in Update and shrinks the puddle over 0.7 s. When the shrink ends, the
 * removal events tell every affected character still subscribed to drop both effectors, and then
 * Completed is raised. OnReset clears the state and all subscribers so the object can be reused.
 * Pause disables the component, which halts the lifetime count.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class ToxicSplat : MonoBehaviour, IMatchCharacterMovementSpeedEffector, IMatchCharacterStickyEffector, IPauseable
	{
		#region FIELD

		public Transform toxicPuddleTransform;
		public Mode.MotionManager motionManager;

		[System.NonSerialized]
		public MatchCharacter owner;
		[System.NonSerialized]
		public bool canSlowAllies;
		[System.NonSerialized]
		public bool canSlowGoalies;
		[System.NonSerialized]
		public float slowMovementFactor;
		[System.NonSerialized]
		public float splatRadius;
		[System.NonSerialized]
		public float splatGrowDuration;
		[System.NonSerialized]
		public float splatLifetime;

		/// <summary>
		/// True only between the end of the grow motion and the end of the lifetime.
		/// </summary>
		private bool isSplatWaiting = false;
		private float splatPassedTime = 0f;

		#endregion

		#region EVENT

		public event System.Action<IMatchCharacterMovementSpeedEffector> RemoveSpeedEffector;
		public event System.Action<IMatchCharacterStickyEffector> RemoveStickyEffector;

		/// <summary>
		/// A public delegate field rather than an event, so assigning to it replaces any earlier
		/// handler.
		/// </summary>
		public System.Action Completed;

		#endregion

		#region PROPERTY

		public bool ToxicPuddleActive
		{
			set { toxicPuddleTransform.gameObject.SetActive(value); }
		}

		float IMatchCharacterMovementSpeedEffector.MovementSpeedFactor
		{
			get { return slowMovementFactor; }
		}

		MatchCharacterMovementSpeedEffectorTypes IMatchCharacterMovementSpeedEffector.MovementEffectorType
		{
			get { return MatchCharacterMovementSpeedEffectorTypes.TOXIC_SPLAT; }
		}

		MatchCharacterStickEffectorTypes IMatchCharacterStickyEffector.StickyEffectorType
		{
			get { return MatchCharacterStickEffectorTypes.TOXIC_SPLAT; }
		}

		#endregion

		#region METHOD

		/// <summary>
		/// Clearing the events drops the characters subscribed during a previous use, so a reused
		/// splat does not remove effectors from them.
		/// </summary>
		public void OnReset()
		{
			ToxicPuddleActive = false;
			owner = null;
			isSplatWaiting = false;
			splatPassedTime = 0f;
			RemoveSpeedEffector = null;
			RemoveStickyEffector = null;
			Completed = null;
		}

		public void Startup()
		{
			this.DelayedAction(0.2f, OnStart);

			if (MatchManager.IsAvailable == true)
			{
				var matchManager = MatchManager.Instance;
				matchManager.pauseManager.RegisterObject(this);
			}
		}

		private void OnStart()
		{
			var magnifyMotion = new Mode.ScaleMotion();
			var maxRadiusScale = new Vector3(splatRadius, splatRadius, 1f);
			// Starts at zero x and y scale; the puddle is shown only when the grow motion starts,
			// and z stays at 1 throughout.
			toxicPuddleTransform.localScale = new Vector3(0f, 0f, 1f);
			magnifyMotion.SetParameters(maxRadiusScale, toxicPuddleTransform.gameObject);
			magnifyMotion.duration = splatGrowDuration;
			magnifyMotion.onStart += () =>
			{
				ToxicPuddleActive = true;
			};
			magnifyMotion.onComplete += () =>
			{
				isSplatWaiting = true;
			};
			motionManager.Add(magnifyMotion);
		}

		private void CompleteEffect()
		{
			var shrinkMotion = new Mode.ScaleMotion();
			shrinkMotion.SetParameters(new Vector3(0f, 0f, 1f), toxicPuddleTransform.gameObject);
			shrinkMotion.duration = 0.7f;
			shrinkMotion.onComplete += OnComplete;
			motionManager.Add(shrinkMotion);
		}

		private void OnComplete()
		{
			if (RemoveSpeedEffector != null)
				RemoveSpeedEffector(this);

			if (RemoveStickyEffector != null)
				RemoveStickyEffector(this);

			if (Completed != null)
				Completed();
		}

		void Update()
		{
			if (isSplatWaiting == true)
			{
				splatPassedTime += Time.deltaTime;
				// A lifetime of 0 or less never ends the splat. With 5, the shrink starts once
				// just over 5 s of unpaused time have passed since the grow finished.
				if (splatPassedTime > splatLifetime && splatLifetime > 0f)
				{
					isSplatWaiting = false;
					CompleteEffect();
				}
			}
		}

		public void OnTriggerEnter(Collider other)
		{
			var otherGameObject = other.gameObject;
			if (otherGameObject.IsGameObjectCharacter() == true)
			{
				var character = otherGameObject.GetComponent<MatchCharacter>();
				if (character != null)
				{
					// Precondition: owner must be set before any character enters, because its
					// side is read below.
					if (character == owner)
						return;

					// The filters run in turn. For example, an enemy goalie is skipped when
					// canSlowGoalies is false, while an ally goalie needs both canSlowAllies and
					// canSlowGoalies.
					var validate = true;
					if (validate == true)
					{
						if (character.sideType == owner.sideType)
							validate = canSlowAllies;
					}
					if (validate == true)
					{
						if (character.IsPositionGoalie == true)
							validate = canSlowGoalies;
					}
					if (validate == true)
					{
						character.AddMovementSpeedEffector(this);
						character.AddStickyEffector(this);
						// Subscribing lets OnComplete remove the effectors from every character
						// still inside when the splat ends.
						RemoveSpeedEffector += character.RemoveMovementSpeedEffector;
						RemoveStickyEffector += character.RemoveStickyEffector;
					}
				}
			}
		}

		public void OnTriggerExit(Collider other)
		{
			GameObject otherGameObject = other.gameObject;
			if (otherGameObject.IsGameObjectCharacter() == true)
			{
				var character = otherGameObject.GetComponent<MatchCharacter>();
				if (character != null)
				{
					// Exit removes the effectors and unsubscribes without rechecking the entry
					// filters.
					RemoveSpeedEffector -= character.RemoveMovementSpeedEffector;
					character.RemoveMovementSpeedEffector(this);
					RemoveStickyEffector -= character.RemoveStickyEffector;
					character.RemoveStickyEffector(this);
				}
			}
		}

		private void OnReplayComplete()
		{
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			if (MatchManager.IsAvailable == true)
			{
				var matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
			}
		}

		public void Resume()
		{
			// Enabling or disabling the component resumes or halts the lifetime count in Update.
			enabled = true;
		}

		public void Pause()
		{
			enabled = false;
		}

		#endregion
	}
}
