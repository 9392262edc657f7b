/*
 * Runs the first screen after launch. Once ApplicationController reports that data is loaded, it
 * hides the loading message and sends the player to one of two scenes. Players whose data already
 * records the INTRO tutorial go to the start menu, and all others go to the game intro. Each
 * choice is reported as a tracking event. Start handles data that finished loading before Start by
 * calling OnReady directly, and otherwise waits on onDataLoaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Midavel
{
    public class PreloaderManager : MonoBehaviour
    {
        public GameObject messageObject;

        //----------------------------------------------------------------------
        private void Start()
        {
            ApplicationController appController = ApplicationController.Instance;

            // NOTE: this may happen very quickly so we can't rely on events firing
            //       unless we subscribe during both scenarios
            if (appController.isDataLoaded)
            {
                OnReady();  
            }
            else
            {
                appController.onDataLoaded += (sender, e) =>
            {
                OnReady();
            };
            }
        }

        //----------------------------------------------------------------------
        private void OnEnable()
        {
            if (ApplicationSdkManager.IsAvailable)
            {
                // A page view is reported each time the component is enabled, but only when the
                // SDK manager is available.
                ApplicationSdkManager.SendPageTracking("Preloader");
            }
        }

        //----------------------------------------------------------------------
        private void OnReady()
        {
            // hide the loading message
            messageObject.SetActive(false);

            PlayerData currentPlayer = GameData.CurrentPlayer;

            // The scene names loaded below must match scenes in the build, because
            // SceneManager.LoadScene is called directly here rather than through SceneLoader.
            if (currentPlayer.ContainsTutorial(GameTutorialId.INTRO))
            {
                SceneManager.LoadScene("Start Menu Scene");
                if (ApplicationSdkManager.IsAvailable)
                {
                    ApplicationSdkManager.SendEventTracking("Continue Game", "Play", string.Empty, 0);
                }
            }
            else
            {
                SceneManager.LoadScene("Game Intro Scene");
                if (ApplicationSdkManager.IsAvailable)
                {
                    ApplicationSdkManager.SendEventTracking("New Game", "Play", string.Empty, 0);
                }
            }
        }
    }
}
