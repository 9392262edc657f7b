/*
 * A body state that fires the animator's Idle trigger when it starts.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match.Environments.Backstreet {
	public class GregoryCharacterIdleState : GregoryCharacterState
	{
		public override void Startup()
		{
			base.Startup();
			gregoryCharacter.currentAnimator.SetTrigger("Idle");
		}
	}
}
