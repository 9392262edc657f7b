/*
 * Maps team positions to the scene's character platforms and places each character on the platform
 * whose positionType matches. SetCharacterPositions walks the team data and calls
 * SetCharacterToPosition once per entry. The container also remembers one selected platform:
 * SetSelectedPosition stores it so that UnSelectCurrentPosition can clear it later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Midavel.Match;

namespace Midavel.MatchSetup
{
    public class UICharacterSceneContainer : MonoBehaviour
    {
        public List<UITeamCharacterPlatform> characterPlatforms;

        private UITeamCharacterPlatform selectedPlatform;

        public void SetCharacterPositions(MatchTeamType teamType, PlayerTeamCharacterData[] characters)
        {
            for (int i = 0; i < characters.Length; i++) {

                var characterData = characters[i];
                var characterType = characterData.characterType;
                var positionType = characterData.positionType;

                SetCharacterToPosition(teamType, characterType, positionType);
            }
        }

        public void SetCharacterToPosition(MatchTeamType teamType, MatchCharacterType characterType, MatchPositionType positionType)
        {
            // Find returns the first platform with that position; if none matches, this character
            // is skipped without an error.
            var platform = characterPlatforms.Find(x => x.positionType == positionType);
            if (platform != null) {
                platform.SetCharacter(teamType, characterType);
            }
        }

        public UITeamCharacterPlatform GetPlatform(MatchPositionType positionType)
        {
            return characterPlatforms.Find(x => x.positionType == positionType);
        }

        public void SetSelectedPosition(MatchPositionType positionType, bool value)
        {
            var platform = GetPlatform(positionType);
            platform.SetSelected(value);

            // Only the most recent platform is remembered, even when value is false, so selecting
            // a second position without calling UnSelectCurrentPosition leaves the first one still
            // showing as selected.
            selectedPlatform = platform;
        }

        public void UnSelectCurrentPosition()
        {
            // Returns at once when nothing is selected, so repeated calls do nothing.
            if (selectedPlatform == null) {
                return;
            }
            selectedPlatform.SetSelected(false);
            selectedPlatform = null;
        }
    }
}
