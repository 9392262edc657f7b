using System;
using Mode;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Script to control behaviour of a skill orb
    /// </summary>
    public class MatchAbilityPickup : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Speed of the floating motion
        /// </summary>
        private const float MoveSpeed = 3f;

        /// <summary>
        /// Base height of the block
        /// </summary>
        private const float VerticalOffset = 0.65f;

        /// <summary>
        /// Height of the floating motion
        /// </summary>
        private const float VerticalAmplitude = 0.05f;

        /// <summary>
        /// Degrees the block spins each second
        /// </summary>
        private const float SpinPerSecond = 400f;

        /// <summary>
        /// Signal that the pick up is no longer accessible
        /// </summary>
        public event Action Destroyed;

        /// <summary>
        /// Current objects transform
        /// </summary>
        public Transform currentTransform;

        /// <summary>
        /// Reference to the motion manager
        /// </summary>
        public MotionManager motionManager;

        /// <summary>
        /// Trigger collider
        /// </summary>
        public Collider triggerCollider;

        /// <summary>
        /// The block that contains the pickup
        /// </summary>
        public Transform blockTransform;

        /// <summary>
        /// How long should the pick up last for
        /// </summary>
        public float lifeTimeDuration;

        /// <summary>
        /// Time passed since created
        /// </summary>
        public float passedTime;

        /// <summary>
        /// Vertical position of block
        /// </summary>
        private float floatPosition;

        /// <summary>
        /// Has been picked up by a player
        /// </summary>
        private bool isPickedUp;

        /// <summary>
        /// Skill charge to be added on pickup
        /// </summary>
        public float skillChargeAmount = 0.5f;

        /// <summary>
        /// Animate into play
        /// </summary>
        private void Start()
        {
            IMotion motion = GetAnimateInMotion();
            motionManager.Add(motion, true);
        }

        /// <summary>
        /// Update the feeling of floating
        /// </summary>
        private void Update()
        {
            passedTime += Time.deltaTime;
            floatPosition += MoveSpeed * Time.deltaTime;
            // Bobbing around 0.65, between 0.6 and 0.7, with a period of 2π/3, about 2.1 seconds.
            blockTransform.localPosition = new Vector3(0f, VerticalOffset + (Mathf.Sin(floatPosition) * VerticalAmplitude), 0f);
            // Spins 400 degrees per second around the local up axis.
            blockTransform.localRotation *= Quaternion.AngleAxis(SpinPerSecond * Time.deltaTime, Vector3.up);

            // A lifetime of zero or less means the pickup never expires.
            if ((lifeTimeDuration > 0f) && (passedTime > lifeTimeDuration))
            {
                MatchManager.Instance.AddToDestroyBuffer(gameObject);
                OnDestroyed();
            }
        }

        /// <summary>
        /// Motion to animate into play
        /// </summary>
        /// <returns>the motion</returns>
        private IMotion GetAnimateInMotion()
        {
            // Starts at zero scale and bounces up to full size. The trigger is enabled only when
            // the motion completes, so the pickup is not collected while it grows.
            currentTransform.localScale = Vector3.zero;
            ScaleMotion motion = new ScaleMotion();
            motion.SetParameters(Vector3.one, gameObject);
            motion.SetEaseEquation(Bounce.easeOut);
            motion.onComplete += () => {
                triggerCollider.enabled = true;
            };

            return motion;
        }

        /// <summary>
        /// Check if a character collides to add bonus
        /// </summary>
        /// <param name="other">collider to test against</param>
        public void OnTriggerEnter(Collider other)
        {
            // Stops a second character collecting in the same frame, before the buffered destroy
            // takes effect.
            if (isPickedUp)
            {
                return;
            }

            GameObject gameObject = other.gameObject;
            if (MatchCharacterUtil.IsGameObjectCharacter(gameObject))
            {
                // The parent lookup lets a collider on a child object of the character count.
                MatchCharacter matchCharacter = gameObject.GetComponentInParent<MatchCharacter>();
                if (CanCharacterPickup(matchCharacter))
                {
                    // Charge goes to the character's team data, not the character itself.
                    matchCharacter.teamGameData.skillChargeAmount += skillChargeAmount;
                    isPickedUp = true;
                    MatchManager matchManager = MatchManager.Instance;
                    matchManager.AddToDestroyBuffer(this.gameObject);
                    OnDestroyed();
                }
            }
        }

        /// <summary>
        /// Check if the character can pick up this ability
        /// </summary>
        /// <param name="character">tested character</param>
        /// <returns>can pick up</returns>
        public bool CanCharacterPickup(MatchCharacter character)
        {
            if (character.isInactive)
            {
                return false;
            }

            MatchManager matchManager = MatchManager.Instance;
            MatchCharacterAbilityPickupSettings abilitySettings = matchManager.matchData.abilitySettings;
            bool canPickup = true;
            // Rules apply in turn. Player characters are limited to the controlled one unless
            // allies may collect; opponents need their own flag; goalies of either side also need
            // the goalie flag.
            if (canPickup && (character.sideType == MatchSideType.PLAYER))
            {
                if (matchManager.HasCurrentCharacter)
                {
                    canPickup = abilitySettings.pickupableByAllies || (matchManager.currentCharacter == character);
                }
                else
                {
                    // With no controlled character, any active player character may collect.
                    canPickup = true;
                }
            }
            if (canPickup && (character.sideType == MatchSideType.OPPOSITION))
            {
                canPickup = abilitySettings.pickupableByOpponents;
            }
            if (canPickup && character.IsPositionGoalie)
            {
                canPickup = abilitySettings.pickupableByGoalies;
            }
            return canPickup;
        }

        /// <summary>
        /// Destruction of the object has occured
        /// </summary>
        public void OnDestroyed()
        {
            // Listeners run before unregistering. The manager uses this to clear its reference and
            // restart spawning.
            if (Destroyed != null)
            {
                Destroyed();
            }

            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                if (matchManager.pauseManager != null)
                {
                    matchManager.pauseManager.UnregisterObject(this);
                }
            }
        }

        /// <summary>
        /// Method to call when the game resumes
        /// </summary>
        void IPauseable.Resume()
        {
            // Pausing also freezes the lifetime count and the floating motion.
            enabled = true;
        }

        /// <summary>
        /// Method to call when the game pauses
        /// </summary>
        void IPauseable.Pause()
        {
            enabled = false;
        }

    }
}
