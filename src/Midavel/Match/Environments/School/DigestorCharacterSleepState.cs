/*
 * State whose Startup fires the Sleep trigger on the sibling DigestorCharacter's Animator.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class DigestorCharacterSleepState : DigestorCharacterState
	{
		public override void Startup()
		{
			DigestorCharacter digestor = GetComponent<DigestorCharacter>();
			digestor.currentAnimator.SetTrigger("Sleep");
		}
	}
}
