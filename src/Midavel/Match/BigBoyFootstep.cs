/*
 * Shows a footstep sprite chosen by the current match environment, holds it for a delay, fades it,
 * and then removes it. While a MatchManager exists, the component registers with its pause
 * manager. Pause and Resume toggle enabled, which freezes passedTime and the fade. The component
 * unregisters in DestroyEffect and again in OnDestroy, so it leaves the pause manager however the
 * object ends. With no MatchManager it destroys itself directly.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effect once char hits ground.
	/// </summary>
	public sealed class BigBoyFootstep : MonoBehaviour, IPauseable
	{
		public Sprite concreteSprite;
		public Sprite dirtSprite;
		public Sprite sandSprite;

		private float passedTime = 0f;
		private float delayDuration = 2f;
		private float fadeOutDuration = 0.5f;

		private SpriteRenderer currentSpriteRenderer;

		private void Start()
		{
			currentSpriteRenderer = GetComponent<SpriteRenderer>();

			PlayerMatchData currentMatch = GameData.CurrentMatch;
			// Environments not listed in this switch fall through untouched, so the sprite stays
			// as it was set on the prefab.
			switch (currentMatch.environmentType)
			{
				case MatchEnvironmentType.WASTELAND:
					currentSpriteRenderer.sprite = sandSprite;
					break;
				case MatchEnvironmentType.BACKSTREET:
				case MatchEnvironmentType.DUNGEON:
                    currentSpriteRenderer.sprite = concreteSprite;
					break;
				case MatchEnvironmentType.AIME_HIGH:
                    currentSpriteRenderer.sprite = dirtSprite;
					break;
			}

			if (MatchManager.IsAvailable)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.pauseManager.RegisterObject(this);
			}
		}

		private void Update()
		{
			passedTime += Time.deltaTime;

			Color spriteColour = currentSpriteRenderer.color;
			// Alpha comes from the Normalize extension, applied to passedTime with the 2.5 s total
			// (0.5 fade + 2 delay) and the 2 s delay as its bounds.
			spriteColour.a = passedTime.Normalize(fadeOutDuration + delayDuration, delayDuration);
			currentSpriteRenderer.color = spriteColour;

			// This uses the same 2.5 s total as the fade, so removal follows the end of the fade.
			if (passedTime > fadeOutDuration + delayDuration)
			{
				DestroyEffect();
			}
		}

        /// <summary>
        /// Disabling the component stops Update, so passedTime does not grow while the match is
        /// paused.
        /// </summary>
        public void Pause()
        {
            // Pause per object and sub-spawned object pausing!
            enabled = false;
        }

        public void Resume()
        {
            // Pause per object and sub-spawned object pausing!
            enabled = true;
        }

		private void DestroyEffect()
		{
			if (MatchManager.IsAvailable)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
				matchManager.AddToDestroyBuffer(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// On the normal path DestroyEffect has already unregistered, so this runs UnregisterObject
		/// a second time for the same object.
		/// </summary>
		private void OnDestroy()
		{
			if (MatchManager.IsAvailable)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
