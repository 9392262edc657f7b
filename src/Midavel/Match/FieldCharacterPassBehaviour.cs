/*
 * A field character's pass. Startup sets isPassing and starts a KICK pass at once. Each LateUpdate
 * calls HandleAttemptPass while the ball is held. Once the pass has happened or the ball is lost,
 * the tutorial's charging step makes the character inactive and, 1 s later, sets it to wait. In
 * all other cases the lock is released and the default behaviour resumes.
 */
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match {
    public class FieldCharacterPassBehaviour : MatchCharacterPassBehaviour {

        public override void Startup() {
            base.Startup();

            isPassing = true;
            character.PassStart(FieldCharacterPassType.KICK);
            character.PlayAudio("Performing Move");
        }

        void LateUpdate() {
            // This check runs every LateUpdate until the state changes, so losing the ball before
            // the pass ends the behaviour the same way as passing it does.
            if (hasPassed || !character.hasBall) {
                var tutorialController = TutorialController.Instance;
                if (tutorialController.isPlaying && tutorialController.chargingTheBallStep) {
                    character.SetBehaviourInactive();
                    character.DelayedAction(1.0f, () => {
                        character.SetBehaviourState<AIFieldCharacterTutorialWaitForPassShotBehaviour>();
                    });
                } else {
                    character.SetBehaviourLockReleased();
                    character.SetDefaultBehaviour();
                }
            } else if(character.hasBall) {
                HandleAttemptPass();
            }
        }
    }
}
