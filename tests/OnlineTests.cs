/*
 * Drives the menu, game-over and score-posting screens against a local score server, and checks
 * both what they show and what the server stores. Serve starts the server on a free loopback port
 * and publishes its address through WWW_PROXY; Dispose stops it. Post seeds scores through the
 * same two-step exchange the game uses: it fetches a token, then sends a payload encrypted with
 * the game's own Encrypt. Rows and Listed read the on-screen tables back as plain strings. Tests
 * that post before calling Serve get the game's error screens.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest, IDisposable {
	const string Scores = "http://solsano.pl/FlappingCandyBirdSaga/scores/";
	WebApplication server;

	// Starts the score server stand-in on a loopback port and points WWW at it.
	void Serve(string secret = null) {
		// A null secret removes the variable. PostingFailsWhenTheServerDoesNotAnswerOk passes a
		// different secret, and with it the game's post is refused.
		Environment.SetEnvironmentVariable("SCORE_SECRET", secret);
		// Port 0 lets the system pick a free port, so tests never compete for a fixed one. Logging
		// is set to None to keep it out of test output.
		server = ScoreServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default", "None" });
		server.StartAsync().Wait();
		// Urls holds the real bound port only after the start, which is why the address is
		// published last.
		Environment.SetEnvironmentVariable("WWW_PROXY", server.Urls.First());
	}

	public void Dispose() {
		// Tests that never started a server leave this null.
		if (server != null) server.StopAsync().Wait();
	}

	static void Post(string name, int points, int daysAgo) {
		// Each post needs a fresh token from initPost, and the payload is encrypted with that
		// token.
		string token = new WWW(Scores + "initPost/").text;
		WWWForm form = new WWWForm();
		// The payload is seconds|name|points, where seconds is Ticks / 10000000 because ticks are
		// 100 ns. daysAgo backdates it: 3 keeps a score out of the daily list but inside the
		// weekly one.
		form.AddField("data", PostScore2LayerBehaviour.Encrypt(DateTime.Now.AddDays(-daysAgo).Ticks / 10000000 + "|" + name + "|" + points, token));
		// The test fails at once if the server does not accept a seeded score.
		Assert.StartsWith("OK\n", new WWW(Scores + "post/", form).text);
	}

	static string Text(string name) {
		return Find(name).GetComponent<fgSpriteTextMesh>().Text;
	}

	static string[] Rows(Transform scoreBase) {
		// Each child of scoreBase is one row. Its own text holds the place and name, and its first
		// child holds the points, so a row reads like "1. bob 7".
		return Enumerable.Range(0, scoreBase.childCount).Select(i => scoreBase.GetChild(i)).Select(t => t.GetComponent<fgSpriteTextMesh>().Text + " " + t.GetChild(0).GetComponent<fgSpriteTextMesh>().Text).ToArray();
	}

	/// <summary>
	/// The highscores screen hangs its rows under the Header object.
	/// </summary>
	static string[] Listed { get { return Rows(Find("Header").transform); } }

	[Fact]
	public void HighscoresListEachPeriodBestFirstAndCycle() {
		Serve();
		// Two scores are from today, then one each from 3, 20 and 100 days ago, so each period
		// adds exactly one row: 2, 3, 4, then 5.
		Post("ann", 3, 0);
		Post("bob", 7, 0);
		Post("cid", 9, 3);
		Post("dan", 5, 20);
		Post("eve", 8, 100);
		Menu();
		Run("click Highscores");
		// The header shows the download state before any frame has waited.
		Assert.Equal("DOWNLOADING SCORES...", Text("Header"));
		Run("wait 0.02");
		Assert.Equal("DAILY SCORES:", Text("Header"));
		Assert.Equal(new[] { "1. bob 7", "2. ann 3" }, Listed);
		Assert.Equal(-1.15f, Find("Header").transform.GetChild(1).localPosition.y, 3);
		Run("wait 1\nclick Next\nwait 0.1");
		Assert.Equal("WEEKLY SCORES:", Text("Header"));
		Assert.Equal(new[] { "1. cid 9", "2. bob 7", "3. ann 3" }, Listed);
		// The third period reaches back past 20 days but not 100, so it adds only dan.
		Run("click Next\nwait 0.1");
		Assert.Equal(new[] { "1. cid 9", "2. bob 7", "3. dan 5", "4. ann 3" }, Listed);
		Run("click Next\nwait 0.1");
		Assert.Equal("ALLTIME SCORES:", Text("Header"));
		Assert.Equal(5, Listed.Length);
		// After all-time the list wraps back to daily.
		Run("click Next\nwait 0.1");
		Assert.Equal("DAILY SCORES:", Text("Header"));
		Assert.Equal(2, Listed.Length);
		Run("press Escape");
		Assert.True(MainMenuLayerBehaviour.instance.activeSelf);
	}

	[Fact]
	public void HighscoresShowAConnectionErrorAndStopAtALineWithoutTwoFields() {
		// No server runs yet, so the fetch fails and no rows are drawn.
		Menu();
		Run("click Highscores\nwait 0.1");
		Assert.Equal("Connection error!", Text("Header"));
		Assert.Empty(Listed);

		Serve();
		Post("top", 9, 0);
		// A name holding | gives a stored line with three fields. The list stops there, so low,
		// ranked after it, is never shown.
		Post("a|b", 5, 0);
		Post("low", 1, 0);
		// Next fetches again from the error screen once the server is up.
		Run("wait 1\nclick Next\nwait 0.1");
		Assert.Equal(new[] { "1. top 9" }, Listed);
	}

	[Fact]
	public void NameEntryTypesSwitchesCaseDeletesAndStopsAtTwentyLetters() {
		Die(2);
		// Letters start upper-case. Caps switches to lower-case, so B is typed as b and then
		// erased, leaving A and c.
		Run("click PostScore\nwait 1\nclick A\nclick Caps\nclick B\nclick Backspace\nclick C");
		Assert.Equal("YOUR NAME: Ac_", Text("YourName"));
		// Caps also relabels the keys in the current case.
		Assert.Equal(" b", Find("B").GetComponentInChildren<fgSpriteTextMesh>().Text);
		// Once Caps restores upper-case, 19 D presses add only 18, since the name stops at 20
		// letters (2 + 18).
		Run("click Caps\n" + string.Concat(Enumerable.Repeat("click D\n", 19)));
		Assert.Equal("YOUR NAME: Ac" + new string('D', 18) + "_", Text("YourName"));
		Run("press Escape");
		Assert.True(GameOverLayerBehaviour.instance.activeSelf);
	}

	[Fact]
	public void PostingFailsWithRetryThenPostsOnceAndTheNameIsKept() {
		Die(4);
		// The name is saved as the default before the post is tried, so it survives the failure.
		Run("click PostScore\nwait 1\nclick Z\nclick O\nclick Ok\npress Escape");
		Assert.Equal("ZO", PlayerPrefs.GetString("DefaultName"));
		Assert.True(PostScore2LayerBehaviour.instance.activeSelf);
		Assert.Equal("CONNECTION ERROR", Text("Message"));
		Assert.True(Find("Retry"));

		// Escape from the error goes back to name entry, which is filled from the saved name.
		Run("press Escape\nwait 1");
		Assert.Equal("YOUR NAME: ZO_", Text("YourName"));
		// This Ok fails as well, because the server starts only afterwards. Retry then sends the
		// post.
		Run("click Ok\nwait 1");
		Serve();
		Run("click Retry\npress Escape\nwait 0.1");
		// The all-time list holds exactly one ZO entry, so the failed attempts stored nothing.
		Assert.Equal("ZO|4\n", new WWW(Scores + "get/alltime").text);
		Assert.True(PostScoreResultLayerBehaviour.instance.activeSelf);
	}

	[Fact]
	public void PostingFailsWhenTheServerDoesNotAnswerOk() {
		// With this secret the server does not answer OK, so the game shows an error and nothing
		// is stored.
		Serve("another secret");
		Die(4);
		Run("click PostScore\nwait 1\nclick Ok\nwait 0.1");
		Assert.Equal("CONNECTION ERROR", Text("Message"));
		Assert.Equal("", new WWW(Scores + "get/alltime").text);
	}

	[Fact]
	public void ResultListsEachPeriodFlashesThePlayersRowAndItsButtonsAct() {
		Serve();
		// old falls outside the daily list but inside the third period, and best outranks the
		// player's 4.
		Post("old", 9, 20);
		Post("best", 6, 0);
		Die(4);
		Run("click PostScore\nwait 1\nclick M\nclick E\nclick Ok\nwait 0.1");
		PostScoreResultLayerBehaviour result = PostScoreResultLayerBehaviour.instance.GetComponent<PostScoreResultLayerBehaviour>();
		// scoreBases holds one table per period: index 0 is daily and index 2 reaches back past 20
		// days.
		Assert.Equal(new[] { "1. best 6", "2. ME 4" }, Rows(result.scoreBases[0]));
		Assert.Equal(new[] { "1. old 9", "2. best 6", "3. ME 4" }, Rows(result.scoreBases[2]));
		Assert.Equal("2. ME", result.scorePositions[0].GetComponent<fgSpriteTextMesh>().Text);
		Assert.Equal("3. ME", result.scorePositions[3].GetComponent<fgSpriteTextMesh>().Text);
		// The flash tints the row's material, and the points child must carry the same colour.
		Material row = result.scorePositions[3].renderer.material;
		Color before = row.color;
		Run("wait 0.02");
		Assert.NotEqual(before, row.color);
		Assert.Equal(row.color, result.scorePositions[3].GetChild(0).renderer.material.color);

		// Run returns what the engine logged, and RateGame logs that it opens a URL.
		Assert.Contains("open URL", Run("wait 1\nclick RateGame"));
		Run("click Restart");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		// A game started from Restart posts again, and Escape then leads all the way back to the
		// main menu.
		Die(1);
		Run("click PostScore\nwait 1\nclick Ok\nwait 0.1\npress Escape");
		Assert.Equal(GameBehaviour.GameMode.InMenu, Mode);
		Assert.True(MainMenuLayerBehaviour.instance.activeSelf);
	}
}
