/*
 * Holds at most one character model on a scene platform. SetCharacter replaces the current model
 * with a new instance of the prefab for the given team and character type, and RemoveCharacter
 * destroys it. characterType records which type is shown and starts as NONE.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Mode;
using Midavel.Match;

namespace Midavel.MatchSetup
{
    public class UISetupTeamCharacterSceneContainer : MonoBehaviour
    {
        public MatchCharacterType characterType = MatchCharacterType.NONE;

        public MatchSetupCharacter character;

        public GameObject selectedObject;

        public Transform platformTransform;
        public Transform containerTransform;

        public void SetCharacter(MatchTeamType teamType, MatchCharacterType characterType, int direction = 0, bool isAnimated = false)
        {
            // Only characterType is compared, so a second request for the type already shown
            // returns without rebuilding the model.
            if (this.characterType == characterType) {
                return;
            }

            RemoveCharacter();

            this.characterType = characterType;

            var prefabManager = MatchSetupPrefabManager.Instance;
            var characterPrefab = prefabManager.GetCharacterPrefab(teamType, characterType);

            // Passing false places the clone using its prefab's local values relative to
            // containerTransform.
            var characterItem = GameObject.Instantiate(characterPrefab, containerTransform, false);
            var setupCharacter = characterItem.GetComponent<MatchSetupCharacter>();
            this.character = setupCharacter;
        }

        public bool HasCharacter
        {
            get
            {
                return this.character != null;
            }
        }

        public void RemoveCharacter()
        {
            if (this.character == null) {
                return;
            }

            Destroy(this.character.gameObject);
            this.characterType = MatchCharacterType.NONE;
        }
    }
}
