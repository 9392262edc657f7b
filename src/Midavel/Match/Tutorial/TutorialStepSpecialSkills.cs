/*
 * Teaches special skills: if no character holds the ball at start, the opposing goalie is given it
 * after 1 s and makes a tutorial pass, and the player's other teammates return to their default
 * behaviour. Holding the ball fills the skill bar over time; after 2.2 s of holding it the skill
 * is activated, a prompt appears for the last three seconds of the skill, and the step advances
 * when the skill reports completion.
 */
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepSpecialSkills : TutorialStep
	{
		/// <summary>
		/// Seconds of holding the ball that fill the bar; activation waits a further 0.2 s.
		/// </summary>
		float chargeDurationTime = 2f;
		bool teleportedBall;
		float teleportedBallPassTime;
		bool hadBall;
		float passedChargingTime;
		bool hasCharged;
		MatchCharacter abilityCharacter;
		bool shownEndText;


		public override void Startup()
		{
			tutorialText = "Steal the ball, perform tricks and tackles to charge your special skills";

			base.Startup();

			matchManager.currentHud.HighlightSkillBar(true);

			// If some character already has the ball, the goalie handoff in Update is skipped.
			teleportedBall = matchManager.CharacterHasBall;

			List<FieldCharacter> teamCharacters = matchManager.GetTeamFieldCharacters(MatchSideType.PLAYER);
			// Every teammate except the controlled one is released from its lock and put back on
			// default behaviour.
			for (int i = 0; i < teamCharacters.Count; i++)
			{
				FieldCharacter teamCharacter = teamCharacters[i];
				if (matchManager.IsCurrentCharacter(teamCharacter))
				{
					continue;
				}
				teamCharacter.SetBehaviourLockReleased();
				teamCharacter.SetDefaultBehaviour();
			}


		}

		private void Update()
		{
			if (!teleportedBall)
			{
				teleportedBallPassTime += Time.deltaTime;

				if (teleportedBallPassTime > 1f)
				{
					Ball ball = matchManager.currentBall;
					ball.gameObject.SetActive(true);
					teleportedBall = true;

					// The goalie passes with a null passCharacter.
					tutorialController.opponentGoalieCharacter.CollectedBallToHand(ball.gameObject.gameObject, MatchCharacterHandType.ANY);
					tutorialController.opponentGoalieCharacter.SetBehaviourState<AIGoalCharacterPassBehaviour>((x) =>
					{
						x.tutorialPass = true;
						x.passCharacter = null;
					});





				}
			}


			bool currentCharacterHasBall = matchManager.CurrentCharacterHasBall;

			if (!hadBall)
			{
				if (currentCharacterHasBall)
				{
					hadBall = true;

					tutorialText = "The special skill will enable when the meter is full";
					SetTutorialText();
				}
			}

			// Charge time accumulates only on frames when the controlled character holds the ball,
			// so losing the ball pauses the fill without resetting it.
			if (!hasCharged)
			{
				if (currentCharacterHasBall)
				{
					passedChargingTime += Time.deltaTime;
					matchManager.currentHud.playerSkillChargeBar.targetValue = passedChargingTime.Normalize(chargeDurationTime);
					if (passedChargingTime >= chargeDurationTime + 0.2f)
					{
						hasCharged = true;

						tutorialText = "Perform special actions each character has unique moves!";
						SetTutorialText();

						// The skill belongs to whoever is controlled at that moment;
						// OnSpecialAbilityComplete is tied to that character.
						abilityCharacter = matchManager.currentCharacter;
						abilityCharacter.ActivateSkill();
						abilityCharacter.SkillComplete += OnSpecialAbilityComplete;

						matchManager.currentHud.playerSkillChargeBar.targetValue = 0f;
						matchManager.currentHud.HighlightSkillBar(false);
						matchManager.currentHud.HighlightSpecial(true);

					}
				}
			}

			if ((abilityCharacter != null) && (abilityCharacter.isSkillActive) && (!shownEndText))
			{
				// For example, a skill lasting 10 s shows the closing prompt once 7 s have passed.
				float skillEndTime = abilityCharacter.currentSkill.DurationTime - 3f;
				if (abilityCharacter.currentSkill.PassedTime > skillEndTime)
				{
					shownEndText = true;

					tutorialText = "Special actions only last for a limited time";
					SetTutorialText();
				}
			}
		}

		/// <summary>
		/// Unsubscribes before NextStep so a repeated completion cannot advance twice.
		/// </summary>
		void OnSpecialAbilityComplete()
		{
			if (abilityCharacter != null)
			{
				abilityCharacter.SkillComplete -= OnSpecialAbilityComplete;
				tutorialController.NextStep();
			}
		}

		public override void Shutdown()
		{
			base.Shutdown();

			matchManager.currentHud.HighlightSkillBar(false);
			matchManager.currentHud.HighlightSpecial(false);

			if (abilityCharacter != null)
			{
				abilityCharacter.SkillComplete -= OnSpecialAbilityComplete;
			}
		}

		/// <summary>
		/// Clears the progress flags and timers so the step can run again.
		/// </summary>
		public override void ResetStep()
		{
			teleportedBall = false;
			teleportedBallPassTime = 0f;
			hadBall = false;
			passedChargingTime = 0f;
			hasCharged = false;
			shownEndText = false;
		}
	}
}
