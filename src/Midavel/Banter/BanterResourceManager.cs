/*
 * Loads team "vs" sprites from Resources on demand and hands them to BanterPrefabManager. Callers
 * first queue team types with AddBanterTeamVsLoadRequest, which accepts only types listed in
 * BanterTeamVsResources. They then run LoadTeamVsRequests as a coroutine, which loads each queued
 * sprite asynchronously, appends it to the prefab manager's list and empties the queue. Each
 * appended entry is also tracked here, so UnloadAllResources, run from OnDestroy, can take back
 * exactly those entries before asking Unity to free unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Midavel.Match;

namespace Midavel.Banter
{
    public sealed class BanterResourceManager : MonoBehaviour
    {
        private static BanterResourceManager instance;

        [Serializable]
        public class BanterTeamVsResourceItem
        {
            public MatchTeamType teamType;
            public string assetName;
        }

        [Serializable]
        public class BanterTeamVsLoadRequest
        {
            public MatchTeamType teamType;
        }

        
        public string teamVsContentPath;


        public List<BanterTeamVsResourceItem> BanterTeamVsResources;

        /// <summary>
        /// Entries this manager added to BanterPrefabManager, kept so that unloading removes only
        /// those and leaves inspector-assigned entries in place.
        /// </summary>
        private List<object> loadedPrefabResources = new List<object>();

        /// <summary>
        /// Pending requests, emptied only at the end of LoadTeamVsRequests. Duplicates are kept, so
        /// the same team queued twice is loaded twice.
        /// </summary>
        private List<BanterTeamVsLoadRequest> banterTeamVsLoadRequests = new List<BanterTeamVsLoadRequest>();
        






        public static BanterResourceManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<BanterResourceManager>();
                return instance;
            }
        }


        /// <summary>
        /// Searches the resource list in order; the first matching item queues one request and
        /// returns. A type with no item only logs a warning, so nothing is queued for it.
        /// </summary>
        public void AddBanterTeamVsLoadRequest(MatchTeamType teamType)
        {
            for (int i = 0; i < BanterTeamVsResources.Count; i++)
            {
                BanterTeamVsResourceItem resourceItem = BanterTeamVsResources[i];

                if(resourceItem.teamType == teamType)
                {
                    BanterTeamVsLoadRequest loadRequest = new BanterTeamVsLoadRequest();
                    loadRequest.teamType = teamType;

                    banterTeamVsLoadRequests.Add(loadRequest);

                    return;
                }
            }


            Debug.LogWarning("Missing Resource For Load Request: " + teamType);
        }



        /// <summary>
        /// onProgess is called once for each request that loads, after its entry has been added,
        /// and not for requests that are skipped.
        /// </summary>
        public IEnumerator LoadTeamVsRequests(Action onProgess = null)
        {
            BanterPrefabManager prefabManager = BanterPrefabManager.Instance;


            string contentPath = teamVsContentPath;

            for (int i = 0; i < banterTeamVsLoadRequests.Count; i++)
            {
                BanterTeamVsLoadRequest loadRequest = banterTeamVsLoadRequests[i];

                //Match the load request with the resource item containing the asset name
                BanterTeamVsResourceItem resourceItem = BanterTeamVsResources.Find(x => x.teamType == loadRequest.teamType);

                if(resourceItem == null)
                {
                    Debug.LogError("Missing Dialogue Character Resource for " + loadRequest.teamType);
                    continue;
                }


                // teamVsContentPath is a format string whose {0} is replaced by the item's asset
                // name to give the Resources path.
                string contentPathName = string.Format(contentPath, resourceItem.assetName);
                ResourceRequest request = Resources.LoadAsync<Sprite>(contentPathName);

                //Load the Resource and continue after
                while (!request.isDone) yield return 0;

                //Store the loaded resource.
                Sprite teamVsSprite = request.asset as Sprite;

                // If the load found no sprite, the cast yields null; the entry is still added with
                // a null sprite and still counts as progress.
                BanterPrefabManager.BanterTeamVsPrefab prefabItem = new BanterPrefabManager.BanterTeamVsPrefab(resourceItem.teamType, teamVsSprite);

                loadedPrefabResources.Add(prefabItem);

                prefabManager.BanterTeamVsPrefabs.Add(prefabItem);


                if (onProgess != null)
                    onProgess();
            }

            // Cleared after the loop so that a later call loads only newly queued requests.
            banterTeamVsLoadRequests.Clear();
        }



        //Responsible for all actions when the module is disabled.
        public void UnloadAllResources()
        {
            // When the prefab manager is gone there is no list to clean, and only the asset unload
            // below runs.
            if (BanterPrefabManager.IsAvailable)
            {
                //Unload the prefab data.
                BanterPrefabManager prefabManager = BanterPrefabManager.Instance;

                //Remove all of the prefab stuff.
                if (loadedPrefabResources != null)
                {
                    for (int i = 0; i < loadedPrefabResources.Count; i++)
                    {
                        object resource = loadedPrefabResources[i];

                        if (resource is BanterPrefabManager.BanterTeamVsPrefab)
                        {
                            // Removal is by reference, matching the exact objects appended during
                            // loading.
                            prefabManager.BanterTeamVsPrefabs.Remove(resource as BanterPrefabManager.BanterTeamVsPrefab);
                        }
                    }

                    loadedPrefabResources.Clear();
                }

            }

            //Free up any resource memory not being referenced anymore.
            Resources.UnloadUnusedAssets();
        }


        void OnDestroy()
        {
            UnloadAllResources();
        }







        #region Properties
        /// <summary>
        /// Number of requests currently queued; BanterController reads it right after queueing to
        /// know how many progress calls to expect.
        /// </summary>
        public int TeamVsLoadCount
        {
            get { return banterTeamVsLoadRequests.Count; }
        }
        #endregion
    }
}
