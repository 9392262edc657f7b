/*
 * Holds the banter screen's UI references and passes values to them through setter-only
 * properties, which BanterController fills once the team sprites are loaded. It builds the intro
 * motions for the title and team containers, and each motion activates its hidden container when
 * it starts. It raises BackgroundPressed when OnBackgroundPress is called, and the controller uses
 * that to step through dialogue. currentSpeechBubble is the bubble on screen; the controller sets
 * and clears it, and HasCurrentSpeechBubble reports it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Midavel.Match;
using Mode;

namespace Midavel.Banter
{
    public class UIBanterScreen : MonoBehaviour
    {
        public event Action BackgroundPressed;


        [SerializeField]
        public TextMeshProUGUI playerTeamText;

        [SerializeField]
        public TextMeshProUGUI opponentTeamText;

        [SerializeField]
        public TextMeshProUGUI environmentText;

        [SerializeField]
        public Canvas mainCanvas;

        [SerializeField]
        public Canvas effectsCanvas;


        [SerializeField]
        public Image playerTeamVsImage;

        [SerializeField]
        public Image opponentTeamVsImage;

        [SerializeField]
        public GameObject backgroundLeftObject;

        [SerializeField]
        public GameObject backgroundRightObject;


        [SerializeField]
        [Header("Titles")]
        public GameObject preMatchTitle;

        [SerializeField]
        public GameObject postMatchTitle;

        [SerializeField]
        public TextMeshProUGUI winningTeamTitle;


        [SerializeField]
        [Header("Containers")]
        public GameObject titleContainer;

        [SerializeField]
        public GameObject playerTeamContainer;

        [SerializeField]
        public GameObject opponentTeamContainer;


        [SerializeField]
        [Header("SpeechBubbles")]
        public RectTransform speechBubbleContainer;
        /// <summary>
        /// Runtime-only reference to the bubble being shown, set and cleared by BanterController.
        /// </summary>
        [NonSerialized]
        public UIBanterSpeechBubble currentSpeechBubble;
        


        /// <summary>
        /// Both canvases render through the main camera. The two background halves are sized from
        /// the screen width in canvas units plus 355: a 1920-pixel screen at scale factor 1.5 gives
        /// 1280 + 355 = 1635, so each half is 817.5 wide.
        /// </summary>
        void Start()
        {
            mainCanvas.worldCamera = Camera.main;
            effectsCanvas.worldCamera = Camera.main;

            RectTransform bgLeft = backgroundLeftObject.transform as RectTransform;
            RectTransform bgRight = backgroundRightObject.transform as RectTransform;
            float globalWidth = Screen.width * (1f / mainCanvas.scaleFactor) + 355;
            bgLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, globalWidth * 0.5f);
            bgRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, globalWidth * 0.5f);
        }



        /// <summary>
        /// Scales the title in from 180% over 0.8 s with an elastic ease; when it starts it
        /// activates the title and plays the impact sound effect.
        /// </summary>
        public IMotion GetTitleAnimateInMotion()
        {
            ScaleMotion scaleMotion = MotionUtil.GetScaleFromMotion(titleContainer, new Vector3(1.8f, 1.8f, 1f), 0.8f);
            scaleMotion.SetEaseEquation(Elastic.easeOut);

            scaleMotion.onStart += delegate
            {
                titleContainer.SetActive(true);

                SfxManager sfxManager = SfxManager.Instance;
                sfxManager.PlayAudio(SfxName.IMPACT_DRY, 0.24000001f, 1f);
            };

            return scaleMotion;
        }

        /// <summary>
        /// Slides the player team in from 700 units to the left over 0.4 s, starting after a 0.6 s
        /// delay.
        /// </summary>
        public IMotion GetPlayerTeamContainerAnimateInMotion()
        {
            PositionMotion posMotion = MotionUtil.GetSlideFromMotion(playerTeamContainer, new Vector3(-700f, 0f, 0f), 0.4f);
            posMotion.SetEaseEquation(Quadratic.easeOut);
            posMotion.startDelay = 0.6f;

            posMotion.onStart += delegate
            {
                playerTeamContainer.SetActive(true);
            };

            return posMotion;
        }

        /// <summary>
        /// Mirrors the player motion, sliding in from 700 units to the right.
        /// </summary>
        public IMotion GetOpponentTeamContainerAnimateInMotion()
        {
            PositionMotion posMotion = MotionUtil.GetSlideFromMotion(opponentTeamContainer, new Vector3(700f, 0f, 0f), 0.4f);
            posMotion.SetEaseEquation(Quadratic.easeOut);
            posMotion.startDelay = 0.6f;

            posMotion.onStart += delegate
            {
                opponentTeamContainer.SetActive(true);
            };

            return posMotion;
        }




        /// <summary>
        /// Copying the delegate before the null check avoids a null call if the last listener is
        /// removed between the check and the call.
        /// </summary>
        public void OnBackgroundPress()
        {
            Action listener = BackgroundPressed;
            if (listener != null) listener();
        }


        #region Properties



        public string PlayerTeamText
        {
            set { playerTeamText.SetText(value); }
        }

        public string OpponentTeamText
        {
            set { opponentTeamText.SetText(value); }
        }

        public string EnvironmentText
        {
            set { environmentText.SetText(value); }
        }

        public Sprite PlayerTeamVsSprite
        {
            set
            {
                playerTeamVsImage.sprite = value;
            }
        }

        public Sprite OpponentTeamVsSprite
        {
            set
            {
                opponentTeamVsImage.sprite = value;

            }
        }

        public bool PreMatchTitleVisibility
        {
            set { preMatchTitle.SetActive(value); }
        }

        public bool PostMatchTitleVisibility
        {
            set { postMatchTitle.SetActive(value); }
        }

        public string WinningTeamText
        {
            set { winningTeamTitle.SetText(value); }
        }


        /// <summary>
        /// True while a bubble is on screen; BanterController clears the reference as soon as it
        /// starts hiding a bubble.
        /// </summary>
        public bool HasCurrentSpeechBubble
        {
            get { return currentSpeechBubble != null; }
        }
        #endregion
    }
}
