/*
 * Reads swipes while Active: a press and release that moved more than minSwipeDistance pixels is a
 * swipe in its main direction, reported for the release frame.
 */
using UnityEngine;

public class InputHelper
{
	private readonly float minSwipeDistance = 50f;
	private Vector2 pressPosition;
	
	public bool Active { get; set; }
	public bool Swiped { get; private set; }
	public Vector2 SwipeType { get; private set; }
	
	public void LocalUpdate()
	{
		Swiped = false;
		if(!Active)
		{
			return;
		}
		if(Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
		}
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 move = (Vector2)Input.mousePosition - pressPosition;
			if(move.magnitude > minSwipeDistance)
			{
				Swiped = true;
				if(Mathf.Abs(move.y) >= Mathf.Abs(move.x))
				{
					SwipeType = move.y > 0 ? Vector2.up : -Vector2.up;
				}
				else
				{
					SwipeType = move.x > 0 ? Vector2.right : -Vector2.right;
				}
			}
		}
	}
}
