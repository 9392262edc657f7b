/*
 * Keeps a list of IPauseable objects and forwards Pause and Resume to each one in registration
 * order. Only registered objects are reached, and unregistering drops the list's reference to the
 * object.
 */
using System.Collections.Generic;

namespace Midavel.Match
{
    public class ScenePauseManager
    {
        private List<IPauseable> pauseableObjects;
        
        public ScenePauseManager()
        {
            pauseableObjects = new List<IPauseable>();
        }

        public void RegisterObject(IPauseable pauseableObject)
        {
            // Duplicates are not checked, so an object added twice is paused twice, and
            // List.Remove removes only one occurrence per call.
            pauseableObjects.Add(pauseableObject);
        }
        
        public void UnregisterObject(IPauseable pauseableObject)
        {
            pauseableObjects.Remove(pauseableObject);
        }
        
        public void Pause()
        {
            for (int i = 0; i < pauseableObjects.Count; i++)
            {
                IPauseable pausable = pauseableObjects[i];
                pausable.Pause();
            }
        }
        
        public void Resume()
        {
            for (int i = 0; i < pauseableObjects.Count; i++)
            {
                IPauseable pausable = pauseableObjects[i];
                pausable.Resume();
            }
        }
    }
}
