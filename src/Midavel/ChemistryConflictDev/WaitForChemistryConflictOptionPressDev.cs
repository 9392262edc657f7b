/*
 * Keeps a coroutine suspended until the controller's next OptionPress, raised by
 * InvokeOptionPress, then unsubscribes so its handler runs only once.
 */
using UnityEngine;

namespace Midavel.ChemistryConflictDev
{
	public class WaitForChemistryConflictOptionPressDev : CustomYieldInstruction
	{
		private bool isWaiting;

		public WaitForChemistryConflictOptionPressDev()
		{
			this.isWaiting = true;
			ChemistryConflictControllerDev.Instance.OptionPress += OnOptionPress;
		}

		private void OnOptionPress()
		{
			ChemistryConflictControllerDev.Instance.OptionPress -= OnOptionPress;
			this.isWaiting                      =  false;
		}

		public override bool keepWaiting => this.isWaiting;
	}
}
