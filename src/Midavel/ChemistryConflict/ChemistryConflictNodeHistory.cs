/*
 * Read-only record pairing a visited node with the chemistry value stored alongside it.
 */
using UnityEngine;

namespace Midavel.ChemistryConflict
{
public class ChemistryConflictNodeHistory {

	public readonly ChemistryConflictNodeData nodeData;
	public readonly float chemistryValue;
	
	public ChemistryConflictNodeHistory(ChemistryConflictNodeData nodeData, float chemistryValue)
	{
		this.nodeData = nodeData;
		this.chemistryValue = chemistryValue;
	}
}
}
