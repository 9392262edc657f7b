/*
 * Shows a footstep sprite for one second, fades it over half a second, and then removes it. The
 * sprite comes from the prefab, with no environment lookup. Pause registration, Pause/Resume
 * through enabled, and the unregistration in both DestroyEffect and OnDestroy keep the object tied
 * to the match pause manager for its whole life.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// A footstep sprite that fades out after a delay.
	/// </summary>
	public sealed class BooFootstep : MonoBehaviour, IPauseable
	{
		private float passedTime = 0f;
		private float delayDuration = 1f;
		private float fadeOutDuration = 0.5f;

		private SpriteRenderer currentSpriteRenderer;

		private void Start()
		{
			currentSpriteRenderer = GetComponent<SpriteRenderer>();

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
			// The Normalize extension takes passedTime with a 1.5 s total and a 1 s delay as its
			// bounds, giving the alpha.
			spriteColour.a = passedTime.Normalize(fadeOutDuration + delayDuration, delayDuration);
			currentSpriteRenderer.color = spriteColour;

			// Removal happens after 1.5 s of unpaused time, measured against the same total as the
			// fade.
			if (passedTime > fadeOutDuration + delayDuration)
			{
				DestroyEffect();
			}
		}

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
		/// Any destruction path, including a direct Destroy when no manager exists, still
		/// unregisters here when a MatchManager is available.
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
