/*
 * State whose Startup fires the Intro trigger on the sibling DigestorCharacter's Animator.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class DigestorCharacterIntroState : DigestorCharacterState
	{
		public override void Startup()
		{
			DigestorCharacter digestor = GetComponent<DigestorCharacter>();
			digestor.currentAnimator.SetTrigger("Intro");
		}
	}
}
