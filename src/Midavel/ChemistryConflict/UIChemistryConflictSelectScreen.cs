/*
 * Builds a scrollable list of conflict buttons from the current player's story data and restores
 * the conflict that was selected last. Story conflicts are hidden unless a content test flag is
 * set. Choosing a button, whether by press or by the restore in Startup, goes through one handler.
 * It highlights the button, saves its id, swaps the speaker names and rebuilds the animated
 * character formation. Update handles Escape, momentum drag scrolling fed by the swipe callbacks,
 * and easing toward the selected button. Startup runs from OnAnimateIn, and OnAnimateOut destroys
 * the object, so each showing builds its buttons afresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mode;

namespace Midavel.ChemistryConflict
{
    public class UIChemistryConflictSelectScreen : MonoBehaviour, IScreen
    {
        // Unity Properties
        public UIChemistryConflictButton ChemistryConflictButtonPrefab;
        public RectTransform tutorialCharacterContainer;
        public ChemistryConflictDialogueCharacterFormation characterFormation;
        public RectTransform chemistryConflictButtonContainer;
        public GameObject noConflictsPanel;
        public UIDefaultButton startConflictButton;
        public UIChemistryConflictCharacterNameContainer leftSpeakerNameContainer;
        public UIChemistryConflictCharacterNameContainer rightSpeakerNameContainer;

        /// <summary>
        /// Holds only the shown buttons, in creation order; a button's buttonIndex is its position
        /// in the player's full conflict array, not its position in this list.
        /// </summary>
        private List<UIChemistryConflictButton> chemistryConflictButtonList = new List<UIChemistryConflictButton>();
        private UIChemistryConflictButton selectedConflictButton;

        // Drag
        public float dragFriction = 5.0f;
        public float maxDragSpeed = 100.0f;
        private bool isDragging;
        /// <summary>
        /// Vertical offset added to the container each frame; swipes set it, and it decays toward
        /// zero once the finger lifts.
        /// </summary>
        private float dragDelta;

        // Auto scroll
        private bool isAutoScrolling;
        /// <summary>
        /// Starts true so the first auto-scroll, which comes from the restored selection in
        /// Startup, snaps straight to its button instead of easing.
        /// </summary>
        private bool instantScroll = true;
        private UIChemistryConflictButton autoScrollTarget;

        // Animate
        private MotionManager motionManager;

        // IScreen
        UnityEngine.GameObject IScreen.gameObject { get { return gameObject; } }

        // Properties
        public bool HasSelectedConflict { get { return selectedConflictButton != null; } }

        #region IScreen
        public void Startup()
        {
            // Must be set before the selection below, because the selection handler adds scale
            // motions to this manager.
            motionManager = GetComponent<MotionManager>();

            leftSpeakerNameContainer.AddName(string.Empty, 0);
            rightSpeakerNameContainer.AddName(string.Empty, 0);

            PlayerData playerData = GameData.CurrentPlayer;
            PlayerStoryGameData storyGame = playerData.storyGame;
            PlayerChemistryConflictData[] conflicts = storyGame.chemistryConflicts;
            int conflictCount = conflicts.Length;
            ChemistryConflictController mgr = ChemistryConflictController.Instance;
            // Bit test on the content test flags; any other flag bits do not matter here.
            bool showStoryConflicts = (mgr.contentTestMode & ChemistryConflictController.ContentTestMode.SHOW_STORY_CONFLICTS) != 0;
            for (int i = 0; i < conflictCount; i++)
            {
                PlayerChemistryConflictData conflict = conflicts[i];
                bool canBeShown = showStoryConflicts || !conflict.isStory;
                if (canBeShown)
                {
                    var conflictButton = CreateConflictButton(conflict);
                    conflictButton.buttonIndex = i;
                    conflictButton.centerY = chemistryConflictButtonContainer.position.y;
                    // This threshold counts all of the player's conflicts, hidden ones included,
                    // while Update's scroll threshold counts only the buttons shown.
                    conflictButton.fadeOutEffect = conflictCount >= 4;
                }
            }

            if (chemistryConflictButtonList.Count > 0)
            {
                noConflictsPanel.SetActive(false);

                int selectedConflictId = storyGame.selectedConflictId;

                // If no shown button matches the saved id, for example because that conflict is a
                // hidden story conflict, the first button is chosen.
                int selectedIndex = 0;
                for (int i = 0; i < chemistryConflictButtonList.Count; i++)
                {
                    UIChemistryConflictButton button = chemistryConflictButtonList[i];
                    if (button.ChemistryConflictId == selectedConflictId)
                    {
                        selectedIndex = i;
                        break;
                    }
                }
                UIChemistryConflictButton buttonToSelect = chemistryConflictButtonList[selectedIndex];
                // Reuses the press handler, so the saved id is written back and auto-scroll
                // starts; with nothing selected yet, oldIndex is -1, so for index 2 the swipe sign
                // is Sign(-3) = -1.
                OnChemistryConflictButtonPressed(buttonToSelect);
            }
            else
            {
                noConflictsPanel.SetActive(true);

                leftSpeakerNameContainer.gameObject.SetActive(false);
                rightSpeakerNameContainer.gameObject.SetActive(false);

                // With no conflicts the start button is both made non-interactive and shown as
                // disabled.
                startConflictButton.IsInteractive = false;
                startConflictButton.IsDisabled = true;
            }
        }
        #endregion

        #region Monobehaviour
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GotoStartMenu();
            }

            // Drag and auto-scroll apply only with four or more buttons; shorter lists stay where
            // the layout puts them.
            if (chemistryConflictButtonList.Count >= 4)
            {
                // Offsets of 0.05 or less are ignored, so the decay below stops moving the
                // container once little momentum is left.
                if (Mathf.Abs(dragDelta) > 0.05f)
                {
                    Vector3 position = chemistryConflictButtonContainer.anchoredPosition;

                    // The clamp range is symmetric around zero: for a container 1000 tall it runs
                    // from -300 to 300.
                    float absoluteMinY = chemistryConflictButtonContainer.sizeDelta.y * 0.5f - 200;
                    float minY = -absoluteMinY;
                    position.y = Mathf.Clamp(position.y + dragDelta, minY, absoluteMinY);

                    chemistryConflictButtonContainer.anchoredPosition = position;

                    if (!isDragging)
                    {
                        // Eases toward zero by dragFriction * deltaTime each frame; at 60 fps with
                        // friction 5 that removes about 8% per frame, which gives glide after
                        // release.
                        dragDelta = Mathf.Lerp(dragDelta, 0.0f, dragFriction * Time.deltaTime);
                    }
                }

                if (isAutoScrolling)
                {
                    Vector3 currentPosition = chemistryConflictButtonContainer.anchoredPosition;
                    Vector3 targetLocalPosition = autoScrollTarget.currentTransform.localPosition;

                    Vector3 target = currentPosition;
                    // Setting the container's y to minus the button's local y cancels that
                    // button's offset within the container; x keeps its current value.
                    target.y = -targetLocalPosition.y;

                    // Moves a 4 * deltaTime fraction of the way each frame, so the target is
                    // approached but never flagged as reached; this keeps running until a swipe
                    // clears isAutoScrolling.
                    Vector3 position = Vector3.Lerp(chemistryConflictButtonContainer.anchoredPosition, target, Time.deltaTime * 4.0f);

                    if (instantScroll)
                    {
                        instantScroll = false;
                        position = target;
                    }

                    chemistryConflictButtonContainer.anchoredPosition = position;
                }
            }
        }
        #endregion

        #region Util
        private void GotoStartMenu()
        {
            SceneLoader mgr = SceneLoader.Instance;
            // Subscribed before the load starts so the handler is in place when the start menu
            // scene finishes loading and can open its story options.
            mgr.OnSceneLoaded += () =>
            {
                var startMenu = Midavel.StartMenu.StartMenuManager.Instance;
                startMenu.ShowStoryOptionsMenu();
            };
            mgr.GoToStartMenu();
        }
        #endregion

        #region Button
        private UIChemistryConflictButton CreateConflictButton(PlayerChemistryConflictData playerConflictData)
        {
            // Passing false keeps the prefab's local layout values under the container instead of
            // preserving its world position.
            var button = Instantiate<UIChemistryConflictButton>(ChemistryConflictButtonPrefab, chemistryConflictButtonContainer, false);
            button.ChemistryConflictId = playerConflictData.conflictId;
            button.TitleText = playerConflictData.name;
            button.ConflictText = StringFormatUtil.GetChemistryConflictCharacter(playerConflictData.withPlayerCharacter);

            var mgr = ChemistryConflictPrefabManager.Instance;
            button.CharacterPortraitSprite = mgr.GetCharacterPortraitSprite(playerConflictData.withPlayerCharacter);
            button.BackgroundImage = mgr.GetEnvironmentPortraitSprite(playerConflictData.environmentType);

            button.Pressed += OnChemistryConflictButtonPressed;

            chemistryConflictButtonList.Add(button);

            return button;
        }

        private void OnChemistryConflictButtonPressed(UIChemistryConflictButton selectedConflictButton)
        {
            // Pressing the button that is already selected does nothing, so names and characters
            // do not animate again.
            if (this.selectedConflictButton == selectedConflictButton)
            {
                return;
            }

            int oldIndex = -1;
            if (this.selectedConflictButton != null)
            {
                oldIndex = this.selectedConflictButton.buttonIndex;
            }

            this.selectedConflictButton = selectedConflictButton;

            int newIndex = this.selectedConflictButton.buttonIndex;

            // Highlight
            for (int i = 0; i < chemistryConflictButtonList.Count; i++)
            {
                UIChemistryConflictButton button = chemistryConflictButtonList[i];
                button.IsSelected = (button == selectedConflictButton);
            }

            PlayerData playerData = GameData.CurrentPlayer;
            PlayerStoryGameData storyGame = playerData.storyGame;

            int newSelectedConflictId = selectedConflictButton.ChemistryConflictId;
            PlayerChemistryConflictData conflictData = storyGame.GetChemistryConflict(newSelectedConflictId);
            // Stored on the player's story data so the next Startup selects this conflict again.
            storyGame.selectedConflictId = newSelectedConflictId;

            // Change Names for bubbles
            string withPlayerCharacterName = StringsManager.GetCharacterName(conflictData.withPlayerCharacter);
            string againstPlayerCharacterName = StringsManager.GetCharacterName(conflictData.againstPlayerCharacter);

            // The sign of old minus new index sets the slide direction of the names: going from
            // index 1 to 3 gives -1, and going from 3 to 1 gives +1.
            int swipeDirection = Math.Sign(oldIndex - newIndex);
            leftSpeakerNameContainer.AddName(withPlayerCharacterName, swipeDirection);
            rightSpeakerNameContainer.AddName(againstPlayerCharacterName, swipeDirection);

            // Update Character Formation
            characterFormation.Clear();
            // A character type can stand for several speakers; the player's own characters get the
            // default expression, and all others look angry.
            foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.withPlayerCharacter))
            {
                if (ChemistryConflictUtil.IsSpeakerCharacterPlayerCharacter(speakerType))
                {
                    characterFormation.AddLeftSpeaker(speakerType, DialogueExpressionType.DEFAULT);
                }
                else
                {
                    characterFormation.AddLeftSpeaker(speakerType, DialogueExpressionType.ANGRY);
                }
            }

            foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.againstPlayerCharacter))
            {
                if (ChemistryConflictUtil.IsSpeakerCharacterPlayerCharacter(speakerType))
                {
                    characterFormation.AddRightSpeaker(speakerType, DialogueExpressionType.DEFAULT);
                }
                else
                {
                    characterFormation.AddRightSpeaker(speakerType, DialogueExpressionType.ANGRY);
                }
            }

            // Auto-scroll starts only when no drag is in progress, so a tap during a swipe does
            // not fight the finger, and any leftover momentum is zeroed so it does not pull
            // against the easing.
            if (!isDragging)
            {
                // Auto scroll
                isAutoScrolling = true;
                autoScrollTarget = selectedConflictButton;

                dragDelta = 0.0f;
            }

            characterFormation.AnimateInLeftSpeakers();
            characterFormation.AnimateInRightSpeakers();

            // Both sides are reset to 0.7 scale, with the left side mirrored by a negative x,
            // before each gets a 0.4 second scale motion built with a 0.8 scale.
            characterFormation.leftSideTransform.localScale = new Vector3(-0.7f, 0.7f, 0.7f);
            characterFormation.rightSideTransform.localScale = new Vector3( 0.7f, 0.7f, 0.7f);
            motionManager.Add(MotionUtil.GetScaleFromMotion(characterFormation.leftSideTransform.gameObject, new Vector3(-0.8f, 0.8f, 0.7f), 0.4f), true, true);
            motionManager.Add(MotionUtil.GetScaleFromMotion(characterFormation.rightSideTransform.gameObject, new Vector3(0.8f, 0.8f, 0.7f), 0.4f), true, true);
        }

        public void OnStartPressed()
        {
            if (HasSelectedConflict)
            {
                ChemistryConflictController mgr = ChemistryConflictController.Instance;
                mgr.StartChemistryConflict(selectedConflictButton.ChemistryConflictId);
            }
            else
            {
                // Startup calls the selection whenever at least one button exists, so this branch
                // can only be reached when the list is empty.
                Debug.LogWarning("No Conflict Selected");
            }
        }

        public void OnBackPressed()
        {
            GotoStartMenu();
        }
        #endregion

        #region Swipe
        public void OnSwipeStart()
        {
            isAutoScrolling = false;
            isDragging = true;
        }

        public void OnSwipeChanged(Vector3 swipeVelocity)
        {
            // Swipe velocity is used directly as the per-frame offset, limited to plus or minus
            // maxDragSpeed.
            dragDelta = Mathf.Clamp(swipeVelocity.y, -maxDragSpeed, maxDragSpeed);
        }

        public void OnSwipeExit()
        {
            isDragging = false;
        }
        #endregion

        #region IScreen
        public void OnAnimateIn()
        {
            // Startup builds the buttons before the object is shown; a second call on the same
            // instance would add another full set of buttons.
            Startup();
            gameObject.SetActive(true);
        }

        public void OnAnimateOut()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}
