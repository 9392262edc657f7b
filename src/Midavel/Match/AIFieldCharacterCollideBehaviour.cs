/*
 * Makes a right defender on the player side, or a left defender on the opponent side, seek the
 * opposing team's counterpart defender every frame, sprinting unless the character is lazy. Any
 * other character, or one whose movement is locked, returns before steering.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Overrides Update directly rather than using the common pre/post update path.
    /// </summary>
    public class AIFieldCharacterCollideBehaviour : AISteeringFieldCharacterBehaviour
    {
        /// <summary>
        /// Fetched in Startup after the base setup.
        /// </summary>
        [NonSerialized] public FieldCharacter character;

        public override void Startup()
        {
            base.Startup();

            // Helpers...
            this.character = GetComponent<FieldCharacter>();
        }

        protected override void Update()
        {
            if (this.character.isMovementLocked)
            {
                return;
            }

            // The two cases mirror each other: the player side's right defender and the opponent
            // side's left defender are the only ones that act.
            bool followOpponentPositionRight = this.character.IsPlayerSide && this.character.positionType == MatchPositionType.RIGHT_DEFENDER;
            bool followOpponentPositionLeft = this.character.IsOpponentSide && this.character.positionType == MatchPositionType.LEFT_DEFENDER;
            bool followOpponentPosition = followOpponentPositionRight || followOpponentPositionLeft;
            if (followOpponentPosition)
            {
                // Get left/right find opponent's counter defender...
                Vector3 opponentDefenderPosition;
                if (followOpponentPositionRight)
                {
                    // The first LEFT_DEFENDER among the opponent field characters is the target;
                    // the branch below picks RIGHT_DEFENDER the same way.
                    FieldCharacter opponentLeftDefender = this.matchManager.GetTeamFieldCharacters(this.character.OpponentSideType).Find(x => x.positionType == MatchPositionType.LEFT_DEFENDER);
                    opponentDefenderPosition = opponentLeftDefender.currentPosition;
                }
                else
                {
                    FieldCharacter opponentRightDefender = this.matchManager.GetTeamFieldCharacters(this.character.OpponentSideType).Find(x => x.positionType == MatchPositionType.RIGHT_DEFENDER);
                    opponentDefenderPosition = opponentRightDefender.currentPosition;
                }

                this.SetTargetPosition(opponentDefenderPosition);
                this.seekSteeringBehaviour.targetPosition = opponentDefenderPosition;
                this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
                // Lazy characters keep sprint off while following.
                if (!this.character.IsLazy)
                {
                    this.character.SetSprintOn();
                }
                else
                {
                    this.character.SetSprintOff();
                }
            }
            else
            {
                return;
            }

            // Move towards opponent defender...
			this.weightedSteeringBehaviour.ClearForces();
			Vector3 characterSteering = this.weightedSteeringBehaviour.GetSteering(Vector3.zero);
			float turnFactor = this.character.CalculateTurnFactor(characterSteering, this.targetPosition);
			this.character.MoveTowardsSteerForce(characterSteering, turnFactor);
        }
    }
}
