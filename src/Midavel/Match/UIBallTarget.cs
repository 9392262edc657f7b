/*
 * Lets a ball-target sprite stay for `duration` seconds, then fades its alpha to zero over 0.1
 * seconds through the match's MotionManager. Its GameObject is destroyed once that fade reports
 * completion.
 */
using UnityEngine;

namespace Midavel.Match
{ 
    public class UIBallTarget : MonoBehaviour
    {
        public float duration;

        private Mode.AlphaSpriteRendererMotion alphaMotion;

        private void Start()
        {
            MatchManager matchManager = MatchManager.Instance;
            Mode.MotionManager motionManager = matchManager.motionManager;
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

            alphaMotion = new Mode.AlphaSpriteRendererMotion();
            // Zero is the target alpha; startDelay holds the sprite at full alpha until the fade
            // begins.
            alphaMotion.SetParameters(0f, spriteRenderer);
            alphaMotion.startDelay = duration;
            alphaMotion.duration = 0.1f;

            motionManager.Add(alphaMotion, true, true);
        }

        private void Update()
        {
            // Polled every frame because the destruction depends on the motion's completed state.
            if (alphaMotion.isCompleted) {
                Destroy(gameObject);
            }
        }
    }
}
