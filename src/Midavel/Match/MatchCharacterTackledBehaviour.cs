/*
 * Plays the tackled character's fall and recovery. Startup marks the character inactive, locks it,
 * trips it into a fall, shows a disappointed face and plays audio. OnFallOnGround starts a
 * recovery timer and disables the body collider. Update then waits 0.5 s in the tutorial, or
 * FinalTackleRecoveryTime otherwise, before starting the get-up. OnGetUpComplete releases the lock
 * and chooses the next behaviour, and Shutdown restores everything, first starting a get-up if the
 * character is still down.
 */
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match {
  public class MatchCharacterTackledBehaviour: MatchCharacterBehaviour {

    private float tackleWaitTime;
    private bool isTackleWaiting;

    public override void Startup() {
      character = GetComponent<MatchCharacter>();
      character.IsInactive = true;
      character.SetFieldCharacterCollisionIgnored(true);
      character.SetBehaviourLockStarted();
      character.MovementLockStarted();
      character.RotationLockStarted();
      character.MovementEnd();
      character.FallStart(MatchCharacterFallType.TRIP);
      character.faceController.SetFaceMaterial(MatchCharacterEmotions.DISAPPOINTED);
      character.PlayAudio("Tackled");
    }

    void Update() {
      if (isTackleWaiting) {
        tackleWaitTime += Time.deltaTime;
        var isTutorialActive = TutorialController.Instance.isPlaying;
        var tackleRecoveryTime = isTutorialActive ? 0.5f : character.FinalTackleRecoveryTime;
        if (tackleWaitTime > tackleRecoveryTime) {
          isTackleWaiting = false;
          character.GetUpStart();
        }
      }
    }

    public virtual void OnFallOnGround() {
      // Repeated ground contacts don't restart the recovery timer.
      if (isTackleWaiting) {
        return;
      }

      isTackleWaiting = true;
      tackleWaitTime = 0;
      character.SetBodyColliderEnabled(false);
    }

    public void OnGetUpComplete() {
      character.SetBehaviourLockReleased();

      var tutorialManager = TutorialController.Instance;
      if (tutorialManager.isPlaying) {
        // In the tutorial, the opponent chases during the trick step, the main character returns
        // to its default behaviour and anyone else goes inactive.
        if (tutorialManager.opponentFieldCharacter == character && tutorialManager.trickStep) {
          character.SetBehaviourState<Tutorial.AIFieldCharacterTutorialChaseBehaviour>();
        } else if (tutorialManager.mainCharacter == character) {
          character.SetDefaultBehaviour();
        } else {
          character.SetBehaviourInactive();
        }
      } else {
        character.SetDefaultBehaviour();
      }
    }

    public override void Shutdown() {
      if (character.hasFallen) {
        character.GetUpStart();
      }

      character.faceController.SetDefaultFaceMaterial();
      character.IsInactive = false;
      character.SetFieldCharacterCollisionIgnored(false);

      character.SetBodyColliderEnabled(true);
      character.SetBehaviourLockReleased();

      character.MovementLockReleased();
      character.RotationLockReleased();
      character.SynchTransform();
    }
  }
}
