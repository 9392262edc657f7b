/*
 * Holds the two speech bubble prefabs and a list mapping each team type to its "vs" sprite.
 * BanterResourceManager appends loaded entries to that list and removes them on unload, and
 * BanterController reads sprites from it by team type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Midavel.Match;

namespace Midavel.Banter
{
    public class BanterPrefabManager : MonoBehaviour
    {
        [Serializable]
        public class BanterTeamVsPrefab
        {
            public MatchTeamType type;
            public Sprite sprite;

            public BanterTeamVsPrefab(MatchTeamType type, Sprite sprite)
            {
                this.type = type;
                this.sprite = sprite;
            }
        }


        private static BanterPrefabManager instance;
        public UIBanterSpeechBubble PlayerSpeechBubblePrefab;
        public UIBanterSpeechBubble OpponentSpeechBubblePrefab;

        public List<BanterTeamVsPrefab> BanterTeamVsPrefabs;


        public static BanterPrefabManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<BanterPrefabManager>();
                return instance;
            }
        }

        /// <summary>
        /// True when an instance is stored or can be found in the scene.
        /// </summary>
        public static bool IsAvailable
        {
            get { return Instance != null; }
        }

        public Sprite GetTeamVsSprite(MatchTeamType type)
        {
            // Find returns the first entry with the type, so an entry set in the inspector wins
            // over one appended later by a load. A missing type logs a warning and returns null.
            BanterTeamVsPrefab matchedSpritePrefab = BanterTeamVsPrefabs.Find(x => x.type == type);
            if (matchedSpritePrefab != null)
                return matchedSpritePrefab.sprite;

            Debug.LogWarningFormat("No Banter Team Vs Prefab of type \"{0}\"", type);
            return null;
        }


    }
}
