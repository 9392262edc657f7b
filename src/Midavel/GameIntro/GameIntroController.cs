using Midavel.Cutscene;
using System;
using UnityEngine;

namespace Midavel.GameIntro
{
    /// <summary>
    /// Plays the opening video, then switches to story mode and plays the first cutscene. When the
    /// cutscene ends it moves on to the warm-up level.
    /// </summary>
    public class GameIntroController : MonoBehaviour
    {
        private static GameIntroController instance;

        [Tooltip("Reference to the media player controller.")]
        public UniversalMediaPlayer mediaPlayer;

        [Tooltip("Video Game object that plays the story track.")]
        public GameObject videoObject;

        [Tooltip("If checked, allow the player to skip this sequence.")]
        public bool allowSkipping;

        [Tooltip("Did the video start playing? Not a configuration option.")]
        public bool hasPlayStarted;
        public bool isVideoCompleted;

        /// <summary>
        ///     Static accessor to the single instance of this class.
        /// </summary>
        public static GameIntroController Instance
        {
            get
            {
                // Get the reference to the singleton if it is not already accessed
                if (instance == null)
                {
                    // The lookup result is cached. A destroyed instance compares equal to null
                    // under Unity's == operator, so the search runs again after that.
                    instance = FindObjectOfType<GameIntroController>();
                }

                return instance;
            }
        }

        /// <summary>
        ///     True if there is an instance available.
        /// </summary>
        public static bool IsAvailable
        {
            get { return Instance != null; }
        }

        private void Start()
        {
            var controller = ApplicationController.Instance;
            // Playback waits for application data. It starts at once if the data is already
            // loaded, otherwise when the load event fires.
            if (controller.isDataLoaded)
            {
                OnReady();
            }
            else
            {
                controller.onDataLoaded += OnDataLoaded;
            }
        }

        private void OnEnable()
        {
            // Track events
            if (ApplicationSdkManager.IsAvailable)
            {
                ApplicationSdkManager.SendPageTracking("Start Video");
            }
        }

        private void Update()
        {
            if (allowSkipping && hasPlayStarted && Input.GetMouseButtonDown(0))
            {
                // Skipping goes through the same path as normal completion. The isVideoCompleted
                // guard makes further clicks do nothing.
                OnVideoPlayCompleted();
            }
        }

        private void OnDataLoaded(object sender, EventArgs e)
        {
            var controller = ApplicationController.Instance;
            // The handler unsubscribes before starting, so a later load event cannot reach it
            // again.
            controller.onDataLoaded -= OnDataLoaded;
            OnReady();
        }

        /// <summary>
        ///     When ready, start displaying the video.
        /// </summary>
        private void OnReady()
        {
            // Only play once
            if (hasPlayStarted)
            {
                return;
            }

            // The flag is set before playback begins, so any second call to OnReady returns early.
            hasPlayStarted = true;

            // Stop current tracks
            var musicManager = MusicManager.Instance;
            musicManager.StopTrack();

            // Play the video
            mediaPlayer.gameObject.SetActive(true);
            videoObject.SetActive(true);
            mediaPlayer.Play();
        }

        public void OnVideoPlayCompleted()
        {
            if (isVideoCompleted) return;
            // Without this guard, a repeated call would set the mode again, load the cutscene
            // again and attach more completion handlers.
            isVideoCompleted = true;

            // Start story mode
            var playerData = GameData.CurrentPlayer;
            // Story mode is set before the cutscene subscene loads.
            playerData.SetGameMode(GameModeType.STORY);

            // Turn off the video
            mediaPlayer.Stop();

            // Set the music to the menu, it will keep playing
            var musicManager = MusicManager.Instance;
            // The menu track started here keeps playing through the cutscene.
            musicManager.PlayTrack(MusicName.MENU, GameVolumeConstants.menuMusic);

            // Play the cutscene
            var sceneLoader = SceneLoader.Instance;
            Action onCutsceneComplete = () =>
            {
                // Unloads only when the cutscene subscene is current, then moves on to the warm-up
                // level.
                if (sceneLoader.IsCurrentSubscene("Cutscene Scene"))
                {
                    sceneLoader.UnloadSubscene("Cutscene Scene");
                }

                // Move to the tutorial level after the first cutscene
                sceneLoader.GotoWarmup(true);
            };

            Action startCutscene = () =>
            {
                // Disable the video
                videoObject.SetActive(false);
                mediaPlayer.gameObject.SetActive(false);

                // When the scene loads, start the first cutscene
                var controller = CutsceneController.Instance;
                controller.sceneContainer.SetActive(true);
                controller.StartCutscene(GameCutsceneId.INTRO, true);
                controller.CutsceneComplete += onCutsceneComplete;
            };

            // When the cutscene subscene is already current, the cutscene starts at once.
            // Otherwise it is loaded and started from the OnSceneLoaded event.
            if (!sceneLoader.IsCurrentSubscene("Cutscene Scene"))
            {
                sceneLoader.LoadCutscene(false);
                sceneLoader.OnSceneLoaded += startCutscene;
            }
            else
            {
                startCutscene();
            }
        }
    }
}
