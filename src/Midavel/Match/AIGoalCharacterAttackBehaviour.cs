/*
 * Drives a goalkeeper to chase an opponent who is carrying the ball. While the target holds the
 * ball and the keeper's movement isn't locked, each frame rebuilds a steering mix of seek, wall
 * avoidance and character avoidance aimed at the carrier, then feeds the result to the sprint and
 * move calls. After one second has passed, the keeper falls back to the default behaviour if the
 * carrier is beyond attackMaxDistance or the keeper is outside the goal area. It also falls back
 * at once if the target loses the ball. targetCharacter is dereferenced every frame, so it must be
 * set before Update runs.
 */
using UnityEngine;
using System;

namespace Midavel.Match
{
	public class AIGoalCharacterAttackBehaviour : AISteeringFieldCharacterBehaviour
	{
		private GoalieCharacter character;
		public MatchCharacter targetCharacter;
		private Vector3 goalAreaCenter;
		private MatchCharacterGoalieConfigurationData configData;

		/// <summary>
		/// Seconds accumulated across Update calls. It acts as a one-second grace period before the
		/// give-up checks start.
		/// </summary>
		private float passedTime;

		public override void Startup()
		{
			base.Startup();
			character = GetComponent<GoalieCharacter>();
			configData = character.GoalieConfigurationData;

			MatchSettingData matchSettingsData = matchManager.SettingsData;
			Transform goalTransform = character.goal.currentTransform;

			// Offsets along the goal's local z by goalArea.z plus goalSize, then converts to world
			// space. For example, goalArea.z 4 and goalSize 2 give local (0,0,6).
			goalAreaCenter = goalTransform.TransformPoint(new Vector3(0, 0, configData.goalArea.z + matchSettingsData.goalSize));

			character.sprintTime = 0;
		    character.sprintSpeed = character.FinalMaxSprintSpeed;
		}

		/// <summary>
		/// Any trigger contact with a ball-tagged object goes to AttemptCollectBall, so the keeper
		/// can grab the ball mid-chase.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider collider)
	    {
	        GameObject other = collider.gameObject;

	        if(other.CompareTag("Ball"))
	        {
	            character.AttemptCollectBall(collider);
	        }
	    }

		protected override void Update()
		{
			passedTime += Time.deltaTime;


			if(targetCharacter.hasBall)
			{
				if(!character.isMovementLocked)
				{
					SetTargetPosition(targetCharacter.currentPosition);

					// Cleared before re-adding characters within 3 units, so ignore entries from
					// earlier frames do not build up.
					characterAvoidSteeringBehaviour.ClearIgnoreObjects();
					AddIgnoreAvoidObjectsAroundTransform(currentTransform, GameLayerMask.character, null, 3);

					// The mix is rebuilt from nothing each frame, so only these three behaviours
					// contribute.
					weightedSteeringBehaviour.RemoveAll();
		            weightedSteeringBehaviour.Add(seekSteeringBehaviour);
		            weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);
		            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

		            seekSteeringBehaviour.targetPosition = targetPosition;

					// Forces are cleared so the previous frame's sum is not added into this one.
					weightedSteeringBehaviour.ClearForces();
	            	Vector3 steering = weightedSteeringBehaviour.GetSteering(Vector3.zero);

		            float turnFactor = character.CalculateTurnFactor(steering, targetPosition);

		            character.AttemptSprintToTarget(targetPosition);
		            character.MoveTowardsSteerForce(steering, turnFactor);
				}
				

				// Until more than a second has passed, the keeper keeps chasing even if out of
				// range.
				if(passedTime > 1f)
				{
					float distance;
					float angle;

		            character.GetDistanceAngleBetween(targetPosition, out distance, out angle);

		            // Bounds takes goalArea as its full size and is world-axis aligned. With
		            // goalArea (6,2,4), the keeper must stay within ±3 x, ±1 y and ±2 z of
		            // goalAreaCenter.
		            Bounds area = new Bounds(goalAreaCenter, configData.goalArea);

					if(distance > configData.attackMaxDistance || !area.Contains(character.currentPosition))
			    	{
			      		character.SetDefaultBehaviour();
			    	}
				}
			}
			else
			{
				character.SetDefaultBehaviour();
			}
		}
	}
}
