/*
 * Draws a flat direction marker under the player's currently controlled character, turned to match
 * its facing. The marker is hidden when no character is controlled. While the character has the
 * ball, it changes colour if a kick along its facing would reach the opponent goal. It can also
 * pulse between two colours.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class UIActivePlayerDirection : MonoBehaviour
    {
        /// <summary>
        /// Mirrors whether the sprite renderer is shown, so the renderer is toggled only on a
        /// change of state.
        /// </summary>
        public bool isEnabled;

        public Color selectedColor;
        public Color hasBallColor;
        public Color hitGoalColor;

        private SpriteRenderer spriteRenderer;
        private MatchManager matchManager;
        private Transform currentTransform;

        public float offsetY = 0.05f;
        /// <summary>
        /// x stays at 90 and y at -90 from Start; only z is rewritten each frame from the
        /// character's yaw.
        /// </summary>
        private Vector3 currentAngle;
        public bool isHighlighting;
        private float highlightSpeed = 8f;
        /// <summary>
        /// Accumulated seconds that drive the sine pulse.
        /// </summary>
        private float highlightPosition;

        private PlayerFieldCharacter playerCharacter;
        /// <summary>
        /// Cached with playerCharacter and looked up again only when the controlled character
        /// changes.
        /// </summary>
        private Goal opponentGoal;

        private void Start()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = false;
            matchManager = MatchManager.Instance;
            currentTransform = transform;
            currentAngle = new Vector3(90f, -90f, 0f);
        }

        /// <summary>
        /// Runs in LateUpdate, after Unity's Update calls, so it reads the character's transform
        /// after this frame's movement.
        /// </summary>
        private void LateUpdate()
        {
            if (matchManager.HasCurrentCharacter) {
                if (!isEnabled) {
                    spriteRenderer.enabled = true;
                    isEnabled = true;
                }

                PlayerFieldCharacter currentCharacter = matchManager.currentCharacter;

                if (currentCharacter != playerCharacter) {
                    playerCharacter = currentCharacter;
                    opponentGoal = matchManager.GetAttackGoal(currentCharacter.sideType);
                }

                Transform characterTransform = currentCharacter.currentTransform;

                Vector3 characterAngle = characterTransform.eulerAngles;
                // Turns the character's yaw into the flat sprite's z rotation; for example, a yaw
                // of 30 degrees gives z = -30.
                currentAngle.z = -characterAngle.y;

                Quaternion angle = currentTransform.rotation;
                angle.eulerAngles = currentAngle;

                Vector3 position = characterTransform.position;

                // Follows the character on x and z but keeps a fixed height of offsetY.
                currentTransform.position = new Vector3(position.x, offsetY, position.z);
                currentTransform.rotation = angle;

                highlightPosition += Time.deltaTime;

                // The sine is mapped through Normalize(-1, 1, 0, 1) into a blend factor. At
                // highlightSpeed 8 one full pulse takes about 0.79 seconds.
                float highlightFactor = (Mathf.Sin(highlightPosition * highlightSpeed)).Normalize(-1f, 1f, 0f, 1f);

                Color endColor = selectedColor;

                if (currentCharacter.hasBall) {
                    bool isBallHittingGoal = false;

                    Camera camera = Camera.main;
                    // The raycast is skipped while the goal mesh is off screen, and the marker
                    // then shows hasBallColor.
                    if (opponentGoal.currentMeshRenderer.isVisible) {

                        RaycastHit hit;
                        MatchCharacterConfigurationData configurationData = currentCharacter.characterSettings.configurationData;
                        // Uses three quarters of the kick range; for example, a MaxKickDistance of
                        // 20 casts 15 units.
                        float distance = configurationData.MaxKickDistance * 0.75f;

                        Vector3 ballPosition = currentCharacter.currentPosition;
                        ballPosition.y = 1f;

                        // Casts from the character's position at height 1 along its facing,
                        // against the goal layer only. It counts only when the hit transform is
                        // the cached opponent goal, not any goal.
                        isBallHittingGoal = Physics.Raycast(ballPosition, currentCharacter.currentDirection, out hit, distance, GameLayerMask.goal) && hit.transform == opponentGoal.currentTransform;
                    }

                    if (isHighlighting) {
                        spriteRenderer.color = Color.Lerp(isBallHittingGoal ? hitGoalColor : hasBallColor, endColor, highlightFactor);
                    } else {
                        spriteRenderer.color = isBallHittingGoal ? hitGoalColor : hasBallColor;
                    }
                } else {
                    // Without the ball the pulse runs from selectedColor to hasBallColor. With the
                    // ball it runs from the ball or goal colour back to selectedColor.
                    endColor = hasBallColor;
                    if (isHighlighting) {
                        spriteRenderer.color = Color.Lerp(selectedColor, endColor, highlightFactor);
                    } else {
                        spriteRenderer.color = selectedColor;
                    }
                }
            } else if (isEnabled) {
                spriteRenderer.enabled = false;
                isEnabled = false;
            }
        }
    }
}
