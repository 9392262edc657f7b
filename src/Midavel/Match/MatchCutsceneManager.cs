/*
 * Plays named timeline cutscenes. Each named entry lists several scene objects; one is picked
 * through RandomUtil.GetValue, activated and its PlayableDirector started. Stopping halts the
 * current director and deactivates its object. OnPlayTimelineComplete passes completion on to
 * OnPlayComplete subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

namespace Midavel.Match
{
    public class MatchCutsceneManager : MonoBehaviour
    {
        private static MatchCutsceneManager instance;
        [Serializable]
        public class MatchCutsceneItem
        {
            public string name;
            public List<GameObject> sceneObjects;
        }

        public List<MatchCutsceneItem> scenes;

        public event Action OnPlayComplete;
        public PlayableDirector currentDirector;

        public static MatchCutsceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MatchCutsceneManager>();
                }

                return instance;
            }
        }

        /// <summary>
        /// The instance field is only assigned inside the Instance getter, so this stays false
        /// until Instance has been read once.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return instance != null;
            }
        }

        /// <summary>
        /// Stops any running scene first, so only one cutscene plays at a time. LINQ First throws
        /// InvalidOperationException when no entry has the name, and the chosen object must carry a
        /// PlayableDirector.
        /// </summary>
        public PlayableDirector PlayScene(string sceneName)
        {
            StopScene();

            MatchCutsceneItem matchCutsceneItem = scenes.Where(x => x.name == sceneName).First();
            List<GameObject> sceneObjects = matchCutsceneItem.sceneObjects;
            GameObject sceneObject = RandomUtil.GetValue(sceneObjects);
            sceneObject.SetActive(true);
            currentDirector = sceneObject.GetComponent<PlayableDirector>();
            currentDirector.Play();
            return currentDirector;
        }

        /// <summary>
        /// currentDirector is kept after stopping, so a later call stops and hides the same object
        /// again.
        /// </summary>
        public void StopScene()
        {
            if (currentDirector == null)
            {
                return;
            }

            currentDirector.Stop();
            GameObject gameObject = currentDirector.gameObject;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Raises OnPlayComplete only when at least one handler is subscribed.
        /// </summary>
        public void OnPlayTimelineComplete()
        {
            if (OnPlayComplete != null)
            {
                OnPlayComplete();
            }
        }
    }
}
