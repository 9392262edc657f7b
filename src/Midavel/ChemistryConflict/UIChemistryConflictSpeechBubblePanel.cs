/*
 * Shows dialogue in a speech bubble that types its text one character at a time. Setting
 * TargetDialogueText puts the text into a hidden ghost label and raises a flag. On the next Update
 * the visible text is cleared, the ghost is measured, and the bubble is resized to fit, either at
 * once or with an elastic motion plus a bounce. While writeText is true, characters appear at
 * GameConstants.dialogueCharacterDuration each. Once the text is complete for more than a second,
 * an ellipsis fades in. The slide-in motion turns writing on when it completes and the slide-out
 * turns it off when it starts. Startup must run first to find the motion manager and record the
 * container's start position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Mode;

namespace Midavel.ChemistryConflict
{
    public class UIChemistryConflictSpeechBubblePanel : UIBasePanel
    {
        //
        // Unity Class Properties
        //
        public CanvasGroup ellipsisCanvasGroup;
        public TextMeshProUGUI dialogueText;
        public TextMeshProUGUI ghostText;
        public RectTransform speechBubbleTransform;

        // Typer Variables
        private bool newTargetText = false;
        private bool isWritingText = false;
        /// <summary>
        /// Time in seconds that has built up but has not yet been spent on revealing characters; it
        /// can go negative after a batch of characters is revealed.
        /// </summary>
        private float position;
        private string targetDialogueText;
        private string currentDialogueText;

        //
        // Control Variables
        //
        [NonSerialized]
        public bool writeText = false;
        [NonSerialized]
        public bool quickResize = false;

        // Animations
        private MotionManager motionManager;

        // Ellipsis
        private bool isShowingEllipsis = false;

        [NonSerialized]
        public float textCompletePassedTime = 0;

        [NonSerialized]
        public bool animatedIn = false;

        public Vector3 offscreenPosition;
        private Vector3 initialContainerPosition;

        // Monobehaviour
        public override void Startup()
        {
            base.Startup();
            motionManager = GetComponentInParent<MotionManager>();

            // Recorded so GetAnimateInMotion can put the container back here before each slide-in.
            initialContainerPosition = container.localPosition;

            ellipsisCanvasGroup.alpha = 0f;

            container.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (this.newTargetText)
            {
                ClearDialogueText();

                newTargetText = false;
                isWritingText = true;
                position = 0;
                textCompletePassedTime = 0f;

                // Forces a layout pass so the ghost's preferred size reflects the text set this
                // frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(ghostText.rectTransform);

                float currentWidth = ghostText.preferredWidth;
                float paddingX = 228;
                float maxX = 1517;

                float currentHeight = ghostText.preferredHeight;
                float paddingY = 100;

                float oldHeight = speechBubbleTransform.sizeDelta.y;
                float newHeight = currentHeight + paddingY;

                float oldWidth = speechBubbleTransform.sizeDelta.x;
                // Width is capped at 1517 and height is not capped: a 600 by 80 ghost gives an 828
                // by 180 bubble.
                float newWidth = Mathf.Min(currentWidth + paddingX, maxX);

                Vector2 clampedPosition = new Vector2(newWidth, newHeight);

                // quickResize applies to one resize only and is cleared as soon as it is used.
                if (quickResize)
                {
                    quickResize = false;
                    speechBubbleTransform.sizeDelta = clampedPosition;
                }
                else
                {
                    var sizeMotion = new SizeDeltaMotion();
                    sizeMotion.SetParameters(clampedPosition, speechBubbleTransform);
                    sizeMotion.SetEaseEquation(Elastic.easeOut);
                    sizeMotion.duration = 0.6f;

                    float heightDifference = Mathf.Abs(oldHeight - newHeight);
                    float widthDifference = Mathf.Abs(oldWidth - newWidth);

                    float totalDifference = heightDifference + widthDifference;

                    // The total change in width and height, times 0.004, is passed as both ease
                    // parameters: a change from 828x180 to 1028x230 sums to 250 and gives 1.0.
                    float animationDuration = totalDifference * 0.004f;
                    sizeMotion.SetEaseParams(animationDuration, animationDuration);

                    motionManager.Add(sizeMotion, true, true);

                    IMotion bounceMotion = GetBounceMotion();
                    motionManager.Add(bounceMotion, true, true);
                }
            }

            // The resize above still runs while writeText is false, but no characters appear, the
            // completion timer does not advance, and any visible ellipsis fades out.
            if (!writeText)
            {
                if (isShowingEllipsis)
                {
                    IMotion ellipsisMotion = GetNextArrowAnimateOutMotion();
                    motionManager.Add(ellipsisMotion, true, true);
                }

              return;
            }

            if (isWritingText)
            {
                float deltaTime = Time.deltaTime;
                position += deltaTime;

                int current = currentDialogueText.Length;
                int target = targetDialogueText.Length;

                if (current < target && position > 0)
                {
                    const float COUNTDOWN = GameConstants.dialogueCharacterDuration;
                    float positionTest = position;
                    int count = 0;
                    // Counts how many character durations fit into the built-up time, rounding up
                    // and counting at least one; with a 0.05 duration and 0.12 built up this gives
                    // 3, leaving position at -0.03, so the next character waits until that debt is
                    // paid off.
                    do
                    {
                        positionTest -= COUNTDOWN;
                        count++;

                    } while (positionTest > 0);

                    // Never reveals more characters than remain in the target.
                    int charactersToIncrement = Mathf.Min(count, target - current);
                    if (charactersToIncrement > 0)
                    {
                        DialogueText = currentDialogueText + targetDialogueText.Substring(current, charactersToIncrement);
                        position -= COUNTDOWN * charactersToIncrement;
                    }
                }

                // Compares the length read before this frame's append, so writing is marked
                // finished one frame after the last character appears.
                if (current == target)
                {
                    isWritingText = false;
                }
            }
            else
            {
                textCompletePassedTime += Time.deltaTime;
            }

            // The ellipsis fades in after more than one second of finished text and fades out when
            // new text resets the timer.
            bool cond1 = (textCompletePassedTime > 1f);

            if (cond1 && !isShowingEllipsis)
            {
                IMotion ellipsisMotion = GetNextArrowAnimateInMotion();
                motionManager.Add(ellipsisMotion, true, true);
            }

            if (!cond1 && isShowingEllipsis)
            {
                IMotion ellipsisMotion = GetNextArrowAnimateOutMotion();
                motionManager.Add(ellipsisMotion, true, true);
            }
        }

        //
        // Motions
        //

        public IMotion GetAnimateInMotion()
        {
            // Resets the container and turns it on before the slide starts from offscreenPosition.
            container.localPosition = initialContainerPosition;
            container.gameObject.SetActive(true);

            var motion = MotionUtil.GetSlideFromMotion(container.gameObject, offscreenPosition, 0.15f, true);
            motion.SetEaseEquation(Quadratic.easeOut);
            motion.onStart += () => {
                animatedIn = true;
            };
            motion.onComplete += () => {
                // Typing starts only once the bubble has finished sliding in.
                writeText = true;
            };

            return motion;
        }

        public IMotion GetAnimateOutMotion()
        {
            var motion = MotionUtil.GetSlideToMotion(container.gameObject, offscreenPosition, 0.10f, true);
            motion.SetEaseEquation(Quadratic.easeIn);
            motion.onComplete += () =>
            {
                container.gameObject.SetActive(false);
            };

            motion.onStart += () =>
            {
                animatedIn = false;
                // Writing stops as soon as the slide-out begins; the container is turned off only
                // when the slide ends.
                writeText = false;
            };

            return motion;
        }

        private IMotion GetNextArrowAnimateInMotion()
        {
            var ellipsisPulse = ellipsisCanvasGroup.GetComponent<UIGraphicColorPulse>();

            var alphaCanvasGroupMotion = new AlphaCanvasGroupMotion();
            alphaCanvasGroupMotion.SetParameters(1, ellipsisCanvasGroup);
            alphaCanvasGroupMotion.duration = 0.25f;
            alphaCanvasGroupMotion.onStart += () => {
                // The pulse is reset to its starting colour when the fade begins and starts
                // pulsing only after the fade reaches full alpha.
                ellipsisPulse.SetInitialColor();
                isShowingEllipsis = true;
            };
            alphaCanvasGroupMotion.onComplete += () => {
                ellipsisPulse.isPulsing = true;
            };
            return alphaCanvasGroupMotion;
        }

        private IMotion GetNextArrowAnimateOutMotion()
        {
            var alphaCanvasGroupMotion = new AlphaCanvasGroupMotion();
            alphaCanvasGroupMotion.SetParameters(0, ellipsisCanvasGroup);
            alphaCanvasGroupMotion.duration = 0.25f;
            alphaCanvasGroupMotion.onStart += () => {
                isShowingEllipsis = false;
            };
            return alphaCanvasGroupMotion;
        }

        private IMotion GetBounceMotion()
        {
            var motion = MotionUtil.GetScaleFromMotion(container.gameObject, new Vector3(1.1f, 1.1f, 1f), 0.6f);
            motion.SetEaseEquation(Elastic.easeOut);
            return motion;
        }

        // Dialogue String Manipulation
        public string DialogueText
        {
            set
            {
                dialogueText.SetText(value);
                currentDialogueText = value;
            }
        }

        public string TargetDialogueText
        {
            set
            {
                // The visible text is not changed here; the next Update clears it and starts the
                // typing.
                ghostText.SetText(value);
                targetDialogueText = value;
                newTargetText = true;
            }
        }

        public void ClearDialogueText()
        {
            DialogueText = string.Empty;
        }

        public void CompleteWritingText()
        {
            // Works only while typing is in progress, and shows the whole target text at once; the
            // completion timer then counts up on the following frames.
            if (isWritingText)
            {
                DialogueText = targetDialogueText;
                isWritingText = false;
            }
        }

        // Properties
        public bool IsWritingText
        {
            get { return isWritingText; }
        }
    }
}
