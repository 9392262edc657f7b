/*
 * State whose Startup fires the Swallow trigger on the sibling DigestorCharacter's Animator.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class DigestorCharacterSwallowState : DigestorCharacterState
	{
		public override void Startup()
		{
			DigestorCharacter digestor = GetComponent<DigestorCharacter>();
			digestor.currentAnimator.SetTrigger("Swallow");
		}
	}
}
