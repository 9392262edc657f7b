using System;
using UnityEngine;

namespace Midavel
{
    /// <summary>
    /// The base class from which all SceneLoadAwaiter classes
    /// will be extended. When managed by the SceneLoader, 
    /// the scene will await the loading of all SceneLoadAwaiter
    /// classes on scene load before progressing to the completion 
    /// of the scene load. This ensures certain asynchronous processes
    /// which need to fully complete before a scene's full load can 
    /// complete (like building a level) are done.
    /// </summary>
    public abstract class SceneLoadAwaiter : MonoBehaviour
    {
        public abstract bool IsLoaded { get; }
        public abstract void OnSceneLoadComplete();
    }
}
