/*
 * Builds the ranking screen: it shows the player's name and total points, downloads the online
 * score table, draws up to ten rows and lets the player rename themselves through an IMGUI text
 * field. Service callbacks only store the table and set needCreateHighscores; GameUpdate then
 * builds the rows. A rename saves the name, clears the rows, shows the spinner and uploads the
 * score. The upload's completion starts a fresh download, so the list is rebuilt with the new
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingController : MonoBehaviour, IController
{
	private enum State
	{
		Normal,
		NickChange
	}

	public const string shareTitle = "Freddy";
	public const string shareMessage = "Beat my highscore in Freddy (available for Win8, WinRT and WP8)";
	public const string shareUrl = "http://freddy.example/ranking";
	
	public GUIStyle changeNickButtonStyle;
	public GUIStyle shareButtonStyle;
	public GUIStyle nickTextFieldStyle;
	public GUIStyle highscoreTextAreaStyle;

	public OTTextSprite userNickText;
	public OTTextSprite userScoreText;
	public OTTextSprite rankingText;
	
	public HighscoreRow highscoreRowPrefab;
	public UIButton menuButton;
	public RefreshIcon refreshIcon;
	
	private string newNick;
	/// <summary>
	/// Design-size font. Start copies it from the style because OnGUI overwrites the style's
	/// fontSize every frame with this value divided by the screen scale.
	/// </summary>
	private int nickTextFieldFontSize = 30;
	private readonly int maxTextFieldLength = 15;
	private readonly float listStartY = 190f;
	private readonly float listRowHeight = 80f;
	
	private State currentState;
	private int centerX;
	
	/// <summary>
	/// Set on entering nick change, so the first OnGUI pass focuses the field instead of treating
	/// its missing focus as the end of editing.
	/// </summary>
	private bool needFocus;
	
	private HighscoreService highscoreService;
	private int totalPoints;
	private bool needCreateHighscores;
	private List<HighscoreService.ScoreItem> scores;
	
	private void Start()
	{
		GameController.Instance.ReportController(this);
		
		// NickText a score
		userNickText.text = GameController.Instance.UserDataManager.PlayerName;
		totalPoints = GameController.Instance.UserDataManager.GetTotalPoints();
		userScoreText.text = totalPoints.ToString();

		nickTextFieldFontSize = nickTextFieldStyle.fontSize;
		
		float pixelWidth = OT.view.camera.pixelWidth * Utilities.GetScreenScale();
		// Right-aligns the 180-wide menu button: with a scaled width of 1280 pixels, x = (1280 -
		// 180) / 2 = 550.
		float x = (pixelWidth-180f)/2f;
		menuButton.transform.position = new Vector3(x,611f);
		menuButton.onClickButton += menuButton_onClickButton;
		
		highscoreService = GameController.Instance.HighscoreService;
		highscoreService.DownloadScoresComplete += highscoreService_DownloadScoresComplete;
		highscoreService.UpdateScoreComplete += highscoreService_UpdateScoreComplete;
		highscoreService.DownloadScoresAsync();
		
		iTween.MoveTo(rankingText.gameObject, iTween.Hash("x", 0f, "y", 560f, "time", 0.8f, "easetype", iTween.EaseType.easeOutBack));
		
		// Set by the summary after a chapter's last level, so the player is asked for a name.
		if (GameController.Instance.PromptEnterNick) {
			GameController.Instance.PromptEnterNick = false;
			ChangeStateToNickChange();
		}
	}

	void menuButton_onClickButton (GameObject sender)
	{
		ReturnToMainMenu();
	}
	
	/// <summary>
	/// Runs whether or not the upload succeeded, so the list is always downloaded again.
	/// </summary>
	void highscoreService_UpdateScoreComplete (bool success)
	{
		highscoreService.DownloadScoresAsync();
	}

	void highscoreService_DownloadScoresComplete (List<HighscoreService.ScoreItem> scoreTable)
	{
		needCreateHighscores = true;
		scores = scoreTable;
	}
	
	public void GameUpdate()
	{
		switch (currentState) {
		case State.Normal:
			if (Input.GetKeyUp(KeyCode.Escape)) {
				ReturnToMainMenu();
			}
			break;
		
		case State.NickChange:
			if (Input.GetKeyUp(KeyCode.Escape)) {
				ChangeStateToNormal();
			}
			break;
		}
		
		if (needCreateHighscores) {
			refreshIcon.Hide();
			CreateHighscoreList();
			needCreateHighscores = false;
		}
	}

	/// <summary>
	/// The service comes from GameController rather than this scene, so the handlers are removed
	/// before leaving to stop it calling back into this controller.
	/// </summary>
	private void ReturnToMainMenu()
	{
		highscoreService.DownloadScoresComplete -= highscoreService_DownloadScoresComplete;
		highscoreService.UpdateScoreComplete -= highscoreService_UpdateScoreComplete;
		GameController.Instance.SwitchScene("MainMenu", false);
	}
	
	private void OnGUI()
	{
		// set styles
		nickTextFieldStyle.fontSize = (int)(nickTextFieldFontSize / Utilities.GetScreenScale());
		
		centerX =  Screen.width / 2;
		
		// handle nickchange
		if (currentState == State.NickChange) {
			ShowNickTextField();

			// Once the field loses focus, for example from a tap elsewhere, the edit is committed;
			// Escape instead cancels without saving.
			if (GUI.GetNameOfFocusedControl() != "NickTextField") {
				if (needFocus) {
					GUI.FocusControl("NickTextField");
					needFocus = false;
				} else {
					ProcessNewNick();
				}
			}
		} else if (currentState == State.Normal) {
			DrawButtons();
		}
	}
	
	private void DrawButtons()
	{
		// change nick button
		Rect position = new Rect();
		position.width = 80f / Utilities.GetScreenScale();
		position.height = 80f / Utilities.GetScreenScale();
		position.x = centerX + 270f / Utilities.GetScreenScale();
		position.y = 220f / Utilities.GetScreenScale();
		
		// share button
		Rect sharePosition = new Rect();
		sharePosition.width = 80f / Utilities.GetScreenScale();
		sharePosition.height = 80f / Utilities.GetScreenScale();
		sharePosition.x = centerX + 270f / Utilities.GetScreenScale();
		sharePosition.y = 310f / Utilities.GetScreenScale();
		
		if (GUI.Button(position, string.Empty, changeNickButtonStyle)) {
			ChangeStateToNickChange();
		}
		
		if (GUI.Button(sharePosition, string.Empty, shareButtonStyle)) {
			GameController.Instance.Share(shareTitle, shareMessage, shareUrl);
		}
	}
	
	private void ShowNickTextField()
	{
		Rect position = new Rect();
		position.width = 500f / Utilities.GetScreenScale();
		position.height = 85f / Utilities.GetScreenScale();
		position.x = centerX - position.width / 2;
		position.y = 240f / Utilities.GetScreenScale();
		
		string text = string.Empty;
		int index = 0;
		// Filters newNick every frame down to digits, ASCII letters, space, hyphen and dot. The
		// index counts rejected characters too, and the loop stops once the index passes 15, so
		// only the first 16 typed characters are examined.
		foreach(char c in newNick) {
			if (index > maxTextFieldLength) break;
			if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ' || c == '-' || c == '.') {
				text += c;
			}
			index++;
		}
		
		GUI.SetNextControlName("NickTextField");
		newNick = GUI.TextField(position, text, nickTextFieldStyle);
	}
	
	private void ProcessNewNick()
	{
		newNick = newNick.Trim();
		
		// An empty or unchanged name leaves everything as it was and just closes the field.
		if (newNick.Length > 0 && newNick != GameController.Instance.UserDataManager.PlayerName) {
			GameController.Instance.UserDataManager.PlayerName = userNickText.text = newNick;
			GameController.Instance.UserDataManager.SaveSettings();
						
			ClearHighscoreList();
			refreshIcon.Show();
			highscoreService.UpdateScoreAsync(newNick, totalPoints);
		}
		
		ChangeStateToNormal();
	}
	
	private void ChangeStateToNickChange()
	{
		// Seeds the field with the shown name, and hides that label while the field is drawn over
		// a 0.4 black overlay.
		newNick = userNickText.text;
		GameController.Instance.BlackScreenObject.FadeInTo(0.4f, null, 2f);
		userNickText.alpha = 0f;		
		
		needFocus = true;
		currentState = State.NickChange;
	}
	
	private void ChangeStateToNormal()
	{
		GameController.Instance.BlackScreenObject.FadeOutTo(0f, null, 2f);
		userNickText.alpha = 1f;
		currentState = State.Normal;
	}
	
	private void ClearHighscoreList()
	{
		var rows = GameObject.FindGameObjectsWithTag("HighscoreRow");
		foreach(var row in rows) {
			Destroy(row);
		}
	}
	
	private void CreateHighscoreList()
	{
		if (scores != null) {
			// Draws at most ten rows, 80 units apart from y = 190: row 1 sits at 190 and row 10 at
			// -530. ClearHighscoreList finds rows by the HighscoreRow tag, so the prefab must
			// carry that tag.
			for (int i=0; i<10 && i < scores.Count; i++) {
				var highscoreRow = Instantiate(highscoreRowPrefab) as HighscoreRow;
				highscoreRow.posText.text = (i+1) + ".";
				highscoreRow.nickText.text = scores[i].nick;
				highscoreRow.scoreText.text = scores[i].score.ToString();
				
				highscoreRow.transform.position = new Vector3(highscoreRowPrefab.transform.position.x, listStartY - i * listRowHeight, highscoreRowPrefab.transform.position.z);
				
				// The row whose device id matches this device gets a yellow nick.
				if (SystemInfo.deviceUniqueIdentifier == scores[i].duid) {
					highscoreRow.nickText.tintColor = Color.yellow;
				}
			}
		}
	}
}
