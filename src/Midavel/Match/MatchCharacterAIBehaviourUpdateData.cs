/*
 * Holds the movement choices made for one AI steering update, which the condition helpers read and
 * change; the constructor and Reset set identical defaults.
 */
namespace Midavel.Match 
{
	public class MatchCharacterAIBehaviourUpdateData 
	{
		public float movementFactor;
		public bool shouldSprint;
		public bool shouldChargeKick;
		public bool useWallAvoid;
		public bool useCharacterAvoid;
		public bool isMoving;

		public MatchCharacterAIBehaviourUpdateData( bool isMoving )
		{
			this.isMoving = isMoving;

			shouldSprint = false;
			shouldChargeKick = false;
			useWallAvoid = true;
			useCharacterAvoid = true;
			movementFactor = 1.0f;
		}

		/// <summary>
		/// Restores the constructor defaults and returns this same instance, so one object can be
		/// reused for each update.
		/// </summary>
		public MatchCharacterAIBehaviourUpdateData Reset( bool isMoving )
		{
			this.isMoving = isMoving;

			shouldSprint = false;
			shouldChargeKick = false;
			useWallAvoid = true;
			useCharacterAvoid = true;
			movementFactor = 1.0f;

			return this;
		}
	}
}
