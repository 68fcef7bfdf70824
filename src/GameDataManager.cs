/*
 * The game's data, read from Resources/GameData: chapters of levels with their music and medal
 * thresholds (percent of the level's points), the holiday levels, and the score server's address.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LevelData
{
	public int ID;
	public string Music;
	public int MinBronze;
	public int MinSilver;
	public int MinGold;
}

public class ChapterData
{
	public List<LevelData> LevelDataList = new List<LevelData>();
}

public class GameDataManager
{
	public enum RankingBall
	{
		Unranked,
		Bronze,
		Silver,
		Gold
	}
	
	public List<ChapterData> ChapterDataList { get; private set; }
	public List<LevelData> LevelDataList { get; private set; }
	public string HighscoreUrl;
	
	public GameDataManager()
	{
		ChapterDataList = new List<ChapterData>();
		LevelDataList = new List<LevelData>();
		
		XmlDocument document = new XmlDocument();
		document.LoadXml((Resources.Load("GameData") as TextAsset).text);
		HighscoreUrl = document.DocumentElement.GetAttribute("HighscoreUrl");
		
		foreach(XmlElement group in document.DocumentElement.ChildNodes)
		{
			ChapterData chapterData = new ChapterData();
			foreach(XmlElement level in group.ChildNodes)
			{
				LevelData levelData = new LevelData();
				levelData.ID = int.Parse(level.GetAttribute("ID"));
				levelData.Music = level.GetAttribute("Music");
				levelData.MinBronze = int.Parse(level.GetAttribute("MinBronze"));
				levelData.MinSilver = int.Parse(level.GetAttribute("MinSilver"));
				levelData.MinGold = int.Parse(level.GetAttribute("MinGold"));
				chapterData.LevelDataList.Add(levelData);
				LevelDataList.Add(levelData);
			}
			// Holiday levels are levels too, but belong to no chapter of the map.
			if(group.Name == "Chapter")
			{
				ChapterDataList.Add(chapterData);
			}
		}
	}
	
	/// <summary>
	/// The medal of a saved result, with the thresholds SummaryLayer uses.
	/// </summary>
	public RankingBall GetRankingBall(UserDataManager.UserData userData)
	{
		LevelData levelData = LevelDataList.Find(delegate(LevelData level){ return level.ID == userData.LevelID; });
		if(levelData == null || userData.Points <= 0)
		{
			return RankingBall.Unranked;
		}
		if(userData.Points >= (int)((levelData.MinGold / 100.0f) * userData.MaxPoints))
		{
			return RankingBall.Gold;
		}
		if(userData.Points >= (int)((levelData.MinSilver / 100.0f) * userData.MaxPoints))
		{
			return RankingBall.Silver;
		}
		if(userData.Points >= (int)((levelData.MinBronze / 100.0f) * userData.MaxPoints))
		{
			return RankingBall.Bronze;
		}
		return RankingBall.Unranked;
	}
}
