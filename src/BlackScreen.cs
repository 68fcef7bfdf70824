/*
 * A full-screen black sprite kept across scenes. FadeInTo and FadeOutTo move its alpha to the target
 * over a time or at a speed per second, on real time, so fades run while the game is paused.
 */
using UnityEngine;

public class BlackScreen : MonoBehaviour
{
	public OTSprite sprite;
	
	private float targetAlpha;
	private float alphaSpeed;
	
	public static BlackScreen Create(GameObject owner)
	{
		GameObject blackScreenObject = new GameObject("BlackScreen");
		blackScreenObject.transform.parent = owner.transform;
		OTSprite blackSprite = blackScreenObject.AddComponent<OTSprite>();
		blackSprite.tintColor = Color.black;
		blackSprite.size = new Vector2(Screen.width, Screen.height) * Utilities.GetScreenScale();
		blackSprite.alpha = 0f;
		BlackScreen blackScreen = blackScreenObject.AddComponent<BlackScreen>();
		blackScreen.sprite = blackSprite;
		return blackScreen;
	}
	
	public void FadeInTo(float alpha, float? time = null, float? speed = null, int? depth = null)
	{
		FadeTo(alpha, time, speed, depth);
	}
	
	public void FadeOutTo(float alpha, float? time = null, float? speed = null, int? depth = null)
	{
		FadeTo(alpha, time, speed, depth);
	}
	
	/// <summary>
	/// Ends any fade with the screen clear.
	/// </summary>
	public void Clear()
	{
		sprite.alpha = targetAlpha = 0f;
	}
	
	private void FadeTo(float alpha, float? time, float? speed, int? depth)
	{
		targetAlpha = alpha;
		if(time.HasValue)
		{
			alphaSpeed = time.Value > 0f ? Mathf.Abs(alpha - sprite.alpha) / time.Value : float.MaxValue;
		}
		else
		{
			alphaSpeed = speed.HasValue ? speed.Value : float.MaxValue;
		}
		if(depth.HasValue)
		{
			sprite.depth = depth.Value;
		}
	}
	
	private void Update()
	{
		// GameController, on the parent object, updates the real-time clock earlier in the frame.
		float step = alphaSpeed * Utilities.realDeltaTime;
		if(Mathf.Abs(targetAlpha - sprite.alpha) <= step)
		{
			sprite.alpha = targetAlpha;
		}
		else
		{
			sprite.alpha += Mathf.Sign(targetAlpha - sprite.alpha) * step;
		}
	}
}
