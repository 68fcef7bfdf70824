/*
 * The player's saved data under Application.persistentDataPath: the settings, and the best result of
 * every played level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Setting SoundEffects or ChapterReached writes the settings file at once, while PlayerName is
/// only written by the next SaveSettings; results go to disk only when Save is called.
/// </summary>
public class UserDataManager
{
	public class UserData
	{
		public int LevelID;
		public int Points;
		public int MaxPoints;
		
		public UserData(int levelId, int points, int maxPoints)
		{
			LevelID = levelId;
			Points = points;
			MaxPoints = maxPoints;
		}
	}
	
	private const string settingsFile = "settings.txt";
	private const string userDataFile = "userdata.txt";
	
	private bool soundEffects = true;
	private int chapterReached;
	
	public string PlayerName { get; set; }
	
	public bool SoundEffects
	{
		get { return soundEffects; }
		set { soundEffects = value; SaveSettings(); }
	}
	
	public int ChapterReached
	{
		get { return chapterReached; }
		set { chapterReached = value; SaveSettings(); }
	}
	
	public List<UserData> UserDataList { get; private set; }
	
	public UserDataManager()
	{
		// Before Load, or when no settings file exists, the name is empty and the other settings
		// keep their defaults.
		PlayerName = string.Empty;
		UserDataList = new List<UserData>();
	}
	
	private static string PathOf(string file)
	{
		return Path.Combine(Application.persistentDataPath, file);
	}
	
	public void Load()
	{
		if(File.Exists(PathOf(settingsFile)))
		{
			string[] lines = File.ReadAllLines(PathOf(settingsFile));
			// The lines are read in the order SaveSettings writes them: name, sound flag, chapter.
			PlayerName = lines[0];
			soundEffects = bool.Parse(lines[1]);
			chapterReached = int.Parse(lines[2]);
		}
		if(File.Exists(PathOf(userDataFile)))
		{
			foreach(string line in File.ReadAllLines(PathOf(userDataFile)))
			{
				// Each line holds "levelId;points;maxPoints", so "12;450;600" means level 12, 450
				// of 600 points.
				string[] fields = line.Split(';');
				UserDataList.Add(new UserData(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2])));
			}
		}
	}
	
	public void SaveSettings()
	{
		// The directory is created first, so the first save on a new device can write its file.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(PathOf(settingsFile), new string[] { PlayerName, soundEffects.ToString(), chapterReached.ToString() });
	}
	
	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		List<string> lines = new List<string>();
		foreach(UserData userData in UserDataList)
		{
			lines.Add(userData.LevelID + ";" + userData.Points + ";" + userData.MaxPoints);
		}
		File.WriteAllLines(PathOf(userDataFile), lines);
	}
	
	public UserData GetUserData(int levelId)
	{
		// Returns the first result for the level, or null if there is none.
		return UserDataList.Find(delegate(UserData userData){ return userData.LevelID == levelId; });
	}
	
	public int GetTotalPoints()
	{
		int total = 0;
		foreach(UserData userData in UserDataList)
		{
			total += userData.Points;
		}
		return total;
	}
	
	/// <summary>
	/// The index of the chapter's first level without a medal: that level and those before it are open.
	/// </summary>
	public int GetLevelReached(ChapterData chapterData)
	{
		GameDataManager gameDataManager = GameController.Instance.GameDataManager;
		// If the first level of a chapter has a medal and the second has no result, the method
		// returns 1; when every level has a medal it returns the count, which opens all of them.
		for(int i = 0; i < chapterData.LevelDataList.Count; i++)
		{
			UserData userData = GetUserData(chapterData.LevelDataList[i].ID);
			if(userData == null || gameDataManager.GetRankingBall(userData) == GameDataManager.RankingBall.Unranked)
			{
				return i;
			}
		}
		return chapterData.LevelDataList.Count;
	}
}
