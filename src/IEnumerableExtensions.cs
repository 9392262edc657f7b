/*
 * LINQ-style helpers for sequences that check uniqueness, check for all-null or all-non-null
 * items, apply predicates, and average Vector3 values. The parameterless None and All forms pass
 * the private IsNull and IsNotNull helpers as predicates. Both Average overloads accumulate a sum
 * and a count in a single pass, then divide.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public static class IEnumerableExtensions {
	public static bool IsUnique<T>(this IEnumerable<T> source)
	{
		if (source == null) {
			throw new ArgumentNullException("source");
		}
		// The source is enumerated twice, once for Distinct and once for Count, and items are
		// compared with the default equality comparer. A lazily built sequence is therefore
		// evaluated twice.
		return source.Distinct().Count() == source.Count();
	}

	/// <summary>
	/// This returns true when every item is null, and also for an empty sequence.
	/// </summary>
	public static bool None<T>(this IEnumerable<T> source)
	{
		return source.All(IsNull);
	}

	public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate) {
		if (source == null) {
			throw new ArgumentNullException("source");
		}
		return !source.Any<T>(predicate);
	}

	public static bool All<T>(this IEnumerable<T> source)
	{
		return source.All(IsNotNull);
	}

	/// <summary>
	/// The loop stops at the first item that fails the predicate. An empty sequence yields true.
	/// </summary>
	public static bool All<T>(this IEnumerable<T> source, Func<T, bool> predicate) {
		if (source == null) {
			throw new ArgumentNullException ("source");
		}
		foreach (T item in source) {
			if (!predicate (item)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Example: (0,0,0) and (2,4,6) sum to (2,4,6), and dividing by a count of 2 gives (1,2,3). An
	/// empty sequence returns Vector3.zero instead of throwing.
	/// </summary>
	public static Vector3 Average(this IEnumerable<Vector3> source) {
		if (source == null) {
			throw new System.NullReferenceException ("source");
		}
		Vector3 sum = Vector3.zero;
		long count = 0L;
		IEnumerator<Vector3> enumerator = source.GetEnumerator ();
		try {
			while (enumerator.MoveNext ()) {
				Vector3 current = enumerator.Current;
				sum += current;
				// The checked addition throws OverflowException rather than letting the count wrap
				// around.
				count = checked(count + 1L);
			}
		} finally {
			if (enumerator != null) {
				enumerator.Dispose ();
			}
		}
		if (count > 0L) {
			return sum / count;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// This works like the plain Average, except that each item is first mapped to a Vector3 by the
	/// selector.
	/// </summary>
	public static Vector3 Average<T>(this IEnumerable<T> source, Func<T, Vector3> selector) {
		if (source == null) {
			throw new System.NullReferenceException ("source");
		}
		Vector3 sum = Vector3.zero;
		long count = 0L;
		IEnumerator<T> enumerator = source.GetEnumerator ();
		try {
			while (enumerator.MoveNext ()) {
				T current = enumerator.Current;
				sum += selector (current);
				count = checked(count + 1L);
			}
		} finally {
			if (enumerator != null) {
				enumerator.Dispose ();
			}
		}
		if (count > 0L) {
			return sum / count;
		}
		return Vector3.zero;
	}

	private static bool IsNull<T>(T x)
	{
		return (x == null);
	}

	private static bool IsNotNull<T>(T x)
	{
		return (x != null);
	}
}
