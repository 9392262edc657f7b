/*
 * Holds one player's story-mode progress as a serializable object: current level, next match,
 * roster, training options and results, boost quiz results, relationships, chemistry conflicts,
 * cutscenes and team slots. SetLevel drives progression. It reads the level definition from the
 * GameData singleton, appends that level's conflicts and training options, applies grade and
 * relationship offsets, copies the match settings, and then reassigns character training. All
 * collections are plain arrays. Every Add method copies the array into a List, appends, and writes
 * a new array back. Queries and derived properties filter those arrays with LINQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel
{
    /// <summary>
    /// Marked Serializable so its public fields, including the arrays of player data records, can
    /// be written out and restored as one object.
    /// </summary>
    [Serializable]
    public class PlayerStoryGameData
    {
        /// <summary>
        /// Starts at -1, which IsValidLevel treats as no level chosen. SetLevel compares against it
        /// to skip reloading the same level.
        /// </summary>
        public int levelId;
        /// <summary>
        /// The next four fields are copied from the level's match definition by SetMatch.
        /// CurrentMatch reads them when it builds the match.
        /// </summary>
        public int matchId;
        public Match.MatchTeamType opponentType;
        public int opponentGrade;
        public Match.MatchEnvironmentType environmentType;
        /// <summary>
        /// The roster. Training code changes each character's training subject and difficulty in
        /// place, and GetCharacter returns the first entry whose type matches.
        /// </summary>
        public PlayerStoryCharacterData[] characters;
        /// <summary>
        /// Each SetLevel call appends to this without removing anything, so options from earlier
        /// levels stay and duplicates are possible.
        /// </summary>
        public PlayerTrainingOptionData[] trainingOptions;
        public PlayerMatchResultData[] matchResults;
        /// <summary>
        /// Feeds GameDataUtil's option selection with the 75 threshold, and feeds
        /// GetTrainingCharacterScore.
        /// </summary>
        public PlayerCharacterTrainingResultData[] characterTrainingResults;
        /// <summary>
        /// At most one record per subjectId, kept that way by AddBoostTrainingResult.
        /// </summary>
        public PlayerBoostTrainingResultData[] boostTrainingResults;
        public PlayerChemistryConflictResultData[] chemistryConflictResults;
        public PlayerCutscenesData[] cutscenes;
        public PlayerCharacterRelationshipData[] relationships;
        /// <summary>
        /// Unique by conflictId, because AddChemistryConflict ignores ids already present.
        /// </summary>
        public PlayerChemistryConflictData[] chemistryConflicts;
        /// <summary>
        /// Team slots keyed by position. SetCharacterFieldRole only rewrites slots already in this
        /// array.
        /// </summary>
        public PlayerTeamCharacterData[] characterRoles;
        public Match.MatchCharacterType selectedCharacter;
        public TrainingIntensityType selectedIntensity;
        public bool isCompleted;
        /// <summary>
        /// Starts at -1. No method shown here changes it.
        /// </summary>
        public int selectedConflictId;
        public bool directStoryConflict;

        /// <summary>
        /// Every array starts empty, so the LINQ queries and the copy-and-append Add methods work
        /// on a fresh object. Because levelId starts at -1, calling SetLevel(-1) on a new object
        /// returns at once and loads nothing.
        /// </summary>
        public PlayerStoryGameData()
        {
            levelId = -1;
            characters = new PlayerStoryCharacterData[0];
            trainingOptions = new PlayerTrainingOptionData[0];
            matchResults = new PlayerMatchResultData[0];
            characterTrainingResults = new PlayerCharacterTrainingResultData[0];
            boostTrainingResults = new PlayerBoostTrainingResultData[0];
            chemistryConflictResults = new PlayerChemistryConflictResultData[0];
            cutscenes = new PlayerCutscenesData[0];
            relationships = new PlayerCharacterRelationshipData[0];
            chemistryConflicts = new PlayerChemistryConflictData[0];
            characterRoles = new PlayerTeamCharacterData[0];
            selectedCharacter = Match.MatchCharacterType.PLAYER_1;
            selectedIntensity = TrainingIntensityType.NONE;
            selectedConflictId = -1;
            directStoryConflict = false;
        }

        /// <summary>
        /// Loads a level's content into this state. The order matters: training options must be
        /// appended before UpdateCharactersTraining reads them, and grade and relationship offsets
        /// are applied before the match is set. Nothing is undone from the previous level; each
        /// call adds to it.
        /// </summary>
        public void SetLevel(int levelId)
        {
            // Returning early on the same id keeps a repeated call from appending the same
            // training options twice and applying the offsets twice.
            if(levelId == this.levelId){
                return;
            }
            this.levelId = levelId;
            GameData gameData = GameData.Instance;
            GameStoryLevelData levelData = gameData.story.GetLevel(levelId);
            // Conflicts whose id is already stored are skipped inside AddChemistryConflict.
            for(int i = 0; i < levelData.conflicts.Length; i++){
                GameConflictCharacterDefinitionData conflictItem = levelData.conflicts[i];
                AddChemistryConflict(conflictItem);
            }
            
            // Training options have no duplicate check, so each entry in the level's list is
            // added.
            for(int i = 0; i < levelData.training.Length; i++){
                GameTrainingDefinitionData trainingItem = levelData.training[i];
                AddTraining(trainingItem);
            }

            // Each offset is clamped into 0..4 by ApplyCharacterGradeOffset.
            for(int i = 0; i < levelData.gradesEffectors.Length; i++){
                GameStoryGradesEffectorData gradeModifier = levelData.gradesEffectors[i];
                ApplyCharacterGradeOffset(gradeModifier.forType, gradeModifier.changeValue);
            }

            // Creates the pair with changeValue as its starting value when it does not exist, and
            // otherwise adds to the stored value.
            for(int i = 0; i < levelData.relationshipEffectors.Length; i++){
                GameStoryRelationshipEffectorData relationshipModifier = levelData.relationshipEffectors[i];
                ApplyRelationshipOffset(relationshipModifier.forType, relationshipModifier.withType, relationshipModifier.changeValue);
            }

            //set match for this level
            SetMatch(levelData.match);
            //update everyones training for ai
            UpdateCharactersTraining();
        }

        /// <summary>
        /// Exact match on a single preferred role.
        /// </summary>
        public PlayerStoryCharacterData[] GetCharactersByPreference(Match.MatchCharacterPreferredRoleType roleType)
        {
            return characters.Where(x => x.PreferredRoleType == roleType).ToArray();
        }

        /// <summary>
        /// A character qualifies when its preferred role is any of the given ones. An empty array
        /// gives an empty result.
        /// </summary>
        public PlayerStoryCharacterData[] GetCharactersByPreferences(Match.MatchCharacterPreferredRoleType[] roleTypes)
        {
            return characters.Where(x => roleTypes.Contains(x.PreferredRoleType)).ToArray();
        }

        /// <summary>
        /// Interpolates linearly between the story's first and last level ids and rounds. For
        /// example, with levels 1 to 11, level 3 gives unitValue 0.2, so 1 + 5 = 6 points. Level 1
        /// gives 5 and level 11 gives 10.
        /// </summary>
        public int GetPointsPerGrade()
        {
            //this goes from 5 to 10. 
            GameStoryData gameStory = GameData.Instance.story;
            float unitValue = (levelId - gameStory.MinLevelId) / (float)(gameStory.MaxLevelId - gameStory.MinLevelId);
            float pointsPerGrade = (unitValue * 5) + 5;
            return Mathf.RoundToInt(pointsPerGrade);
        }

        /// <summary>
        /// The reciprocal of GetPointsPerGrade. For example, 5 points per grade gives 0.2 per
        /// point, and 10 gives 0.1.
        /// </summary>
        public float GetPointValue()
        {
            return 1 / (float)GetPointsPerGrade();
        }

        /// <summary>
        /// Reassigns training for every character. First it lines up difficulties among characters
        /// sharing a subject, then it hands out options so that subjects are spread across the
        /// roster. It depends on GetPreferedTrainingOption sorting the list in place, because the
        /// chosen option is then at index 0.
        /// </summary>
        public void UpdateCharactersTraining()
        {
            // Options picked by GameDataUtil from trainingOptions and the recorded results with
            // the 75 threshold. Kept unchanged so the working list can be refilled from it later.
            List<PlayerTrainingOptionData> optionsPassing = GameDataUtil.GetTrainingOptions(trainingOptions, characterTrainingResults, 75f);
            List<PlayerTrainingOptionData> options = new List<PlayerTrainingOptionData>(optionsPassing.ToArray());

            //next option will be used for sharing the highest grader if possible
            for(int i = 0; i < options.Count; i++){
                PlayerTrainingOptionData option = options[i];
                // Highest difficulty any character currently trains in this subject, or NONE if
                // nobody does.
                TrainingDifficultyType currentDifficulty = GetCharacterHighestDifficulty(option.subject);
                // Characters on the same subject but at a different difficulty from this option.
                PlayerStoryCharacterData[] distributeCharacters = characters.Where(x => x.training.subject == option.subject && x.training.difficulty != option.difficulty).ToArray();
                if(distributeCharacters.Length > 0){
                    // If some character is above this option's difficulty, all mismatched
                    // characters move to it. Otherwise only the first mismatched character does.
                    // Later options for the same subject can overwrite these changes.
                    if(currentDifficulty > option.difficulty){
                        //distribute difficulty
                        for(int j = 0; j < distributeCharacters.Length; j++){
                            PlayerStoryCharacterData character = distributeCharacters[j];
                            character.training.difficulty = option.difficulty;
                        }
                    }else{
                        //single highest grader
                        PlayerStoryCharacterData character = distributeCharacters[0];
                        character.training.difficulty = option.difficulty;
                    }
                }
            }

            // Shuffling before the sort lets options the comparator cannot separate come out in
            // varied order.
            RandomUtil.Shuffle(options);

            for(int i = 0; i < characters.Length; i++){
                PlayerStoryCharacterData character = characters[i];
                PlayerStoryCharacterTrainingData trainingData = character.training;
                // Sorts options in place, recounting characters per subject on every call.
                // Assignments made earlier in this loop therefore push crowded subjects back.
                PlayerTrainingOptionData opt = GetPreferedTrainingOption(options);
                
                // && binds tighter than ||. A character is reassigned if it has no subject yet, or
                // if it shares its subject with at least one other character and the top option is
                // a different subject.
                if(trainingData.subject == TrainingSubjectType.NONE || GetCharacterCountAssignToSubject(trainingData.subject) > 1 && trainingData.subject != opt.subject){
                    trainingData.subject = opt.subject;
                    trainingData.difficulty = opt.difficulty;
                    // Removes the option just used, which the sort placed at index 0.
                    options.RemoveAt(0);
                    // When every option has been handed out, the list is refilled from
                    // optionsPassing and reshuffled, so more characters than options can still be
                    // assigned.
                    if(options.Count == 0){
                        options = new List<PlayerTrainingOptionData>(optionsPassing.ToArray());
                        RandomUtil.Shuffle(options);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers subjects whose player score is at most 0, which includes subjects with no
        /// recorded result. If there are none, it uses every subject valid for the level. The list
        /// is then ordered by each subject's own ScoreRating.
        /// </summary>
        public GameBoostQuestionSubjectData GetNextBoostQuestion()
        {
            List<GameBoostQuestionSubjectData> boostQuizSubjects = GetBoostQuestionsForSubject(levelId, true, 0);
            if(boostQuizSubjects.Count == 0){
                boostQuizSubjects = GetBoostQuestionsForSubject(levelId, false);
            }
            boostQuizSubjects.Sort((optionA, optionB) => {
                float scoreA = optionA.ScoreRating;
                float scoreB = optionB.ScoreRating;
                if(scoreA == scoreB){
                    return 0;
                }else{
                    return scoreA < scoreB ? -1 : 1; //low score first
                }
            });
            // Passes the sorted list and a count capped at 3. For example, 5 candidates pass 3,
            // and 2 candidates pass 2.
            return RandomUtil.GetValue(boostQuizSubjects, Mathf.Min(boostQuizSubjects.Count, 3));
        }

        /// <summary>
        /// The levelId parameter shadows the field. Every subject valid for that level is included
        /// when useScoreLimit is false. Otherwise only subjects whose score is at or below
        /// scoreLimit are included.
        /// </summary>
        public List<GameBoostQuestionSubjectData> GetBoostQuestionsForSubject(int levelId, bool useScoreLimit = false, float scoreLimit = 0f){
            List<GameBoostQuestionSubjectData> subjectOptions = new List<GameBoostQuestionSubjectData>();
            GameData gameData = GameData.Instance;
            foreach(GameBoostQuestionSubjectData subject in gameData.boostQuizSubjects){
                if(subject.IsValidForMatchLimit(levelId)){
                    float score = GetScoreForBoostQuestions(subject.subjectId);
                    if(score <= scoreLimit || !useScoreLimit){
                        subjectOptions.Add(subject);
                    }
                }
            }
            return subjectOptions;
        }

        /// <summary>
        /// Checks the characters resolved from team slots, so only characters placed in a slot
        /// count.
        /// </summary>
        public bool IsAssignedCharacter(PlayerCharacterType characterType)
        {
            return AssignedCharacters.Any(x => x.characterType == characterType);
        }

        /// <summary>
        /// Returns 0 for a subject with no record. Otherwise it returns (passed − failed) × 3 ×
        /// ScoreRating. For example, a rating of 2 with 4 passes and 1 fail gives 6·4 − 6·1 = 18.
        /// </summary>
        public float GetScoreForBoostQuestions(int subjectId){
            if(!boostTrainingResults.Any(x => x.subjectId == subjectId)){
                return 0;
            }
            GameData gameData =GameData.Instance;
            GameBoostQuestionSubjectData boostSubject = gameData.GetBoostQuestionSubject(subjectId);
            PlayerBoostTrainingResultData boostResult = boostTrainingResults.FirstOrDefault(x => x.subjectId == subjectId);
            float scoreRating = boostSubject.ScoreRating;
            float value = 3 * scoreRating;
            return ((float)boostResult.passedCount * value) - ((float)boostResult.failedCount * value);
        }

        /// <summary>
        /// Asks GameDataUtil for the option to use for this character's current subject, with
        /// threshold 75. It adopts that option's difficulty and returns true only when the
        /// difficulty changed.
        /// </summary>
        public bool UpdateCharacterTrainingDifficulty(PlayerCharacterType characterType){
            PlayerStoryCharacterData character = GetCharacter(characterType);
            PlayerStoryCharacterTrainingData training = character.training;
            PlayerTrainingOptionData option = GameDataUtil.GetTrainingOption(training.subject, trainingOptions, characterTrainingResults, 75f);
            if(option.difficulty != training.difficulty){
                //easier option was found to pass
                training.difficulty = option.difficulty;
                return true;
            }else{
                return false;
            }
        }

        /// <summary>
        /// Linear scan of the roster. It is called from inside the sort comparator, so it runs on
        /// every comparison.
        /// </summary>
        public int GetCharacterCountAssignToSubject(TrainingSubjectType subject){
            int count = 0;
            for(int i = 0; i < characters.Length; i++){
                PlayerStoryCharacterData character = characters[i];
                if(character.training.subject == subject){
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Sorts the caller's list in place and returns its first element. The order is: fewer
        /// characters already on the subject first, then the subject order below, then lower
        /// difficulty by enum value. A subject missing from preferredSubjectOrder gets index -1 and
        /// sorts ahead of the listed ones. For example, with equal counts, BIOLOGY (1) comes before
        /// MATHS (2).
        /// </summary>
        public PlayerTrainingOptionData GetPreferedTrainingOption(List<PlayerTrainingOptionData> trainingOptions)
        {
            TrainingSubjectType[] preferredSubjectOrder = {TrainingSubjectType.ENVIRONMENT_SCIENCE, TrainingSubjectType.BIOLOGY, TrainingSubjectType.MATHS};
            trainingOptions.Sort((optionA, optionB) =>{

                int charActiveCountA = GetCharacterCountAssignToSubject(optionA.subject);
                int charActiveCountB = GetCharacterCountAssignToSubject(optionB.subject);

                if(charActiveCountA != charActiveCountB){
                    return charActiveCountA < charActiveCountB ? -1 : 1;
                }

                if(optionA.subject != optionB.subject){
                    int index1 = Array.IndexOf(preferredSubjectOrder, optionA.subject);
                    int index2 = Array.IndexOf(preferredSubjectOrder, optionB.subject);
                    return index1 < index2 ? -1 : 1;
                }

                return optionA.difficulty < optionB.difficulty ? -1 : 1;
            });
            return trainingOptions[0];
        }

        /// <summary>
        /// Highest difficulty by enum value among options for the subject.
        /// </summary>
        public TrainingDifficultyType NextTrainingDifficulty(TrainingSubjectType subject)
        {
            PlayerTrainingOptionData option = trainingOptions.Where(x => x.subject == subject).OrderByDescending(x => x.difficulty).FirstOrDefault();
            return option.difficulty;
        }

        /// <summary>
        /// Distinct subjects the roster is training, in order of first appearance. NONE is included
        /// if any character is still unassigned.
        /// </summary>
        public TrainingSubjectType[] GetCharacterTrainingSubjects()
        {
            return characters.GroupBy(x => x.training.subject).Select(x => x.First().training.subject).ToArray();
        }

        /// <summary>
        /// Keeps the largest difficulty by enum value among characters on the subject, starting
        /// from NONE. NONE comes back when nobody trains the subject.
        /// </summary>
        public TrainingDifficultyType GetCharacterHighestDifficulty(TrainingSubjectType subject)
        {
            TrainingDifficultyType highestDifficulty = TrainingDifficultyType.NONE;
            for(int i = 0; i < characters.Length; i++){
                PlayerStoryCharacterData character = characters[i];
                PlayerStoryCharacterTrainingData training = character.training;
                if(training.subject == subject && highestDifficulty < training.difficulty){
                    highestDifficulty = training.difficulty;
                }
            }
            return highestDifficulty;
        }

        /// <summary>
        /// Clamped to MaxLevelId. At the last level, nextLevel equals levelId and nothing happens.
        /// For example, with a max of 10 and levelId 10, nothing changes.
        /// </summary>
        public void NextLevel()
        {
            GameData gameData = GameData.Instance;
            int nextLevel = Mathf.Min(gameData.story.MaxLevelId, levelId + 1);
            if(nextLevel != levelId){
                SetLevel(nextLevel);
            }
        }

        /// <summary>
        /// Result is clamped to 0..4. For example, 3.5 + 1 gives 4, and 0.5 − 1 gives 0.
        /// </summary>
        public void ApplyCharacterGradeOffset(PlayerCharacterType forType, float changeValue)
        {
            PlayerStoryCharacterData character = GetCharacter(forType);
            character.gradeValue = Mathf.Clamp(character.gradeValue + changeValue, 0, 4);
        }

        /// <summary>
        /// Unlike AddRelationship's 0.5 default, a new pair starts at changeValue itself rather
        /// than at a base value plus the offset.
        /// </summary>
        public void ApplyRelationshipOffset(PlayerCharacterType forType, PlayerCharacterType withType, float changeValue)
        {
            if(!HasRelationshipWith(forType, withType)){
                // -1 of 1 will determinate what the changeValue will do to the relationship
                AddRelationship(forType, withType, changeValue);
            }else{
                PlayerCharacterRelationshipData relationship = GetRelationship(forType, withType);
                relationship.currentValue += changeValue;
            }
        }

        /// <summary>
        /// Only copies the four match fields. The next match is built from them by CurrentMatch.
        /// </summary>
        public void SetMatch(GameStoryMatchDefinitionData matchDefinition)
        {
            matchId = matchDefinition.matchId;
            environmentType = matchDefinition.environmentType;
            opponentType = matchDefinition.opponentType;
            opponentGrade = matchDefinition.opponentGrade;
        }

        /// <summary>
        /// First option matching both subject and difficulty, or the type's default if none
        /// matches.
        /// </summary>
        public PlayerTrainingOptionData GetTrainingOption(TrainingSubjectType subject, TrainingDifficultyType difficulty){
            return trainingOptions.FirstOrDefault(x => x.subject == subject && x.difficulty == difficulty);
        }

        /// <summary>
        /// Results from every character at this subject and difficulty. The filter does not look at
        /// which character produced them.
        /// </summary>
        public PlayerCharacterTrainingResultData[] GetTrainingResults(TrainingSubjectType subject, TrainingDifficultyType difficulty)
        {
            return characterTrainingResults.Where(x => x.subject == subject && x.difficulty == difficulty).ToArray();
        }

        /// <summary>
        /// Distinct subjects across all stored options, in order of first appearance.
        /// </summary>
        public TrainingSubjectType[] GetTrainingSubjects()
        {
            return trainingOptions.GroupBy(x => x.subject).Select(x => x.First().subject).ToArray();
        }

        /// <summary>
        /// Ascending by enum value. Duplicate options added across levels show up as repeated
        /// entries.
        /// </summary>
        public TrainingDifficultyType[] GetTrainingDifficulty(TrainingSubjectType subject)
        {
            return trainingOptions.Where(x => x.subject == subject).Select(x => x.difficulty).OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Scores the shared results for the character's current subject and difficulty, so two
        /// characters on the same option get the same score.
        /// </summary>
        public float GetTrainingCharacterScore(PlayerCharacterType characterType)
        {
            PlayerStoryCharacterData player = GetCharacter(characterType);
            PlayerStoryCharacterTrainingData training = player.training;
            PlayerCharacterTrainingResultData[] results = GetTrainingResults(training.subject, training.difficulty);
            return GameDataUtil.GetScoreForTrainingResults(results);
        }

        /// <summary>
        /// Same selection as UpdateCharacterTrainingDifficulty, but without changing any character.
        /// </summary>
        public TrainingDifficultyType GetTrainingDifficultyPreferredForSubject(TrainingSubjectType subject)
        {
            PlayerTrainingOptionData trainingOption = GameDataUtil.GetTrainingOption(subject, trainingOptions, characterTrainingResults, 75f);
            return trainingOption.difficulty;
        }

        /// <summary>
        /// Matches any relationship involving forType, as decided by ContainsAny.
        /// </summary>
        public bool HasRelationshipWith(PlayerCharacterType forType){
            return relationships.Any(x => x.ContainsAny(forType));
        }

        public bool HasRelationshipWith(PlayerCharacterType forType, PlayerCharacterType withType)
        {
            return relationships.Any(x => x.IsEqualTo(forType, withType));
        }

        /// <summary>
        /// Returns 0 for a missing pair, which differs from the 0.5 default that AddRelationship
        /// uses when creating one.
        /// </summary>
        public float GetRelationshipValueWith(PlayerCharacterType forType, PlayerCharacterType withType)
        {
            if(!HasRelationshipWith(forType, withType)){
                return 0;
            }
            PlayerCharacterRelationshipData relationship = GetRelationship(forType, withType);
            return relationship.currentValue;
        }

        /// <summary>
        /// Filters on forType only. Any partner whose relationship reports IsFriends is included.
        /// </summary>
        public PlayerCharacterRelationshipData[] GetFriendRelationships(PlayerCharacterType characterType)
        {
            return relationships.Where(x => x.forType == characterType && x.IsFriends).ToArray();
        }

        public PlayerCharacterRelationshipData[] GetConflictedRelationships(PlayerCharacterType characterType)
        {
            return relationships.Where(x => x.forType == characterType && x.IsConflicted).ToArray();
        }

        public PlayerCharacterRelationshipData[] GetRelationships(PlayerCharacterType characterType)
        {
            return relationships.Where(x => x.forType == characterType).ToArray();
        }

        /// <summary>
        /// Returns null when the pair is missing. Otherwise it is the first relationship that
        /// IsEqualTo matches.
        /// </summary>
        public PlayerCharacterRelationshipData GetRelationship(PlayerCharacterType forType, PlayerCharacterType withType)
        {
            if(!HasRelationshipWith(forType, withType)){
                return null;
            }
            return relationships.FirstOrDefault(x => x.IsEqualTo(forType, withType));
        }

        /// <summary>
        /// Upsert. A new pair is appended with currentValue, while an existing pair has its value
        /// replaced, not added to as in ApplyRelationshipOffset.
        /// </summary>
        public PlayerCharacterRelationshipData AddRelationship(PlayerCharacterType forType, PlayerCharacterType withType, float currentValue = 0.5f){
            PlayerCharacterRelationshipData relationship;
            if(!HasRelationshipWith(forType, withType)){
                List<PlayerCharacterRelationshipData> myRelationships = new List<PlayerCharacterRelationshipData>(relationships);
                relationship = new PlayerCharacterRelationshipData(forType, withType, currentValue);
                myRelationships.Add(relationship);
                relationships = myRelationships.ToArray();
            }else{
                relationship = GetRelationship(forType, withType);
                relationship.currentValue = currentValue;
            }
            return relationship;
        }

        /// <summary>
        /// Appends without checking for an existing option with the same subject and difficulty.
        /// </summary>
        public void AddTraining(GameTrainingDefinitionData trainingDefData)
        {
            List<PlayerTrainingOptionData> myTrainingOptions = new List<PlayerTrainingOptionData>(trainingOptions);
            myTrainingOptions.Add(new PlayerTrainingOptionData(trainingDefData.subject, trainingDefData.difficulty));
            trainingOptions = myTrainingOptions.ToArray();
        }

        /// <summary>
        /// Forwards the definition's fields to the overload below.
        /// </summary>
        public void AddChemistryConflict(GameConflictCharacterDefinitionData conflictDefData)
        {
            AddChemistryConflict(conflictDefData.conflictId, conflictDefData.withPlayerCharacter, conflictDefData.againstPlayerCharacter, conflictDefData.name, conflictDefData.isStory, conflictDefData.environmentType);
        }

        /// <summary>
        /// A conflictId already present makes this a no-op, so reloading a level does not duplicate
        /// its conflicts.
        /// </summary>
        public void AddChemistryConflict(int conflictId, ChemistryConflict.ChemistryConflictCharacterType withPlayerCharacter, ChemistryConflict.ChemistryConflictCharacterType againstPlayerCharacter, string name, bool isStory, ChemistryConflict.ChemistryConflictEnvironmentType environmentType)
        {
            if(!chemistryConflicts.Any(x => x.conflictId == conflictId)){
                List<PlayerChemistryConflictData> conflicts = new List<PlayerChemistryConflictData>(chemistryConflicts);
                conflicts.Add(new PlayerChemistryConflictData(conflictId, withPlayerCharacter, againstPlayerCharacter, name, isStory, environmentType));
                chemistryConflicts = conflicts.ToArray();
            }
        }

        /// <summary>
        /// Removes the first conflict with the id and returns false when no conflict has it.
        /// </summary>
        public bool RemoveChemistryConflict(int id)
        {
            List<PlayerChemistryConflictData> conflicts = new List<PlayerChemistryConflictData>(chemistryConflicts);
            PlayerChemistryConflictData conflict = conflicts.Find(x => x.conflictId == id);
            if(conflict != null && conflicts.Remove(conflict)){
                chemistryConflicts = conflicts.ToArray();
                return true;
            }
            return false;
        }

        /// <summary>
        /// First stored conflict, or null when the array is empty.
        /// </summary>
        public PlayerChemistryConflictData GetChemistryConflict()
        {
            return chemistryConflicts.FirstOrDefault();
        }

        public PlayerChemistryConflictData GetChemistryConflict(int conflictId)
        {
            return chemistryConflicts.FirstOrDefault(x => x.conflictId == conflictId);
        }

        /// <summary>
        /// Conflicts for the given character, leaving out story conflicts.
        /// </summary>
        public PlayerChemistryConflictData[] GetChemistryConflicts(ChemistryConflict.ChemistryConflictCharacterType characterType)
        {
            return chemistryConflicts.Where(x => x.withPlayerCharacter == characterType && !x.isStory).ToArray();
        }

        /// <summary>
        /// Character in the first slot for the position. The character type comes from
        /// FirstOrDefault's result.
        /// </summary>
        public Match.MatchCharacterType GetTeamPosition(Match.MatchPositionType positionType)
        {
            return characterRoles.Where(x => x.positionType == positionType).FirstOrDefault().characterType;
        }

        /// <summary>
        /// Position of the first slot holding the character.
        /// </summary>
        public Match.MatchPositionType GetTeamPosition(Match.MatchCharacterType characterType)
        {
            return characterRoles.FirstOrDefault(x => x.characterType == characterType).positionType;
        }

        /// <summary>
        /// No duplicate check. GetCharacter would return the earlier entry of a repeated type.
        /// </summary>
        public void AddCharacter(PlayerStoryCharacterData character){
            List<PlayerStoryCharacterData> myCharacters = new List<PlayerStoryCharacterData>(characters);
            myCharacters.Add(character);
            characters = myCharacters.ToArray();
        }

        public void AddMatchResult(PlayerMatchResultData result){
            List<PlayerMatchResultData> myMatchResults = new List<PlayerMatchResultData>(matchResults);
            myMatchResults.Add(result);
            matchResults = myMatchResults.ToArray();
        }

        /// <summary>
        /// Counts wins only, so an opponent played and lost to still returns false.
        /// </summary>
        public bool HasPlayedOpponent(Match.MatchTeamType teamType){
            return matchResults.Count(x => x.againstTeam == teamType && x.IsWin) > 0;
        }

        /// <summary>
        /// Each added result can change what GameDataUtil picks with the 75 threshold on the next
        /// training update.
        /// </summary>
        public void AddCharacterTrainingResult(PlayerCharacterTrainingResultData result){
            List<PlayerCharacterTrainingResultData> myCharacterTrainingResults = new List<PlayerCharacterTrainingResultData>(characterTrainingResults);
            myCharacterTrainingResults.Add(result);
            characterTrainingResults = myCharacterTrainingResults.ToArray();
        }

        /// <summary>
        /// Keeps one record per subject. A new record is stored first, then the pass or fail
        /// counter on the found or created record is increased. These counts feed
        /// GetScoreForBoostQuestions.
        /// </summary>
        public void AddBoostTrainingResult(int subjectId, bool wasPassed)
        {
            List<PlayerBoostTrainingResultData> myBoostTrainingResults = new List<PlayerBoostTrainingResultData>(boostTrainingResults);
            PlayerBoostTrainingResultData result;
            if(!myBoostTrainingResults.Any(x => x.subjectId == subjectId)){
                result = new PlayerBoostTrainingResultData(subjectId);
                myBoostTrainingResults.Add(result);
                boostTrainingResults = myBoostTrainingResults.ToArray();
            }else{
                result = myBoostTrainingResults.FirstOrDefault(x => x.subjectId == subjectId);
            }
            if(wasPassed){
                result.passedCount++;
            }else{
                result.failedCount++;
            }
        }

        public void AddChemistryConflictResult(PlayerChemistryConflictResultData result){
            List<PlayerChemistryConflictResultData> myChemistryConflictResults = new List<PlayerChemistryConflictResultData>(chemistryConflictResults);
            myChemistryConflictResults.Add(result);
            chemistryConflictResults = myChemistryConflictResults.ToArray();
        }

        /// <summary>
        /// Adds one entry per id with no duplicate check. An empty call leaves cutscenes unchanged
        /// apart from the copy.
        /// </summary>
        public void AddCutscene(params int[] cutsceneIds)
        {
            List<PlayerCutscenesData> myCutscenes = new List<PlayerCutscenesData>(cutscenes);
            for(int i = 0; i < cutsceneIds.Length; i++){
                myCutscenes.Add(new PlayerCutscenesData(cutsceneIds[i]));
            }
            cutscenes = myCutscenes.ToArray();
        }

        public bool ContainsCutscene(int cutsceneId)
        {
            return cutscenes.Any(x => x.id == cutsceneId);
        }

        /// <summary>
        /// First character of that type, or the default when absent.
        /// </summary>
        public PlayerStoryCharacterData GetCharacter(PlayerCharacterType characterType)
        {
            return characters.FirstOrDefault(x => x.characterType == characterType);
        }

        /// <summary>
        /// Resolves the slot for the position, then casts its MatchCharacterType to
        /// PlayerCharacterType by underlying value, so both enums must use the same numbers for the
        /// same character.
        /// </summary>
        public PlayerStoryCharacterData GetCharacter(Match.MatchPositionType positionType)
        {
            PlayerTeamCharacterData matchPosition = characterRoles.FirstOrDefault(x => x.positionType == positionType);
            return GetCharacter((PlayerCharacterType)matchPosition.characterType);
        }

        public PlayerStoryCharacterData GetCharacter(Match.MatchCharacterType characterType)
        {
            return GetCharacter((PlayerCharacterType)characterType);
        }

        /// <summary>
        /// True when a slot exists for the position. The slot's character is not checked.
        /// </summary>
        public bool HasCharacter(Match.MatchPositionType positionType)
        {
            return characterRoles.Any(x => x.positionType == positionType);
        }

        public PlayerTeamCharacterData GetCharacterFieldRole(Match.MatchPositionType positionType)
        {
            return characterRoles.FirstOrDefault(x => x.positionType == positionType);
        }

        public PlayerTeamCharacterData GetCharacterFieldRole(Match.MatchCharacterType characterType)
        {
            return characterRoles.FirstOrDefault(x => x.characterType == characterType);
        }
        
        /// <summary>
        /// Rewrites the character in the existing slot for the position. No slot is added for a
        /// position not already in characterRoles.
        /// </summary>
        public void SetCharacterFieldRole(Match.MatchCharacterType characterType, Match.MatchPositionType positionType)
        {
            PlayerTeamCharacterData matchPosition = characterRoles.FirstOrDefault(x => x.positionType == positionType);
            matchPosition.characterType = characterType;
        }

        public bool ContainsCharacterFieldRole(Match.MatchCharacterType characterType)
        {
            return characterRoles.Any(x => x.characterType == characterType);
        }

        /// <summary>
        /// Compares against the story's bounds from GameData, so this is valid only after a level
        /// has been set.
        /// </summary>
        public bool IsFirstLevel()
        {
            return IsLevel(GameData.Instance.story.MinLevelId);
        }

        public bool IsLastLevel()
        {
            return IsLevel(GameData.Instance.story.MaxLevelId);
        }

        public bool IsLevel(int level)
        {
            return level == levelId;
        }

        /// <summary>
        /// Compares the conflict's character enum and the player character enum by integer value.
        /// Story and non-story conflicts both count.
        /// </summary>
        public bool HasCharacterConflict(PlayerCharacterType characterType)
        {
            return chemistryConflicts.Any(x => (int)x.withPlayerCharacter == (int)characterType);
        }

        /// <summary>
        /// Same filter as GetCharactersByPreferences, returning the types converted by value to
        /// MatchCharacterType.
        /// </summary>
        public Match.MatchCharacterType[] GetCharactersForPreferredRoleTypes(Match.MatchCharacterPreferredRoleType[] roleTypes)
        {
            return characters.Where(x => roleTypes.Contains(x.PreferredRoleType)).Select(x => x.characterType).Cast<Match.MatchCharacterType>().ToArray();
        }

        public void ClearTeamEnhancements()
        {
            for(int i = 0; i < characterRoles.Length; i++){
                PlayerTeamCharacterData role = characterRoles[i];
                role.ClearEnhancements();
            }
        }

        /// <summary>
        /// Based on team slots, not the roster.
        /// </summary>
        public bool HasCharacters => characterRoles.Length > 0;

        /// <summary>
        /// Builds a new PlayerMatchData on each read. The home side is AIME_HIGH with the current
        /// slots, and the opponent comes from opponentType. Half-time is 180 seconds at the first
        /// story level and 300 at any other.
        /// </summary>
        public PlayerMatchData CurrentMatch
        {
            get {
                GameData gameData = GameData.Instance;
                Match.MatchTeamSettingData teamSetting = gameData.GetMatchTeamSetting(Match.MatchTeamType.AIME_HIGH, 0, characterRoles);
                Match.MatchTeamSettingData opponentTeamSetting = gameData.GetMatchTeamSetting(opponentType, 0);

                //half time is only shorter first match
                int halfTimeLengthInSeconds = IsFirstLevel() ? 180 : 300;
                PlayerMatchData match = new PlayerMatchData(matchId, environmentType, teamSetting, opponentTeamSetting, halfTimeLengthInSeconds, true);
                return match;
            }
        }

        /// <summary>
        /// One entry per team slot, in slot order, resolved through the same enum value cast as
        /// GetCharacter.
        /// </summary>
        public PlayerStoryCharacterData[] AssignedCharacters => characterRoles.Select(x => GetCharacter((PlayerCharacterType)x.characterType)).ToArray();

        public PlayerStoryCharacterData[] AvailableCharacters => characters.Where(x => x.isAvailable).ToArray();

        /// <summary>
        /// True after any recorded match, won or lost.
        /// </summary>
        public bool HasCompletedMatches => matchResults.Length > 0;

        public bool IsValidLevel => levelId != -1;

        /// <summary>
        /// Adds the grade, friends and conflict contributions of every slotted character and floors
        /// the total once at the end. For example, a total of 2.7 gives 2, and −0.3 gives −1.
        /// </summary>
        public int TeamChemistryValue
        {
            get {
                PlayerStoryCharacterData[] myCharacters = AssignedCharacters;
                float conflicts = 0;
                float grades = 0;
                float friendships = 0;
                for(int i = 0; i < myCharacters.Length; i++){
                    PlayerStoryCharacterData character = myCharacters[i];
                    grades += character.GetTeamChemistryValue(TeamChemistryAttributeType.GRADE);
                    friendships += character.GetTeamChemistryValue(TeamChemistryAttributeType.FRIENDS);
                    conflicts += character.GetTeamChemistryValue(TeamChemistryAttributeType.CONFLICTS);
                }
                return Mathf.FloorToInt(grades + friendships + conflicts);
            }
        }

        /// <summary>
        /// Checks the whole roster, including characters not placed in a slot.
        /// </summary>
        public bool ShowTrainingAlert
        {
            get {
                for(int i = 0; i < characters.Length; i++){
                    PlayerStoryCharacterData character = characters[i];
                    if(!character.HasPassGrade){
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Any stored conflict counts, story or not.
        /// </summary>
        public bool ShowChemistryConflictAlert
        {
            get {
                return chemistryConflicts.Length > 0;
            }
        }

        /// <summary>
        /// Roster characters that are not available, converted to match character types.
        /// </summary>
        public Match.MatchCharacterType[] LockedCharacterTypes
        {
            get {
                return characters.Where(x => !x.isAvailable).Select(x => x.characterType).Cast<Match.MatchCharacterType>().ToArray();
            }
        }

        public Match.MatchCharacterType[] GradeFailedCharacterTypes
        {
            get {
                return characters.Where(x => !x.HasPassGrade).Select(x => x.characterType).Cast<Match.MatchCharacterType>().ToArray();
            }
        }

        /// <summary>
        /// Only available characters. An unavailable character in a slot appears in neither this
        /// list nor AssignedCharacterTypes.
        /// </summary>
        public Match.MatchCharacterType[] UnAssignedCharacterTypes
        {
            get {
                return characters.Where(x => x.isAvailable && !IsAssignedCharacter(x.characterType)).Select(x => x.characterType).Cast<Match.MatchCharacterType>().ToArray();
            }
        }

        public Match.MatchCharacterType[] AssignedCharacterTypes
        {
            get {
                return characters.Where(x => x.isAvailable && IsAssignedCharacter(x.characterType)).Select(x => x.characterType).Cast<Match.MatchCharacterType>().ToArray();
            }
        }

        /// <summary>
        /// Sum of the enhancement totals over every team slot. ClearTeamEnhancements resets these
        /// through each slot.
        /// </summary>
        public int AppliedEnhancementPoints
        {
            get {
                return characterRoles.Sum(x => x.enhancements.Total);
            }
        }

        /// <summary>
        /// True when at least one stored conflict is a story conflict. HasAnyNonStoryConflict below
        /// is its complement per conflict.
        /// </summary>
        public bool HasAnyStoryConflict {
            get {
                for(int i = 0; i < chemistryConflicts.Length; i++){
                    PlayerChemistryConflictData conflict = chemistryConflicts[i];
                    if(conflict.isStory){
                        return true;
                    }
                }
                return false;
            }
        }

        public bool HasAnyNonStoryConflict {
            get {
                for(int i = 0; i < chemistryConflicts.Length; i++){
                    PlayerChemistryConflictData conflict = chemistryConflicts[i];
                    if(!conflict.isStory){
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
