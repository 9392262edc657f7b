/*
 * Keeps a tutorial field character near the currently controlled character so it can take a pass.
 * inPosition switches on within minDistance and off only beyond maxDistance. While not in
 * position, the character seeks the controlled character when GetShouldCharacterMove allows;
 * otherwise it stands and turns to face it. isInactive is true while walking and false while
 * standing, and Shutdown clears it.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
    public class AIFieldCharacterTutorialWaitForPassBehaviour : AISteeringFieldCharacterBehaviour
    {
    	/// <summary>
    	/// Hysteresis with the defaults: in position once under 3; drifting out to 4 keeps
    	/// standing; passing 4.5 resumes the approach.
    	/// </summary>
    	private bool inPosition;

        public float minDistance = 3f;
        public float maxDistance = 4.5f;
        
    	public override void Startup()
    	{
    		base.Startup();
    		character.isInactive = true;
    	}

        protected override void Update()
        {
            // The mix is rebuilt every frame starting from wall avoidance only.
            weightedSteeringBehaviour.RemoveAll();
            weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);

            MatchCharacter currentCharacter = matchManager.currentCharacter;
            Vector3 targetPosition = currentCharacter.currentPosition;
            Vector3 currentPosition = character.currentPosition;
            Vector3 delta = targetPosition - currentPosition;
            Vector3 targetDirection = delta.normalized;
            
            SetTargetPosition(targetPosition);
            SetTargetDirection(targetDirection);

            faceSteeringBehaviour.targetDirection = targetDirection;
            faceSteeringBehaviour.facingDirection = 1;

            bool stopCharacter;
            float distance = delta.magnitude;

            if(!inPosition)
            {
                // Even before reaching minDistance, this check may stop the character without
                // setting inPosition.
                bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                    distance, this.decisionSettings.nearDistance, this.decisionSettings.minMoveDistance, this.character.isMoving);

                if(shouldMove)
                {
                    seekSteeringBehaviour.targetPosition = this.targetPosition;
                    weightedSteeringBehaviour.Add(seekSteeringBehaviour);
                    stopCharacter = false;
                }
                else
                {
                    stopCharacter = true;
                }

                if(distance < minDistance)
                {
                    inPosition = true;
                }
            }
            else
            {
                if(distance > maxDistance)
                {
                    inPosition = false;
                }

                stopCharacter = true;
            }
            
            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

            this.weightedSteeringBehaviour.ClearForces();

            // Standing uses face steering only, with zero movement, and marks the character
            // active.
            if(stopCharacter)
            {
                Vector3 steering = faceSteeringBehaviour.GetSteering(Vector3.zero);
                MoveBySteering(Vector3.zero, steering,  false, 1f);
                character.isInactive = false;
            }
            else
            {
                Vector3 steering = weightedSteeringBehaviour.GetSteering(Vector3.zero);
                MoveBySteering(steering, Vector3.zero,  false, 1f);
                character.isInactive = true;
            }
        }
        
        
        public override void Shutdown()
        {
            base.Shutdown();
            character.isInactive = false;
        }

    }
}
