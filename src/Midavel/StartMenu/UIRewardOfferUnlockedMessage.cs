/*
 * Fires the Unlock trigger on this object's Animator once, when the component starts.
 */
using UnityEngine;

namespace Midavel.StartMenu
{
	public class UIRewardOfferUnlockedMessage : MonoBehaviour
	{
		protected Animator currentAnimator;

		void Start()
		{
			currentAnimator = GetComponent<Animator>();
			currentAnimator.SetTrigger("Unlock");
		}
	}
}
