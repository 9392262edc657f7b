/*
 * Shows an on-screen arrow with a portrait that points to the player's current character when that
 * character is off screen while the ball is in play. Start caches the screen rectangle in pixels
 * and an inward offset taken from this element's size, and it subscribes to PlayerCharacterChanged
 * to update the portrait. LateUpdate then shows, places and rotates the arrow each frame, and
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
	public class UIPlayerDirectionArrow : MonoBehaviour
	{
		public GameObject container;
		public Transform arrowAxisTransform;
		public Transform arrowTransform;
		public UnityEngine.UI.Image characterPortraitImage;

		private MatchManager matchManager;
		private RectTransform currentTransform;
		/// <summary>
		/// The screen rectangle in pixels, centred at half width and half height, built once in
		/// Start from Screen.width and Screen.height.
		/// </summary>
		private Bounds screenBounds;
		/// <summary>
		/// The larger side of this element, converted from canvas units to pixels by the canvas
		/// scaleFactor. For example, an 80×60 element at scale 1.5 gives 120 pixels.
		/// </summary>
		private float offsetAmount;

		void Start()
		{
			currentTransform = transform as RectTransform;

			matchManager = MatchManager.Instance;

			ArrowObjectVisibility = false;

			var parentCanvas = GetComponentInParent<Canvas>();

			Vector3 screenSize = new Vector3(Screen.width, Screen.height, 0);
			Vector3 center = new Vector3(screenSize.x * 0.5f, screenSize.y * 0.5f, 0);
			screenBounds = new Bounds(center, screenSize);

			var sizeDelta = currentTransform.sizeDelta;
			offsetAmount = Mathf.Max(sizeDelta.x, sizeDelta.y) * parentCanvas.scaleFactor;

			matchManager.PlayerCharacterChanged += OnPlayerCharacterChanged;
		}

		void OnPlayerCharacterChanged()
		{
			var matchManager = MatchManager.Instance;
			var prefabManager = MatchPrefabManager.Instance;
			PlayerFieldCharacter currentCharacter = matchManager.currentCharacter;
			// With no current character the portrait is left unchanged.
			if (currentCharacter != null) {
				var teamType = matchManager.matchData.PlayerTeamType;
				// AIME_HIGH shows the portrait of the specific character; any other team type
				// shows a team-wide portrait.
				switch (teamType)
				{
					case MatchTeamType.AIME_HIGH:
					{
						var characterType = (PlayerCharacterType)currentCharacter.characterSettings.characterType;
						CharacterPortrait = prefabManager.GetPlayerCharacterPortrait(characterType);
					}
					break;
					default:
					{
						CharacterPortrait = prefabManager.GetMatchTeamPortrait(teamType);
					}
					break;
				}
			}
		}

		void LateUpdate()
		{
			var viewCamera = Camera.main;
			if (matchManager.HasCurrentCharacter && matchManager.isPlayActive) {
				MatchCharacter currentCharacter = matchManager.currentCharacter;
				var targetPos = currentCharacter.transform.position;
				Vector3 chracterScreenPoint = viewCamera.WorldToScreenPoint(targetPos);
				// WorldToScreenPoint stores camera depth in z. Setting z to zero keeps the
				// Contains test and the ray in the screen plane.
				chracterScreenPoint.z = 0;

				if (matchManager.HasCurrentBall && matchManager.currentBall.isInPlay && !screenBounds.Contains(chracterScreenPoint)) {
					ArrowObjectVisibility = true;
					// Points from the off-screen character toward the screen centre.
					Vector3 screenDir = screenBounds.center - chracterScreenPoint;
					screenDir.Normalize();
				
					Ray ray = new Ray(chracterScreenPoint, screenDir);
					float t;
					// The ray starts outside the bounds and aims inward, so t is the distance to
					// the nearest screen edge; the bool result is not used.
					screenBounds.IntersectRay(ray, out t);

					// Atan2 gives the angle toward the centre, and subtracting π turns the arrow
					// to face the character. For a direction of (1, 0), the angle is 0 − π, which
					// is −180°, so the arrow points left.
					float angle = Mathf.Atan2(screenDir.y, screenDir.x) - Mathf.PI;
					// The arrow is placed offsetAmount pixels inside the edge. Example: a
					// character at x = −200 at mid-height gives t = 200, and with an offset of 120
					// the arrow sits at x = 120.
					var uiPosition = (chracterScreenPoint + screenDir * (t + offsetAmount));
					currentTransform.position = uiPosition;

					var arrowRotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, Vector3.forward);
					arrowAxisTransform.localRotation = arrowRotation;
				} else {
					ArrowObjectVisibility = false;
				}
			} else {
				ArrowObjectVisibility = false;
			}
		}

		void OnDestroy()
		{
			// MatchManager.IsAvailable is checked before the cached manager is used to
			// unsubscribe.
			if (MatchManager.IsAvailable && matchManager != null) {
				matchManager.PlayerCharacterChanged -= OnPlayerCharacterChanged;
			}
		}

		//
		// Accessors
		//

		bool ArrowObjectVisibility
		{
			get { return container.activeSelf; }
			set { container.SetActive(value); }
		}

		Sprite CharacterPortrait
		{
			set { characterPortraitImage.sprite = value; }
		}
	}
}
