/*
 * Keeps a single persistent loader that moves the game between named scenes and additive
 * subscenes, covering each switch with a fader and a loading message that can show a player fact.
 * LoadScene records the target, optionally plays the show-message motion, then starts an async
 * load. OnSceneLoadProgress waits for that load, raises the load events, waits on every
 * SceneLoadAwaiter in the scene and for loadProgress to reach zero, then notifies the awaiters and
 * hides the message. UnloadSubscene and OnSceneUnloadProgress do the same for subscenes.
 * loadProgress, isLoading and messageShown are the shared state that stop overlapping operations
 * from dropping the message early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mode;
using Midavel.Match;

namespace Midavel
{
    //----------------------------------------------------------------------
    public class SceneLoader : MonoBehaviour
    {
        /// <summary>
        /// The cached singleton: filled lazily by Instance and claimed in Start.
        /// </summary>
        private static SceneLoader instance;

        public GameObject messageObject;
        public TextMeshProUGUI factText;
        public GameObject faderObject;
        public Image faderImage;
        public Image backgroundImage;
        public Texture2D backgroundTexture;

        /// <summary>
        /// Name of the last full scene requested. It is set when the load is requested, not when it
        /// finishes, and Awake seeds it with the active scene.
        /// </summary>
        [NonSerializedAttribute] public string currentScene;
        /// <summary>
        /// True between ShowMessage and HideMessage. Both methods use it to ignore repeat calls,
        /// and LoadScene skips the show motion while it is set.
        /// </summary>
        [NonSerializedAttribute] public bool messageShown;
        [NonSerializedAttribute] public bool faderVisible;
        /// <summary>
        /// Cleared while the loading message is up, so scene code reading it can block interaction.
        /// </summary>
        [NonSerializedAttribute] public bool sceneVisible = true;
        [NonSerializedAttribute] public MotionManager motionManager;

        /// <summary>
        /// Set by LoadScene and cleared by OnSceneLoadProgress only after loadProgress reaches
        /// zero. While it is set, further full-scene loads are ignored, but subscene loads still go
        /// ahead.
        /// </summary>
        public bool isLoading;
        public bool isUnloading;

        /// <summary>
        /// Additively loaded subscene names, compared ordinally. The list is reset on every
        /// full-scene request, because a single-mode load replaces all of them.
        /// </summary>
        private List<string> currentSubscenes = new List<string>();

        /// <summary>
        /// Number of load and unload operations in flight: +1 when one starts, -1 when its async
        /// operation finishes. Example: a full load then a banter subscene raise it to 2. When the
        /// full load ends it drops to 1, and that coroutine waits until the subscene finishes and
        /// the count reaches 0.
        /// </summary>
        public int loadProgress;

        /// <summary>
        /// Listeners on this event are dropped after it fires once, so they must re-subscribe for
        /// each load. OnSceneLoadedPersist keeps its listeners.
        /// </summary>
        public event Action OnSceneLoaded;
        public event Action OnSceneLoadedPersist;

        /// <summary>
        /// Unloads use the same split between a one-shot event and a persistent event.
        /// </summary>
        public event Action OnSceneUnloaded;
        public event Action OnSceneUnloadedPersist;

        //----------------------------------------------------------------------
        public static SceneLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    // Lazy lookup for callers that run before Start has registered an instance.
                    instance = FindObjectOfType<SceneLoader>();
                }
                return instance;
            }
        }

        //----------------------------------------------------------------------
        private float FaderAlpha { set { Color fade = faderImage.color; fade.a = value; faderImage.color = fade; } }

        //----------------------------------------------------------------------
        void Awake()
        {
            // The fader starts fully transparent. FaderAlpha copies the colour, changes only its
            // alpha and writes it back, because Image.color returns a struct copy.
            FaderAlpha = 0.0f;

            // Wraps the whole texture in a sprite with its pivot at the bottom-left corner.
            backgroundImage.sprite = Sprite.Create(backgroundTexture, new Rect(0f, 0f, backgroundTexture.width, backgroundTexture.height), Vector2.zero);

            motionManager = GetComponent<MotionManager>();
            currentScene = SceneManager.GetActiveScene().name;
        }

        //----------------------------------------------------------------------
        private void Start()
        {
            // A SceneLoader that arrives with a later scene finds the kept one already registered
            // and destroys itself at once, so only the first survives scene changes.
            if (instance != this && instance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }

            instance = this;
            // Keeping this object alive means the coroutines it starts survive the scene swaps
            // they wait on.
            DontDestroyOnLoad(gameObject);
        }

        //----------------------------------------------------------------------
        // public calls
        //----------------------------------------------------------------------
        public void GotoGameIntro()
        {
            LoadScene("Game Intro Scene");
        }

        //----------------------------------------------------------------------
        public void GoToStartMenu()
        {
            LoadScene("Start Menu Scene");
        }

        //----------------------------------------------------------------------
        public void GoToMatchSetup()
        {
            LoadScene("Match Setup Scene");
        }

        //----------------------------------------------------------------------
        public void GoToMatch()
        {
            // The match scene name comes from the current match's environment. It must be one of
            // the names in IsCurrentSceneMatch for the match exception on hiding the message to
            // apply.
            MatchEnvironmentType environment = GameData.CurrentMatch.environmentType;
            string sceneName = StringsManager.GetMatchSceneName(environment);
            LoadScene(sceneName);
        }

        //----------------------------------------------------------------------
        public void GotoWarmup(bool showLoadingMessage = true)
        {
            // Warmup and chemistry conflict replace the whole scene but let the caller skip the
            // message. Banter and cutscene load additively on top of the current scene.
            LoadScene("Warmup Scene", false, showLoadingMessage);
        }

        //----------------------------------------------------------------------
        public void LoadBanter(bool showLoadingMessage = true)
        {
            LoadScene("Banter Scene", true, showLoadingMessage);
        }

        //----------------------------------------------------------------------
        public void LoadCutscene(bool showLoadingMessage = true)
        {
            LoadScene("Cutscene Scene", true, showLoadingMessage);
        }

        //----------------------------------------------------------------------
        public void GoToChemistryConflict(bool showLoadingMessage = true)
        {
            LoadScene("Chemistry Conflict Scene", false, showLoadingMessage);
        }

        //----------------------------------------------------------------------
        public void GoToTraining()
        {
            LoadScene("Training Scene");
        }

        //----------------------------------------------------------------------
        public void GoToGameComplete()
        {
            LoadScene("Game Complete Scene");
        }

        //----------------------------------------------------------------------
        public void UnloadAllSubscenes()
        {
            // Walks backwards because UnloadSubscene removes each name from the list. With [A, B],
            // i = 1 removes B and then i = 0 removes A, so no index is skipped.
            for (int i = currentSubscenes.Count - 1; i >= 0; i--)
            {
                UnloadSubscene(currentSubscenes[i]);
            }
            currentSubscenes.Clear();
        }

        //----------------------------------------------------------------------
        public void ShowMessage()
        {
            // The guard means overlapping loads show the message once and draw only one fact.
            if (messageShown)
                return;

            sceneVisible = false; // disable interactions in scenes
            messageShown = true;
            messageObject.SetActive(true);

            ApplicationController appController = ApplicationController.Instance;
            // The fact text is filled only when app data is loaded, since it comes from the
            // current player. Otherwise the text field is hidden and the message shows alone.
            if (ApplicationController.IsAvailable &&
                appController.isDataLoaded)
            {
                GameData gameData = GameData.Instance;
                PlayerData player = gameData.currentPlayer;
                GameInterestingFactData factData = player.GetNextRandomFact();
                // The fact is recorded as viewed at the moment it is displayed.
                player.AddFactViewed(factData.factId);

                factText.enabled = true;
                factText.SetText(StringFormatUtil.ReplaceProblemCharacters(factData.message));
            }
            else
            {
                factText.enabled = false;
            }
        }

        //----------------------------------------------------------------------
        public void HideMessage()
        {
            // Same guard as ShowMessage, so a second hide motion does nothing.
            if (!messageShown)
                return;

            sceneVisible = true; // enable interactions in scenes
            messageShown = false;
            messageObject.SetActive(false);
        }

        //----------------------------------------------------------------------
        // private calls
        //----------------------------------------------------------------------
        void LoadScene(string sceneName, bool asSubscene = false, bool showLoadingMessage = true)
        {
            // Subscene loads skip this check and may start while another load is running.
            if (isLoading && !asSubscene)
                return; // we are already busy loading

            if (asSubscene)
            {
                // A duplicate is rejected before loadProgress or isLoading change, so no coroutine
                // is left waiting on a load that never started.
                if (IsCurrentSubscene(sceneName))
                {
                    UnityEngine.Debug.LogError("Subscene already loaded: " + sceneName);
                    return;
                }
                currentSubscenes.Add(sceneName);
            }
            else
            {
                // Set at request time, so IsCurrentScene and IsCurrentSceneMatch already report
                // the new scene while it is still loading.
                currentScene = sceneName;
                currentSubscenes.Clear();
            }
   
            // Set for subscene loads too, which blocks full loads until every overlapping
            // operation is done.
            isLoading = true;

            // increment our progress counter
            // this will ensure that we don't stomp loading sequences 
            // by dumping our loading screen prematurely
            loadProgress++;

            // delegate invocation to cause load scene loading sequence
            Action invokeLoad = () =>
            {
                LoadSceneMode loadSceneMode = (asSubscene) ? LoadSceneMode.Additive : LoadSceneMode.Single;
                AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
                // Polling runs on this persistent object rather than on anything in the scene
                // being replaced.
                StartCoroutine(OnSceneLoadProgress(loadOperation));
            };

            // check if our loading process includes a loading screen of some kind
            // if so then run a sequence that shows the loading screen first then
            // proceeds with our loading process
            if (showLoadingMessage && !messageShown)
            {
                // With the message motion, the load starts only when the whole sequence completes:
                // after the fader goes black, the message appears, and the fader clears again.
                IMotion motion = GetShowMessageMotion(invokeLoad);
                motionManager.Add(motion);
            }
            else
            {
                // there is no loading message shown so simply invoke our load
                invokeLoad();
            }
        }

        //----------------------------------------------------------------------
        public IMotion GetShowMessageMotion(Action onComplete = null)
        {
            // Timings: the fade-in has a 0.15 s delay plus a 0.15 s fade. The fade-out has a 0.25
            // s delay, a 0.15 s fade and a 0.15 s end delay. ShowMessage runs at full black, so
            // the message is revealed as the fader clears, and onComplete is attached to the
            // sequence.
            SequenceMotion sequenceMotion = new SequenceMotion();

            AlphaImageMotion fadeInMotion = new AlphaImageMotion();
            fadeInMotion.startDelay = 0.15f;
            fadeInMotion.SetParameters(1.0f, faderImage);
            fadeInMotion.duration = 0.15f;
            fadeInMotion.onStart += () =>
            {
                faderObject.SetActive(true);
            };
            fadeInMotion.onComplete += () =>
            {
                ShowMessage();
            };

            AlphaImageMotion fadeOutMotion = new AlphaImageMotion();
            fadeOutMotion.startDelay = 0.25f;
            fadeOutMotion.SetParameters(0.0f, faderImage);
            fadeOutMotion.duration = 0.15f;
            fadeOutMotion.onComplete += () =>
            {
                faderObject.SetActive(false);
            };

            fadeOutMotion.endDelay = 0.15f;

            sequenceMotion.Add(fadeInMotion, fadeOutMotion);

            if (onComplete != null)
            {
                sequenceMotion.onComplete += onComplete;
            }

            sequenceMotion.targetObject = this;

            return sequenceMotion;
        }

        //----------------------------------------------------------------------
        public IMotion GetHideMessageMotion(Action onComplete = null)
        {
            // Same shape as the show motion, but HideMessage runs while the screen is black and
            // the fade back has no start delay.
            SequenceMotion sequenceMotion = new SequenceMotion();

            AlphaImageMotion fadeInMotion = new AlphaImageMotion();
            fadeInMotion.startDelay = 0.15f;
            fadeInMotion.SetParameters(1.0f, faderImage);
            fadeInMotion.duration = 0.15f;
            fadeInMotion.onStart += () =>
            {
                faderObject.SetActive(true);
            };
            fadeInMotion.onComplete += () =>
            {
                HideMessage();
            };

            AlphaImageMotion fadeOutMotion = new AlphaImageMotion();
            fadeOutMotion.SetParameters(0.0f, faderImage);
            fadeOutMotion.duration = 0.15f;
            fadeOutMotion.onComplete += () =>
            {
                faderObject.SetActive(false);
            };

            sequenceMotion.Add(fadeInMotion, fadeOutMotion);

            if (onComplete != null)
            {
                sequenceMotion.onComplete += onComplete;
            }

            sequenceMotion.targetObject = this;

            return sequenceMotion;
        }

        //----------------------------------------------------------------------
        public IMotion GetFadeInMotion(Action onComplete = null)
        {
            // The flag and the active fader change when the motion is built, not when it plays, so
            // building it without adding it leaves the fader active at its current alpha.
            faderVisible = true;
            faderObject.SetActive(true);

            AlphaImageMotion fadeInMotion = new AlphaImageMotion();
            fadeInMotion.SetParameters(1.0f, faderImage);
            fadeInMotion.duration = 0.15f;
            fadeInMotion.endDelay = 0.15f;
            fadeInMotion.targetObject = faderImage;
            // Plain assignment replaces any handlers with onComplete, which may be null.
            fadeInMotion.onComplete = onComplete;

            return fadeInMotion;
        }

        //----------------------------------------------------------------------
        public IMotion GetFadeOutMotion(Action onComplete = null)
        {
            // The flag is cleared at build time, but the fader object is deactivated only after
            // the fade completes.
            faderVisible = false;

            AlphaImageMotion fadeOutMotion = new AlphaImageMotion();
            fadeOutMotion.SetParameters(0.0f, faderImage);
            fadeOutMotion.duration = 0.15f;
            fadeOutMotion.targetObject = faderImage;

            // unsubscribe all invocations and then append our new event
            fadeOutMotion.onComplete = () =>
            {
                faderObject.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }
            };

            return fadeOutMotion;
        }

        //----------------------------------------------------------------------
        // coroutines
        //----------------------------------------------------------------------
        private IEnumerator OnSceneLoadProgress(AsyncOperation loadOperation)
        {
            while (!loadOperation.isDone)
            {                
                // Waits one frame per check until Unity reports the async operation done.
                yield return null;
            }

            // decrement our progress counter
            loadProgress--;

            if (OnSceneLoaded != null)
            {
                // Invoked before the end-of-frame wait, so listeners run before any awaiter is
                // checked.
                OnSceneLoaded();
                OnSceneLoaded = null;
            }

            if (OnSceneLoadedPersist != null)
            {
                OnSceneLoadedPersist();
            }

            // wait until the end of this frame to
            // allow the scene to finalize
            yield return new WaitForEndOfFrame();
            
            // let all of our SceneLoadAwaiters complete
            SceneLoadAwaiter[] awaiters = FindObjectsOfType<SceneLoadAwaiter>();
            // Searched after the new scene's objects exist, so the awaiters of both the new scene
            // and the persistent objects are included.
            if (awaiters.Length > 0)
            {
                // process all of our awaiters one by one
                for (int i = 0; i < awaiters.Length; i++)
                {
                    SceneLoadAwaiter awaiter = awaiters[i];
                    bool canContinue = false;

                    // Each awaiter costs at least one frame even when already loaded, because the
                    // loop yields after every check; three ready awaiters take three frames. An
                    // awaiter destroyed while waiting compares null and is passed over.
                    while (!canContinue)
                    {
                        // if the awaiter is not valid then we should just continue
                        // otherwise check if the awaiter has completed its load
                        if (awaiter == null)
                        {
                            canContinue = true;
                        }
                        else
                        {
                            canContinue = awaiter.IsLoaded;
                        }
                        yield return null;
                    }
                }
            }

            // wait until our load progress is complete
            while (loadProgress > 0)
            {
                yield return null;
            }

            // Cleared only after every overlapping operation is done, so awaiters and the hide
            // step see a settled state.
            isLoading = false;

            // notify all of our awaiters that our scene is fully loaded
            for (int i = 0; i < awaiters.Length; i++)
            {
                SceneLoadAwaiter awaiter = awaiters[i];
                if (awaiter != null)
                {
                    // Only awaiters still alive are notified, once each, in the order
                    // FindObjectsOfType returned them.
                    awaiter.OnSceneLoadComplete();
                }
            }

            // wait until the end of this frame so this scene can 
            // finalize
            yield return new WaitForEndOfFrame();

            // clean up any messages
            // NOTE: no message for match as it may have one already
            if (messageShown && IsCurrentSceneMatch() == false && !isLoading)
            {
                // The isLoading check matters because an OnSceneLoadComplete handler may start
                // another full load, which keeps the message up for that load instead.
                IMotion motion = GetHideMessageMotion();
                motionManager.Add(motion);
            }
        }

        //----------------------------------------------------------------------
        public void UnloadSubscene(string subsceneName)
        {
            // Names not in the list return silently, without touching loadProgress.
            if (!IsCurrentSubscene(subsceneName))
                return;

            isUnloading = true;

            // increment our progress counter
            // this will ensure that we don't stomp loading sequences 
            // by dumping our loading screen prematurely
            loadProgress++;

            // The warning branch runs only when the scan reaches the last index without finding a
            // match.
            for (int i = 0; i < currentSubscenes.Count; i++)
            {
                if (String.CompareOrdinal(subsceneName, currentSubscenes[i]) == 0)
                {
                    currentSubscenes.RemoveAt(i);
                    break;
                }
                else if (i == (currentSubscenes.Count - 1))
                {
                    UnityEngine.Debug.LogWarning("Unable to remove subscene: " + subsceneName);
                }
            }

            // Unity unloads the scene by name; the coroutine settles the counter and the events.
            AsyncOperation unloadOperation = SceneManager.UnloadSceneAsync(subsceneName);
            StartCoroutine(OnSceneUnloadProgress(unloadOperation));
        }

        //----------------------------------------------------------------------
        private IEnumerator OnSceneUnloadProgress(AsyncOperation unloadOperation)
        {
            while (!unloadOperation.isDone)
            {
                yield return null;
            }

            // decrement our progress counter
            loadProgress--;

            if (OnSceneUnloaded != null)
            {
                OnSceneUnloaded();
                // Unload listeners are dropped after one call, like OnSceneLoaded.
                OnSceneUnloaded = null;
            }

            if (OnSceneUnloadedPersist != null)
            {
                OnSceneUnloadedPersist();
            }

            // wait until our load progress is complete
            while (loadProgress > 0)
            {
                // Waits for every operation in flight, loads included, before clearing
                // isUnloading.
                yield return null;
            }

            isUnloading = false;

            // clean up any messages
            if (messageShown && !isLoading)
            {
                // Unlike the load path, this hides the message even when the current scene is a
                // match, provided no load is running.
                IMotion motion = GetHideMessageMotion();
                motionManager.Add(motion);
            }
        }

        //----------------------------------------------------------------------
        // helper methods
        //----------------------------------------------------------------------
        public bool IsCurrentSceneMatch()
        {
            // A null or empty current scene counts as not a match.
            if (String.IsNullOrEmpty(currentScene))
                return false;
            switch (currentScene)
            {
                // Only these exact names count as match scenes; any other name returns false.
                case "Wasteland Match Scene":
                case "Backstreet Match Scene":
                case "Dungeon Match Scene":
                case "Finals Match Scene":
                case "Debug Match Scene":
                    return true;
                default:
                    return false;
            }
        }

        //----------------------------------------------------------------------
        public bool IsCurrentScene(string name)
        {
            if (String.IsNullOrEmpty(currentScene))
                return false;
            // Ordinal comparison, so case and accents must match exactly.
            return currentScene.Equals(name, StringComparison.Ordinal);
        }

        //----------------------------------------------------------------------
        public bool IsCurrentSubscene(string subsceneName)
        {
            // Linear ordinal scan; duplicates cannot occur, because LoadScene rejects them.
            for (int i = 0; i < currentSubscenes.Count; i++)
            {
                if (String.CompareOrdinal(subsceneName, currentSubscenes[i]) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
