using System;
using UnityEngine;

/// <summary>
/// Set of helper methods to carry out some maths calculations
/// </summary>
public static class PPGeometry
{
	/// <summary>
	/// Intersects the ray with parameter P1+t*d1 with ray P2+t*d2.
	/// </summary>
	/// <returns><c>true</c>, if both rays intersect, <c>false</c> otherwise.</returns>
	/// <param name="p1">Starting point of ray1.</param>
	/// <param name="d1">Direction of ray1.</param>
	/// <param name="p2">Starting point of ray2.</param>
	/// <param name="d2">Direction of ray2.</param>
	/// <param name="t1">Out parameter t1.</param>
	/// <param name="t2">Out parameter t2.</param>
	public static bool IntersectRays2D(Vector2 p1, Vector2 d1, Vector2 p2, Vector2 d2, out float t1, out float t2)
	{
		float d1x = d1.x;
		float d1y = d1.y;
		float d2x = d2.x;
		float d2y = d2.y;

		// This is the 2D cross product d1 x d2; it is zero when the rays are parallel or a
		// direction is zero.
		float det = -d2x * d1y + d1x * d2y;

		// Single.Epsilon is the smallest denormal, so near-parallel rays still pass and can give
		// very large t values.
		if (Mathf.Abs(det) <= Single.Epsilon)
		{
			t1 = 0f;
			t2 = 0f;
			return false;
		}

		// Found by solving p1 + t1*d1 = p2 + t2*d2 with Cramer's rule. For example, p1=(0,0),
		// d1=(1,0), p2=(2,-1) and d2=(0,1) give det=1, t1=2 and t2=1.
		t1 = (d2x * (p1.y - p2.y) - d2y * (p1.x - p2.x)) / det;
		t2 = (-d1y * (p1.x - p2.x) + d1x * (p1.y - p2.y)) / det;

		return true;
	}

	/// <summary>
	/// Intersects the ray with parameter p1+t*d1 with rectangle.
	/// </summary>
	/// <returns><c>true</c>, if ray with rectangle intersect, <c>false</c> otherwise.</returns>
	/// <param name="p1">Starting point of ray.</param>
	/// <param name="d1">Direction of ray.</param>
	/// <param name="rect">Rectangle.</param>
	/// <param name="t">Furthest away parameter t1 that describes intersection point.</param>
	public static bool IntersectRayRect2D(Vector2 p1, Vector2 d1, Rect rect, out float t)
	{
		// Edges are tested as segments starting at a corner with length equal to the side, so a u2
		// from 0 to 1 lies on that edge.
		bool ret = false;
		t = 0f;        

		float u1;
		float u2;        

		// Test bottom
		if (IntersectRays2D(p1, d1, new Vector2(rect.xMin, rect.yMin), new Vector3(rect.width, 0f), out u1, out u2))
		{
			// Only points in front of the ray (u1 >= 0) count; keeping the largest u1 gives the
			// far hit, which is the exit point when p1 is inside the rectangle.
			if (u1 >= 0f && u2 >= 0f && u2 <= 1f)
			{
				if (ret == false || u1 > t)
				{
					t = u1;
					ret = true;
				}
			}
		}

		// Test right
		if (IntersectRays2D(p1, d1, new Vector2(rect.xMax, rect.yMin), new Vector3(0f, rect.height), out u1, out u2))
		{
			if (u1 >= 0f && u2 >= 0f && u2 <= 1f)
			{
				if (ret == false || u1 > t)
				{
					t = u1;
					ret = true;
				}
			}
		}

		// Test top
		if (IntersectRays2D(p1, d1, new Vector2(rect.xMax, rect.yMax), new Vector3(-rect.width, 0f), out u1, out u2))
		{
			if (u1 >= 0f && u2 >= 0f && u2 <= 1f)
			{
				if (ret == false || u1 > t)
				{
					t = u1;
					ret = true;
				}
			}
		}

		// Test left
		if (IntersectRays2D(p1, d1, new Vector2(rect.xMin, rect.yMax), new Vector3(0f, -rect.height), out u1, out u2))
		{
			if (u1 >= 0f && u2 >= 0f && u2 <= 1f)
			{
				if (ret == false || u1 > t)
				{
					t = u1;
					ret = true;
				}
			}
		}

		// Returns false for a zero direction or when the rectangle is entirely behind the ray; t
		// is then 0.
		return ret;
	}
}
