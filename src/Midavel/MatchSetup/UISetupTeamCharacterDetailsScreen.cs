/*
 * Shows a detail popup for one story character: name, team chemistry total, grade, friend
 * relationships and chemistry conflicts, plus a portrait chosen by whether chemistry is negative.
 * SetData fills each section, then restacks the layout: friends go under conflicts, results go
 * under friends, and the background and contents are moved and grown by how far results moved. The
 * two improve buttons load another scene, start training or a chemistry conflict for this
 * character once it loads, and send a tracking event when the SDK is available. AnimateIn slides
 * the panel up and fades the background in; OnClosePress slides it down once and destroys the
 * screen when that motion ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Mode;
using Midavel.Match;
using Midavel.Training;
using Midavel.ChemistryConflict;
using System;

namespace Midavel.MatchSetup
{
    public class UISetupTeamCharacterDetailsScreen : MonoBehaviour
    {
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI effectTotalText;

        public Transform characterContainer;
        public RectTransform contentsTransform;
        public RectTransform backgroundTransform;
        public RectTransform resultsTransform;

        public GameObject panelObject;

        public CanvasGroup backgroundCanvasGroup;

        public UITeamCharacterDetailsGrade characterGrade;
        public UITeamCharacterDetailsFriendRelationships friendRelationshipsItem;
        public UITeamCharacterDetailsChemistryConflict chemistyConflictsItem;

        /// <summary>
        /// Stored by SetData so the improve handlers know which character to open; those handlers
        /// rely on SetData having run first.
        /// </summary>
        private PlayerStoryCharacterData characterData;
        /// <summary>
        /// Stops repeated close presses from starting a second close; it is never reset, because
        /// the object is destroyed after closing.
        /// </summary>
        private bool isClosing;

        public void SetData(PlayerStoryCharacterData characterData)
        {
            this.characterData = characterData;

            var gameData = GameData.Instance;
            var playerData = gameData.currentPlayer;
            var storyData = playerData.storyGame;
            var prefabManager = MatchSetupPrefabManager.Instance;

            // One character type shows only its upper-cased name, and every other type gets "'S"
            // appended.
            if (characterData.characterType == PlayerCharacterType.LAWFESS)
            {
                this.nameText.text = characterData.Name.ToUpper();
            }
            else
            {
                this.nameText.text = characterData.Name.ToUpper() + "'S";
            }

            var currentEffect = characterData.TeamChemistryValue;
            this.effectTotalText.text = StringFormatUtil.GetCharacterChemistryValue(currentEffect);

            // The sections are filled before the layout code below reads their sizes.
            this.friendRelationshipsItem.SetData(characterData, false);
            this.chemistyConflictsItem.SetData(characterData, false);
            this.characterGrade.SetData(characterData);

            var chemistryTransform = this.chemistyConflictsItem.transform as RectTransform;
            var friendTransform = this.friendRelationshipsItem.transform as RectTransform;

            var chemistrySize = chemistryTransform.sizeDelta;
            var chemistryAnchoredPosition = chemistryTransform.anchoredPosition;
            var friendAnchoredPosition = friendTransform.anchoredPosition;
            var friendSize = friendTransform.sizeDelta;

            // Friends are stacked directly under conflicts: conflicts at y -40 with height 120
            // puts friends at y -160.
            friendAnchoredPosition.y = chemistryAnchoredPosition.y - chemistrySize.y;
            friendTransform.anchoredPosition = friendAnchoredPosition;

            var resultsAnchoredPosition = resultsTransform.anchoredPosition;
            var oldY = resultsAnchoredPosition.y;
            // Results go under friends the same way, and oldY keeps the results block's previous y
            // for the margin below.
            resultsAnchoredPosition.y = friendAnchoredPosition.y - friendSize.y;
            resultsTransform.anchoredPosition = resultsAnchoredPosition;

            var infoHeightMin = 100;
            // The margin is how far results moved and is negative when they moved down; oldY -200
            // and a new y of -280 give -80.
            var infoHeightMargin = resultsAnchoredPosition.y - oldY;

            var backgroundSize = backgroundTransform.sizeDelta;
            // Only a downward move grows the background here: a margin of -80 adds 80, while an
            // upward move adds nothing.
            backgroundSize.y += Mathf.Max(0f, -infoHeightMargin);

            // infoHeightMin is added on every call whatever the margin, so each SetData call grows
            // the background by at least 100.
            backgroundSize.y = backgroundSize.y + infoHeightMin;
            backgroundTransform.sizeDelta = backgroundSize;

            var backgroundAnchoredPosition= backgroundTransform.anchoredPosition;
            // Background and contents both shift by the negated margin, so a margin of -80 raises
            // each by 80 units.
            backgroundAnchoredPosition.y = backgroundAnchoredPosition.y - infoHeightMargin;
            backgroundTransform.anchoredPosition = backgroundAnchoredPosition;

            var contentsAnchoredPosition = contentsTransform.anchoredPosition;
            contentsAnchoredPosition.y = contentsAnchoredPosition.y - infoHeightMargin;
            contentsTransform.anchoredPosition = contentsAnchoredPosition;

            // A chemistry total of zero or more picks the default expression, and only a negative
            // total picks the sad one.
            var expressionType = currentEffect >= 0 ? DialogueExpressionType.DEFAULT : DialogueExpressionType.SAD;
            var characterDetailPrefab = prefabManager.GetCharacterDetailPrefab(characterData.characterType, expressionType);

            var characterItem = GameObject.Instantiate(characterDetailPrefab, characterContainer);

            var character = gameData.GetCharacterDefinition(MatchTeamType.AIME_HIGH, 0, storyData.GetTeamPosition(MatchPositionType.LEFT_DEFENDER));
        }

        public void OnGradeImprovePress()
        {
            var sceneLoader = SceneLoader.Instance;
            // The handler is attached before the load is requested, so it is in place when
            // OnSceneLoaded fires; it uses the characterData this screen captured.
            sceneLoader.OnSceneLoaded += () => {
                var trainingManager = TrainingManager.Instance;
                trainingManager.StartTraining(characterData.characterType);
                trainingManager.backToMatchSetup = true;
            };
            sceneLoader.GoToTraining();

            // Tracking is sent only when the SDK reports itself available, after the scene load
            // has been requested.
            if (ApplicationSdkManager.IsAvailable)
            {
                ApplicationSdkManager.SendEventTracking(
                    eventCategory: "Match Setup",
                    eventAction: "Click",
                    eventLabel: "Improve Grades",
                    value: 0);
            }
        }

        public void OnConflictImprovePress()
        {
            var sceneLoader = SceneLoader.Instance;
            sceneLoader.OnSceneLoaded += () => {
                var chemistryConflictController = ChemistryConflictController.Instance;
                chemistryConflictController.StartChemistryConflict(characterData.characterType);
                chemistryConflictController.backToMatchSetup = true;
            };
            sceneLoader.GoToChemistryConflict();

            if (ApplicationSdkManager.IsAvailable)
            {
                ApplicationSdkManager.SendEventTracking(
                    eventCategory: "Match Setup",
                    eventAction: "Click",
                    eventLabel: "Improve Chemistry",
                    value: 0);
            }
        }

        public void OnClosePress()
        {
            if (isClosing) {
                return;
            }
            isClosing = true;

            AnimateOut();
        }

        public void AnimateIn()
        {
            var motionManager = GetComponentInParent<MotionManager>();

            // The slide and fade are grouped into one motion targeted at this screen object.
            var motion = new GroupMotion();
            motion.targetObject = this.gameObject;

            var panelTransform = this.panelObject.transform as RectTransform;
            var positionMotion = new AnchoredPositionMotion();
            // The target is the panel's current position, taken before the panel is pushed 300
            // units down, so Back.easeOut brings it back up with an overshoot.
            positionMotion.SetParameters(panelTransform.anchoredPosition, panelTransform);
            positionMotion.SetEaseEquation(Back.easeOut);
            positionMotion.duration = 0.3f;

            panelTransform.anchoredPosition += Vector2.down * 300f;

            // The background starts fully transparent and fades to alpha 1 over one second, longer
            // than the 0.3 s slide.
            backgroundCanvasGroup.alpha = 0f;

            var alphaMotion = new AlphaCanvasGroupMotion();
            alphaMotion.SetParameters(1f, backgroundCanvasGroup);
            alphaMotion.duration = 1f;

            motion.Add(positionMotion);
            motion.Add(alphaMotion);
            motionManager.Add(motion, removeOverlaps: true);
        }

        public void AnimateOut()
        {
            var motionManager = GetComponentInParent<MotionManager>();

            var motion = new GroupMotion();
            motion.targetObject = this.gameObject;

            var panelTransform = this.panelObject.transform as RectTransform;
            var positionMotion = new AnchoredPositionMotion();
            // The target is 1000 units below the current position; Destroy runs only in
            // onComplete, so the screen stays alive through the 0.2 s slide.
            positionMotion.SetParameters(panelTransform.anchoredPosition + Vector2.down * 1000f, panelTransform);
            positionMotion.SetEaseEquation(Quadratic.easeIn);
            positionMotion.duration = 0.2f;
            positionMotion.onComplete = () => {
                Destroy(gameObject);
            };

            motion.Add(positionMotion);
            motionManager.Add(motion, removeOverlaps: true);
        }
    }
}
