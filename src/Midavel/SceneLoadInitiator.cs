/*
 * Raises OnInitializeScene once, the first time SceneLoader reports the scene visible, whether
 * that is already true at Start or becomes true in a later Update. Subscribe runs a callback
 * immediately if that moment has passed, otherwise queues it on the event. The instance is found
 * by searching the scene on first use and then cached.
 */
using UnityEngine;
using Mode;
using System;
using UnityEngine.Events;

namespace Midavel
{
    public sealed class SceneLoadInitiator : MonoBehaviour
    {
        public UnityEvent OnInitializeScene = new UnityEvent();

        [NonSerialized]
        public bool isSceneInitialized;
        
        private SceneLoader sceneLoader;

        private static SceneLoadInitiator instance;
        public static SceneLoadInitiator Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed instance as null, so the
                // search runs again after the cached one is gone.
                if (instance == null)
                {
                    instance = FindObjectOfType<SceneLoadInitiator>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            sceneLoader = SceneLoader.Instance;
        }

        private void Start()
        {
            if (sceneLoader.sceneVisible)
            {
                OnSceneInitialized();
            }
        }

        private void Update()
        {
            if (!isSceneInitialized)
            {
                var isSceneNearlyVisible = sceneLoader.sceneVisible;
                if (isSceneNearlyVisible)
                {
                    OnSceneInitialized();
                }
            }
        }

        public void Subscribe(Action onInitializeScene)
        {
            if (isSceneInitialized)
            {
                onInitializeScene();
            }
            else
            {
                OnInitializeScene.AddListener(onInitializeScene.Invoke);
            }
        }

        private void OnSceneInitialized()
        {
            // Stops the event from firing twice if both Start and an Update see the scene visible.
            if (!isSceneInitialized)
            {
                isSceneInitialized = true;
                OnInitializeScene.Invoke();
            }
        }
    }
}
