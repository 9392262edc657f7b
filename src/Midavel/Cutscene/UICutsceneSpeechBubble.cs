/*
 * Speech bubble that types out dialogue a character at a time, resizes to fit each new line, and
 * shows a pulsing ellipsis once text has stayed complete for over a second. Setting
 * TargetDialogueText fills a hidden ghost text used for measuring and flags Update. Update then
 * clears the visible text, measures the ghost text, and either snaps or animates the bubble to its
 * new size. Typing runs only while writeText is true: the slide-in motion sets it when it
 * finishes, and the slide-out motion clears it when it starts and destroys the object when it
 * ends. All motions go through the cutscene controller's MotionManager, which removes overlapping
 * motions.
 */
using System;
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Cutscene {
public class UICutsceneSpeechBubble : UIBasePanel {
    public CanvasGroup ellipsisCanvasGroup;
    public TextMeshProUGUI dialogueText;
    public TextMeshProUGUI ghostText;
    public RectTransform speechBubbleTransform;
    /// <summary>
    /// Turned into an absolute hidden position in Awake by adding it to the container's local
    /// position.
    /// </summary>
    public Vector3 outPosition = new Vector3(0f, -1000f, 0f);
    [NonSerialized]
    public bool writeText;
    [NonSerialized]
    public bool quickResize;

    private bool newTargetText;
    private bool isWritingText;
    private float position;
    private string targetDialogueText;
    private string currentDialogueText;
    private MotionManager motionManager;
    private bool isShowingEllipsis;
    [NonSerialized]
    public float textCompletePassedTime;
    private float maxSpeechBubbleWidth;
    private const float characterWritePerSecond = 130f;
    
    private void Awake() {
        ellipsisCanvasGroup.alpha = 0f;
        
        CutsceneController cc = CutsceneController.Instance;
        motionManager = cc.motionManager;
        
        outPosition = container.localPosition + outPosition;

        // Screen width divided by the canvas scale factor gives canvas units, and the bubble is
        // capped at two thirds of that. Both text rects shrink by the gap from 1450. At width 1920
        // and scale 1, the cap is 1280 and both texts lose 170.
        float canvasWidth = 1450;
        
        Canvas c = GetComponentInParent<Canvas>();
        float s = c.scaleFactor;
        float screenWidth = Screen.width * (1 / s);
        maxSpeechBubbleWidth = screenWidth * 0.6666667f;
        
        float diff = canvasWidth - maxSpeechBubbleWidth;
        Vector2 textSize = dialogueText.rectTransform.sizeDelta;
        textSize.x -= diff;
        dialogueText.rectTransform.sizeDelta = textSize;

        Vector2 ghostTextSize = ghostText.rectTransform.sizeDelta;
        ghostTextSize.x -= diff;
        ghostText.rectTransform.sizeDelta = ghostTextSize;
    }
    
    private void Update() {
        if(newTargetText) {
            ClearDialogueText();
            
            newTargetText = false;
            isWritingText = true;
            position = 0f;
            textCompletePassedTime = 0f;

            // force recalculate preferred width
            LayoutRebuilder.ForceRebuildLayoutImmediate(ghostText.rectTransform);
            float textWidth = ghostText.preferredWidth;
            float paddingX = 200f;
            float minWidth = maxSpeechBubbleWidth;
            
            float textHeight = ghostText.preferredHeight;
            float minHeight = 130f;
            float paddingY = 80f;

            float currentHeight = speechBubbleTransform.sizeDelta.y;
            // Height is the text height plus 80, never below 130. Width is the text width plus
            // 200, capped at maxSpeechBubbleWidth. Text 500 by 30 gives a bubble of 700 by 130.
            float targetHeight = Mathf.Max(textHeight + paddingY, minHeight);
            float currentWidth = speechBubbleTransform.sizeDelta.x;
            float targetWidth = Mathf.Min(textWidth + paddingX, minWidth);
            
            Vector2 newSize = new Vector2(targetWidth, targetHeight);
            
            if(quickResize) {
                quickResize = false;
                
                speechBubbleTransform.sizeDelta = newSize;
            }
            else {
                SizeDeltaMotion sizeDeltaMotion = new SizeDeltaMotion();
                sizeDeltaMotion.SetParameters(newSize, speechBubbleTransform);
                sizeDeltaMotion.SetEaseEquation(Elastic.easeOut);
                sizeDeltaMotion.duration = 0.6f;
                
                float dy = Mathf.Abs(currentHeight - targetHeight);
                float dx = Mathf.Abs(currentWidth - targetWidth);

                // Larger size changes give stronger elastic easing. A change of 100 in width and
                // 50 in height gives 0.6.
                float s = (dy + dx) * 0.004f;
                sizeDeltaMotion.SetEaseParams(s,s);
                motionManager.Add(sizeDeltaMotion, removeOverlaps: true);
            
                IMotion bounceMotionMotion = GetBounceMotion();
                motionManager.Add(bounceMotionMotion, removeOverlaps: true);
            }
        }

        // While this flag is off, the rest of Update is skipped, so typing pauses and
        // textCompletePassedTime does not grow.
        if(!writeText) {        // if cutscene has ended, stop writing text.
            if(isShowingEllipsis) {
                IMotion outMotion = GetEllipsisAnimateOutMotion();
                motionManager.Add(outMotion, removeOverlaps: true);
            }
            return;
        }
        
        if(isWritingText) {
            float elapsed = Time.deltaTime;
            position += elapsed;

            int currentLength = currentDialogueText.Length;
            int targetLength = targetDialogueText.Length;
            
            if(currentLength < targetLength && position > 0.0f) {
                float t = position;
                int additions = 0;
                
                // Counts how many whole character steps of 1/130 s fit into the accumulated time.
                // For position 0.02, the loop runs three times, and subtracting three steps leaves
                // about -0.0031 carried into the next frame.
                while(t > 0f) {
                    t -= 1 / characterWritePerSecond;
                    ++additions;
                }

                int clampedLength = Mathf.Min(additions, targetLength - currentLength);

                if(clampedLength > 0) {
                    DialogueText = currentDialogueText + targetDialogueText.Substring(currentLength, clampedLength);
                    position -= (1 / characterWritePerSecond) * clampedLength;
                }
            }

            // currentLength was read before this frame's append, so writing ends on the frame
            // after the last characters appear.
            if(currentLength == targetLength) {
                isWritingText = false;
            }
        }
        else {
            textCompletePassedTime += Time.deltaTime;
        }

        // isShowingEllipsis only changes when a fade motion starts. A new line resets
        // textCompletePassedTime to 0, which fades a shown ellipsis back out.
        bool isShowEllipsisThreshold = textCompletePassedTime > 1f;
        
        if(isShowEllipsisThreshold && !isShowingEllipsis) {
            IMotion inMotion = GetEllipsisAnimateInMotion();
            motionManager.Add(inMotion, removeOverlaps: true);
        }
        
        if(!isShowEllipsisThreshold && isShowingEllipsis) {
            IMotion outMotion = GetEllipsisAnimateOutMotion();
            motionManager.Add(outMotion, removeOverlaps: true);
        }
    }

    /// <summary>
    /// Resets the pulse color when the fade starts and begins pulsing only after the fade-in
    /// completes.
    /// </summary>
    private IMotion GetEllipsisAnimateInMotion() {
        UIGraphicColorPulse ellipsisPulse = ellipsisCanvasGroup.GetComponent<UIGraphicColorPulse>();
        
        AlphaCanvasGroupMotion m = new AlphaCanvasGroupMotion();
        m.SetParameters(1f, ellipsisCanvasGroup);
        m.duration = 0.25f;
        m.onStart += () => {
            ellipsisPulse.SetInitialColor();
            isShowingEllipsis = true;
        };
        m.onComplete += () => {
            ellipsisPulse.isPulsing = true;
        };
        return m;
    }

    private IMotion GetEllipsisAnimateOutMotion() {
        AlphaCanvasGroupMotion m = new AlphaCanvasGroupMotion();
        m.SetParameters(0f, ellipsisCanvasGroup);
        m.onStart += () => {
            isShowingEllipsis = false;
        };
        m.duration = 0.25f;
        return m;
    }

    /// <summary>
    /// Typing may start only once the bubble has fully slid into view.
    /// </summary>
    public IMotion GetAnimateInMotion(Action onComplete = null,float startDelay = 0f) {
        PositionMotion m = MotionUtil.GetSlideFromMotion(container.gameObject,outPosition,0.15f,true);
        m.SetEaseEquation(Quadratic.easeOut);
        m.startDelay = startDelay;
        m.onComplete += () =>
        {
            writeText = true;
            onComplete.SafeInvoke();
        };
        return m;
    }

    public IMotion GetAnimateOutMotion(Action onComplete = null) {
        PositionMotion m = MotionUtil.GetSlideToMotion(container.gameObject,outPosition,0.15f,true);
        m.SetEaseEquation(Quadratic.easeIn);

        m.onStart += () => {
            writeText = false;
        };
        
        // Assigning with = replaces any completion handlers already on the motion. The object is
        // destroyed after the callback runs.
        m.onComplete = () => {
            onComplete.SafeInvoke();
            Destroy(gameObject);
        };
        
        return m;
    }

    private IMotion GetBounceMotion() {
        ScaleMotion m = MotionUtil.GetScaleFromMotion(container.gameObject, new Vector3(1.1f, 1.1f, 1), 0.6f);
        m.SetEaseEquation(Elastic.easeOut);

        return m;
    }

    public string DialogueText {
        set { 
            dialogueText.SetText(value);
            currentDialogueText = value;
        }
    }

    /// <summary>
    /// The ghost text receives the full line so Update can measure its final size before any
    /// characters are shown.
    /// </summary>
    public string TargetDialogueText {
        set {
            ghostText.SetText(value);
            targetDialogueText = value;
            newTargetText = true;
        }
    }

    public void ClearDialogueText() {
        DialogueText = String.Empty;
    }
    
    /// <summary>
    /// Shows the whole line at once. It has no effect when no line is being written.
    /// </summary>
    public void CompleteWritingText() {
        if(isWritingText) {
            DialogueText = targetDialogueText;
            isWritingText = false;
        }
    }

    public bool IsWritingText {
        get { return isWritingText; }
    }
}
}
