/*
 * A custom yield instruction that keeps a coroutine waiting until the controller next raises
 * BackgroundPress, then unsubscribes itself so it fires only once.
 */
using UnityEngine;

namespace Midavel.ChemistryConflictDev
{
	public class WaitForChemistryConflictBackgroundPressDev : CustomYieldInstruction
	{
		private bool isWaiting;

		public WaitForChemistryConflictBackgroundPressDev()
		{
			this.isWaiting = true;
			ChemistryConflictControllerDev.Instance.BackgroundPress += OnBackgroundPress;
		}

		private void OnBackgroundPress()
		{
			ChemistryConflictControllerDev.Instance.BackgroundPress -= OnBackgroundPress;
			this.isWaiting                      =  false;
		}

		public override bool keepWaiting => this.isWaiting;
	}
}
