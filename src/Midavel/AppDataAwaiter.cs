/*
 * Holds a scene's load back until the application's data has loaded. SceneLoader polls IsLoaded on
 * every SceneLoadAwaiter after a scene load, and this one reports false until
 * ApplicationController says its data is ready. Start covers both orders: it marks itself ready at
 * once if the data is already loaded, and otherwise subscribes to onDataLoaded. When SceneLoader
 * finishes, OnSceneLoadComplete passes the moment on to SceneLoadCompleted listeners.
 */
using System;
using UnityEngine;

namespace Midavel
{
    public sealed class AppDataAwaiter : SceneLoadAwaiter
    {
        //---------------------------------------------------------------------
        // fields
        //---------------------------------------------------------------------
        public event Action SceneLoadCompleted;
        private bool isReady;

        //---------------------------------------------------------------------
        // MonoBehaviour calls
        //---------------------------------------------------------------------
        private void Start()
        {
            ApplicationController appController = ApplicationController.Instance;

            if (appController.isDataLoaded)
            {
                isReady = true;
            }
            else
            {
                appController.onDataLoaded += OnDataLoaded;
            }
        }

        private void OnDataLoaded(object sender, System.EventArgs e)
        {
            ApplicationController appController = ApplicationController.Instance;
            // Unsubscribes on the first call, so the handler runs only once per subscription.
            appController.onDataLoaded -= OnDataLoaded;
            isReady = true;
        }

        private void OnDestroy()
        {
            // Touches the controller only when it is available, and removes the handler in case
            // the data never arrived before this object was destroyed.
            if (ApplicationController.IsAvailable)
            {
                ApplicationController appController = ApplicationController.Instance;
                appController.onDataLoaded -= OnDataLoaded;
            }
        }

        //---------------------------------------------------------------------
        // SceneLoadAwaiter overrides
        //---------------------------------------------------------------------
        public override bool IsLoaded
        {
            get { return isReady; }
        }

        public override void OnSceneLoadComplete()
        {
            if (SceneLoadCompleted != null)
            {
                SceneLoadCompleted();
            }
        }
    }
}
