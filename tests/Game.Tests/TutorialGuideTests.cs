using System.Linq;
using Midavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial guide: TutorialCharacterController.ShowMessages(id) plays the lines of
	/// GameData.GetTutorial(id) one press at a time, changing the guide's portrait with the line's
	/// expression, and fires Completed after the last line.
	/// </summary>
	public class TutorialGuideTests : DialogueTest
	{
		const string FirstLine = "A first line long enough to be still typing a moment after the guide has slid in.";

		static string[] Portraits(TutorialCharacterController guide)
		{
			return guide.characterContainer.GetComponentsInChildren<DialogueCharacter>()
				.Select(x => x.name).ToArray();
		}

		[Fact]
		public void ShowMessagesStepsThroughTheTutorialLinesAndFiresCompletedOnceAfterTheLast()
		{
			StartStory(1);
			GameData gameData = GameData.Instance;
			const int tutorialId = 1001;
			gameData.tutorials = gameData.tutorials.Append(new GameTutorialData
			{
				tutorialId = tutorialId,
				dialogue = new[]
				{
					new GameTutorialDialogueData { message = FirstLine, expressionType = DialogueExpressionType.DEFAULT },
					new GameTutorialDialogueData { message = "Second line.", expressionType = DialogueExpressionType.HAPPY },
					new GameTutorialDialogueData { message = "Third line.", expressionType = DialogueExpressionType.HAPPY }
				}
			}).ToArray();

			TutorialCharacterController guide = Object.Instantiate(TutorialGuidePrefab(), new GameObject("Screen", typeof(RectTransform)).transform, false);
			int completedCount = 0;
			guide.ShowMessages(tutorialId, true);
			guide.Completed += () => completedCount++;

			// The first line types out once the guide has slid in; a press while typing finishes it.
			Assert.True(guide.isShown);
			EngineLoop.RunFrames(15);
			Assert.Equal(new[] { "JACK DEFAULT(Clone)" }, Portraits(guide));
			Assert.True(guide.speechBubble.IsWritingText);
			guide.OnBackgroundPress();
			Assert.Equal(FirstLine, guide.speechBubble.dialogueText.text);

			// The next press moves on: a new expression swaps the portrait.
			guide.OnBackgroundPress();
			EngineLoop.RunFrames(60);
			Assert.Equal("Second line.", guide.speechBubble.dialogueText.text);
			Assert.Equal(new[] { "JACK HAPPY(Clone)" }, Portraits(guide));

			// The same expression keeps it.
			guide.OnBackgroundPress();
			EngineLoop.RunFrames(60);
			Assert.Equal("Third line.", guide.speechBubble.dialogueText.text);
			Assert.Equal(new[] { "JACK HAPPY(Clone)" }, Portraits(guide));
			Assert.Equal(0, completedCount);

			// A press after the last line completes the tutorial, once.
			guide.OnBackgroundPress();
			Assert.Equal(1, completedCount);
			guide.OnBackgroundPress();
			EngineLoop.RunFrames(30);
			Assert.Equal(1, completedCount);
			Assert.False(guide.speechBubble.gameObject.activeSelf);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// An id with no tutorial in data.json returns without showing anything and never fires
		/// Completed (which would stall a caller waiting on it): the guide stays hidden.
		/// </summary>
		[Fact]
		public void ShowMessagesOfAnUnknownTutorialShowsNothingAndNeverCompletes()
		{
			StartStory(1);
			Assert.Null(GameData.Instance.GetTutorial(1001));

			TutorialCharacterController guide = Object.Instantiate(TutorialGuidePrefab(), new GameObject("Screen", typeof(RectTransform)).transform, false);
			int completedCount = 0;
			guide.Completed += () => completedCount++;
			guide.ShowMessages(1001, true);
			EngineLoop.RunFrames(60);

			Assert.False(guide.isShown);
			Assert.Empty(guide.characterContainer.GetComponentsInChildren<DialogueCharacter>());
			Assert.Equal(0, completedCount);
			Assert.Empty(loggedErrors);
		}
	}
}
