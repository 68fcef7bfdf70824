/*
 * Shows the remaining time or ball count and a preview of the next ball, and warns as time runs
 * low. LevelController calls LocalUpdate every Normal frame, and the text is refreshed on each
 * call. At 5 seconds or less the first red overlay shows, and at 2 or less the second. tempValue
 * keeps the last text that raised a warning, so the counter punches once per new number rather
 * than every frame.
 */
using UnityEngine;

public class MonitorScripts : MonoBehaviour {
	
	public OTSprite ballPreview;
	public OTTextSprite timerCounter;
	public OTSprite texture;
	public GameObject red1Sprite;
	public GameObject red2Sprite;
	
	public LevelController.LevelType levelType;
	
	private string tempValue = string.Empty;
	
	public void StartMonitor()
	{
		ballPreview.alpha = 0.72f;
	}
	
	public void LocalUpdate(float levelTime)
	{
		string timerCountText = string.Empty;
		
		if(levelType == LevelController.LevelType.InTime)
		{
			// The cast truncates, so 4.9 s shows "4".
			timerCountText = ((int)levelTime).ToString();
		}
		else if(levelType == LevelController.LevelType.InCountBall){
			timerCountText = GameController.Instance.LevelController.countBalls.ToString();
		}
		
		ChangeTimerText(timerCountText);
		
		if(levelTime <= 2)
		{
			LastRedSprite(timerCountText);
		}
		else if(levelTime <= 5)
		{
			FirstRedSprite(timerCountText);
		}
		else
		{
			NormalSprite();
		}
	}
	
	public void ChangeFrameIndex(int frameIndex)
	{
		ballPreview.frameIndex = frameIndex;
	}
	
	public void ChangeTimerText(string timerCounterText)
	{
		timerCounter.text = timerCounterText;
	}
	
	/// <summary>
	/// tempValue is not cleared here. If time is added and then falls again, a warning repeats only
	/// for a number different from the last one warned.
	/// </summary>
	public void NormalSprite(){
		red1Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		red2Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
	}
	
	public void FirstRedSprite(string value)
	{
		if(!tempValue.Equals(value))
		{
			red1Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			red2Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			tempValue = value;
			PunchScaleCounter(0.4f);
		}
	}
	
	public void LastRedSprite(string value)
	{
		if(!tempValue.Equals(value))
		{
			red1Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			red2Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			tempValue = value;
			
			if(value.Equals("0"))
			{
				PunchScaleCounter(0.5f);
			}
			else
			{
				PunchScaleCounter(0.5f);
				
			}
			
		}
		
	}
	
	public void PunchScaleCounter(float scale)
	{
		iTween.PunchScale(timerCounter.gameObject, new Vector3(scale, scale, 1f), 0.3f);
	}
	
}
