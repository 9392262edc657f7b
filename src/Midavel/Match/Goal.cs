using System;
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
    /// <summary>
    /// A teams goal that detects when a goal is scored and ball interactions
    /// </summary>
    public class Goal : MonoBehaviour
    {
        /// <summary>
        /// Side that the goal belongs to
        /// </summary>
        public MatchSideType sideType;

        /// <summary>
        /// Signal when goal is scoring in tutorial mode
        /// </summary>
        public event Action TutorialGoal;

        /// <summary>
        /// Transform of the goals body
        /// </summary>
        [NonSerialized]
        public Transform currentTransform;

        /// <summary>
        /// Mesh of the goals body
        /// </summary>
        public MeshRenderer currentMeshRenderer;

        /// <summary>
        /// Trigger collider for the goal
        /// </summary>
        [NonSerialized]
        public BoxCollider goalCollider;

        /// <summary>
        /// Is the goal being used in tutorial mode
        /// </summary>
        public bool inTutorialMode;

        /// <summary>
        /// Bounds of the trigger zone
        /// </summary>
        public Bounds ColliderBounds
        {
            get { return goalCollider.bounds; }
        }

        /// <summary>
        /// Set the default values and get required components
        /// </summary>
        private void Awake()
        {
            // Cached so the trigger callback does not fetch the transform and collider every
            // physics step.
            currentTransform = transform;
            goalCollider = GetComponent<BoxCollider>();
        }

        /// <summary>
        /// Check when ball is inside goal
        /// </summary>
        /// <param name="collider">collider to test</param>
        public void OnTriggerStay(Collider collider)
        {
            GameObject gameObject = collider.gameObject;
            // Only the ball's solid collider counts, so any trigger collider on the ball does not
            // score a second time.
            if (gameObject.CompareTag("Ball") && (!collider.isTrigger))
            {
                Ball ball = gameObject.GetComponent<Ball>();
                // A ball that is held or not in play is ignored, so a goalie carrying the ball
                // into its own goal scores nothing.
                if (ball != null && ball.isInPlay && (!ball.HasCharacter))
                {
                    // Without a match manager there is nothing to score against, and the blast
                    // effect is skipped as well.
                    if (!MatchManager.IsAvailable)
                    {
                        return;
                    }

                    MatchManager matchManager = MatchManager.Instance;

                    if (inTutorialMode)
                    {
                        if (TutorialGoal != null)
                        {
                            // When a tutorial listener is attached, it handles the goal and the
                            // replay below does not run.
                            TutorialGoal();
                        }
                        else
                        {
                            // Practice replay: the ball is hidden for one second, then given to
                            // this side's goalie, who passes it back out.
                            ball.gameObject.SetActive(false);
                            this.DelayedAction(1f, () => {
                                // Unity's null check also catches a ball destroyed during the
                                // delay.
                                if (ball == null)
                                {
                                    return;
                                }

                                ball.gameObject.SetActive(true);

                                GoalieCharacter goalCharacter = matchManager.GetGoalie(sideType);
                                if (goalCharacter == null)
                                {
                                    return;
                                }

                                goalCharacter.CollectedBallToHand(ball.gameObject, MatchCharacterHandType.ANY);
                                // Only the player's goalie is told who to pass to (the currently
                                // controlled character); the other goalie gets no target.
                                MatchCharacter passCharacter = (sideType == MatchSideType.PLAYER) ? matchManager.currentCharacter : null;
                                goalCharacter.SetBehaviourState<AIGoalCharacterPassBehaviour>(x => {
                                    x.tutorialPass = true;
                                    x.passCharacter = passCharacter;
                                });
                            });
                        }
                    }
                    else
                    {
                        // Outside tutorial mode the match manager handles scoring.
                        matchManager.OnGoal(this, ball);
                    }

                    MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
                    GameObject goalBlastEffectPrefab = prefabManager.GoalBlastEffectPrefab;
                    if (goalBlastEffectPrefab != null)
                    {
                        GameObject goalBlastEffect = GameObject.Instantiate(goalBlastEffectPrefab);
                        Transform blastTransform = goalBlastEffect.transform;
                        Vector3 ballPosition = ball.currentTransform.position;
                        Vector3 blastPosition = ballPosition;
                        // Moves the blast to the field edge on the ball's side along z. For a
                        // breadth of 20 and a ball z of -3, the blast z becomes -10. Mathf.Sign
                        // returns 1 for zero, so a ball at z 0 uses the positive edge.
                        blastPosition.z = Mathf.Sign(blastPosition.z) * (matchManager.FieldBreadth * 0.5f);
                        blastTransform.position = blastPosition;
                        // Only the z part is kept, so the blast faces back toward the field centre
                        // along that axis.
                        Vector3 direction = -blastPosition;
                        direction.x = 0f;
                        direction.y = 0f;
                        blastTransform.rotation = Quaternion.LookRotation(direction, Vector3.up);
                    }
                }
            }
        }
    }
}
