/*
 * Helpers shared by the scenes: angles, the real-time clock, the screen scale, the closest point on
 * an iTween path and the ball colours.
 */
using UnityEngine;

public static class Utilities
{
	public static readonly Color GrayBallColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color BronzeBallColor = new Color(0.8f, 0.5f, 0.2f, 1f);
	public static readonly Vector3 ZeroZeroOne = new Vector3(0f, 0f, 1f);
	
	private static float lastRealTime;
	
	/// <summary>
	/// Real seconds since the last frame, also while the time scale is zero.
	/// </summary>
	public static float realDeltaTime { get; private set; }
	
	public static void UpdateRealTime()
	{
		realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	public static void ClearRealTime()
	{
		realDeltaTime = 0f;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Degrees from 0 to 360, counter-clockwise, of the direction from one point to the other.
	/// </summary>
	public static float RotateAngle(Vector2 from, Vector2 to)
	{
		float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
		return angle < 0f ? angle + 360f : angle;
	}
	
	/// <summary>
	/// Design units per screen pixel: the design is 1366 units high.
	/// </summary>
	public static float GetScreenScale()
	{
		return 1366f / Screen.height;
	}
	
	/// <summary>
	/// Samples the path every distanceInterval of its length and gives the sample nearest the point.
	/// </summary>
	public static void GetClosestPointOnPath(Vector3[] path, Vector3 point, float distanceInterval, out Vector3 closestPoint, out float traveledPercentage)
	{
		closestPoint = iTween.PointOnPath(path, 0f);
		traveledPercentage = 0f;
		for(float percent = 0f; percent <= 1f + distanceInterval / 2f; percent += distanceInterval)
		{
			Vector3 sample = iTween.PointOnPath(path, Mathf.Min(percent, 1f));
			if(Vector3.Distance(sample, point) < Vector3.Distance(closestPoint, point))
			{
				closestPoint = sample;
				traveledPercentage = Mathf.Min(percent, 1f);
			}
		}
	}
}
