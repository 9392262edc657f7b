/*
 * Base for crowd members. Awake caches components and the match manager, and Start runs the
 * virtual OnStartup. Each Update faces the sprite along the camera direction, plays a periodic Hi
 * sound while play is active, then calls the OnUpdate hook. Disabling the component also disables
 * its Animator, which freezes the spectator. The audio cooldown limit is static and shared by all
 * spectators.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class Spectator : MonoBehaviour
	{
		private static float maxAudioCooldown = 3f;

		protected Transform currentTransform;

		protected SpriteRenderer currentRenderer;

		protected Animator currentAnimator;

		protected AudioPlayer currentAudioPlayer;

		private MatchManager matchManager;

		public bool randomizeFlipX = true;

		private float audioCooldown;

		private Vector3 currentPosition;

		private int updatePositionIndex;

		private void Awake()
		{
			currentTransform = base.transform;
			currentRenderer = GetComponent<SpriteRenderer>();
			currentAnimator = GetComponent<Animator>();
			currentAudioPlayer = GetComponent<AudioPlayer>();
			matchManager = MatchManager.Instance;
			// Each Awake adds 2 to 6 seconds to the shared limit. Starting from 3, wakes that add
			// 4 and then 3 give 7 and then 10, and after playing, every spectator resets to
			// whatever the total is at that moment.
			maxAudioCooldown += RandomUtil.GetRange(2f, 6f);
			audioCooldown = maxAudioCooldown;
			currentPosition = currentTransform.position;
		}

		private void Start()
		{
			OnStartup();
		}

		private void Update()
		{
			updatePositionIndex++;
			// The counter runs from 1 to 11 and then resets, so the cached position is refreshed
			// every 11th frame; LookAt uses the cached value in between.
			if (updatePositionIndex > 10)
			{
				updatePositionIndex = 0;
				currentPosition = currentTransform.position;
			}
			currentTransform.LookAt(currentPosition + matchManager.cameraDirection, matchManager.cameraUp);
			if (matchManager.isPlayActive)
			{
				audioCooldown -= Time.deltaTime;
				if (audioCooldown < 0f)
				{
					audioCooldown = maxAudioCooldown;
					currentAudioPlayer.PlayAudio("Hi", RandomUtil.GetRange(0.05f, 0.2f), AudioLayerType.SFX, RandomUtil.GetPitch(1f, 0.02f));
				}
			}
			OnUpdate();
		}

		public virtual void OnStartup()
		{
			if (randomizeFlipX)
			{
				currentRenderer.flipX = RandomUtil.GetChance(0.5f);
			}
		}

		public virtual void OnUpdate()
		{
		}

		private void OnEnable()
		{
			currentAnimator.enabled = true;
		}

		private void OnDisable()
		{
			currentAnimator.enabled = false;
		}
	}
}
