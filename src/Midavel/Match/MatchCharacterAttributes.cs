/*
 * Serializable per-character attributes. Each setter stores an integer rating and turns it into a
 * float factor by linear interpolation between that attribute's MIN and MAX constants, with the
 * formula mapping a rating of 1 to MIN and 4 to MAX.
 */
using UnityEngine;

namespace Midavel.Match
{
	using System;

	[Serializable]
	public class MatchCharacterAttributes
	{
		public const float MIN_SPEED_FACTOR = 0.82f;
		public const float MAX_SPEED_FACTOR = 0.87f;

		public const float MIN_STAMINA_FACTOR = 0.6f;
		public const float MAX_STAMINA_FACTOR = 1.6f;

		public const float MIN_TACKLE_FACTOR = 0.6f;
		public const float MAX_TACKLE_FACTOR = 1.6f;

		public const float MIN_TRICK_FACTOR = 0.6f;
		public const float MAX_TRICK_FACTOR = 1.6f;
		public const float MIN_ACCURACY_FACTOR = 0.6f;
		public const float MAX_ACCURACY_FACTOR = 1.6f;

		public const int MAX_ATTRIBUTE_VALUE = 4;

		//raw values setting
		public int speedValue;
		public int staminaValue;
		public int tackleValue;
		public int trickValue;
		public int accuracyValue;

		//evaluated values
		//speed
		public float moveSpeed = 1f;

		public float turnSpeed = 1f;

		//tricks
		public float tricks = 1f;

		//tackle
		public float tackle = 1f;

		//stamina :acceleration
		public float stamina = 1f;

		public float accuracy = 1f;

		//fitness :exhaustion
		public float fitness = 1f;

		//recovery
		public float recovery = 1f;

		public float threatValue = 1f;

		//skill
		public float skillTimeFactor = 1f;

		public float skillChargeFactor = 1f;
		public bool skillAllowed = true;

		public void SetSpeed( int amount )
		{
			speedValue = amount;

			// (amount - 1) / 3 maps 1..4 onto 0..1 with no clamping: amount 1 gives 0.82, 4 gives
			// 0.87, 2 gives about 0.837, and 0 extrapolates below the minimum to about 0.803.
			var speedFactor = ( MAX_SPEED_FACTOR - MIN_SPEED_FACTOR ) * ( ( amount - 1 ) / 3f );

			// One factor drives both move speed and turn speed.
			turnSpeed = moveSpeed = MIN_SPEED_FACTOR + speedFactor;
		}

		public void SetStamina( int amount )
		{
			staminaValue = amount;

			// Same mapping over 0.6..1.6: amount 3 gives 0.6 + 1.0 * 2/3, about 1.267.
			var staminaFactor = ( MAX_STAMINA_FACTOR - MIN_STAMINA_FACTOR ) * ( ( amount - 1 ) / 3f );

			stamina = MIN_STAMINA_FACTOR + staminaFactor;
		}

		public void SetTackle( int amount )
		{
			tackleValue = amount;

			var factor = ( MAX_TACKLE_FACTOR - MIN_TACKLE_FACTOR ) * ( ( amount - 1 ) / 3f );

			tackle = MIN_TACKLE_FACTOR + factor;
		}

		public void SetTrick( int amount )
		{
			trickValue = amount;

			var factor = ( MAX_TRICK_FACTOR - MIN_TRICK_FACTOR ) * ( ( amount - 1 ) / 3f );

			tricks = MIN_TRICK_FACTOR + factor;
		}

		public void SetAccuracy( int amount )
		{
			accuracyValue = amount;

			var factor = ( MAX_ACCURACY_FACTOR - MIN_ACCURACY_FACTOR ) * ( ( amount - 1 ) / 3f );

			accuracy = MIN_ACCURACY_FACTOR + factor;
		}
	}
}
