/*
 * Groups the answer option panels with their timer, and lets callers toggle every child layout
 * group and force the container to lay out again at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictOptionGroupPanel : UIBasePanel
	{
		// Fields
		public UIChemistryConflictOptionTimer optionTimer;

		[System.NonSerialized]
		public List<UIChemistryConflictOptionPanel> optionPanels = new List<UIChemistryConflictOptionPanel>();

		// Properties
		public RectTransform Container
		{
			get { return container; }
		}

		// Methods
		public void SetLayout ( bool enabled )
		{
			// This includes any layout group on this object itself, and by default skips children
			// that are inactive.
			LayoutGroup[] layouts = GetComponentsInChildren<LayoutGroup> ();

			foreach ( LayoutGroup layout in layouts )
			{
				layout.enabled = enabled;
			}
		}

		public void RebuildLayout ()
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate ( container );
		}
	}
}
