/*
 * Dancing state. Startup fires the Dancing trigger and sets a wait of 3 to 6 seconds. With
 * autoTransition on, once the wait has passed, Update either renews the wait when
 * RandomUtil.GetValue(3f) is below 1 or hands over to ScratchDecks or Idle on an even chance.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class DJGlubzCharacterDancingState : DJGlubzCharacterState
	{
		public bool autoTransition;

		private float passedTime;

		private float waitTime;

		public override void Startup()
		{
			base.Startup();
			djGlubzCharacter.currentAnimator.SetTrigger("Dancing");
			waitTime = RandomUtil.GetRange(3f, 6f);
		}

		private void Update()
		{
			if (!autoTransition)
			{
				return;
			}
			passedTime += Time.deltaTime;
			// passedTime is never reset, so a renewed waitTime only delays the next roll if it
			// exceeds the time already spent in this state.
			if (!(passedTime > waitTime))
			{
				return;
			}
			if (RandomUtil.GetValue(3f) < 1f)
			{
				waitTime = RandomUtil.GetRange(3f, 6f);
			}
			else if (RandomUtil.GetChance(0.5f))
			{
				djGlubzCharacter.SetScratchDecks(autoTransition: true);
			}
			else
			{
				djGlubzCharacter.SetIdle(autoTransition: true);
			}
		}
	}
}
