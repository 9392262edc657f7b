/*
 * Holds a player's saved settings and progress in serializable form: sound and game option bit
 * flags, control and assistance options, the chosen game mode, viewed tutorials and per-fact view
 * counts. Fact and tutorial records live in plain arrays. Each change copies the array into a
 * List, edits the List and writes it back as a new array. GetNextRandomFact combines the player's
 * view counts with the facts of the shared GameData instance and picks one candidate through
 * RandomUtil. The flag properties each read or write a single bit and leave the other bits as they
 * are.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Midavel
{
	[Serializable]
	public class PlayerData
	{
		/// <summary>
		/// Bit flags read and written by IsMusicMuted and IsSfxMuted.
		/// </summary>
		public PlayerSoundOption soundOptions;

		public PlayerGameOption gameOptions;

		public PlayerTutorialData[] tutorials;

        public PlayerControlOptionData controlOptions;

        public PlayerAssistanceOptionData assistanceOptions;

        public GameModeType gameMode;

        public PlayerInterestingFactData[] interestingFacts;

        public PlayerStoryGameData storyGame;

        public PlayerVsGameData vsGame;

        public PlayerData()
        {
            controlOptions = new PlayerControlOptionData();
            assistanceOptions = new PlayerAssistanceOptionData();
            // Both arrays start empty rather than null, so Any and the List copies below work on a
            // newly constructed object.
            interestingFacts = new PlayerInterestingFactData[0];

            tutorials = new PlayerTutorialData[0];
        }

        public void AddAssistanceOption(PlayerAssistanceOption option)
        {
            // Adds only when Contains reports the option absent, so repeated calls do not add the
            // same option twice.
            if (!assistanceOptions.Contains(option))
            {
                assistanceOptions.Add(option);
            }
        }

        public void AddFactViewed(int factId)
        {
            List<PlayerInterestingFactData> factObjects = new List<PlayerInterestingFactData>(interestingFacts);


            PlayerInterestingFactData factData;
            // The first view of a fact creates its record and stores it; later views reuse the
            // existing record. Both paths then increment viewCount.
            if (!factObjects.Any(x => x.factId == factId))
            {
                factData = new PlayerInterestingFactData(factId);

                factObjects.Add(factData);

                interestingFacts = factObjects.ToArray();
            }
            else
            {
                factData = factObjects.FirstOrDefault(x => x.factId == factId);
            }

            factData.viewCount++;
        }

        public GameInterestingFactData GetNextRandomFact()
        {
            GameData data = GameData.Instance;
            int maxViewedCount = 0;

            if (interestingFacts.Length > 0)
            {
                List<PlayerInterestingFactData> factObjects = new List<PlayerInterestingFactData>(interestingFacts);
                // Sorts ascending by viewCount: for unequal counts, A above B returns 1. Index 0
                // therefore holds the smallest count, so maxViewedCount is the lowest view count
                // among the records.
                factObjects.Sort((optionA, optionB) =>
                {
                    if (optionA.viewCount == optionB.viewCount)
                    {
                        return 0;
                    }
                    return optionA.viewCount >= optionB.viewCount ? 1 : -1;
                });

                maxViewedCount = factObjects[0].viewCount;
            }
            
            // Keeps game facts whose PlayerViewCount is at most that threshold. With player counts
            // {3, 1, 2}, the sorted order is [1, 2, 3] and the threshold is 1, so facts with
            // PlayerViewCount 0 or 1 qualify. With no player records the threshold stays 0.
            List<GameInterestingFactData> facts = data.interestingFacts.Where(x => {
                return x.PlayerViewCount <= maxViewedCount;
            }).ToList();

            return RandomUtil.GetValue(facts);
        }

        public bool HasViewedFact(int factId)
        {
            return interestingFacts.Any(x => x.factId == factId);
        }

        public PlayerInterestingFactData GetFact(int id)
        {
            // Returns the default value when no record has this id.
            return interestingFacts.Where(x => x.factId == id).FirstOrDefault();
        }

        public void SetGameMode(GameModeType modeType)
        {
            gameMode = modeType;
        }

        public bool IsStoryGame
        {
            get
            {
                return gameMode == GameModeType.STORY;
            }
        }

        public bool IsMusicMuted
        {
            get
            {
                // True when the MUSIC_MUTED bit is set, regardless of the other bits.
                return (soundOptions & PlayerSoundOption.MUSIC_MUTED) != 0;
            }

            set
            {
                if (value)
                {
                    soundOptions |= PlayerSoundOption.MUSIC_MUTED;
                }
                else
                {
                    // ANDs with the complement to clear only this bit.
                    soundOptions &= ~PlayerSoundOption.MUSIC_MUTED;
                }
            }
        }

        public bool IsSfxMuted
        {
            get
            {
                return (soundOptions & PlayerSoundOption.SFX_MUTED) != 0;
            }

            set
            {
                if (value)
                {
                    soundOptions |= PlayerSoundOption.SFX_MUTED;
                }
                else
                {
                    soundOptions &= ~PlayerSoundOption.SFX_MUTED;
                }
            }
        }

        public bool IsVsModeEnabled
        {
            get
            {
                // Same bit pattern as the sound flags, applied to gameOptions.
                return (gameOptions & PlayerGameOption.VS_MODE_ENABLED) != 0;
            }

            set
            {
                if (value)
                {
                    gameOptions |= PlayerGameOption.VS_MODE_ENABLED;
                }
                else
                {
                    gameOptions &= ~PlayerGameOption.VS_MODE_ENABLED;
                }
            }
        }

        public bool IsPractiseEnabled
        {
            get
            {
                return (gameOptions & PlayerGameOption.PRACTISE_ENABLED) != 0;
            }

            set
            {
                if (value)
                {
                    gameOptions |= PlayerGameOption.PRACTISE_ENABLED;
                }
                else
                {
                    gameOptions &= ~PlayerGameOption.PRACTISE_ENABLED;
                }
            }
        }

        /// <summary>
        /// Appends one record per id as given, including ids already stored; ContainsTutorial only
        /// checks whether at least one record matches.
        /// </summary>
        public void AddTutorial(params int[] tutorialIds)
        {
            List<PlayerTutorialData> tutorialsList = new List<PlayerTutorialData>(tutorials);
            for (int i = 0; i < tutorialIds.Length; i++)
            {
                tutorialsList.Add(new PlayerTutorialData(tutorialIds[i]));
            }

            tutorials = tutorialsList.ToArray();
        }

        public bool ContainsTutorial(int tutorialId)
        {
            return tutorials.Any(x => x.tutorialId == tutorialId);
        }

        public bool HasSetupControls
        {
            get
            {
                // Reads hasSetup from controlOptions, which the constructor creates.
                return this.controlOptions.hasSetup;
            }
        }
    }

	/// <summary>
	/// Serializable record of a single tutorial id, stored in the tutorials array.
	/// </summary>
	[Serializable]
	public class PlayerTutorialData
	{
        public int tutorialId;

        public PlayerTutorialData(int tutorialId)
        {
            this.tutorialId = tutorialId;
        }
    }
}
