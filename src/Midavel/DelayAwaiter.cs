/*
 * Holds a scene load back for durationTime seconds so a loading message stays on screen for at
 * least that long. IsLoaded is read by the loader, and the timer and readiness reset whenever no
 * load is running.
 */
using System;
using UnityEngine;

namespace Midavel
{
    public sealed class DelayAwaiter : SceneLoadAwaiter
    {
        public float durationTime = 2f;
        public bool onlyWhileMessageShown = true;

        public event Action SceneLoadCompleted;

        private bool isReady;
        private float passedTime;

        private SceneLoader sceneLoader;

        private void Start()
        {
            sceneLoader = SceneLoader.Instance;
        }

        private void Update()
        {
            if (sceneLoader.isLoading)
            {
                // When only message time should count and no message is shown, the load is ready
                // at once. Otherwise readiness waits for the accumulated time, e.g. about 2.0s
                // with the default duration.
                if (onlyWhileMessageShown && !sceneLoader.messageShown)
                {
                    isReady = true;
                }
                else
                {
                    passedTime += Time.deltaTime;
                    isReady = passedTime >= durationTime;
                }
            }
            else
            {
                passedTime = 0f;
                isReady = false;
            }
        }

        public override bool IsLoaded => isReady;

        public override void OnSceneLoadComplete()
        {
            SceneLoadCompleted?.Invoke();
            passedTime = 0f;
        }
    }
}
