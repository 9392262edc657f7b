/*
 * Maps an EaseEquationType value to one of the shared easing instances.
 */
using UnityEngine;

namespace	Mode
{
	public static class EaseEquationUtil
	{
		public static IEase GetEquation(EaseEquationType equationType)
		{
			switch(equationType)
			{
				case EaseEquationType.QUADRATIC_IN:
				return Quadratic.easeIn;
				case EaseEquationType.QUADRATIC_OUT:
				return Quadratic.easeOut;
				case EaseEquationType.BACK_IN:
				return Back.easeIn;
				case EaseEquationType.BACK_OUT:
				return Back.easeOut;
				case EaseEquationType.LINEAR:
				return Linear.easeNone;
			}

			// Any type without a case ends here; a null passed to SetEaseEquation would fail on
			// the next played frame.
			return null;
		}

	}
}
