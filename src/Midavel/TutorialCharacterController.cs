/*
 * Runs a tutorial overlay in which a character and a speech bubble slide in, the shadow fades in,
 * and dialogue entries from a GameTutorialData are shown one at a time. ShowMessages resets the
 * entry index, calls Show and displays entry 0. Each background press then either finishes the
 * text being typed or calls SkipMessage. SkipMessage shows the next entry, or after the last one
 * hides the bubble and raises Completed. SetDialogueData keeps one character instance under
 * characterContainer and replaces it whenever the expression changes. The home positions recorded
 * in Awake are the targets that the in and out motions move between.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Mode;

namespace Midavel
{
public class TutorialCharacterController : MonoBehaviour
{
    public GameTutorialCharacterType characterType;
    public Image backgroundShadow;
    public GameObject containerObject; // The parent of the character and speech bubble.
    public RectTransform characterContainer;
    public CanvasGroup canvasGroup;
    public MotionManager motionManager;
    public RectTransform backgroundTransform;
    public UITutorialCharacterSpeechBubble speechBubble;
    public List<DialogueCharacterPrefabItem> DialogueCharacterPrefabs;


    /**
     * Events
     */

    public event Action Completed;

    /**
     * Properties
     */

    private DialogueCharacter currentDialogueCharacter;
    /// <summary>
    /// Set by ShowMessages. HasCurrentDialogue and CurrentDialogueData read it, so they need a
    /// ShowMessages call first.
    /// </summary>
    private GameTutorialData tutorialData;
    /// <summary>
    /// Index of the next entry to display, not the one on screen. It is incremented right after
    /// each SetDialogueData call.
    /// </summary>
    private int dialogueIndex;
    /// <summary>
    /// NONE means no character has been instantiated yet, which is what sends SetDialogueData down
    /// its first-show branch.
    /// </summary>
    private DialogueExpressionType dialogueExpression = DialogueExpressionType.NONE;

    /// <summary>
    /// When false, a background press can only finish the typing and never advances; some other
    /// caller has to invoke SkipMessage.
    /// </summary>
    private bool skipOnPress;
    private Vector2 initialCharacterPosition;
    /// <summary>
    /// Off-screen resting place 800 units left of home; for example, a home position of (100, 0)
    /// gives (-700, 0).
    /// </summary>
    private Vector2 inactiveCharacterPosition;
    private Vector3 initialSpeechBubblePosition;


    /**
     * Initialization methods.
     */

    private void Awake()
    {
        // Setup speech bubble.
        speechBubble.Startup();

        // Deactivate all irrelevant objects for animation purposes.
        containerObject.SetActive(true);

        // Home position captured before the container is moved off-screen, so the slide-in can
        // return exactly to it.
        initialCharacterPosition = characterContainer.anchoredPosition;
        inactiveCharacterPosition = initialCharacterPosition;
        inactiveCharacterPosition.x -= 800f;
        characterContainer.anchoredPosition = inactiveCharacterPosition;

        // Each bubble slide-in resets the bubble relative to this value, so repeated shows start
        // from the same place.
        initialSpeechBubblePosition = speechBubble.transform.localPosition;

        // Both stay inactive until the onStart callbacks of their animate-in motions switch them
        // on.
        characterContainer.gameObject.SetActive(false);
        speechBubble.gameObject.SetActive(false);
    }


    /********************************************************************
     * Runtime methods.
     ********************************************************************/


    /**
     * Tutorial data setup methods.
     */

    public void ShowMessages(int tutorialId, bool skipOnPress = true)
    {
        GameData gameData = GameData.Instance;

        // An unknown id returns without showing anything and without raising Completed.
        GameTutorialData tutorialData = gameData.GetTutorial(tutorialId);
        if (tutorialData == null)
        {
            return;
        }

        ShowMessages(tutorialData, skipOnPress);
    }

    /// <summary>
    /// The dialogue array needs at least one entry, because entry 0 is read straight away through
    /// CurrentDialogueData.
    /// </summary>
    public void ShowMessages(GameTutorialData tutorialData, bool skipOnPress = true)
    {
        // Reset so that a second tutorial on the same controller starts from its first entry.
        dialogueIndex = 0;

        // Show UI.
        Show();

        // Hide text.
        ClearText();

        // Activate the new tutorial data.
        this.tutorialData = tutorialData;

        // Set dialogue.
        SetDialogueData(CurrentDialogueData);

        // Increment dialogue index.
        dialogueIndex++;

        // Set if skippable.
        this.skipOnPress = skipOnPress;

        // The ellipsis is shown only when a press can advance the dialogue.
        speechBubble.showEllipsis = skipOnPress;
    }

    /// <summary>
    /// Advances one entry. With three entries, ShowMessages leaves the index at 1, two calls show
    /// entries 1 and 2 and leave it at 3, and the next call completes.
    /// </summary>
    public void SkipMessage()
    {
        ClearText();

        // ClearText has already run, so completing leaves an empty bubble as it slides out.
        if (HasCurrentDialogue)
        {
            SetDialogueData(CurrentDialogueData);

            dialogueIndex++;
        }
        else
        {
            HideSpeechBubble();

            Completed.SafeInvoke();
            // Subscribers are dropped after one firing, so handlers from an earlier tutorial are
            // not called again when a later one finishes.
            Completed = null;
        }
    }

    /// <summary>
    /// Picks one of three paths by comparing the new expression with the stored one: first show,
    /// expression change, or same expression.
    /// </summary>
    private void SetDialogueData(GameTutorialDialogueData dialogueData)
    {
        // Set dialogue text.
        speechBubble.TargetDialogueText = dialogueData.message;

        // Get expression.
        DialogueExpressionType newDialogueExpression = dialogueData.expressionType;

        // It's either the initial showing of dialogue.
        if (dialogueExpression == DialogueExpressionType.NONE)
        {
            // On first show no motion is added here, because the container's slide-in from Show
            // carries the new instance onto the screen.
            DialogueCharacter prefab =
                GetDialogueCharacterPrefab(characterType, dialogueData.expressionType);

            currentDialogueCharacter =
                GameObject.Instantiate(prefab, characterContainer, false);
        }
        // Or a transition between expressions.
        else if (newDialogueExpression != dialogueExpression)
        {
            // Animate out current character.
            IMotion animateOutCharacter = currentDialogueCharacter.GetExpressionOutMotion();
            // The outgoing instance keeps running its out motion, but its reference is dropped
            // below, so this class no longer tracks it.
            motionManager.Add(animateOutCharacter, true, true);

            // Remove reference to current character.
            currentDialogueCharacter = null;

            DialogueCharacter prefab =
                GetDialogueCharacterPrefab(characterType, dialogueData.expressionType);
            currentDialogueCharacter =
                GameObject.Instantiate(prefab, characterContainer, false);

            // Animate in  character.
            IMotion animateInCharacter = currentDialogueCharacter.GetExpressionInMotion();
            motionManager.Add(animateInCharacter, true, true);

            // Animate bounce.
            IMotion animateBounce = currentDialogueCharacter.GetBounceMotion(0f);
            // The bounce is queued after the in motion on the new instance.
            motionManager.Add(animateBounce, true, true);
        }
        // Or just animate the current dialogue.
        else
        {
            // Same expression: the existing instance is reused and only bounces to mark the new
            // line.
            IMotion animationBounce = currentDialogueCharacter.GetBounceMotion(0f);
            motionManager.Add(animationBounce, true, true);
        }

        // Set expression.
        dialogueExpression = newDialogueExpression;
    }


    /**
     * Animation methods.
     */

    public void Show()
    {
        // Set at once, whereas Hide clears it only after the character finishes sliding out.
        isShown = true;

        // Setup character animation.
        IMotion animationShowCharacter = GetCharacterAnimateInMotion();
        motionManager.Add(animationShowCharacter, true, true);

        // Show speech bubble.
        ShowSpeechBubble();

        // Setup shadow animation.
        AlphaImageMotion animationShadow = new AlphaImageMotion();
        // Fades the shadow to alpha 1 over 0.3 seconds; Hide runs the same motion toward 0.
        animationShadow.SetParameters(1f, backgroundShadow);
        animationShadow.duration = 0.3f;

        motionManager.Add(animationShadow, true, true);
    }

    public void Hide(Action onComplete = null)
    {
        Action onCharacterComplete = () =>
        {
            isShown = false;

            if (onComplete != null)
            {
                onComplete();
            }
        };

        // onCharacterComplete runs after the out motion has deactivated the character container.
        IMotion animationHideCharacter = GetCharacterAnimateOutMotion(onCharacterComplete);
        motionManager.Add(animationHideCharacter, true, true);

        // Hide speech bubble.
        HideSpeechBubble();

        // Setup shadow animation.
        AlphaImageMotion animationShadow = new AlphaImageMotion();
        animationShadow.SetParameters(0f, backgroundShadow);
        animationShadow.duration = 0.3f;

        motionManager.Add(animationShadow, true, true);
    }

    public void ShowSpeechBubble()
    {
        IMotion animationShowDialogue = GetSpeechBubbleAnimateInMotion();
        motionManager.Add(animationShowDialogue, true, true);
    }

    public void HideSpeechBubble()
    {
        IMotion animationHideDialogue = GetSpeechBubbleAnimateOutMotion();
        motionManager.Add(animationHideDialogue, true, true);
    }

    /// <summary>
    /// Slides to home in 0.15 seconds. Typing is enabled only on completion, so text does not start
    /// while the character is still moving.
    /// </summary>
    private IMotion GetCharacterAnimateInMotion()
    {
        AnchoredPositionMotion animationMotion = new AnchoredPositionMotion();
        animationMotion.SetParameters(initialCharacterPosition, characterContainer);
        animationMotion.duration = 0.15f;
        animationMotion.onStart += () =>
        {
            characterContainer.gameObject.SetActive(true);
        };
        animationMotion.onComplete += () =>
        {
            // Enable text writing.
            speechBubble.writeText = true;

            // Snaps exactly to home in case the motion stopped short.
            characterContainer.anchoredPosition = initialCharacterPosition;
        };

        return animationMotion;
    }

    /// <summary>
    /// Typing is disabled as soon as the slide-out starts, and the container is deactivated when it
    /// ends.
    /// </summary>
    private IMotion GetCharacterAnimateOutMotion(Action onComplete = null)
    {
        AnchoredPositionMotion animationMotion = new AnchoredPositionMotion();
        animationMotion.SetParameters(inactiveCharacterPosition, characterContainer);
        animationMotion.duration = 0.3f;
        animationMotion.onStart += () =>
        {
            // Disable text writing.
            speechBubble.writeText = false;
        };
        animationMotion.onComplete += () =>
        {
            characterContainer.gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
        };

        return animationMotion;
    }

    private IMotion GetSpeechBubbleAnimateInMotion()
    {
        PositionMotion animationMotion = new PositionMotion();

        // The bubble jumps 2048 units left before sliding back; for example, a home of (0, 120, 0)
        // gives a start of (-2048, 120, 0).
        speechBubble.transform.localPosition =
            initialSpeechBubblePosition - new Vector3(2048f, 0f, 0f);

        animationMotion.SetParameters(initialSpeechBubblePosition,
            speechBubble.gameObject, true);
        animationMotion.duration = 0.15f;
        animationMotion.onStart += () =>
        {
            speechBubble.gameObject.SetActive(true);
        };
        animationMotion.onComplete += () =>
        {
            // Raycasts are blocked only once the bubble is in place and are released when the
            // slide-out starts, so presses during hiding are not caught.
            canvasGroup.blocksRaycasts = true;
        };

        return animationMotion;
    }

    private IMotion GetSpeechBubbleAnimateOutMotion()
    {
        PositionMotion animationMotion = new PositionMotion();

        Vector3 targetPosition = initialSpeechBubblePosition - new Vector3(2048f, 0f, 0f);

        animationMotion.SetParameters(targetPosition, speechBubble.gameObject, true);
        animationMotion.duration = 0.15f;
        animationMotion.onStart += () =>
        {
            canvasGroup.blocksRaycasts = false;
        };
        animationMotion.onComplete += () =>
        {
            speechBubble.gameObject.SetActive(false);
        };

        return animationMotion;
    }


    /**
     * Event methods.
     */

    public void OnBackgroundPress()
    {
        // Write all the text withotu animation if speechbubble is still animating.
        if (speechBubble.IsWritingText)
        {
            // The first press finishes the typewriter effect; only a press after that advances.
            speechBubble.CompleteWritingText();
        }
        // Otherwise go to the next dialogue.
        else if (skipOnPress)
        {
            SkipMessage();
        }
    }


    /**
     * Miscellaneous methods.
     */

    private void ClearText()
    {
        speechBubble.ClearDialogueText();
    }


    /**
     * Accessors.
     */

    public bool HasCurrentDialogue
    {
        // True while dialogueIndex still points inside the array.
        get { return dialogueIndex < tutorialData.dialogue.Length; }
    }

    public GameTutorialDialogueData CurrentDialogueData
    {
        get { return tutorialData.dialogue[dialogueIndex]; }
    }

    public float BackgroundHeightPadding
    {
        set
        {
            // A negative sizeDelta.y makes the rect shorter than its anchor span; for example, a
            // padding of 40 gives sizeDelta.y = -40.
            Vector2 sizeDelta = backgroundTransform.sizeDelta;
            sizeDelta.y = -value;
            backgroundTransform.sizeDelta = sizeDelta;
        }
    }

    public bool BackgroundShadowVisibility
    {
        set
        {
            backgroundShadow.gameObject.SetActive(value);
        }
    }


    /**
     * Prefabs manager.
     */

    [Serializable]
    public class DialogueCharacterPrefabItem
    {
        public GameTutorialCharacterType character;
        public DialogueCharacter prefab;
        public DialogueExpressionType expression = DialogueExpressionType.NONE;
    }

    /// <summary>
    /// Falls back to the DEFAULT expression with a warning when no exact match exists; if DEFAULT
    /// is missing too the call returns null.
    /// </summary>
    public DialogueCharacter GetDialogueCharacterPrefab(GameTutorialCharacterType character,
        DialogueExpressionType expression)
    {
        // List.Find returns the first match in list order, so any later duplicate of a character
        // and expression pair is ignored.
        DialogueCharacterPrefabItem item = DialogueCharacterPrefabs.Find(x =>
        {
            return x.character == character && x.expression == expression;
        });

        // Item should not be null.
        if (item != null)
        {
            return item.prefab;
        }
        // If there's no expression, there is nothing to fall back to.
        else if (expression == DialogueExpressionType.NONE)
        {
            return null;
        }
        // Expression is not NONE but item is null? Log warning, and return default expression item.
        else
        {
            Debug.LogWarningFormat("Unable to find dialogue character prefab with expression: {0} {1}",
                character, expression);
            // A DEFAULT lookup that misses returns null here, so the recursion goes at most one
            // level deep.
            return expression == DialogueExpressionType.DEFAULT
                ? null
                : GetDialogueCharacterPrefab(character, DialogueExpressionType.DEFAULT);
        }
    }

    /// <summary>
    /// Marked NonSerialized so it is not saved with the scene and starts false each run.
    /// </summary>
    [NonSerialized]
    public bool isShown = false;
}
}
