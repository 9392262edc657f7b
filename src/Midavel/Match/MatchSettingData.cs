/*
 * Serializable match-wide constants: sizes for the goal, players and ball, a minimum deflect
 * power, an assist time, and three skill charge amounts that each default to 0.15.
 */
namespace Midavel.Match 
{
	using System;
	using UnityEngine;

	[Serializable]
	public class MatchSettingData
	{
		[SerializeField] public float goalSize = 0.5f;
		[SerializeField] public float playerSize = 0.3f;
		[SerializeField] public float ballSize = 0.3f;
		[SerializeField] public float deflectMinPower = 3f;
		[SerializeField] public float assistTime = 5;
		[SerializeField] public float skillChargeSteal = 0.15f;
		[SerializeField] public float skillChargeIntercept = 0.15f;
		[SerializeField] public float skillChargeTrick = 0.15f;
	}
}
