/*
 * Performs no offense: both decision methods leave the behaviour and update data untouched, so
 * this strategy gives a character no offensive steering or action.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class NoneOffenseStrategy : ICoachOffenseStrategy
    {
        public NoneOffenseStrategy()
        {
        }

        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
        }

        void ICoachOffenseStrategy.ExecuteWithoutBall (AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
        }
    }
}
