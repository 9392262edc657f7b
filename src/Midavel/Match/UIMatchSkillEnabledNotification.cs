/*
 * Skill-enabled pop-up that adds a character portrait to the base slide animation.
 * SetPlayerCharacterType spawns the character's prefab into characterContainer and sets the text
 * to the character's ability name. The overridden in-motion runs the base sequence in a group
 * alongside a delayed rise of the container.
 */
using System;
using Mode;
using UnityEngine;

namespace Midavel.Match
{
	public class UIMatchSkillEnabledNotification : UIMatchNotification
	{
		public RectTransform characterContainer;

		public override IMotion GetAnimateInMotion(Action onComplete = null)
		{
			GroupMotion group = new GroupMotion();
			// The base is called without the callback, so onComplete is attached to the group
			// rather than to the base sequence.
			IMotion parentMotion = base.GetAnimateInMotion();
			PositionMotion motion = MotionUtil.GetSlideFromMotion(characterContainer.gameObject, new Vector3(0, -50, 0), 0.4f);
			motion.SetEaseEquation(Quadratic.easeOut);
			motion.startDelay = 0.3f;
			group.Add(parentMotion, motion);
			if (onComplete != null)
			{
				group.onComplete += onComplete;
			}

			return group;
		}

		public void SetPlayerCharacterType(PlayerCharacterType playerCharacterType)
		{
			MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;
			GameObject playerObject = matchPrefabManager.GetPlayerCharacterSkillEnabledPrefab(playerCharacterType);
			
			// The prefab is parented without keeping its world position, so its local layout
			// applies inside the container.
			Instantiate(playerObject, characterContainer, false);
			
			GameData gameData = GameData.Instance;

			GameCharacterData characterData = gameData.GetCharacterDefinition(playerCharacterType);

			Text = StringsManager.GetCharacterAbilityName(characterData.abilityType);
		}
	}
}
