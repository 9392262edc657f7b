/*
 * Loads, saves and queries chemistry conflict data kept as JSON under the streaming assets
 * conflicts folder: one conflict_{id}.json per conflict plus a shared speakers.json. The
 * synchronous loader scans the folder, while the coroutine loader fetches only the requested ids;
 * both fill a ChemistryConflictData with a conflict list and a speaker list. The saver writes the
 * same file names back, so saved files are found again by both loaders. The remaining helpers map
 * between speaker, character and player types, build display strings with speaker placeholders,
 * detect differences between two data sets, and pick background posters from the current GameData
 * and ChemistryConflictController state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Midavel.ChemistryConflict
{
    public static class ChemistryConflictUtil
    {
        /// <summary>
        /// Reads every matching conflict file in the folder, plus speakers.json, synchronously, so
        /// streamingAssetsPath must be a readable directory. If the folder is absent, the conflict
        /// list stays empty but speakers are still loaded.
        /// </summary>
        public static ChemistryConflictData LoadChemistryConflictData()
        {
            var data = new ChemistryConflictData();

            // Load All Conflicts in folder
            var conflicts = new List<ConflictData>();
            var path = Path.Combine(Application.streamingAssetsPath, "conflicts/");
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory.Exists)
            {
                var patternConflict = "conflict_*";
                // GetFiles matches the name prefix, and the exact, case-sensitive Equals test then
                // keeps only ".json" extensions, so files such as conflict_3.json.meta or
                // conflict_3.JSON are skipped. The list order follows what GetFiles returns, not
                // the conflict ids.
                var conflictFiles = directory.GetFiles(patternConflict)
                    .Where(x => x.Extension.Equals(".json"))
                    .ToArray();
                foreach (var file in conflictFiles)
                {
                    var path2 = file.FullName;
                    // A file that fails to load is skipped without any report, so the result can
                    // hold fewer conflicts than there are files.
                    if (ApplicationUtil.LoadLocalJsonStreamingAsset(path2, out ConflictData conflictData))
                    {
                        conflicts.Add(conflictData);
                    }
                }
            }

            // Load SpeakerList
            ApplicationUtil.LoadLocalJsonStreamingAsset("conflicts/speakers.json", out ChemistryConflictSpeakerListData speakerListData);

            data.conflicts = conflicts;
            data.speakers = speakerListData.speakers;
            return data;
        }

        /// <summary>
        /// Coroutine version that loads speakers.json first and then conflict_{id}.json for each
        /// id, in the order given; it only advances when run by a coroutine runner. When it ends,
        /// exactly one callback fires: onLoadComplete with the filled data, or onLoadError with
        /// every collected message on its own line.
        /// </summary>
        public static IEnumerator LoadChemistryConflictData(Action<ChemistryConflictData> onLoadComplete, Action<string> onLoadError, params int[] conflictIds)
        {
            var chemistryConflictData = new ChemistryConflictData();
            var loadError = false;
            StringBuilder errorBuilder = new StringBuilder();
            // Shared by every load step: it appends the message and sets loadError, which the
            // checks after each phase read.
            Action<string> onJsonLoadError = errorMsg =>
            {
                errorBuilder.AppendLine(errorMsg);
                loadError = true;
            };

            // Load SpeakerList
            {
                Action<ChemistryConflictSpeakerListData> onSpeakerListLoadedComplete = speakerList =>
                {
                    chemistryConflictData.speakers = speakerList.speakers;
                };

                // Speakers are loaded before any conflict, so a speaker failure stops the run
                // before conflict files are requested.
                yield return ApplicationUtil.LoadStreamingJsonFile<ChemistryConflictSpeakerListData>("conflicts/speakers.json", onSpeakerListLoadedComplete, onJsonLoadError);
            }

            // On a speaker failure, onLoadError gets only the speaker messages and no conflict is
            // attempted.
            if (loadError)
            {
                onLoadError(errorBuilder.ToString());
                yield break;
            }

            // Load requested Conflicts
            {
                Action<ConflictData> onConflictLoadedComplete = conflictData =>
                {
                    chemistryConflictData.conflicts.Add(conflictData);
                };

                // Each id becomes a file name, for example id 7 loads conflicts/conflict_7.json. A
                // failed id only records its message, so later ids are still tried. An empty
                // conflictIds loads speakers only.
                for (int i = 0; i < conflictIds.Length; i++)
                {
                    var conflictFileName = $"conflicts/conflict_{conflictIds[i]}.json";
                    yield return ApplicationUtil.LoadStreamingJsonFile<ConflictData>(conflictFileName, onConflictLoadedComplete, onJsonLoadError);
                }
            }

            // Checked once after all ids, so a single failed id discards the whole result, even
            // though the other conflicts were already added.
            if (loadError)
            {
                onLoadError(errorBuilder.ToString());
                yield break;
            }

            onLoadComplete(chemistryConflictData);
        }

        /// <summary>
        /// Writes each conflict to conflict_{id}.json and the speakers to speakers.json under
        /// streamingAssetsPath, pretty-printed by JsonUtility; these are the names both loaders
        /// read. Two conflicts with the same id write the same file, and the later one in the list
        /// remains. Conflict files in the folder whose ids are not in the list are left as they
        /// are.
        /// </summary>
        public static void SaveChemistryConflictData(ChemistryConflictData data)
        {
            // Save All Conflicts
            for (var i = 0; i < data.conflicts.Count; i++)
            {
                var conflictData = data.conflicts[i];

                var conflictId = conflictData.id;
                var fileName = $"conflicts/conflict_{conflictId}.json";
                var json = JsonUtility.ToJson(conflictData, true);
                var path = Path.Combine(Application.streamingAssetsPath, fileName);
                File.WriteAllText(path, json);
            }

            // Save SpeakerList
            var speakerListData = new ChemistryConflictSpeakerListData(data.speakers);
            var json2 = JsonUtility.ToJson(speakerListData, true);
            var path2 = Path.Combine(Application.streamingAssetsPath, "conflicts/speakers.json");
            File.WriteAllText(path2, json2);
        }

        /// <summary>
        /// Replaces each speaker's replacement text in parentheses with that speaker's name,
        /// skipping speakers for which HasReplacement is false. For example, replacement "1" with
        /// name "Dante" turns "(1) waves" into "Dante waves". Speakers are applied in list order,
        /// each on the result of the previous one.
        /// </summary>
        public static string GetSpeakerReplacementMessage(string source, List<ChemistryConflictSpeakerData> speakers)
        {
            string resultMessage = source;
            foreach (var speaker in speakers)
            {
                if (speaker.HasReplacement)
                {
                    var key = $"({speaker.replacement})";
                    resultMessage = resultMessage.Replace(key, speaker.name);
                }
            }

            return resultMessage;
        }

        /// <summary>
        /// Works in the opposite direction: every occurrence of a speaker's name becomes its
        /// parenthesized placeholder, so "Dante waves" becomes "(1) waves" with the same data. Any
        /// text equal to a name is replaced, not only text that came from a placeholder.
        /// </summary>
        public static string GetReverseSpeakerReplacementMessage(string source, List<ChemistryConflictSpeakerData> speakers)
        {
            string resultMessage = source;
            foreach (var speaker in speakers)
            {
                if (speaker.HasReplacement)
                {
                    var key = $"({speaker.replacement})";
                    resultMessage = resultMessage.Replace(speaker.name, key);
                }
            }

            return resultMessage;
        }

        /// <summary>
        /// Maps a zero-based speaker id onto the enum by adding one: id 0 gives the member with
        /// value 1, and id 2 gives value 3. The cast does not check that the value is a defined
        /// member.
        /// </summary>
        public static ChemistryConflictSpeakerType GetSpeakerTypeById(int speakerId)
        {
            ChemistryConflictSpeakerType speakerType = (ChemistryConflictSpeakerType)(speakerId + 1);

            return speakerType;
        }

        /// <summary>
        /// Takes the conflict's own speaker entries for the requested side, then looks each one up
        /// by id in the full speakers list, keeping the conflict's order. Ids with no match are
        /// dropped, so the result can be shorter than the number of entries for that side.
        /// </summary>
        public static List<ChemistryConflictSpeakerData> GetSideSpeakers(ConflictData conflictData, List<ChemistryConflictSpeakerData> speakers, ChemistryConflictSpeakerSideType side)
        {
            var leftSpeakers = conflictData.speakers.WhereToList(x => x.sideType == side);
            var leftList = new List<ChemistryConflictSpeakerData>(leftSpeakers.Count);
            for (var i = 0; i < leftSpeakers.Count; i++)
            {
                var speakerData = speakers.Find(x => x.id == leftSpeakers[i].id);
                if (speakerData != null)
                {
                    leftList.Add(speakerData);
                }
            }

            return leftList;
        }

        /// <summary>
        /// Joins names as a readable list: [A] gives "A", [A, B] gives "A &amp; B", [A, B, C] gives
        /// "A, B &amp; C", and an empty list gives an empty string. The constructor argument only
        /// sets the initial capacity.
        /// </summary>
        public static string GetSpeakerListName(List<ChemistryConflictSpeakerData> speakers)
        {
            var builder = new StringBuilder(speakers.Count);
            for (var i = 0; i < speakers.Count; i++)
            {
                if (i == 0)
                {
                    builder.Append(speakers[i].name);
                }
                else if (i == speakers.Count - 1)
                {
                    builder.Append(" & " + speakers[i].name);
                }
                else
                {
                    builder.Append(", " + speakers[i].name);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns true when the two data sets differ and false when they match. Lists are compared
        /// position by position, so the same conflicts in a different order count as different. The
        /// first mismatch returns at once.
        /// </summary>
        public static bool CompareChemistryConflictData(ChemistryConflictData a, ChemistryConflictData b)
        {
            // List counts are checked before any element, so the paired indexing below never runs
            // past the shorter list.
            if (a.conflicts.Count != b.conflicts.Count)
            {
                return true;
            }

            if (a.speakers.Count != b.speakers.Count)
            {
                return true;
            }

            for (var i = 0; i < a.conflicts.Count; i++)
            {
                var conflictX = a.conflicts[i];
                var conflictY = b.conflicts[i];

                if (conflictX.chapter != conflictY.chapter)
                {
                    return true;
                }

                if (conflictX.scene != conflictY.scene)
                {
                    return true;
                }

                if (conflictX.part != conflictY.part)
                {
                    return true;
                }

                if (conflictX.name != conflictY.name)
                {
                    return true;
                }

                if (conflictX.id != conflictY.id)
                {
                    return true;
                }

                if (conflictX.positiveChemistryScale != conflictY.positiveChemistryScale)
                {
                    return true;
                }

                if (conflictX.negativeChemistryScale != conflictY.negativeChemistryScale)
                {
                    return true;
                }

                if (conflictX.environmentType != conflictY.environmentType)
                {
                    return true;
                }

                // Node and metadata counts are checked here, before the nested loops read both
                // lists at the same index.
                if (conflictX.nodes.Count != conflictY.nodes.Count)
                {
                    return true;
                }

                if (conflictX.withCharacter != conflictY.withCharacter)
                {
                    return true;
                }

                if (conflictX.againstCharacter != conflictY.againstCharacter)
                {
                    return true;
                }

                if (conflictX.metadata.Count != conflictY.metadata.Count)
                {
                    return true;
                }

                for (var j = 0; j < conflictX.nodes.Count; j++)
                {
                    var nodeX = conflictX.nodes[j];
                    var nodeY = conflictY.nodes[j];

                    if (nodeX.name != nodeY.name)
                    {
                        return true;
                    }

                    if (nodeX.id != nodeY.id)
                    {
                        return true;
                    }

                    if (nodeX.type != nodeY.type)
                    {
                        return true;
                    }

                    if (nodeX.messages.Count != nodeY.messages.Count)
                    {
                        return true;
                    }

                    if (nodeX.answers.Count != nodeY.answers.Count)
                    {
                        return true;
                    }

                    if (nodeX.metadata.Count != nodeY.metadata.Count)
                    {
                        return true;
                    }

                    // Within each node, messages, answers and metadata are compared by position,
                    // after their counts matched above.
                    for (var k = 0; k < nodeX.messages.Count; k++)
                    {
                        var messageX = nodeX.messages[k];
                        var messageY = nodeY.messages[k];

                        if (messageX.text != messageY.text)
                        {
                            return true;
                        }

                        if (messageX.speakerId != messageY.speakerId)
                        {
                            return true;
                        }

                        if (messageX.expressionType != messageY.expressionType)
                        {
                            return true;
                        }
                    }

                    // Each answer compares its chemistry impact, its message text and speaker, and
                    // the id of its connection.
                    for (var k = 0; k < nodeX.answers.Count; k++)
                    {
                        var answerX = nodeX.answers[k];
                        var answerY = nodeY.answers[k];

                        if (answerX.chemistryImpact != answerY.chemistryImpact)
                        {
                            return true;
                        }

                        if (answerX.message.text != answerY.message.text)
                        {
                            return true;
                        }

                        if (answerX.message.speakerId != answerY.message.speakerId)
                        {
                            return true;
                        }

                        if (answerX.connection.id != answerY.connection.id)
                        {
                            return true;
                        }
                    }

                    for (var k = 0; k < nodeX.metadata.Count; k++)
                    {
                        var metadataX = nodeX.metadata[k];
                        var metadataY = nodeY.metadata[k];

                        // Metadata entries are compared with the != operator, so the result
                        // depends on how that element type defines equality.
                        if (metadataX != metadataY)
                        {
                            return true;
                        }
                    }
                }

                for (var j = 0; j < conflictX.metadata.Count; j++)
                {
                    var metadataX = conflictX.metadata[j];
                    var metadataY = conflictY.metadata[j];

                    if (metadataX != metadataY)
                    {
                        return true;
                    }
                }
            }

            // Speakers compare id, name and replacement by position. Reaching the end means every
            // checked field matched.
            for (var i = 0; i < a.speakers.Count; i++)
            {
                var speakerX = a.speakers[i];
                var speakerY = b.speakers[i];

                if (speakerX.id != speakerY.id)
                {
                    return true;
                }

                if (speakerX.name != speakerY.name)
                {
                    return true;
                }

                if (speakerX.replacement != speakerY.replacement)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lazily yields the speaker types that make up a character: GOG_AND_MOG yields GOG and
        /// then MOG, each other listed character yields its single match, and any other value
        /// yields nothing.
        /// </summary>
        public static IEnumerable<ChemistryConflictSpeakerType> GetSpeakerTypesFromCharacterType(ChemistryConflictCharacterType characterType)
        {
            switch (characterType)
            {
                case ChemistryConflictCharacterType.BERGER:
                    yield return ChemistryConflictSpeakerType.BERGER;
                    break;
                case ChemistryConflictCharacterType.DANTE:
                    yield return ChemistryConflictSpeakerType.DANTE;
                    break;
                case ChemistryConflictCharacterType.GOG_AND_MOG:
                    yield return ChemistryConflictSpeakerType.GOG;
                    yield return ChemistryConflictSpeakerType.MOG;
                    break;
                case ChemistryConflictCharacterType.LAWFESS:
                    yield return ChemistryConflictSpeakerType.LAWFESS;
                    break;
                case ChemistryConflictCharacterType.MARLEE:
                    yield return ChemistryConflictSpeakerType.MARLEE;
                    break;
                case ChemistryConflictCharacterType.GILLGORE:
                    yield return ChemistryConflictSpeakerType.GILLGORE;
                    break;
                case ChemistryConflictCharacterType.HECTA:
                    yield return ChemistryConflictSpeakerType.HECTA;
                    break;
                case ChemistryConflictCharacterType.RIP:
                    yield return ChemistryConflictSpeakerType.RIP;
                    break;
                case ChemistryConflictCharacterType.SRIN:
                    yield return ChemistryConflictSpeakerType.SRIN;
                    break;
                case ChemistryConflictCharacterType.YOKI:
                    yield return ChemistryConflictSpeakerType.YOKI;
                    break;
            }
        }

        /// <summary>
        /// Reverses the character-to-speaker mapping for player characters. A single speaker maps
        /// directly, and exactly GOG and MOG in either order give GOG_AND_MOG. Anything else, such
        /// as a lone GILLGORE, HECTA or GOG, no speakers, or three speakers, logs a warning and
        /// returns NONE.
        /// </summary>
        public static PlayerCharacterType GetPlayerCharacterTypeFromSpeakerType(params ChemistryConflictSpeakerType[] speakerTypes)
        {
            if (speakerTypes.Length == 1)
            {
                switch (speakerTypes[0])
                {
                    case ChemistryConflictSpeakerType.BERGER:
                        return PlayerCharacterType.BERGER;
                    case ChemistryConflictSpeakerType.DANTE:
                        return PlayerCharacterType.DANTE;
                    case ChemistryConflictSpeakerType.LAWFESS:
                        return PlayerCharacterType.LAWFESS;
                    case ChemistryConflictSpeakerType.MARLEE:
                        return PlayerCharacterType.MARLEE;
                    case ChemistryConflictSpeakerType.RIP:
                        return PlayerCharacterType.RIP;
                    case ChemistryConflictSpeakerType.SRIN:
                        return PlayerCharacterType.SRIN;
                    case ChemistryConflictSpeakerType.YOKI:
                        return PlayerCharacterType.YOKI;
                }
            }

            if (speakerTypes.Length == 2)
            {
                if (speakerTypes[0] == ChemistryConflictSpeakerType.GOG && speakerTypes[1] == ChemistryConflictSpeakerType.MOG)
                {
                    return PlayerCharacterType.GOG_AND_MOG;
                }
                else if (speakerTypes[0] == ChemistryConflictSpeakerType.MOG && speakerTypes[1] == ChemistryConflictSpeakerType.GOG)
                {
                    return PlayerCharacterType.GOG_AND_MOG;
                }
            }

            Debug.LogWarning("Unable to get PlayerCharacterType from SpeakerType");
            return PlayerCharacterType.NONE;
        }

        /// <summary>
        /// Fills entries of a posterSlots-long array with distinct poster types chosen at random
        /// from the candidates for the environment.
        /// </summary>
        public static BackgroundPosterType[] GetBackgroundPosterTypes(int posterSlots, ChemistryConflictEnvironmentType environmentType)
        {
            BackgroundPosterType[] resultList = new BackgroundPosterType[posterSlots];
            // This early return comes before GameData and ChemistryConflictController are read, so
            // those instances are only needed when there are slots and an environment.
            if (posterSlots <= 0 || environmentType == ChemistryConflictEnvironmentType.NONE)
            {
                return resultList;
            }

            var gameData = GameData.Instance;
            var currentPlayer = gameData.currentPlayer;
            var conflictController = ChemistryConflictController.Instance;
            // isFinalLevel adds extra candidates in SCHOOL_HALL, and isLastConflict changes the
            // SCHOOL_FRONT poster when the controller's ConflictId equals 30.
            var isFinalLevel = currentPlayer.storyGame.IsLevel(gameData.story.MaxLevelId);
            var isLastConflict = conflictController.ConflictId == 30;
            List<BackgroundPosterType> posterTypeList = new List<BackgroundPosterType>();
            // Environments with no case here leave the candidate list empty, so no slot is filled.
            switch (environmentType)
            {
                case ChemistryConflictEnvironmentType.CAFETERIA:
                    posterTypeList.Add(BackgroundPosterType.DIGESTOR);
                    posterTypeList.Add(BackgroundPosterType.CHAMPIONS);
                    posterTypeList.Add(BackgroundPosterType.SAVE_THE_SCHOOL);
                    posterTypeList.Add(BackgroundPosterType.NEEDS_YOU);
                    break;
                case ChemistryConflictEnvironmentType.COMMON_ROOM:
                    posterTypeList.Add(BackgroundPosterType.DIGESTOR);
                    posterTypeList.Add(BackgroundPosterType.DIGESTION_ORDER);
                    posterTypeList.Add(BackgroundPosterType.NEEDS_YOU);
                    break;
                case ChemistryConflictEnvironmentType.LOCKER_ROOM:
                    posterTypeList.Add(BackgroundPosterType.DIGESTOR);
                    posterTypeList.Add(BackgroundPosterType.CHAMPIONS);
                    break;
                case ChemistryConflictEnvironmentType.SCHOOL_FRONT:
                    if (isLastConflict)
                    {
                        posterTypeList.Add(BackgroundPosterType.DOOMSDAY);
                    }
                    else
                    {
                        posterTypeList.Add(BackgroundPosterType.SAVE_THE_SCHOOL);
                    }
                    break;
                case ChemistryConflictEnvironmentType.SCHOOL_HALL:
                    posterTypeList.Add(BackgroundPosterType.SAVE_THE_SCHOOL);
                    posterTypeList.Add(BackgroundPosterType.DIGESTION_ORDER);
                    posterTypeList.Add(BackgroundPosterType.NEEDS_YOU);

                    if (isFinalLevel)
                    {
                        // The five copies add to the candidate list, but Distinct counts them once
                        // when fillCount is set. For example, SCHOOL_HALL at the final level has 8
                        // candidates, 4 of them distinct, so with 3 slots it fills 3.
                        posterTypeList.AddRange(Enumerable.Repeat(BackgroundPosterType.WIN_OR_BEATEN, 5));
                    }
                    break;
            }

            // The retry loop only ends once it finds an unused poster, so only as many slots as
            // there are distinct posters in the list are filled. For example, LOCKER_ROOM has 2
            // posters, so with 3 slots the last one keeps its default value.
            var fillCount = Math.Min(posterSlots, posterTypeList.Where(x => x != BackgroundPosterType.NONE).Distinct().Count());
            for (int i = 0; i < fillCount; i++)
            {
                var posterType = BackgroundPosterType.NONE;
                // Draws again until the pick is neither NONE nor already in resultList, so each
                // filled slot holds a different poster.
                do
                {
                    posterType = RandomUtil.GetValue(posterTypeList, -1);
                } while (posterType == BackgroundPosterType.NONE || resultList.Contains(posterType));
                resultList[i] = posterType;
            }
            return resultList;
        }

        /// <summary>
        /// Converts by underlying numeric value, not by name, then asks whether PlayerCharacterType
        /// defines that number. The answer is only correct while both enums give the same values to
        /// the same characters.
        /// </summary>
        public static bool IsSpeakerCharacterPlayerCharacter(ChemistryConflictSpeakerType speakerType)
        {
            var playerType = (PlayerCharacterType)speakerType;
            return Enum.IsDefined(typeof(PlayerCharacterType), playerType);
        }
    }
}
