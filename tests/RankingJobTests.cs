/*
 * Runs the ranking screen against a local HTTP score server started per test: scores are seeded
 * over HTTP, the player's own score uploaded, the Ranking scene loaded and the table polled for.
 * Until mixes simulated frames with real sleeps because the server's answers arrive outside the
 * frames. Dispose stops the server before the base cleanup. Renaming, Escape, the nick prompt and
 * the share link are covered too.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The ranking screen and its share, against the score server stand-in.</summary>
public class RankingJobTests : GameTest
{
	HttpListener server;

	/// <summary>Starts the score server on a free loopback port and points the game at it.</summary>
	string StartServer()
	{
		// Binding to port 0 lets the system pick a free port; the probe is stopped so the HTTP
		// listener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server = ScoreServer.Start(url);
		Game.HighscoreService.Url = url;
		return url;
	}

	public override void Dispose()
	{
		server?.Stop();
		base.Dispose();
	}

	/// <summary>Runs frames until the condition holds, giving the background calls real time.</summary>
	static void Until(Func<bool> condition)
	{
		// Up to 250 rounds of one 0.02-second frame and 10 ms of real sleep, then the assertion
		// fails the test if the condition never held.
		for (int i = 0; i < 250 && !condition(); i++) { Run("wait 0.02"); System.Threading.Thread.Sleep(10); }
		Assert.True(condition());
	}

	static GameObject[] Rows => GameObject.FindGameObjectsWithTag("HighscoreRow");
	static string Nick => Find<OTTextSprite>("userNickText").text;

	[Fact]
	public void TheTableComesFromTheServerAndARenameGoesBackToIt()
	{
		string url = StartServer();
		using (var client = new System.Net.Http.HttpClient())
			for (int i = 0; i < 11; i++)
				client.PostAsync(url + "scores", new System.Net.Http.StringContent("{\"nick\":\"player" + i + "\",\"score\":" + i * 10 + ",\"duid\":\"device" + i + "\"}")).Wait();
		Game.UserDataManager.PlayerName = "me";
		Game.UserDataManager.UserDataList.Add(new UserDataManager.UserData(101, 55, 60));
		bool sent = false;
		Game.HighscoreService.UpdateScoreComplete += success => sent = success;
		Game.SendHighscore();
		Until(() => sent);
		Load("Ranking", "wait 0.02");
		Assert.Equal("me", Nick);
		Assert.Equal("55", Find<OTTextSprite>("userScoreText").text);
		// Of 12 entries only 10 rows show; the own 55 comes after 100, 90, 80, 70 and 60, so it is
		// sixth.
		Until(() => Rows.Length == 10);
		Assert.Equal(0f, Find<OTSprite>("refreshIcon").alpha);
		var own = Rows.Select(r => r.GetComponent<HighscoreRow>()).Single(r => r.nickText.text == "me");
		Assert.Equal(Color.yellow, own.nickText.tintColor);
		Assert.Equal("6.", own.posText.text);
		Assert.Equal("100", Rows.First().GetComponent<HighscoreRow>().scoreText.text);

		// Two backspaces clear "me"; the typed text then loses * and _ and is cut to 14
		// characters, giving "Anne7 - the.fi", stored when the tap outside the field at 50 50 ends
		// editing.
		Run("tap 690 1106", "wait 0.1", "type \\b\\bAnn*e_7 - the.first.of.them", "wait 0.05");
		Assert.Equal(0f, Find<OTTextSprite>("userNickText").alpha);
		Run("tap 50 50");
		Assert.Equal("Anne7 - the.fi", Game.UserDataManager.PlayerName);
		Until(() => Rows.Any(r => r.GetComponent<HighscoreRow>().nickText.text == "Anne7 - the.fi"));
		Restart();
		Assert.Equal("Anne7 - the.fi", Game.UserDataManager.PlayerName);
	}

	[Fact]
	public void EscapeCancelsARenameAndThenReturnsToTheMenu()
	{
		Game.UserDataManager.PlayerName = "me";
		// Escape drops the typed name and keeps "me"; a second Escape leaves for the menu.
		Load("Ranking", "tap 690 1106", "wait 0.1", "type other", "key Escape", "wait 0.1");
		Assert.Equal("me", Game.UserDataManager.PlayerName);
		Assert.Equal(1f, Find<OTTextSprite>("userNickText").alpha);
		Run("key Escape");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void WithTheServerDownTheSpinnerStillHides()
	{
		// With the server stopped, the spinner still hides and no rows appear.
		Game.HighscoreService.Url = StartServer();
		server.Stop();
		Load("Ranking", "wait 0.1");
		Until(() => Find<OTSprite>("refreshIcon").alpha == 0f);
		Assert.Empty(Rows);
	}

	[Fact]
	public void ArrivingWithThePromptOpensTheNameField()
	{
		Game.PromptEnterNick = true;
		// With PromptEnterNick set, the name field opens on arrival, and the flag is cleared once
		// the name is taken.
		Load("Ranking", "wait 0.1", "type Bob", "tap 50 50");
		Assert.Equal("Bob", Game.UserDataManager.PlayerName);
		Assert.False(Game.PromptEnterNick);
	}

	[Fact]
	public void ShareOpensAMailLinkFromTheRankingAndTheMenu()
	{
		Load("Ranking", "tap 690 1016");
		// The subject and body are built with Uri.EscapeDataString, so the printed mailto link
		// must match byte for byte.
		string link = "Application.OpenURL mailto:?subject=" + Uri.EscapeDataString(RankingController.shareTitle) + "&body=" + Uri.EscapeDataString(RankingController.shareMessage + " " + RankingController.shareUrl);
		Assert.True(Printed(link));
		Host.Lines.Clear();
		Load("MainMenu", "wait 1.5", "click MoreButton", "wait 0.5", "click MoreShareButton");
		Assert.True(Printed(link));
	}
}
