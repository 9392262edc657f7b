/*
 * State whose Startup fires the Idle3 trigger on the sibling DigestorCharacter's Animator.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class DigestorCharacterIdle3State : DigestorCharacterState
	{
		public override void Startup()
		{
			DigestorCharacter digestor = GetComponent<DigestorCharacter>();
			digestor.currentAnimator.SetTrigger("Idle3");
		}
	}
}
