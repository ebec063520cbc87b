/*
 * Stand-in for the game's score server: in memory, on ASP.NET Core's own web server.
 *   dotnet run --project stubs/ScoreServer -- --urls http://127.0.0.1:5080
 * The game's fixed score URLs reach it through the WWW_PROXY setting. Routes go by the end of the
 * request's path:
 *   GET  .../scores/get/today|week|month|alltime  a "name|score" line for each score posted in that
 *        period (today, the last 7 days, the last 30 days, all), best first
 *   GET  .../scores/initPost/  a fresh random token, remembered
 *   POST .../scores/post/  form field "data": "seconds|name|points" (the name may hold '|'), encrypted as the game's
 *        PostScore2LayerBehaviour.Encrypt does with a remembered token and the shared secret (the
 *        setting SCORE_SECRET, by default the game's placeholder). The answer is "OK", then for each
 *        period a "-" line, the new score's rank and a "rank|name|score" line for each score.
 * Anything else answers a line that is not OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class ScoreServer {
	class Score {
		public string Name;
		public int Points;
		public DateTime Posted;
	}

	static readonly string[] periods = { "today", "week", "month", "alltime" };

	public static void Main(string[] args) {
		Create(args).Run();
	}

	public static WebApplication Create(string[] args) {
		WebApplication app = WebApplication.CreateBuilder(args).Build();
		string secret = Environment.GetEnvironmentVariable("SCORE_SECRET") ?? "SECRET_PASS_PLACEHOLDER";
		List<Score> scores = new List<Score>();
		List<string> tokens = new List<string>();
		app.Run(async context => {
			string path = context.Request.Path.Value.TrimEnd('/');
			string period = path.Substring(path.LastIndexOf('/') + 1);
			string data = context.Request.HasFormContentType ? (await context.Request.ReadFormAsync())["data"].ToString() : "";
			string answer = "ERROR";
			lock (scores) {
				if (path.EndsWith("/scores/get/" + period) && periods.Contains(period)) {
					answer = string.Concat(InPeriod(scores, period).Select(s => s.Name + "|" + s.Points + "\n"));
				} else if (path.EndsWith("/scores/initPost")) {
					answer = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
					tokens.Add(answer);
				} else if (path.EndsWith("/scores/post") && HttpMethods.IsPost(context.Request.Method)) {
					Score score = tokens.Select(token => Read(data, token, secret)).FirstOrDefault(s => s != null);
					if (score != null) {
						scores.Add(score);
						StringBuilder result = new StringBuilder("OK\n");
						foreach (string p in periods) {
							List<Score> list = InPeriod(scores, p);
							result.Append("-\n" + (list.IndexOf(score) + 1) + "\n");
							for (int i = 0; i < list.Count; i++) result.Append((i + 1) + "|" + list[i].Name + "|" + list[i].Points + "\n");
						}
						answer = result.ToString();
					}
				}
			}
			await context.Response.WriteAsync(answer);
		});
		return app;
	}

	static List<Score> InPeriod(List<Score> scores, string period) {
		DateTime since = period == "today" ? DateTime.Today : period == "week" ? DateTime.Now.AddDays(-7) : period == "month" ? DateTime.Now.AddDays(-30) : DateTime.MinValue;
		return scores.Where(s => s.Posted >= since).OrderByDescending(s => s.Points).ToList();
	}

	// The score that the data holds when it was encrypted with this token, else null.
	static Score Read(string data, string token, string secret) {
		try {
			byte[] key = SHA256.HashData(Encoding.ASCII.GetBytes(token + secret));
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				string text = Encoding.ASCII.GetString(aes.DecryptCbc(Convert.FromBase64String(data), key.Take(16).ToArray()));
				int first = text.IndexOf('|'), last = text.LastIndexOf('|');
				long seconds;
				int points;
				if (first == last || !long.TryParse(text.Substring(0, first), out seconds) || !int.TryParse(text.Substring(last + 1), out points)) return null;
				return new Score { Name = text.Substring(first + 1, last - first - 1), Points = points, Posted = new DateTime(seconds * TimeSpan.TicksPerSecond) };
			}
		} catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException) {
			return null;
		}
	}
}
