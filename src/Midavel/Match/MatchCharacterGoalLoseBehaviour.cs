/*
 * Plays a character's reaction to its team conceding. It stops moving, shows a sad face, takes a
 * disappointed pose and plays a delayed disappointment sound. A fallen character gets up first and
 * takes the pose in OnGetUpComplete. A goalie in the middle of a save takes the pose only when
 * Update sees the save finish. Skill charging is off for the duration, and Shutdown restores it
 * from the team's abilities setting.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterGoalLoseBehaviour : MatchCharacterBehaviour
    {
        MatchCharacterDisappointedType poseType;
        bool waitingForSaveAnim;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.isSkillChargingEnabled = false;

            character.ZeroMovement();

            poseType = MatchCharacterDisappointedType.GOAL_LOSE;

            if (character.hasFallen)
            {
                character.GetUpStart();
            }
            else
            {
                // The save animation is not cut off; waitingForSaveAnim makes Update poll IsSaving
                // and start the pose once it turns false.
                if (character.IsPositionGoalie && ((GoalieCharacter)character).IsSaving)
                {
                    waitingForSaveAnim = true;
                }
                else
                {
                    character.ReactionDisappointedStart(poseType);
                }
            }

            character.faceController.SetFaceMaterial(CharacterFaceTypes.SAD);

            var manager = MatchManager.Instance;

            bool isCurrentCharacter = manager.IsCurrentCharacter(character);
            // The current character sounds at full volume after 0.5 s. Others get a random 0.3–0.5
            // volume after 1.25–1.75 s, so the team does not sound all at once. The opposition
            // then halves this, e.g. 0.4 becomes 0.2, and playback scales it again by 0.18.
            float disappointVolume = !isCurrentCharacter ? RandomUtil.GetRange(0.3f, 0.5f) : 1.0f;
            float delayTime = !isCurrentCharacter ? RandomUtil.GetRange(1.25f, 1.75f) : 0.5f;

            if(character.sideType == MatchSideType.OPPOSITION)
                disappointVolume *= 0.5f;

            this.DelayedAction(delayTime, () =>
            {
                character.PlayAudio("Disappoint", disappointVolume * 0.18f, RandomUtil.GetPitch(0.02f, 0.02f));
            });
        }

        private void Update()
        {
            // Reached only for a goalie that was saving at Startup, so the cast below holds.
            if (waitingForSaveAnim)
            {
                var saveCharacter = (GoalieCharacter)character;

                if (!saveCharacter.IsSaving)
                {
                    waitingForSaveAnim = false;
                    character.ReactionDisappointedStart(poseType);
                }
            }
        }

        public void OnGetUpComplete()
        {
            character.ReactionDisappointedStart(poseType);
        }

        public override void Shutdown()
        {
            character.faceController.SetDefaultFaceMaterial();
            // Skill charging is restored from team data rather than to its earlier value.
            character.isSkillChargingEnabled = character.teamGameData.abilitiesEnabled;
        }
    }
}
