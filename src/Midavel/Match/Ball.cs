/*
 * Controls the match ball: who holds it, how it dribbles, its power glow, its ground shadow and
 * its pause state. A holder is set with SetCharacter, which makes the rigidbody kinematic and
 * ignores walls and that character's body. SetAttach then parents the ball under a container that
 * LateUpdate keeps at a point on the holder. While held, Update swings the ball back and forth in
 * local space as a dribble. SetPower starts a two-second cooldown, after which power decays and
 * the inner mesh tint is refreshed. At most one BallBehaviour component is active at a time,
 * alongside any number of BallEffector components. Pause freezes the rigidbody and the active
 * behaviour; Resume restores them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;

namespace Midavel.Match
{
	public class Ball : MonoBehaviour, IPauseable
	{
													#region EVENT

		/// <summary>
		/// Raised by SetCharacter and RemoveCharacter only when the holder actually changes.
		/// </summary>
		public event Action BallCharacterChanged;

													#endregion

													#region PROPERTY

		/// <summary>
		/// Holds the effector components added through AddEffector; RemoveEffector only acts on
		/// entries found here.
		/// </summary>
		[NonSerialized]
		public List<BallEffector> currentEffectors = new List<BallEffector>();

		#endregion

													#region FIELD

		public bool isInPlay = true;

		public GameObject BallShadowPrefab;
		public GameObject BlinkColorEffectPrefab;
		public GameObject PulseColorEffectPrefab;

		/// <summary>
		/// Null while the ball is loose; HandleDribbling and LateUpdate attachment both depend on
		/// it being set.
		/// </summary>
		public MatchCharacter currentCharacter;

		/// <summary>
		/// wait until ball is allow by match logic to reset again.
		/// </summary>
		public bool dribbleEnabled = false;

		/// <summary>
		/// The size of the ball.
		/// </summary>
		public float currentSize;

		public Color noPowerColor;
		public Color fullPowerColor;

		/// <summary>
		/// The single active behaviour component; SetBehaviourState shuts down and destroys the
		/// previous one before adding the next.
		/// </summary>
		private BallBehaviour behaviourState;

		/// <summary>
		/// Seconds left before power starts to decay; SetPower sets it to 2 and HandlePowerCooldown
		/// counts it down to 0.
		/// </summary>
		public float powerCoolDownTime;
		/// <summary>
		/// Reset to 0 by SetCharacter and increased every unpaused frame, whether or not a
		/// character holds the ball.
		/// </summary>
		public float ballHoldTime;
		public float currentPower;
		public float powerDecay;
		public float minPower = 0f;
		/// <summary>
		/// Set to 10 in Start; UpdateRendererMaterial divides by it, so it must stay above zero.
		/// </summary>
		public float maxPower;

		/// <summary>
		/// The position when dribbling the ball.
		/// </summary>
		public float dribblePosition;

		/// <summary>
		/// The direction when dribbling the ball.
		/// </summary>
		private Vector3 dribbleMoveVector = new Vector3(0.0f, 0.0f, 0.4f);
		/// <summary>
		/// Either 1 or -1; flips at the ends of the 0..1 dribble range.
		/// </summary>
		public float dribbleDirection = 1f;

		public bool isAttached = false;

		[NonSerialized]
		public Rigidbody currentRigidbody;
		[NonSerialized]
		public Collider currentCollider;
		[NonSerialized]
		public Collider currentTrigger;
		[NonSerialized]
		public Transform currentTransform;
		[NonSerialized]
		public AudioPlayer currentAudioPlayer;

		[NonSerialized]
		public GameObject shadowObject;

		public bool resetOnOutOfBounds = true;

		public TrailRenderer trailEffectRenderer;
		public MeshRenderer innerMeshRenderer;
		public MeshRenderer overlayMeshRenderer;
		/// <summary>
		/// Created on the first SetAttach and reused until RemoveAttach destroys it; the ball is
		/// its child while attached.
		/// </summary>
		private GameObject containerObject;
		private Transform containerTransform;
		private Transform attachedTransform;
		private Vector3 attachLocalPoint;
		/// <summary>
		/// Accumulates the dribble spin each frame; SetAttach resets it to identity.
		/// </summary>
		private Quaternion dribbleSpinRotation;
		private Transform ballShadowTransform;
		/// <summary>
		/// The shadow's fixed height, taken from the prefab's own position.
		/// </summary>
		private float ballShadowY;
		/// <summary>
		/// The trail's normal fade time, saved so Resume can restore it after Pause sets it to
		/// infinity.
		/// </summary>
		private float trailRendererFadeOutTime;

		// State Manager
		private RigidbodyExtensions.RigidbodyState rigidbodyState;

		#endregion

													#region PROPERTY

		/// <summary>
		/// Gets or sets the trail renderer enabled.
		/// </summary>
		public bool TrailRendererEnabled
		{
			set
			{
				// Clear erases existing trail points, so every toggle through this setter also
				// wipes the current trail.
				trailEffectRenderer.enabled = value;
				trailEffectRenderer.Clear();
			}
		}

		public bool HasCharacter
		{
			get { return currentCharacter != null; }
		}

		/// <summary>
		/// Gets the velocity.
		/// </summary>
		public Vector3 Velocity
		{
			get { return currentRigidbody.velocity; }
		}

		public bool ShadowVisible
		{
			set { shadowObject.SetActive(value); }
		}

		#endregion

													#region METHOD

		void Awake()
		{
			// Precondition: the object carries at least two SphereColliders, one solid and one
			// trigger; which is which is decided by the first one's isTrigger.
			currentTransform = transform;
			currentRigidbody = GetComponent<Rigidbody>();

			var sphereColliders = new List<SphereCollider>(2);
			GetComponents(sphereColliders);
			currentCollider = (sphereColliders[0].isTrigger == false) ? sphereColliders[0] : sphereColliders[1];
			currentTrigger = (sphereColliders[0].isTrigger == false) ? sphereColliders[1] : sphereColliders[0];

			currentAudioPlayer = GetComponent<AudioPlayer>();
		}

		void Start()
		{
			var matchManager = MatchManager.Instance;
			var matchData = matchManager.matchData;

			currentSize = matchData.settings.ballSize;

			currentPower = 0f;
			minPower = matchData.settings.deflectMinPower;
			// Power range and decay rate are fixed here rather than read from match settings; only
			// the minimum comes from settings.
			maxPower = 10f;
			powerDecay = 4f;

			trailRendererFadeOutTime = trailEffectRenderer.time;

			// create shadow
			shadowObject = UnityEngine.Object.Instantiate(BallShadowPrefab) as GameObject;
			// The shadow is a separate object, not a child, so it is positioned by hand here and
			// in LateUpdate, and destroyed in OnDestroy.
			ballShadowY = BallShadowPrefab.transform.position.y;
			ballShadowTransform = shadowObject.transform;
			var ballShadowPosition = currentTransform.position;
			ballShadowPosition.y = 0;
			ballShadowTransform.position = new Vector3(ballShadowPosition.x, ballShadowY, ballShadowPosition.z);

			matchManager.pauseManager.RegisterObject(this);
		}

		void Update()
		{
			// Runs power decay before the dribble motion; both stop while paused because Pause
			// disables this component.
			HandlePowerCooldown();
			HandleDribbling();
		}

		void LateUpdate()
		{
			// Runs in LateUpdate so the container follows the holder's position after characters
			// have moved this frame.
			if (isAttached == true)
			{
				containerTransform.position = attachedTransform.TransformPoint(attachLocalPoint);
				containerTransform.rotation = currentCharacter.currentTransform.rotation;
			}

			var ballShadowPosition = currentTransform.position;
			// The shadow tracks the ball's x and z every frame but keeps its own height, whether
			// or not the ball is held.
			ballShadowPosition.y = ballShadowY;
			ballShadowTransform.position = ballShadowPosition;
		}

		#region STATE

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public void Pause()
		{
			rigidbodyState = currentRigidbody.Freeze();

			// An infinite trail time keeps the trail from fading out while the game is paused.
			trailEffectRenderer.time = float.PositiveInfinity;
			if (behaviourState != null)
			{
				behaviourState.enabled = false;
			}

			// let state manage
			this.enabled = false;
		}

		/// <summary>
		/// Resume this instance.
		/// </summary>
		public void Resume()
		{
			currentRigidbody.Unfreeze(rigidbodyState);

			trailEffectRenderer.time = trailRendererFadeOutTime;
			if (behaviourState != null)
			{
				behaviourState.enabled = true;
			}

			this.enabled = true;
		}

		/// <summary>
		/// Handles the power cooldown.
		/// </summary>
		private void HandlePowerCooldown()
		{
			ballHoldTime += Time.deltaTime;

			// update charging power
			powerCoolDownTime -= Time.deltaTime;
			// Clamped at 0 so the exact equality test below can become true.
			powerCoolDownTime = Mathf.Max(0, powerCoolDownTime);

			// Example: SetPower(8) waits 2 s, then loses 4 per second. If deflectMinPower is 3,
			// after 1.25 s power reaches 8 - 4 × 1.25 = 3, which is at or below the minimum, so it
			// snaps to 0.
			if ((currentPower > 0.0f) && (powerCoolDownTime == 0))
			{
				currentPower -= powerDecay * Time.deltaTime;

				if (currentPower <= minPower)
				{
					currentPower = 0f;
				}

				// The tint is refreshed only while power is decaying, and SetPower covers other
				// changes.
				UpdateRendererMaterial();
			}
		}

		/// <summary>
		/// Handles the dribbling.
		/// </summary>
		private void HandleDribbling()
		{
			// Dribble motion applies only while a character holds the ball.
			if (HasCharacter == false)
				return;

			float moveSpeed = currentCharacter.NormalizedMoveSpeed;

			float dribblePositionDelta;
			float dribbleSpinRotationSpeed;
			if (dribbleEnabled == true)
			{
				// Above 0.3 normalised speed the ball swings between 0 and 1. At speed 1 each step
				// is 0.08, so one sweep takes about 13 frames. Otherwise the ball is pulled back
				// toward 0 by 0.3 per step and then stays there.
				if (moveSpeed > 0.3f)
				{
					dribblePositionDelta = 0.08f * moveSpeed * dribbleDirection;
					dribblePosition += dribblePositionDelta;

					// if reach limit ball position reverse direction
					if (dribblePosition > 1f)
					{
						dribbleDirection = -1f;
						dribblePosition = 1f;
					}
					else if (dribblePosition < 0f)
					{
						dribbleDirection = 1f;
						dribblePosition = 0f;
					}
					// Spin follows the size of the step, so the ball spins forward in both swing
					// directions; in the pull-back branches the step is negative, so it spins
					// backwards until it reaches 0.
					dribbleSpinRotationSpeed = Mathf.Abs(dribblePositionDelta) * 130.0f;
				}
				else
				{
					dribbleDirection = -1f;
					dribblePositionDelta = 0.3f * dribbleDirection;
					dribblePosition += dribblePositionDelta;

					// if reach limit ball position reverse direction
					if (dribblePosition < 0f)
					{
						dribblePositionDelta = 0f;
						dribblePosition = 0f;
					}
					dribbleSpinRotationSpeed = dribblePositionDelta * 130.0f;
				}
			}
			else
			{
				dribbleDirection = -1f;
				dribblePositionDelta = 0.3f * dribbleDirection;
				dribblePosition += dribblePositionDelta;

				// if reach limit ball position reverse direction
				if (dribblePosition < 0f)
				{
					dribblePositionDelta = 0f;
					dribblePosition = 0f;
				}
				dribbleSpinRotationSpeed = dribblePositionDelta * 130.0f;
			}

			float deltaTime = Time.deltaTime;
			dribblePositionDelta *= deltaTime * 50f;
			// Scales spin to frame time. Example at 60 fps with a 0.08 step: 0.08 × 130 = 10.4,
			// times 75 / 60 = 13 degrees this frame.
			dribbleSpinRotationSpeed *= deltaTime * 75f;

			// Maps 0..1 to 0..0.4 units along local z, which is the holder's facing because the
			// container copies the holder's rotation.
			currentTransform.localPosition = dribbleMoveVector * dribblePosition;
			dribbleSpinRotation *= Quaternion.AngleAxis(dribbleSpinRotationSpeed, Vector3.right);
			currentTransform.localRotation = dribbleSpinRotation;
		}

		/// <summary>
		/// Teleport the ball to the specified position.  Ball will have no forces applied.
		/// </summary>
		/// <param name="position">Position.</param>
		public void Teleport(Vector3 position)
		{
			ClearVelocity();

			// disable trail effect and clear, so no trail effect intersects field.
			TrailRendererEnabled = false;
			currentTransform.position = position;
			TrailRendererEnabled = true;
		}

		#endregion

		#region BEHAVIOUR STATE

		/// <summary>
		/// Sets the state.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <param name="onBeforeStartup">Called before the state starts up.</param>
		public T SetBehaviourState<T>(Action<T> onBeforeStartup = null)
			where T : BallBehaviour, new()
		{
			this.RemoveBehaviourState();

			var target = gameObject.AddComponent<T>();
			this.behaviourState = target;

			if (onBeforeStartup != null)
				onBeforeStartup(target);
			target.Startup();

			return target;
		}

		/// <summary>
		/// Shutdown runs before Destroy, so the behaviour can undo its work while it is still fully
		/// alive.
		/// </summary>
		public void RemoveBehaviourState()
		{
			if (behaviourState == null)
				return;
			behaviourState.Shutdown();
			Object.Destroy(behaviourState);
			behaviourState = null;
		}

		/// <summary>
		/// Gives null when there is no behaviour or when the active one is not a T.
		/// </summary>
		public T GetBehaviour<T>()
			where T : BallBehaviour, new()
		{
			return behaviourState as T;
		}

		public void SetBehaviourPass(Vector3 passTarget, float passDuration, float passHeight)
		{
			// The parameters are set in the callback, which SetBehaviourState calls before
			// Startup, so Startup already sees them.
			this.SetBehaviourState<BallPassBehaviour>((target) =>
			{
				target.passTarget = passTarget;
				target.passDuration = passDuration;
				target.passHeight = passHeight;
			});
		}

		public void PlayBlinkEffect(float durationTime)
		{
			// Each call creates a new effect instance, parented at the ball's centre so it moves
			// with the ball.
			var effectGameObject = Object.Instantiate(BlinkColorEffectPrefab) as GameObject;
			var effectTransform = effectGameObject.transform;
			var ballBlinkEffect = effectGameObject.GetComponent<BallBlinkEffect>();

			ballBlinkEffect.durationTime = durationTime;

			effectTransform.SetParent(currentTransform, false);
			effectTransform.localPosition = Vector3.zero;
			effectTransform.localRotation = Quaternion.identity;
		}

		public void PlayPulseEffect(float delayTime, float durationTime)
		{
			var effectGameObject = Object.Instantiate(PulseColorEffectPrefab) as GameObject;
			var effectTransform = effectGameObject.transform;
			var ballPulseEffect = effectGameObject.GetComponent<BallPulseEffect>();

			ballPulseEffect.delayTime = delayTime;
			ballPulseEffect.durationTime = durationTime;

			effectTransform.SetParent(currentTransform, false);
			effectTransform.localPosition = Vector3.zero;
			effectTransform.localRotation = Quaternion.identity;
		}

		#endregion

		#region GOAL BEHAVIOUR STATE

		public void SetBehaviourGoal()
		{
			this.SetBehaviourState<BallGoalBehaviour>();
		}

		#endregion

		#region EFFECTOR

		/// <summary>
		/// With distinct true, the first existing effector of type T is removed and destroyed
		/// before the new one is added; with false, effectors of the same type stack.
		/// </summary>
		public T AddEffector<T>(bool distinct = true, Action<T> onBeforeStartup = null)
			where T : BallEffector, new()
		{
			T distinctEffector;
			if (distinct == true)
			{
				if (HasEffector<T>() == true)
				{
					distinctEffector = GetEffector<T>();
					RemoveEffector(distinctEffector);
				}
			}

			T effector = gameObject.AddComponent<T>();
			currentEffectors.Add(effector);

			if (onBeforeStartup != null)
				onBeforeStartup(effector);
			effector.Startup();
			return effector;
		}

		/// <summary>
		/// Effectors not in currentEffectors are left alone and false is returned.
		/// </summary>
		public bool RemoveEffector<T>(T effector)
			where T : BallEffector, new()
		{
			if (currentEffectors.Contains(effector) == true)
			{
				effector.Shutdown();
				currentEffectors.Remove(effector);
				Object.Destroy(effector);
				return true;
			}
			return false;
		}

		public void RemoveAllEffectors()
		{
			// Every effector gets Shutdown before the list is passed to DestroyComponents.
			this.currentEffectors.ForEach(x => { x.Shutdown(); });
			this.currentEffectors.DestroyComponents(false);
		}

		/// <summary>
		/// OfType also matches subclasses of T; the result is null when none is present.
		/// </summary>
		public T GetEffector<T>()
			where T : BallEffector, new()
		{
			return this.currentEffectors.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// check whether has has effector
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public bool HasEffector<T>()
			where T : BallEffector, new()
		{
			return GetEffector<T>() != null;
		}

		public void AddFireBallEffector()
		{
			AddEffector<FireBallEffector>();
		}

		public void AddSonicBallEffector()
		{
			AddEffector<SonicBallEffector>();
		}

		#endregion

		#region MOVEMENT

		/// <summary>
		/// Adds the velocity.
		/// </summary>
		/// <param name="velocity">Velocity.</param>
		public void AddVelocity(Vector3 velocity)
		{
			// VelocityChange adds the vector straight to velocity, ignoring mass.
			currentRigidbody.AddForce(velocity, ForceMode.VelocityChange);
		}

		/// <summary>
		/// Clears the velocity.
		/// </summary>
		public void ClearVelocity()
		{
			currentRigidbody.velocity = Vector3.zero;
			currentRigidbody.angularVelocity = Vector3.zero;
		}

		/// <summary>
		/// Starts the dribble.
		/// </summary>
		public void StartDribble()
		{
			// Restarts the swing at the near end, moving outward.
			this.dribbleEnabled = true;
			this.dribblePosition = 0f;
			this.dribbleDirection = 1f;
		}

		/// <summary>
		/// Stops the dribble.
		/// </summary>
		public void StopDribble()
		{
			this.dribbleEnabled = false;
			this.dribblePosition = 0f;
			this.dribbleDirection = 1f;
		}

		#endregion

		#region COLLISION

		public void IgnoreCharacterBodyCollider(MatchCharacter character, bool value)
		{
			if (this.currentCollider == null)
			{
				return;
			}

			// Affects only this ball and that character's body collider, unlike the layer-wide
			// wall setting below.
			Physics.IgnoreCollision(character.currentBodyCollider, this.currentCollider, value);
		}

		private void IgnoreWallCollider(bool value)
		{
			if (this.currentCollider == null)
			{
				return;
			}

			// Layer-wide: this changes collisions between every object on the ball layer and the
			// wall layer, not only this ball.
			Physics.IgnoreLayerCollision(GameLayerIds.ball, GameLayerIds.wall, value);
		}

		#endregion

		#region ATTACHMENT

		/// <summary>
		/// Sets the attach.
		/// </summary>
		/// <param name="parentTransform">Parent transform.</param>
		/// <param name="localPoint">Local point.</param>
		public void SetAttach(Transform parentTransform, Vector3 localPoint)
		{
			// Precondition: currentCharacter must already be set, because its rotation is read
			// below, so SetCharacter comes before SetAttach.
			isAttached = true;
			attachedTransform = parentTransform;
			attachLocalPoint = localPoint;

			if (containerObject == null)
			{
				containerObject = new GameObject(this.name + "Container");
				containerTransform = containerObject.transform;
				// Passing false keeps the ball's local values, which are then zeroed so it sits at
				// the container's origin.
				currentTransform.SetParent(containerTransform, false);
			}

			dribbleSpinRotation = Quaternion.identity;
			currentTransform.localPosition = Vector3.zero;
			currentTransform.localRotation = dribbleSpinRotation;

			// Places the container at once; LateUpdate keeps it there on later frames.
			containerTransform.position = attachedTransform.TransformPoint(attachLocalPoint);
			containerTransform.rotation = currentCharacter.currentTransform.rotation;
		}

		/// <summary>
		/// Removes the attach.
		/// </summary>
		public void RemoveAttach()
		{
			if (isAttached == false)
			{
				return;
			}

			isAttached = false;

			// unparent ball
			currentTransform.SetParent(null, true);

			// destroy ball container object
			Object.Destroy(containerObject);
			containerObject = null;

			var replayManager = Match.Replay.ReplayManager.Instance;
			if (replayManager != null)
			{
				// Records the release time for the replay manager when one exists.
				replayManager.lastBallPossessionTime = Time.time;
			}
		}

		#endregion

		#region CHARACTER OBJECT

		/// <summary>
		/// Sets the character.
		/// </summary>
		/// <param name="character">Character.</param>
		public void SetCharacter(MatchCharacter character)
		{
			// Setting the same holder again returns without resetting anything or raising the
			// event.
			if (currentCharacter == character)
			{
				return;
			}

			currentCharacter = character;
			ballHoldTime = 0;

			currentRigidbody.velocity = Vector3.zero;
			// Kinematic while held, so physics no longer moves the ball and only the dribble and
			// attachment code place it.
			currentRigidbody.isKinematic = true;
			this.IgnoreCharacterBodyCollider(character, true);

			this.TrailRendererEnabled = false;
			IgnoreWallCollider(true);

			if (BallCharacterChanged != null)
				BallCharacterChanged();
		}

		public void RemoveCharacter()
		{
			if (currentCharacter == null)
			{
				return;
			}

			// Reverses SetCharacter's physics and collision changes before clearing the holder.
			currentRigidbody.isKinematic = false;
			this.IgnoreCharacterBodyCollider(currentCharacter, false);
			IgnoreWallCollider(false);

			TrailRendererEnabled = true;
			currentCharacter = null;

			if (BallCharacterChanged != null)
				BallCharacterChanged();
		}

		#endregion

		public void SetPower(float amount)
		{
			currentPower = amount;
			powerCoolDownTime = 2.0f; // 2 seconds of cool down time.

			// Refreshes the tint at once, because decay only refreshes it after the cooldown.
			UpdateRendererMaterial();
		}

		public void SetIsKinematic(bool flag)
		{
			currentRigidbody.isKinematic = flag;
		}

		/// <summary>
		/// Sets whether the ball is in play or not.
		/// </summary>
		/// <param name="flag">Flag.</param>
		public void SetIsInPlay(bool flag)
		{
			isInPlay = flag;
		}

		/// <summary>
		/// Show the 3d Model of ball.
		/// </summary>
		public void Show()
		{
			shadowObject.SetActive(true);
			innerMeshRenderer.enabled = true;
			overlayMeshRenderer.enabled = true;
			TrailRendererEnabled = true;
		}

		/// <summary>
		/// Hide the 3d Model of ball.
		/// </summary>
		public void Hide()
		{
			shadowObject.SetActive(false);
			innerMeshRenderer.enabled = false;
			overlayMeshRenderer.enabled = false;
			TrailRendererEnabled = false;
		}

		/// <summary>
		/// Updates the renderer material.
		/// </summary>
		public void UpdateRendererMaterial()
		{
			var material = innerMeshRenderer.material;

			// Example: power 5 of max 10 tints halfway between the two colours; power above 10 is
			// capped at full power colour.
			float lerpAmount = Mathf.Min(currentPower / maxPower, 1f);
			Color color = Color.Lerp(noPowerColor, fullPowerColor, lerpAmount);
			material.SetColor("_TintColor", color);

			innerMeshRenderer.material = material;
		}

		#endregion

		private void OnDestroy()
		{
			if (HasCharacter)
			{
				// The holder is told to drop the ball before it disappears.
				currentCharacter.RemoveBallFrom();
			}
			// The shadow was made as a separate object, so it has to be destroyed here explicitly.
			Object.Destroy(shadowObject);

			if (MatchManager.IsAvailable == true)
			{
				var matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
