using UnityEngine;

/// <summary>
/// A row in the highscore table.
/// </summary>
public class HighscoreRow : MonoBehaviour
{
	/// <summary>
	/// The ranking.
	/// </summary>
	public OTTextSprite	posText;
	
	/// <summary>
	/// The nick.
	/// </summary>
	public OTTextSprite	nickText;
	
	/// <summary>
	/// The score.
	/// </summary>
	public OTTextSprite	scoreText;
}
