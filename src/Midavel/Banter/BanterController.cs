/*
 * Runs the banter scene between matches. On Start it reads the current or just-played match and
 * queues both teams' "vs" sprites with BanterResourceManager, then waits for the sprites to load.
 * It then fills UIBanterScreen with team names, venue, sprites and the pre-match or win/lose
 * title, animates the screen in, and shows one dialogue line per background press. The progress
 * callback and the end of the load coroutine both lead to OnResourcesLoaded, and
 * isLoadingResources ensures only the first of them runs it. BanterReady is raised once loading
 * ends, and BanterComplete once the last line has been dismissed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Midavel.Match;
using Mode;

namespace Midavel.Banter
{
    public class BanterController : MonoBehaviour
    {
        public event Action BanterReady;
        public event Action BanterComplete;

        /// <summary>
        /// Set by the first instance to wake; later instances leave it alone, and the Instance
        /// getter falls back to a scene search while it is null.
        /// </summary>
        private static BanterController instance;

        public MatchTeamType playerTeamType;
        public MatchTeamType opponentTeamType;
        public MatchEnvironmentType environmentType;

        public GameObject sceneContainer;

        public UIBanterScreen banterScreen;

        private bool isPreMatch;

        [NonSerialized]
        public MotionManager motionManager;

        private BanterContentData contentData;

        private int resourceLoadCount;

        /// <summary>
        /// Starts true and is cleared at the top of OnResourcesLoaded; LoadResources checks it so
        /// the handler does not run a second time after the progress countdown has already reached
        /// zero. NonSerialized keeps the inspector from storing a value for it.
        /// </summary>
        [NonSerialized]
        public bool isLoadingResources = true;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                
            }

            SceneLoader sLoader = SceneLoader.Instance;

            //Hide the game scene while in this scene.
            if (sLoader.IsCurrentSubscene("Banter Scene"))
                sceneContainer.SetActive(false);
        }

        // Use this for initialization
        private void Start()
        {
            //Get the motion manager needed to run this module.
            this.motionManager = GetComponent<MotionManager>();

            //Get Registered Game Data
            GameData gData = GameData.Instance;
            // A match that has been played takes priority over the upcoming one, and its
            // isComplete flag later decides between pre-match and post-match banter.
            PlayerMatchData gameMatchData = (gData.HasPlayedMatch) ? gData.playedMatch : gData.currentMatch;

            playerTeamType = gameMatchData.playerSettings.teamType;
            opponentTeamType = gameMatchData.opponentSettings.teamType;
            environmentType = gameMatchData.environmentType;

            
            //Initialize everything to start loading.
            isLoadingResources = true;

            BanterResourceManager resourceManager = BanterResourceManager.Instance;
            resourceManager.AddBanterTeamVsLoadRequest(playerTeamType);
            resourceManager.AddBanterTeamVsLoadRequest(opponentTeamType);

            // Read after both requests are queued. A team with no resource entry adds no request,
            // so this is 0, 1 or 2, and it is 2 when both teams share a type that has an entry.
            resourceLoadCount = resourceManager.TeamVsLoadCount;


            // The containers stay hidden until the animate-in motions built in OnResourcesLoaded
            // switch them on from their onStart handlers.
            banterScreen.titleContainer.SetActive(false);
            banterScreen.playerTeamContainer.SetActive(false);
            banterScreen.opponentTeamContainer.SetActive(false);

            // If no request was queued, or a request is skipped, OnResourcesLoaded is reached once
            // loading finishes.
            StartCoroutine(LoadResources(resourceManager));
        }

        /// <summary>
        /// Waits for every queued load. If the progress countdown never reached zero, because
        /// nothing was queued or a request was skipped, loading is finished here instead.
        /// </summary>
        private IEnumerator LoadResources(BanterResourceManager resourceManager)
        {
            yield return StartCoroutine(resourceManager.LoadTeamVsRequests(OnLoadResourceProgress));

            if (isLoadingResources)
                OnResourcesLoaded();
        }


        /// <summary>
        /// Called once per loaded sprite; with two requests the first call takes the count from 2
        /// to 1 and the second takes it to 0, which ends loading.
        /// </summary>
        private void OnLoadResourceProgress()
        {
            resourceLoadCount--;

            if (resourceLoadCount <= 0)
                OnResourcesLoaded();
        }


        private void OnResourcesLoaded()
        {
            // Cleared before anything else so that the check in LoadResources sees loading as done
            // and does not call this again.
            isLoadingResources = false;

            //signal ready
            Action rListener = BanterReady;
            // Copying the event to a local before the null check avoids a null call if the last
            // listener unsubscribes in between.
            if (rListener != null) rListener();

           

            //Load Content Data
            GameData gData = GameData.Instance;
            PlayerMatchData gameMatchData = (gData.HasPlayedMatch) ? gData.playedMatch : gData.currentMatch;

            banterScreen.PlayerTeamText = StringsManager.GetTeamName(playerTeamType);
            banterScreen.OpponentTeamText = StringsManager.GetTeamName(opponentTeamType);
            banterScreen.EnvironmentText = StringFormatUtil.GetAtEnvironmentName(environmentType);

            BanterPrefabManager prefabManager = BanterPrefabManager.Instance;
            Sprite playerTeamVS = prefabManager.GetTeamVsSprite(playerTeamType);
            Sprite opponentTeamVS = prefabManager.GetTeamVsSprite(opponentTeamType);

            banterScreen.PlayerTeamVsSprite = playerTeamVS;
            banterScreen.OpponentTeamVsSprite = opponentTeamVS;


            // Banter is looked up by match id, and the arrays chosen below are read straight off
            // this object.
            GameMatchBanterData matchBanterData = gData.GetMatchBanter(gameMatchData.matchId);

            // An unfinished match gets the matchStart lines and the pre-match title. A finished
            // one gets matchEndWin or matchEndLose, and the title names the player team on a win
            // and the opponent team otherwise.
            isPreMatch = !gameMatchData.isComplete;

            GameBanterDialogueData[] currentBanterData;
            if (isPreMatch)
            {
                //PreMatch Banter

                //Start the Music
                MusicManager musicManager = MusicManager.Instance;
                musicManager.PlayTrack(MusicName.MENU_PRE_MATCH, GameVolumeConstants.menuMusic);


                currentBanterData = matchBanterData.matchStart;

                banterScreen.PreMatchTitleVisibility = true;
                banterScreen.PostMatchTitleVisibility = false;
            }
            else
            {
                //Win/Lose Banter
                banterScreen.PreMatchTitleVisibility = false;
                banterScreen.PostMatchTitleVisibility = true;

                if (gameMatchData.isWin)
                {
                    currentBanterData = matchBanterData.matchEndWin;
                    banterScreen.WinningTeamText = StringsManager.GetTeamName(playerTeamType);
                }
                else
                {
                    currentBanterData = matchBanterData.matchEndLose;
                    banterScreen.WinningTeamText = StringsManager.GetTeamName(opponentTeamType);
                }
            }


            contentData = new BanterContentData() { dialogueData = currentBanterData };

            // Subscribed only after content is ready, so presses before that are ignored;
            // OnDialogueComplete removes the handler again.
            banterScreen.BackgroundPressed += OnBackgroundPressed;


            //Show the Banter UI
            IMotion titleMotion = banterScreen.GetTitleAnimateInMotion();

            IMotion playerTeam = banterScreen.GetPlayerTeamContainerAnimateInMotion();
            IMotion opponentTeam = banterScreen.GetOpponentTeamContainerAnimateInMotion();

            GroupMotion gMotion = new GroupMotion();
            gMotion.Add(titleMotion, playerTeam, opponentTeam);
            gMotion.startDelay = 0.2f;

            motionManager.Add(gMotion, true, true);


            // Shows the first line at once, with dialogueDataIndex still 0.
            RunBanterDialogueText();
        }


        private void OnBackgroundPressed()
        {

            // Presses with no bubble on screen do nothing. A press while the text is still being
            // written finishes it, and the next press advances to the following line.
            if(banterScreen.HasCurrentSpeechBubble)
            {
                UIBanterSpeechBubble currSpeech = banterScreen.currentSpeechBubble;

                if (currSpeech.isWritingText)
                {
                    //complete text
                    currSpeech.CompleteText();
                }
                else
                {
                    contentData.dialogueDataIndex++;

                    //Move to next section.
                    RunBanterDialogueText();
                }
            }
            
        }


        /// <summary>
        /// Retires the bubble on screen, if any, by clearing the reference and queuing its
        /// animate-out motion. It then either ends the banter, when the index is past the last
        /// line, or creates a new bubble from the side's prefab. With an empty dialogue array the
        /// first call goes straight to OnDialogueComplete and no bubble is ever shown.
        /// </summary>
        private void RunBanterDialogueText()
        {
            if (banterScreen.HasCurrentSpeechBubble)
            {
                UIBanterSpeechBubble currSpeech = banterScreen.currentSpeechBubble;
                // Cleared before the next bubble is made, so HasCurrentSpeechBubble reads false
                // once the dialogue has ended.
                banterScreen.currentSpeechBubble = null;

                IMotion hide = currSpeech.GetAnimateOutMotion();
                motionManager.Add(hide, true, true);
            }

            //Check if there is further banter.
            int dialogueIndex = contentData.dialogueDataIndex;
            if (dialogueIndex >= contentData.dialogueData.Length)
            {
                //We are finished banter content.
                OnDialogueComplete();
                return;
            }

            //Get the current Banter Dialogue Data
            GameBanterDialogueData currBData = contentData.dialogueData[dialogueIndex];

            BanterPrefabManager prefabManager = BanterPrefabManager.Instance;
            MatchSideType matchSide = currBData.sideType;

            bool isPlayerTeam = (matchSide == MatchSideType.PLAYER);
            // Only PLAYER uses the player bubble; every other side value gets the opponent bubble.
            var prefab = (!isPlayerTeam) ? prefabManager.OpponentSpeechBubblePrefab : prefabManager.PlayerSpeechBubblePrefab;


            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // container rather than its world placement.
            UIBanterSpeechBubble banterSpeech = Instantiate(prefab, banterScreen.speechBubbleContainer, false);
            banterScreen.currentSpeechBubble = banterSpeech;


            banterSpeech.SetText(currBData.message);


        }



        private void OnDialogueComplete()
        {
            // Unsubscribing stops further presses from advancing an index that has already passed
            // the end.
            banterScreen.BackgroundPressed -= OnBackgroundPressed;

            //Load the next scene.
            SceneLoader sLoader = SceneLoader.Instance;
            // BanterComplete is raised only while a SceneLoader instance exists.
            if (sLoader != null)
            {
                Action listener = BanterComplete;
                if (listener != null) listener();
            }
        }



        /// <summary>
        /// Returns the stored instance, or searches the scene when none has registered yet; the
        /// result is null if the scene has none.
        /// </summary>
        public static BanterController Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<BanterController>();
                return instance;
            }
        }

        /// <summary>
        /// Pairs the chosen dialogue array with the index of the line on screen;
        /// OnBackgroundPressed advances the index and RunBanterDialogueText reads it.
        /// </summary>
        public class BanterContentData
        {
            public GameBanterDialogueData[] dialogueData;
            public int dialogueDataIndex;
        }
    }
}
