/*
 * Extension methods on float for comparing within a tolerance, testing range membership, remapping
 * a value from one range to another, checking that a value is finite, and rounding to a step size.
 * The shorter Normalize overloads pass through to the full one with a 0 to 1 target range. The
 * offset form of RoundToNearest shifts the value, rounds it with the plain form, then shifts it
 * back.
 */
using UnityEngine;
public static class FloatExtensions {
	/// <summary>
	/// A distance exactly equal to tolerance still counts as equal.
	/// </summary>
	public static bool Equals(this float source, float other, float tolerance) {
		var distance = Mathf.Abs (source - other);
		return distance <= tolerance;
	}

	/// <summary>
	/// The bounds may be given in either order, because they are sorted into min and max first.
	/// </summary>
	public static bool IsBetweenExculusive(this float source, float a, float b) {
		var min = Mathf.Min (a, b);
		var max = Mathf.Max (a, b);
		return (source > min && source < max);
	}

	public static bool IsBetweenInclusive(this float source, float a, float b) {
		var min = Mathf.Min (a, b);
		var max = Mathf.Max (a, b);
		return (source >= min && source <= max);
	}

	public static float Normalize(this float source, float curMin, float curMax, float newMin, float newMax, bool clamp = false) {

		// Example: source 15, current range 0 to 10, new range 100 to 200 gives t = 1.5, so the
		// result is 200 when clamped and 250 when not. curMin must differ from curMax, or t is not
		// a finite number.
		if (clamp) return Mathf.Clamp(Mathf.Lerp(newMin,newMax,(source-curMin)/(curMax-curMin)), Mathf.Min(newMin,newMax), Mathf.Max(newMin,newMax));

		// do normalize
		return Mathf.LerpUnclamped(newMin, newMax, (source - curMin) / (curMax - curMin));
	}

	public static float Normalize(this float source, float curMin, float curMax, bool clamp = false) {
		return Normalize (source, curMin, curMax, 0F, 1F, clamp);
	}

	public static float Normalize(this float source, float curMax, bool clamp = false) {
		return Normalize (source, 0F, curMax, 0F, 1F, clamp);
	}

	public static bool IsReal(this float source) {
		return (!float.IsNaN (source) && !float.IsInfinity (source));
	}

	public static float RoundToNearest(this float source, float nearest) {
		// The value is scaled by 1/nearest, rounded with midpoints away from zero, then scaled
		// back. Example: nearest 0.25 gives 4, and 1.125 * 4 = 4.5 rounds to 5, so the result is
		// 1.25.
		var scaleFactor = Mathf.Pow (nearest, -1);
		var rounded = System.Math.Round (source * scaleFactor, System.MidpointRounding.AwayFromZero);
		return (float)(rounded / scaleFactor);
	}

	public static float RoundToNearest(this float source, float nearest, float zeroOffset) {
		// Only the remainder of zeroOffset within one step matters. Example: nearest 1 and
		// zeroOffset 0.5 turn 2.2 into 1.7, which rounds to 2 and then shifts back to 2.5.
		var frac = zeroOffset % nearest;
		var value = (source - frac).RoundToNearest (nearest);
		return value + frac;
	}
}
