/*
 * Talks to the online score server over HTTP. Both calls run in the background and complete through
 * their events, from whatever thread: the table (null on failure) and the upload's success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// Both calls post to Url followed by "scores", so Url must already end with a separator; a base
/// ending in "/api/" gives "/api/scores".
/// </summary>
public class HighscoreService
{
	public class ScoreItem
	{
		public string nick;
		public int score;
		public string duid;
	}
	
	/// <summary>
	/// ScoreItem holds public fields and no properties, and System.Text.Json serializes fields only
	/// with IncludeFields set.
	/// </summary>
	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
	/// <summary>
	/// One client with a 10-second timeout is shared by all requests.
	/// </summary>
	private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	
	public string Url;
	
	public event Action<List<ScoreItem>> DownloadScoresComplete;
	public event Action<bool> UpdateScoreComplete;
	
	public HighscoreService(string url)
	{
		Url = url;
	}
	
	public void DownloadScoresAsync()
	{
		string url = Url + "scores";
		Task.Run(async () =>
		{
			List<ScoreItem> scores = null;
			// A network error, a timeout or JSON that can't be read leaves scores null, and the
			// handler still runs, on a thread-pool thread rather than in the frame loop.
			try
			{
				scores = JsonSerializer.Deserialize<List<ScoreItem>>(await client.GetStringAsync(url), jsonOptions);
			}
			catch(Exception)
			{
			}
			if(DownloadScoresComplete != null)
			{
				DownloadScoresComplete(scores);
			}
		});
	}
	
	public void UpdateScoreAsync(string nick, int score)
	{
		// The item, device ID included, is built on the calling thread before the background task
		// starts.
		ScoreItem item = new ScoreItem { nick = nick, score = score, duid = SystemInfo.deviceUniqueIdentifier };
		string url = Url + "scores";
		Task.Run(async () =>
		{
			bool success = false;
			try
			{
				StringContent content = new StringContent(JsonSerializer.Serialize(item, jsonOptions), Encoding.UTF8, "application/json");
				// Only a 2xx status counts as success; an exception also leaves it false.
				success = (await client.PostAsync(url, content)).IsSuccessStatusCode;
			}
			catch(Exception)
			{
			}
			if(UpdateScoreComplete != null)
			{
				UpdateScoreComplete(success);
			}
		});
	}
}
