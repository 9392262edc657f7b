/*
 * Defends exactly like the balanced strategy by forwarding every Execute call to its own private
 * BalancedDefenseStrategy instance.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class ExtraDefenseStrategy : ICoachDefenseStrategy
    {
        ICoachDefenseStrategy balancedDefenseStrategy = new BalancedDefenseStrategy();

        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            balancedDefenseStrategy.Execute(behaviour, behaviourData);
        }
    }
}
