/*
 * Serializable layout of data.json. Once it is loaded, ApplicationController copies each array
 * into GameData, with levels going into the story.
 */
using UnityEngine;
using System;

namespace Midavel
{
	[Serializable]
	public class ContentData
	{
		//Cutscene
		public GameCutsceneData[] cutscenes;
		
		//Story
		public GameStoryLevelData[] levels;
		
		public GameCharacterTeamData[] characters;
		public GameMatchBanterData[] banters;
		
		public GameTutorialData[] tutorials;

		public GameBoostQuestionSubjectData[] boostQuizSubjects;
		public GameBoostQuizDialogueData[] boostQuizDialogues;
		public GameInterestingFactData[] interestingFacts;
	}
}
