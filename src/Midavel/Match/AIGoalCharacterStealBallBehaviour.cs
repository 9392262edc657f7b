/*
 * A goalie grab of the ball. Startup, which needs targetBall assigned first, freezes the ball and
 * takes it from any holder, then triggers the "Steal" animation. OnPickupBallApply puts the ball
 * in the nearer hand. OnPickupBallComplete sets a flag, and Update then switches to a pass
 * behaviour (with tutorialPass in the tutorial) or back to default.
 */
using UnityEngine;

namespace Midavel.Match {
    public class AIGoalCharacterStealBallBehaviour : MatchCharacterBehaviour {

        GoalieCharacter character;

        public Ball targetBall;

        Transform currentTransform;
        Animator currentAnimator;

        public bool isCollectComplete;

        public override void Startup() {
            // Cache
            character = GetComponent<GoalieCharacter>();
            currentTransform = character.currentTransform;
            currentAnimator = character.currentAnimator;
            character.SetFieldCharacterCollisionIgnored(true);

            // Raise Penalties Off
            character.MovementEnd();

            // Make Kinematic
            character.SetIsKinematic(false);

            // Make Ball Kinematic
            targetBall.SetIsKinematic(true);
            // The ball is made kinematic and its velocity cleared before it is detached from its
            // holder.
            targetBall.ClearVelocity();
            if (targetBall.HasCharacter) {
                targetBall.currentCharacter.RemoveBallFrom();
            }

            // Start Steal Animation
            currentAnimator.SetTrigger("Steal");
            character.PlayAudio("Performing Move", 1.5f, 1.0f, 0f, false, true);
        }

        void Update() {
            if (isCollectComplete) {

                if (character.hasBall) {

                    // The tutorial branch hands off to AIGoalCharacterPassBehaviour with
                    // tutorialPass set. That keeps a preassigned pass character instead of
                    // searching for one.
                    var tutorialController = Tutorial.TutorialController.Instance;
                    if (tutorialController.isPlaying) {
                        character.SetBehaviourState<AIGoalCharacterPassBehaviour>(x => {
                            x.tutorialPass = true;
                        });

                    } else {
                        character.SetBehaviourPass();

                    }
                } else {
                    character.SetDefaultBehaviour();
                }
            }
        }

        public void OnPickupBallApply() {
            /*
                - Ball is rebounded on head
                */
            if (character.currentBall != targetBall) {
                var btransform = targetBall.currentTransform;
                var inverseBallPosition = currentTransform.InverseTransformPoint(btransform.position);
                var handType = (inverseBallPosition.x < 0) ?
                    MatchCharacterHandType.LEFT : MatchCharacterHandType.RIGHT;
                character.CollectedBallToHand(targetBall.gameObject, handType);
            }
        }

        /*
            - Called By - SG - 2 Animation Clips - Animation Event
            */
        public void OnPickupBallComplete() {
            isCollectComplete = true;
        }

        public override void Shutdown() {
            character.SetIsKinematic(true);
            character.SetFieldCharacterCollisionIgnored(false);
            character.SynchTransform();
        }
    }
}
