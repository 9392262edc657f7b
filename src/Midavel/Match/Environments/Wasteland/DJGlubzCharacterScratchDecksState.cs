/*
 * Scratching state. Startup fires the ScratchDecks trigger and sets a wait of 3 to 6 seconds. With
 * autoTransition on, once the wait has passed, Update either renews the wait or hands over to
 * Dancing or Idle on an even chance.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class DJGlubzCharacterScratchDecksState : DJGlubzCharacterState
	{
		public bool autoTransition;

		private float passedTime;

		private float waitTime;

		private AudioChannel scratchDecksAudioChannel;

		public override void Startup()
		{
			base.Startup();
			djGlubzCharacter.currentAnimator.SetTrigger("ScratchDecks");
			waitTime = RandomUtil.GetRange(3f, 6f);
		}

		public void OnScratchDecks()
		{
		}

		private void Update()
		{
			if (!autoTransition)
			{
				return;
			}
			passedTime += Time.deltaTime;
			if (!(passedTime > waitTime))
			{
				return;
			}
			// The wait is renewed only when RandomUtil.GetValue(8f) is below 1, where the other DJ
			// states compare GetValue(3f).
			if (RandomUtil.GetValue(8f) < 1f)
			{
				waitTime = RandomUtil.GetRange(3f, 6f);
			}
			else if (RandomUtil.GetChance(0.5f))
			{
				djGlubzCharacter.SetDancing(autoTransition: true);
			}
			else
			{
				djGlubzCharacter.SetIdle(autoTransition: true);
			}
		}
	}
}
