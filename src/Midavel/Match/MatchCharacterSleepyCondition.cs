/*
 * Adds nothing to MatchCharacterCondition; its behaviour is whatever the base class defines.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class MatchCharacterSleepyCondition : MatchCharacterCondition
	{
	}
}
