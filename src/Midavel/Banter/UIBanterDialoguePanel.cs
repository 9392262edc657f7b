/*
 * Shows banter lines with a typewriter effect in one of two dialogue panels, one for the player
 * team and one for the opponent. SetTargetText fills a queue of lines and starts the head line.
 * Update then appends up to charactersPerUpdate characters of it per frame and fades in both
 * ellipsis markers once the text is complete. SkipText drops the head line and starts the next,
 * raising DialogueComplete when none is left, while CompleteText jumps straight to the full line.
 * LateUpdate eases both panel widths toward the width the current line needs, and the panel shown
 * is chosen by comparing each line's team type with BanterController.Instance's team types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Midavel.Match;

using Mode;

namespace Midavel.Banter
{
    public class UIBanterDialoguePanel : MonoBehaviour
    {
        /// <summary>
        /// A line paired with the team type that says it; the second constructor maps PLAYER to the
        /// player team and any other side to the opponent team.
        /// </summary>
        public class BanterDialogueText
        {
            public MatchTeamType type;
            public string message;

            public BanterDialogueText(MatchTeamType type, string message)
            {
                this.type = type;
                this.message = message;
            }

            public BanterDialogueText(GameBanterDialogueData gameBanterData, MatchTeamType playerTeamType, MatchTeamType opponentTeamType)
            {
                message = gameBanterData.message;

                if (gameBanterData.sideType == MatchSideType.PLAYER)
                {
                    type = playerTeamType;
                }
                else
                {
                    type = opponentTeamType;
                }
            }
        }



        public event Action DialogueComplete;


        [SerializeField]
        [Header("UI Container")]
        public GameObject speechBubbleContainer;

        [SerializeField]
        [Header("Dialogue Panels")]
        private GameObject playerDialoguePanel;

        [SerializeField]
        private GameObject opponentDialoguePanel;

        [SerializeField]
        [Header("Dialogue Text")]
        private TextMeshProUGUI playerDialogueText;

        [SerializeField]
        private TextMeshProUGUI opponentDialogueText;


        /// <summary>
        /// The text written so far. Only the DialogueText setter changes it, and that setter pushes
        /// it to both text components.
        /// </summary>
        private string currentDialogueText;

        /// <summary>
        /// The line being written is always the head of the queue, read with Peek and removed only
        /// by SkipText or Clear.
        /// </summary>
        private Queue<BanterDialogueText> targetTextQueue = new Queue<BanterDialogueText>();


        [SerializeField]
        [Header("Writing Animation")]
        public int charactersPerUpdate = 12;

        /// <summary>
        /// True from StartNextText until Update sees the written text match the full line.
        /// CompleteText leaves it true so that Update can finish the line on its next frame.
        /// </summary>
        public bool isWritingText;


        [SerializeField]
        private CanvasGroup playerEllipsisCanvasGroup;

        [SerializeField]
        private CanvasGroup opponentEllipsisCanvasGroup;

        private MotionManager motionManager;
        /// <summary>
        /// Set as soon as the ellipsis motion is built, so Update does not queue a second one;
        /// cleared when a new line starts writing and hides the markers.
        /// </summary>
        private bool isEllipsisVisible;


        void Awake()
        {
            // The motion manager is looked up on a parent, so the panel must sit under an object
            // that has one.
            motionManager = GetComponentInParent<MotionManager>();

            playerEllipsisCanvasGroup.alpha = 0f;
            opponentEllipsisCanvasGroup.alpha = 0f;
        }


        /// <summary>
        /// Slides the container up from 400 units below over 0.4 s after a 1 s delay, and activates
        /// the container only when the slide starts.
        /// </summary>
        public IMotion GetAnimateInMotion()
        {
            PositionMotion slideMotion = MotionUtil.GetSlideFromMotion(speechBubbleContainer, new Vector3(0f, -400f, 0f), 0.4f);
            slideMotion.startDelay = 1f;

            slideMotion.onStart += delegate
            {
                speechBubbleContainer.SetActive(true);
            };

            return slideMotion;
        }

        /// <summary>
        /// Scales the container from 110% back to normal with an elastic ease; StartNextText plays
        /// it for each new line.
        /// </summary>
        public IMotion GetBounceMotion()
        {
            ScaleMotion scaleMotion = MotionUtil.GetScaleFromMotion(speechBubbleContainer, new Vector3(1.1f, 1.1f, 1f), 0.6f);
            scaleMotion.SetEaseEquation(Elastic.easeOut);

            return scaleMotion;
        }


        /// <summary>
        /// Resets both markers to transparent and fades each to full over 0.3 s, after a 0.4 s
        /// group delay.
        /// </summary>
        public IMotion GetEllipsisAnimateInMotion()
        {
            isEllipsisVisible = true;

            GroupMotion groupMotion = new GroupMotion();
            groupMotion.startDelay = 0.4f;

            playerEllipsisCanvasGroup.alpha = 0f;

            AlphaCanvasGroupMotion playerEllipsisMotion = new AlphaCanvasGroupMotion();
            playerEllipsisMotion.SetParameters(1f, playerEllipsisCanvasGroup);
            playerEllipsisMotion.duration = 0.3f;
            groupMotion.Add(playerEllipsisMotion);




            opponentEllipsisCanvasGroup.alpha = 0f;

            AlphaCanvasGroupMotion opponentEllipsisMotion = new AlphaCanvasGroupMotion();
            opponentEllipsisMotion.SetParameters(1f, opponentEllipsisCanvasGroup);
            opponentEllipsisMotion.duration = 0.3f;
            groupMotion.Add(opponentEllipsisMotion);


            return groupMotion;
        }




        void Update()
        {
            if (isWritingText)
            {
                // Writing with an empty queue resets the panel instead of reading a head line,
                // since Peek would throw.
                if (!HasTargetText)
                {
                    Clear();
                    return;
                }


                // Markers shown for the previous line are hidden as soon as a new line starts
                // writing.
                if (isEllipsisVisible)
                {
                    isEllipsisVisible = false;
                    playerEllipsisCanvasGroup.alpha = 0f;
                    opponentEllipsisCanvasGroup.alpha = 0f;
                }


                //Get the current target text
                string targetText = CurrentTargetText;

                // currLength is read before this frame's append, so completion is detected one
                // frame after the last characters land. At 12 characters per update, a
                // 30-character line goes 0→12, 12→24, 24→30, and on the fourth frame 30 equals 30
                // and writing stops.
                int currLength = currentDialogueText.Length;
                int targetLength = targetText.Length;
                if (currLength < targetLength)
                {
                    int increaseAmount = Mathf.Min(charactersPerUpdate, targetLength - currLength);
                    string newText = currentDialogueText + targetText.Substring(currLength, increaseAmount);
                    DialogueText = newText;
                }


                //Determine when writing is complete
                if (currLength == targetLength)
                {
                    isWritingText = false; //Finished


                    // Queued only if no ellipsis motion is already pending or shown.
                    if (!isEllipsisVisible)
                    {
                        IMotion ellipsisMotion = GetEllipsisAnimateInMotion();
                        motionManager.Add(ellipsisMotion, true, true);
                    }
                }
            }
        }


        //Done to handle the dialogue panels not updating properly on all but the same frame as the text has changed.
        void LateUpdate()
        {
            // On each frame with a line queued, the layouts are rebuilt and both panel widths move
            // part of the way toward the whole line's width plus 200 of padding, capped at 1500.
            // For a 900-wide line the target is 1100, and at 60 frames per second each step covers
            // about a sixth of the remaining gap.
            if (HasTargetText)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(playerDialogueText.rectTransform);
                LayoutRebuilder.ForceRebuildLayoutImmediate(opponentDialogueText.rectTransform);

                float panelPadding = 200f;
                float panelMaxWidth = 1500f;

                // Measured on the full line rather than on the text written so far, so the panel
                // grows toward its final width while the line is still typing.
                float preferredDialogueWidth = Mathf.Max(playerDialogueText.GetPreferredValues(CurrentTargetText).x, opponentDialogueText.GetPreferredValues(CurrentTargetText).x);

                float finalPanelWidth = Mathf.Min(preferredDialogueWidth + panelPadding, panelMaxWidth);

                RectTransform playerPanelRectTrans = playerDialoguePanel.transform as RectTransform;
                RectTransform opponentPanelRectTrans = opponentDialoguePanel.transform as RectTransform;

                Vector2 dialogueSize = playerPanelRectTrans.sizeDelta;
                dialogueSize.x = Mathf.Lerp(dialogueSize.x, finalPanelWidth, Time.deltaTime * 10f);
                playerPanelRectTrans.sizeDelta = dialogueSize;



                Vector2 opponentDialogueSize = opponentPanelRectTrans.sizeDelta;
                opponentDialogueSize.x = Mathf.Lerp(opponentDialogueSize.x, finalPanelWidth, Time.deltaTime * 10f);
                opponentPanelRectTrans.sizeDelta = opponentDialogueSize;
            }
        }


        /// <summary>
        /// Clear runs first, so an unfinished line is dropped and both panels hide. An empty array
        /// leaves the panel cleared without raising DialogueComplete.
        /// </summary>
        public void SetTargetText(BanterDialogueText[] banterDialogueText)
        {
            Clear();
            targetTextQueue = new Queue<BanterDialogueText>(banterDialogueText);

            if (HasTargetText)
            {
                StartNextText();
            }
        }


        /// <summary>
        /// Drops the head line, whether or not it finished writing, and starts the next one; with
        /// no line queued it does nothing.
        /// </summary>
        public void SkipText()
        {
            if (HasTargetText)
            {
                targetTextQueue.Dequeue();
                StartNextText();
            }
        }


        /// <summary>
        /// Empties the text, plays the bounce and shows the panel whose team type matches the head
        /// line. With no line left it raises DialogueComplete instead, which is reached only
        /// through SkipText, because SetTargetText checks for lines first.
        /// </summary>
        private void StartNextText()
        {
            if (HasTargetText)
            {


                IMotion bounceMotion = GetBounceMotion();
                motionManager.Add(bounceMotion, true, true);



                DialogueText = string.Empty;

                isWritingText = true;


                BanterDialogueText banterDialogueText = targetTextQueue.Peek();

                BanterController banterController = BanterController.Instance;

                // If both teams have the same type, both panels are shown.
                playerDialoguePanel.SetActive(banterDialogueText.type == banterController.playerTeamType);
                opponentDialoguePanel.SetActive(banterDialogueText.type == banterController.opponentTeamType);




            }
            else if (DialogueComplete != null)
            {
                DialogueComplete();
            }
        }


        /// <summary>
        /// Fills in the whole line at once; isWritingText stays true, so Update ends the line on
        /// the next frame and brings in the ellipsis.
        /// </summary>
        public void CompleteText()
        {
            if (HasTargetText)
            {
                DialogueText = CurrentTargetText;
            }
        }

        public void Clear()
        {
            DialogueText = string.Empty;
            targetTextQueue.Clear();
            isWritingText = false;

            playerDialoguePanel.SetActive(false);
            opponentDialoguePanel.SetActive(false);
        }


        #region Properties
        public bool HasTargetText
        {
            get { return targetTextQueue.Count > 0; }
        }

        /// <summary>
        /// Queue.Peek throws on an empty queue, so callers check HasTargetText first.
        /// </summary>
        public string CurrentTargetText
        {
            get { return targetTextQueue.Peek().message; }
        }

        public string DialogueText
        {
            set
            {
                currentDialogueText = value;

                playerDialogueText.SetText(currentDialogueText);
                opponentDialogueText.SetText(currentDialogueText);
            }
        }
        #endregion


    }
}
