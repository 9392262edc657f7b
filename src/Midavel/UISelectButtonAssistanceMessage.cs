/*
 * Shows an assistance prompt for one PlayerAssistanceOption until the player's data records that
 * option. Startup checks the player's assistance options and either animates the prompt in or
 * destroys it at once. AnimateIn waits startDelay, then fades the canvas group in and slides the
 * content down by slideAmount. Update polls the options each frame, and once the option appears it
 * calls Shutdown and then OnComplete.
 */
using System;
using UnityEngine;
using Mode;

namespace Midavel
{
    public class UISelectButtonAssistanceMessage : UIAssistanceMessage
    {
        // public vars
        public CanvasGroup canvasGroup;
        public GameObject contentObject;
        public float slideAmount;

        // vars
        private bool isRunning;

        // private vars
        private PlayerAssistanceOptionData playerAssistanceOptions;
        private Vector3 startContentPosition;

        //---------------------------------------------------------------------
        // MonoBehaviour calls
        //---------------------------------------------------------------------
        void Awake()
        {
            // Captured before any motion moves the content, so every slide is measured from the
            // layout position.
            startContentPosition = contentObject.transform.localPosition;
        }

        //---------------------------------------------------------------------
        // UIAssistanceMessageCalls
        //---------------------------------------------------------------------
        public override bool Startup()
        {
            PlayerData playerData = GameData.CurrentPlayer;
            playerAssistanceOptions = playerData.assistanceOptions;

            // if the options does not contain the assist option 
            // then proceed with the message
            if (!playerAssistanceOptions.Contains(assistanceOption))
            {
                // Returns true when the prompt is shown. When the option is already recorded, the
                // object is destroyed immediately and false is returned, so the caller must not
                // use this component afterwards.
                AnimateIn();
                return true;
            }
            else
            {
                // remove the message as it has already been shown
                DestroyImmediate(gameObject);
            }

            return false;
        }

        //---------------------------------------------------------------------
        public override bool Shutdown()
        {
            // Each target used by AnimateIn's motions is passed to Remove on the same parent
            // MotionManager before the object is destroyed.
            MotionManager motionManager = GetComponentInParent<MotionManager>();
            motionManager.Remove(canvasGroup);
            motionManager.Remove(contentObject);
            motionManager.Remove(gameObject);

            Destroy(gameObject);

            return true;
        }

        //---------------------------------------------------------------------
        public override void AnimateIn()
        {
            // Setting this starts Update's polling. Update also reads playerAssistanceOptions,
            // which Startup assigns, so Startup must run before AnimateIn.
            isRunning = true;

            MotionManager motionManager = GetComponentInParent<MotionManager>();

            // Alpha 0 hides the prompt during startDelay, and the content is activated only when
            // the delay ends.
            canvasGroup.alpha = 0.0f;

            {
                DelayMotion delayMotion = new DelayMotion();
                delayMotion.targetObject = gameObject;
                delayMotion.startDelay = startDelay;

                delayMotion.onComplete = () =>
                {
                    contentObject.SetActive(true);

                    // alpha
                    AlphaCanvasGroupMotion alphaCanvasGroupMotion = new AlphaCanvasGroupMotion();
                    alphaCanvasGroupMotion.SetParameters(1.0f, canvasGroup);
                    alphaCanvasGroupMotion.duration = 0.5f;
                    motionManager.Add(alphaCanvasGroupMotion);

                    // position
                    PositionMotion slideInMotion = new PositionMotion();
                    // The target is slideAmount below the captured position: a start of (0, 40, 0)
                    // with slideAmount 20 gives (0, 20, 0). It uses Quadratic ease-in over 0.3 s,
                    // with a 0.8 s end delay and repeatTotal 4.
                    slideInMotion.SetParameters(startContentPosition + Vector3.down * slideAmount, contentObject, true);
                    slideInMotion.SetEaseEquation(Quadratic.easeIn);
                    slideInMotion.duration = 0.3f;
                    slideInMotion.endDelay = 0.8f;
                    slideInMotion.repeatTotal = 4;
                    motionManager.Add(slideInMotion);
                };

                // Only the delay is queued now; the fade and slide are created and added when it
                // completes.
                motionManager.Add(delayMotion);
            }
        }

        //---------------------------------------------------------------------
        void Update()
        {
            if (!isRunning)
                return;

            // Checked every frame while running. Shutdown destroys the object, but Unity defers
            // that to the end of the frame, so OnComplete still runs on a live object.
            if (playerAssistanceOptions.Contains(assistanceOption))
            {
                Shutdown();

                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }
    }
}
