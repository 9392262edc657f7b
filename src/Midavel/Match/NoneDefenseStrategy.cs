/*
 * Adds no defensive behaviour: Execute leaves behaviourData and all steering untouched.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class NoneDefenseStrategy : ICoachDefenseStrategy
    {
        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
        }
    }
}
