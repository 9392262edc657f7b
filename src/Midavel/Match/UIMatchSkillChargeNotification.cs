/*
 * Skill-charge pop-up that starts working once its slide-in has finished. It splits
 * skillChargeAmount into points of at most 0.05, spawning a skill point prefab at its own position
 * for each and flying it to the player's charge bar over 1.2 seconds. Each point adds its value to
 * the teamType team only when its flight lands, and then the bar's targetValue is refreshed from
 * the team total. skillChargeAmount and teamType must be set before Start, which computes the
 * point count.
 */
using System;
using Mode;
using UnityEngine;

namespace Midavel.Match
{
	public sealed class UIMatchSkillChargeNotification : UIMatchNotification
	{
		// ReSharper disable once NotAccessedField.Local
		[NonSerializedAttribute]
		public float skillChargeAmount;
		// ReSharper disable once NotAccessedField.Local
		[NonSerializedAttribute]
		public MatchSideType teamType;

		private int pointAmount;
		private float pointTime;
		private float passedTime;
		private float pointValue = 0.05f;
		
		private int nextPoint;
		private float nextPointTime;
		private float nextPointValue;

		private void Start()
		{
			// Example: 0.12 / 0.05 = 2.4, rounded up to 3 points. An amount of 0 gives 0 points,
			// so nothing is ever spawned.
			pointAmount = Mathf.CeilToInt(skillChargeAmount / pointValue);
			// With 3 points and the default delay of 1.5 this is 1.5 / 5 = 0.3 seconds.
			pointTime = animateOutDelay /  (pointAmount + 2);
			SetupNextPoint();
		}


		private void SetupNextPoint()
		{
			// nextPoint counts from 1; once it exceeds pointAmount, Update stops spawning.
			nextPoint++;
			nextPointTime = pointTime;
			nextPointValue = pointValue;

			if (nextPoint == pointAmount)
			{
				//If we're the last one, it may no be a number
				float diff = skillChargeAmount % pointValue;
				if (diff > 0)
				{
					nextPointValue = diff;
				}
			}
		}

		void Update()
		{
			if(!animatedIn || nextPoint > pointAmount)
			{
				return;
			}
			// passedTime accumulates only from the frame after the slide-in finished.
			passedTime += Time.deltaTime;
			if (passedTime > nextPointTime)
			{
				MatchManager matchManager = MatchManager.Instance;
				GameHud gameHud = matchManager.currentHud;

				MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;
				RectTransform skillPoint = Instantiate(matchPrefabManager.SkillPointPrefab,  gameHud.skillPointContainer);

				Vector3 fromPosition = transform.position;
				Vector3 toPosition = gameHud.playerSkillChargeBar.barTransform.position;
				
				skillPoint.position = fromPosition;
				
				PositionMotion skillPointMotion = new PositionMotion();
				skillPointMotion.SetParameters(toPosition, skillPoint, false);
				skillPointMotion.SetEaseEquation(Quadratic.easeIn);
				skillPointMotion.duration = 1.2f;

				// The value is copied into a local so each callback keeps its own point's value
				// after SetupNextPoint overwrites nextPointValue.
				float pointValue = nextPointValue;
				skillPointMotion.onComplete += () =>
				{
					MatchTeamGameData teamGameData = matchManager.GetTeamGameData(teamType);
					teamGameData.AddSkillChargeAmount(pointValue);
					Destroy(skillPoint.gameObject);
					gameHud.playerSkillChargeBar.targetValue = teamGameData.skillChargeAmount;
				};
				gameHud.motionManager.Add(skillPointMotion, true, true);
				SetupNextPoint();
			}
			
		}
		
	}
}
