/*
 * Marks a world position for the tutorial with a ground sprite and a bouncing arrow, and drives a
 * shared HUD arrow that points toward that position whenever it is off-screen. Each frame Update
 * fades the marker sprites out when any registered target transform comes within distanceThreshold
 * and back in when all have left, tracked by isShown so each fade is queued once per change.
 * LateUpdate then optionally follows attachTarget on the ground plane and places the HUD arrow on
 * the screen edge. Start must run before LateUpdate, since it fetches the HUD arrow from
 * MatchManager and measures the screen bounds.
 */
using System;
using System.Collections.Generic;
using Midavel.Match;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Midavel.Match.Tutorial
{
	public class TutorialPositionMarker : MonoBehaviour
	{
        /// <summary>
        /// Root transform whose world position is the marked point; distance checks and the screen
        /// projection both use it.
        /// </summary>
        public Transform currentTransform;
		/// <summary>
		/// Parent of the bounce arrow; BounceArrowOffset moves it vertically.
		/// </summary>
		public Transform containerTransform;
		public SpriteRenderer groundMarkerSpriteRenderer;
		public Transform bounceArrowTransform;
		public SpriteRenderer bounceArrowSpriteRenderer;
		public MotionManager motionManager;
		/// <summary>
		/// Targets count as near only when strictly closer than this, measured as full 3D distance.
		/// </summary>
		public float distanceThreshold = 5f;
		[NonSerialized]
		public List<Transform> targetTransforms = new List<Transform>();
		[NonSerialized]
		public Transform attachTarget;
        /// <summary>
        /// Shared HUD image, not owned by this marker; OnDestroy disables it so it does not linger
        /// after the marker is gone.
        /// </summary>
        private Image arrowImage;
        private Transform arrowTransform;
        /// <summary>
        /// Screen rectangle in pixels, measured once in Start, so later resolution changes are not
        /// picked up.
        /// </summary>
        private Bounds screenBounds;
		private float fadeDuration = 0.4f;
		/// <summary>
		/// Whether the sprites were last faded in; it starts false, so with no target near the
		/// first Update queues a fade-in.
		/// </summary>
		private bool isShown;

        private void Start()
        {
            MatchManager matchManager = MatchManager.Instance;

            arrowImage = matchManager.currentHud.tutorialInfo.tutorialDirectionArrow;
            arrowTransform = arrowImage.transform;

			// If a target is already near, the sprites are made transparent at once and isShown
			// stays false, so Update starts in the hidden state without fading.
			if (IsAnyTargetNear)
			{
				isShown = false;
				groundMarkerSpriteRenderer.color = groundMarkerSpriteRenderer.color.Transparentize();
				bounceArrowSpriteRenderer.color = bounceArrowSpriteRenderer.color.Transparentize();
			}

            //centre of the screen and bounds
            Vector3 size = new Vector3(Screen.width, Screen.height, 0f);
            Vector3 center = new Vector3(size.x * 0.5f, size.y * 0.5f, 0f);
            screenBounds = new Bounds(center, size);

			// The bounce is one sequence of two eased moves, up 0.4 units then back to the
			// starting local position, 0.7 s each; repeatTotal is set to -1 on the sequence.
			SequenceMotion sequenceMotion = new SequenceMotion();
			sequenceMotion.repeatTotal = -1;
			Vector3 localPosition = bounceArrowTransform.localPosition;
			Vector3 arrowUp = localPosition;
			arrowUp.y += 0.4f;

			PositionMotion arrowUpMotion = new PositionMotion();
			arrowUpMotion.SetParameters(arrowUp, bounceArrowTransform.gameObject);
			arrowUpMotion.SetEaseEquation(Sinusoidal.easeInOut);
			arrowUpMotion.duration = 0.7f;

			PositionMotion arrowDownMotion = new PositionMotion();
			arrowDownMotion.SetParameters(localPosition, bounceArrowTransform.gameObject);
			arrowDownMotion.SetEaseEquation(Sinusoidal.easeInOut);
			arrowDownMotion.duration = 0.7f;

			sequenceMotion.Add(arrowUpMotion, arrowDownMotion);

			motionManager.Add(sequenceMotion);

        }

		private void Update()
		{
			// Only a change of nearness queues motions, so fades are not stacked every frame.
			if (isShown)
			{
				if (IsAnyTargetNear)
				{
					GroupMotion hideMotions = new GroupMotion();

					AlphaSpriteRendererMotion groundMarkerHideMotion = new AlphaSpriteRendererMotion();
					groundMarkerHideMotion.SetParameters(0f, groundMarkerSpriteRenderer);
					groundMarkerHideMotion.duration = fadeDuration;
					hideMotions.Add(groundMarkerHideMotion);

					AlphaSpriteRendererMotion arrowShowMotion = new AlphaSpriteRendererMotion();
					arrowShowMotion.SetParameters(0f, bounceArrowSpriteRenderer);
					arrowShowMotion.duration = fadeDuration;
					hideMotions.Add(arrowShowMotion);

					motionManager.Add(hideMotions);
                    isShown = false;
				}
			}
			else
			{
				if (!IsAnyTargetNear)
				{
					GroupMotion showMotions = new GroupMotion();

					AlphaSpriteRendererMotion groundMarkerShowMotion = new AlphaSpriteRendererMotion();
					groundMarkerShowMotion.SetParameters(1f, groundMarkerSpriteRenderer);
					groundMarkerShowMotion.duration = fadeDuration;
					showMotions.Add(groundMarkerShowMotion);

					AlphaSpriteRendererMotion arrowShowMotion = new AlphaSpriteRendererMotion();
					arrowShowMotion.SetParameters(1f, bounceArrowSpriteRenderer);
					arrowShowMotion.duration = fadeDuration;
					showMotions.Add(arrowShowMotion);

					motionManager.Add(showMotions);
					isShown = true;
				}
			}
		}

        private void LateUpdate()
        {
			// Marker's world position: it takes the target's x and z, but the height stays the
			// marker's own.
			Vector3 thisPosition = currentTransform.position;
            if (attachTarget != null)
            {
				Vector3 targetPosition = attachTarget.position;
				thisPosition.x = targetPosition.x;
				thisPosition.z = targetPosition.z;
				currentTransform.position = thisPosition;
            }
            

            Camera camera = Camera.main;
            Vector3 screenSpace = camera.WorldToScreenPoint(thisPosition);
            // Depth is dropped so the containment test compares only screen x and y against the
            // flat bounds.
            screenSpace.z = 0;

            if (!screenBounds.Contains(screenSpace))
            {
                arrowImage.enabled = true;

                // Direction from the off-screen point toward the screen centre; a ray along it
                // from outside the rectangle reaches the edge at distance.
                Vector3 heading = screenBounds.center - screenSpace;

                heading.Normalize();
                Ray ray = new Ray(screenSpace, heading);
                float distance;
                screenBounds.IntersectRay(ray, out distance);

                // The arrow is turned to face away from the centre, toward the target: for a point
                // to the right of the screen heading is (-1, 0), atan2 gives PI and the rotation
                // becomes 0.
                float rotation = Mathf.Atan2(heading.y, heading.x) - Mathf.PI;

                // With 1920 by 1080 and the point at (2120, 540), the edge is 200 px away, so the
                // arrow lands at 2120 - 250 = 1870, 50 px inside the right edge.
                float padding = 50f;
                float offset = distance + padding;
                Vector3 arrowPosition = screenSpace + (heading * offset);

                arrowTransform.position = arrowPosition;
                arrowTransform.rotation = Quaternion.AngleAxis(rotation * Mathf.Rad2Deg, Vector3.forward);
            }
            else
            {
                arrowImage.enabled = false;
                // While on-screen the hidden arrow still follows the projected point.
                arrowTransform.position = screenSpace;
            }
        }

        public bool GroundMarkerVisibility
        {
            set
            {
                groundMarkerSpriteRenderer.enabled = value;
            }
        }

        public bool BounceArrowVisibility
        {
            set
            {
                bounceArrowSpriteRenderer.enabled = value;
            }
        }

		/// <summary>
		/// Compares the given position with the marker's current world position.
		/// </summary>
		public bool IsNearTarget(Vector3 position)
		{
			float distance = Vector3.Distance(position, currentTransform.position);
			return distance < distanceThreshold;
		}

		public float BounceArrowOffset
		{
			set
			{
				Vector3 position = containerTransform.localPosition;
				position.y = value;
				containerTransform.localPosition = position;
			}
		}

		public bool IsAnyTargetNear
		{
			get
			{
				// Returns on the first near target; false when the list is empty.
				for (int i = 0; i < targetTransforms.Count; ++i)
				{
					if (IsNearTarget(targetTransforms[i].position))
					{
						return true;
					}
				}

				return false;
			}
		}

        private void OnDestroy()
        {
            if (arrowImage != null)
            {
                arrowImage.enabled = false;
            }
        }

	}

}
