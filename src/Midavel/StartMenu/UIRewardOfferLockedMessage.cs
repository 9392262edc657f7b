/*
 * Plays the Animator's Shake trigger each time the chest is pressed.
 */
using UnityEngine;

namespace Midavel.StartMenu
{
	public class UIRewardOfferLockedMessage : MonoBehaviour
	{
		protected Animator currentAnimator;

		void Start()
		{
			currentAnimator = GetComponent<Animator>();
		}

		public void OnChestPress()
		{
			currentAnimator.SetTrigger("Shake");
		}
	}
}
