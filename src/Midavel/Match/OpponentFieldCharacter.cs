/*
 * Chooses an opponent's default behaviour from its field role. Defenders and attackers get their
 * own behaviours, and any other role idles.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class OpponentFieldCharacter : FieldCharacter
	{
		public override void SetDefaultBehaviour()
		{
			switch (roleType)
			{
				case FieldRoleType.DEFENDER:
					SetBehaviourDefender();
					break;

				case FieldRoleType.ATTACKER:
					SetBehaviourAttackCharacterer();
					break;

				default:
					SetBehaviourIdle();
					break;
			}
		}
	}
}
