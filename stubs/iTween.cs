// Stand-in for the iTween library's PointOnPath: a Catmull-Rom curve through the points, each of the n-1 segments an
// equal share of percent, so that k/(n-1) gives point k.
using UnityEngine;

public static class iTween
{
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int segments = path.Length - 1;
		float at = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Clamp01(percent) >= 1 ? segments - 1 : (int)at;
		float t = at - i;
		Vector3 p0 = path[i == 0 ? 0 : i - 1], p1 = path[i], p2 = path[i + 1], p3 = path[i + 2 > segments ? segments : i + 2];
		return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
	}
}
