using UnityEngine;

/* 
 * Requires an object with at least this component: 
 * BezierPath motionPath = GetComponent<BezierPath>();
 */
public class BezierPath : MonoBehaviour
{
	public Vector3 startPosition;
	public Vector3 endPosition;

	public Vector3 tangentStart = Vector3.zero;
	public Vector3 tangentEnd = Vector3.zero;

	public Vector3 GetPositionAtPoint( float t )
	{
		Vector3 a = startPosition, d = endPosition;
		// The control points are the tangents added to the ends, so zero tangents give a straight
		// line.
		Vector3 b = startPosition + tangentStart, c = endPosition + tangentEnd;
		
		// Bezier formula - http://en.wikipedia.org/wiki/B%C3%A9zier_curve
		return ( -a + 3 * ( b - c ) + d ) * (t * t * t) +  ( 3 * ( a + c ) - 6 * b ) * (t * t) + 3 * ( b - a ) * t + a;
	}
	
	/// <summary>
	/// Approximates the length by summing precision straight segments between sample points. More
	/// points track curves more closely.
	/// </summary>
	public float GetPathLength(int precision = 10)
	{
		Vector3[] points = new Vector3[precision + 1];
		// For example, precision 10 gives a step of 0.1, so t runs 0, 0.1, … 1.
		float pieces = 1f/precision;
		
		for (int i = 0; i <= precision; ++i)
		{
			float t = i * pieces;
			Vector3 pos = GetPositionAtPoint(t);
			
			points[i] = pos;
		}
		
		float length = 0f;
		for (int j = 1; j < points.Length; ++j)
		{
			length += Vector3.Distance(points[j - 1], points[j]);
		}
		
		return length;
	}
}
