/*
 * Plays the end-of-game video and then shows the credits roller, which sends the player back to
 * the start menu when it finishes. Start waits for ApplicationController data to load, subscribing
 * to onDataLoaded if it isn't ready, and then OnReady stops the music and plays the video.
 * OnVideoPlayCompleted can be reached by a mouse click when skipping is allowed, or by any outside
 * caller. The public flags hasPlayStarted and isVideoCompleted keep each of these two steps to one
 * run and in that order.
 */
using Midavel;
using System;
using UnityEngine;

namespace Midavel.GameComplete
{
    public class GameCompleteController : MonoBehaviour
    {
        /// <summary>
        /// Filled lazily by the Instance getter through a scene search, not assigned in Awake.
        /// </summary>
        private static GameCompleteController instance;

        [Tooltip("Reference to the data controller. This is required for the characters.")]
        public TutorialCharacterController TutorialCharacterPrefab;

        [Tooltip("Reference to the media player controller.")]
        public UniversalMediaPlayer mediaPlayer;

        [Tooltip("Video Game object that plays the planted track.")]
        public GameObject videoObject;

        [Tooltip("Sequence of credits.")]
        public GameCompleteCreditsRoller creditsRoller;

        [Tooltip("Reference to the canvas.")]
        public RectTransform canvasTransform;

        [Tooltip("If checked, allow the player to skip this sequence.")]
        public bool allowSkipping;

        [Tooltip("Did the video start playing? Not a configuration option.")]
        public bool hasPlayStarted;
        public bool isVideoCompleted;

        /// <summary>
        ///     Static accessor to the single instance of this class.
        /// </summary>
        public static GameCompleteController Instance
        {
            get
            {
                // Get the reference to the singleton if it is not already accessed
                if (instance == null)
                {
                    // The scene-wide search result is cached; if nothing is found, the next access
                    // searches again.
                    instance = FindObjectOfType<GameCompleteController>();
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
            // Data already loaded means play now; otherwise OnReady runs from the event.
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
                ApplicationSdkManager.SendPageTracking("Complete Video");
            }
        }

        private void Update()
        {
            // Requiring hasPlayStarted means a click before the data loads does nothing.
            if (allowSkipping && hasPlayStarted && Input.GetMouseButtonDown(0))
            {
                OnVideoPlayCompleted();
            }
        }

        private void OnDataLoaded(object sender, EventArgs e)
        {
            var controller = ApplicationController.Instance;
            // Unsubscribe before playing so the handler runs only once even if the event fires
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

            // Set before any other step so a repeated call returns early.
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
            // A click and an outside call can both land here; the flag keeps the credits handler
            // from being attached twice and the menu load from running twice.
            if (isVideoCompleted) return;
            isVideoCompleted = true;

            // Turn off the video
            videoObject.SetActive(false);
            mediaPlayer.gameObject.SetActive(false);
            mediaPlayer.Stop();

            // Enable and start the credits
            creditsRoller.SetVisible(true);
            // The roller invokes onComplete once, when its scroll passes the target, so this
            // handler hides it and loads the start menu a single time.
            creditsRoller.onComplete += () =>
            {
                creditsRoller.SetVisible(false);

                // Return to the start menu upon completion
                var sceneLoader = SceneLoader.Instance;
                sceneLoader.GoToStartMenu();
            };
        }
    }
}
