/*
 * Shows a 3D character model on a team setup platform and swaps it when the character type
 * changes. SetCharacter spawns the new prefab inside containerTransform and applies the offsets.
 * When an earlier character exists, the new one stays hidden until the old one's leave animation
 * finishes, and only then plays its enter animation.
 */
using UnityEngine;
using Midavel.Match;

namespace Midavel.MatchSetup
{
	public class UITeamCharacterPlatform : MonoBehaviour
	{
		#region Fields

		public MatchSetupCharacter character;
		public GameObject selectedObject;
		public Transform containerTransform;
		public MatchPositionType positionType = MatchPositionType.NONE;
		public MatchCharacterType characterType = MatchCharacterType.NONE;
		public Vector3 startRotationOffset = new Vector3(0, 0, 1);
		public Vector3 startPositionOffset = new Vector3(0, 0, 1);

		#endregion


		#region MonoBehaviour

		#endregion


		#region Methods

		public void SetSelected (bool value)
		{
			selectedObject.SetActive (value);
		}

		public void SetCharacter (MatchTeamType teamType, MatchCharacterType characterType)
		{
			// Requesting the current character type again does nothing, so repeated calls do not
			// spawn duplicates.
			if (this.characterType == characterType) return;
			
			// Captured before the field is overwritten, so the old character can still play its
			// leave animation.
			var currentCharacter = this.character;

			this.characterType = characterType;

			var prefabManager = MatchSetupPrefabManager.Instance;
			var prefab = prefabManager.GetCharacterPrefab (teamType, characterType);
			var characterObject = GameObject.Instantiate (prefab, containerTransform, false);
			var characterTransform = characterObject.transform;

			// The position offset is added to the prefab's own local position. The rotation is
			// replaced outright by Euler angles, so the default (0, 0, 1) gives 1 degree around Z.
			characterTransform.localPosition += startPositionOffset;
			characterTransform.localRotation = Quaternion.Euler (startRotationOffset);

			var character = characterObject.GetComponent<MatchSetupCharacter> ();

			this.character = character;

			if (currentCharacter != null)
			{
				// The new character is hidden until the callback runs, so the outgoing and
				// incoming characters are not shown together.
				characterObject.SetActive (false);
				currentCharacter.PlayLeaveAnimation (() => {
					characterObject.SetActive (true);
					character.PlayEnterAnimation ();
				});
			}
			else
			{
				character.PlayEnterAnimation ();
			}
		}

		#endregion
	}
}
