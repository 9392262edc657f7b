/*
 * Spawns a row of foreground flags from the prefab manager's flag list and slides their container
 * with the camera. Start lays the flags along local z with random spacing and a small x and y
 * jitter. It uses a short queue of recent indices so the same prefab does not repeat too soon.
 * Update maps camera x and z into container x and z every frame. The animate-in and animate-out
 * motions move this object's own transform and show or hide the container at their start and end.
 */
using System.Collections.Generic;
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public sealed class MatchSpectatorForegroundFlagContainer : MonoBehaviour
	{
		private static MatchSpectatorForegroundFlagContainer instance;
		public static MatchSpectatorForegroundFlagContainer Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<MatchSpectatorForegroundFlagContainer>();
				}
				return instance;
			}
		}
		/// <summary>
		/// Unlike the other singletons here, this goes through Instance and so may search the
		/// scene.
		/// </summary>
		public static bool IsAvailable => Instance != null;

		public bool spawnFlags = true;
		public bool moveFlags = true;

		public Transform targetCameraTransform;   //Camera
		public Transform container;				//To move based on camera
		/// <summary>
		/// As Update passes them, the x components pair camera x with container x, and the y
		/// components pair camera z with container z. The min values are larger than the max values
		/// on the x axis.
		/// </summary>
		public Vector2 minCameraPosition = new Vector2(36f, -13f), maxCameraPosition = new Vector2(13f, 13f);
		public Vector2 minContainerPosition = new Vector2(28f, -14.5f), maxContainerPosition = new Vector2(5f, 14.5f);

		/// <summary>
		/// Spacing is the random gap along the row. The deviations are full widths, halved when the
		/// jitter is sampled.
		/// </summary>
		public float minFlagSpacing = 0.5f, maxFlagSpacing = 1.7f, heightDeviation = 0.05f, depthDeviation = 0.1f;   //For Flag Spawning
		public float spawnLength = 15f;
		/// <summary>
		/// Sets the size of the recent-index queue that Start uses to limit repeats.
		/// </summary>
		public int repetitionBuffer = 3;

		[System.NonSerialized] public List<MatchSpectatorForegroundFlag> spectatorFlags = new List<MatchSpectatorForegroundFlag>();

		private Transform currentTransform;
		private Vector3 initialPosition, outPosition;
		private float yPos;

		private void Start()
		{
			if(targetCameraTransform == null)
            {
				targetCameraTransform = Camera.main.transform;
            }

			currentTransform = transform;
			initialPosition = currentTransform.localPosition;
			// Animate-out slides the whole object 50 units along local x, to this position.
			outPosition = initialPosition + new Vector3(50f, 0, 0);
			yPos = container.position.y;
			// The container is hidden until the animate-in motion starts.
			Visibility = false;

			if (spawnFlags)
			{
				MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;
				List<MatchSpectatorForegroundFlag> flagPrefabs = matchPrefabManager.SpectatorForegroundFlagPrefabs;
				// With the default length of 15, the row starts between -7.5 and -7.0 and runs
				// until the position passes 7.5.
				float currentSpawnLengthX = -spawnLength / 2 + RandomUtil.GetRange(0f, minFlagSpacing);
				float halfHeightDeviation = heightDeviation / 2f;
				float halfDepthDeviation = depthDeviation / 2f;
				Queue<int> circularBuffer = new Queue<int>(repetitionBuffer);

				while (currentSpawnLengthX < spawnLength / 2)
				{
					int randomIndex;

					// The buffer is kept smaller than the prefab count, so some index is always
					// free to pick.
					do
					{
						randomIndex = RandomUtil.GetRange(0, flagPrefabs.Count);
					} while (circularBuffer.Contains(randomIndex));

					circularBuffer.Enqueue(randomIndex);
					// The queue is trimmed once it reaches repetitionBuffer or the prefab count.
					// With the default of 3 and five prefabs, the two latest picks are excluded
					// from the next draw. With a single prefab, the queue empties after every
					// pick, so index 0 can always be chosen.
					if(circularBuffer.Count >= repetitionBuffer || circularBuffer.Count >= flagPrefabs.Count)
                    {
						circularBuffer.Dequeue();
                    }

					MatchSpectatorForegroundFlag prefab = flagPrefabs[randomIndex];
					MatchSpectatorForegroundFlag flag = Instantiate(prefab, container, false);
					// The depth jitter goes into x, the height jitter into y, and the row position
					// into z.
					Vector3 deviationPosition = new Vector3(RandomUtil.GetRange(-halfDepthDeviation, halfDepthDeviation), RandomUtil.GetRange(-halfHeightDeviation, halfHeightDeviation), currentSpawnLengthX);
					flag.currentTransform.localPosition = deviationPosition + flag.pivotOffset;
					spectatorFlags.Add(flag);

					// Each flag advances the row by a gap between minFlagSpacing and
					// maxFlagSpacing.
					currentSpawnLengthX += RandomUtil.GetRange(minFlagSpacing, maxFlagSpacing);
				}
			}
		}

		private void Update()
		{
			// Turning moveFlags off leaves the container wherever it last was.
			if (!moveFlags) return;
			Vector3 cameraPosition = targetCameraTransform.position;
			float x = FloatExtensions.Normalize(cameraPosition.x, minCameraPosition.x, maxCameraPosition.x, minContainerPosition.x, maxContainerPosition.x);
			float y = FloatExtensions.Normalize(cameraPosition.z, minCameraPosition.y, maxCameraPosition.y, minContainerPosition.y, maxContainerPosition.y);
			// The height captured in Start is kept, so only x and z follow the camera.
			container.position = new Vector3(x, yPos, y);
		}

		public IMotion GetAnimateInMotion()
		{
			// Resets to the resting position first, so repeated animate-ins all begin from the
			// same place.
			base.transform.localPosition = initialPosition;
			PositionMotion motion = MotionUtil.GetSlideFromMotion(base.transform.gameObject, new Vector3(5f, 0, 0), 2.5f, true);
			motion.startDelay = 0.5f;
			motion.SetEaseEquation(Elastic.easeOut);
			// Shows the container when the slide begins, not when the motion is created.
			motion.onStart += delegate () { Visibility = true; };
			return motion;
		}

		public IMotion GetAnimateOutMotion()
		{
			PositionMotion motion = MotionUtil.GetSlideToMotion(base.transform.gameObject, outPosition, 0.1f, true);
			motion.SetEaseEquation(Quadratic.easeIn);
			// Hides the container once the flags are off screen.
			motion.onComplete += delegate () { Visibility = false; };
			return motion;
		}

		/// <summary>
		/// Write-only. It activates or deactivates the flag container, not this object.
		/// </summary>
		public bool Visibility
		{ set { container.gameObject.SetActive(value); } }
	}
}
