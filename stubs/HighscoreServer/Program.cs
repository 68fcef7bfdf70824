// Stand-in for the game's online score server: a console program that keeps the score table in memory.
// GET /scores gives the table best first; POST /scores with {nick, score, duid} replaces that device's entry.
// The address is the first argument, by default the one in src/Resources/GameData.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class ScoreServer
{
	public class Entry
	{
		public string nick;
		public int score;
		public string duid;
	}

	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

	public static void Main(string[] args)
	{
		var listener = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
		Console.WriteLine("Score server on " + listener.Prefixes.First() + "; Ctrl+C stops it.");
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}

	/// <summary>Starts serving on the address until the listener is stopped.</summary>
	public static HttpListener Start(string prefix)
	{
		var table = new List<Entry>();
		var listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context, table);
			}
		});
		return listener;
	}

	static void Answer(HttpListenerContext context, List<Entry> table)
	{
		var response = context.Response;
		string body = "";
		if (context.Request.Url.AbsolutePath != "/scores") response.StatusCode = 404;
		else if (context.Request.HttpMethod == "POST")
		{
			try
			{
				var entry = JsonSerializer.Deserialize<Entry>(new StreamReader(context.Request.InputStream).ReadToEnd(), json);
				lock (table) { table.RemoveAll(e => e.duid == entry.duid); table.Add(entry); }
			}
			catch (JsonException) { response.StatusCode = 400; }
		}
		else lock (table) body = JsonSerializer.Serialize(table.OrderByDescending(e => e.score).ToList(), json);
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		response.ContentType = "application/json";
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}
}
