/*
 * Idle state. Startup fires the Idle trigger and sets a wait of 2 to 3 seconds. With
 * autoTransition on, once the wait has passed, Update either renews the wait when
 * RandomUtil.GetValue(3f) is below 1 or hands over to Dancing or ScratchDecks on an even chance.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class DJGlubzCharacterIdleState : DJGlubzCharacterState
	{
		public bool autoTransition;

		private float passedTime;

		private float waitTime;

		public override void Startup()
		{
			base.Startup();
			djGlubzCharacter.currentAnimator.SetTrigger("Idle");
			waitTime = RandomUtil.GetRange(2f, 3f);
		}

		private void Update()
		{
			if (!autoTransition)
			{
				return;
			}
			passedTime += Time.deltaTime;
			// passedTime keeps counting from Startup, so a renewed wait of 2.5 reached after 2.8
			// seconds rolls again on the next frame.
			if (!(passedTime > waitTime))
			{
				return;
			}
			if (RandomUtil.GetValue(3f) < 1f)
			{
				waitTime = RandomUtil.GetRange(2f, 3f);
			}
			else if (RandomUtil.GetChance(0.5f))
			{
				djGlubzCharacter.SetDancing(autoTransition: true);
			}
			else
			{
				djGlubzCharacter.SetScratchDecks(autoTransition: true);
			}
		}
	}
}
