/*
 * Plays the game through text commands and checks the scene and output they leave. GameTest's
 * helpers come first. Run feeds newline-separated commands to Program.Command and captures
 * everything printed, which tests search for lines such as "sound Woosh" or "vibrate". Menu starts
 * the game scene. Play goes on from the menu into play. Meet pushes an obstacle onto the bird, and
 * Die crashes into a pipe with a set score. Each test restarts through these helpers, and values
 * kept in PlayerPrefs, such as the high score, survive those restarts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Drives the start as a player does: its scene builder, its commands, its frames.
public abstract class GameTest : PrefsTest {
	protected static string Run(string commands) {
		// Console output is redirected for the whole batch, and the finally block restores it even
		// when a command throws, so later tests are not left writing into a dead buffer. Commands
		// such as "hold Z\nwait 0.5" run line by line.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			foreach (string line in commands.Split('\n')) Program.Command(line);
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	protected static void Menu() {
		Engine.Start(Scenes.Builder("game"), 1);
		// The second of frames puts tests at a known point in the menu intro, where the white logo
		// is still partly visible.
		Run("wait 1");
	}

	protected static void Play() {
		Menu();
		// Return leads to the instructions, and Z begins play from there.
		Run("press Return\npress Z");
	}

	protected static GameObject Find(string name) {
		// First throws when no active object has the name, so Find also works as an assertion.
		// Inactive copies, such as prefabs, whose activeInHierarchy is false, are skipped.
		return Engine.objects.First(g => g.name == name && g.activeInHierarchy);
	}

	protected static GameBehaviour.GameMode Mode { get { return GameBehaviour.instance.gameMode; } }
	protected static Transform Bird { get { return PtokBehaviour.instance.transform; } }

	// Moves the obstacle that holds the named part so that the part lies on the bird, then runs a frame.
	protected static string Meet(string part) {
		Transform t = Find(part).transform;
		// The parent is shifted by the gap between part and bird. For example, with the bird at
		// (0, 2) and the part at (5, 3), the obstacle moves by (-5, -1), so the part's parent must
		// be the obstacle.
		t.parent.position += Bird.position - t.position;
		return Run("wait 0.02");
	}

	protected static string Die(int points) {
		Play();
		// Points are set before the crash so that the game-over texts show them, and the extra
		// second runs before the tests read those texts.
		PointsBehaviour.instance.Points = points;
		return Meet("PipeTop") + Run("wait 1");
	}
}

public class GameTests : GameTest {
	/// <summary>
	/// After 4 s the splash is still up and after 6 s the menu shows. A click at 1.5 s brings the
	/// menu within 2 s, well before five seconds.
	/// </summary>
	[Fact]
	public void SplashLoadsTheGameAfterFiveSecondsOrAClick() {
		Program.Open("game");
		Run("wait 4");
		Assert.True(Find("Splash"));
		Run("wait 2");
		Assert.True(MainMenuLayerBehaviour.instance.activeSelf);

		Program.Open("game");
		Run("wait 1.5\nclick AnimatedObject\nwait 0.5");
		Assert.True(MainMenuLayerBehaviour.instance.activeSelf);
	}

	[Fact]
	public void MenuIntroRunsOnEachVisitTheBoardScrollsAndKeysAct() {
		Menu();
		Transform saga = Find("SagaObject").transform;
		Material white = Find("LogoWhite").renderer.material;
		Assert.InRange(white.color.a, 0.01f, 0.5f);
		Run("wait 1");
		Assert.Equal("LogoAnim", Find("LogoAnim").GetComponent<Animator>().state);
		Run("wait 0.5");
		Assert.InRange(saga.localScale.x, 1.01f, 5);
		Run("wait 0.5");
		Assert.Equal(0, white.color.a);
		Assert.Equal("LogoIdle", Find("LogoAnim").GetComponent<Animator>().state);
		Assert.Equal(Vector3.one, saga.localScale);
		Assert.Equal(1, saga.renderer.material.color.a);
		float offset = PlanszaBehaviour.instance.Offset;
		Run("wait 1");
		// In the menu the board scrolls one unit per second, checked to 3 decimals.
		Assert.Equal(offset - 1, PlanszaBehaviour.instance.Offset, 3);

		// Coming back from the high scores replays the intro, so the white logo is visible again
		// and the saga text is transparent.
		Run("click Highscores\nwait 1\npress Escape\nwait 0.1");
		Assert.InRange(white.color.a, 0.5f, 1);
		Assert.Equal(0, saga.renderer.material.color.a);

		Run("press Return");
		Assert.True(InstructionLayerBehaviour.instance.activeSelf);
		Assert.Equal("0", Find("Points").GetComponent<fgSpriteTextMesh>().Text);
		Assert.Equal(GameBehaviour.GameMode.Instructions, Mode);

		Menu();
		Run("click StartGame");
		Assert.True(HUDLayerBehaviour.instance.activeSelf);
		Menu();
		// Escape in the menu prints quit and sets Engine.quit.
		Assert.Contains("quit", Run("press Escape"));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void InstructionsStartPlayOnZOrAClick() {
		Menu();
		Run("press Return\npress Z");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		Assert.False(InstructionLayerBehaviour.instance.activeSelf);
		Menu();
		Run("press Return\nclick InstructionLayer");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
	}

	[Fact]
	public void HoldingZClimbsAndLoopsReleasingDives() {
		Play();
		float y = Bird.position.y;
		Run("hold Z\nwait 0.5");
		// 70 degrees after 0.5 s and 210 after 1.5 s give a steady 140 degrees per second of
		// turning while Z is held.
		Assert.Equal(70, Bird.rotation.eulerAngles.z, 0);
		Assert.True(Bird.position.y > y + 0.5f);
		Assert.True(Bird.GetComponent<Animator>().bools["Flapping"]);
		Run("wait 1");
		Assert.Equal(210, Bird.rotation.eulerAngles.z, 0);
		Run("release Z\nwait 1.5");
		Assert.InRange(Bird.rotation.eulerAngles.z, 250, 271);
		Assert.False(Bird.GetComponent<Animator>().bools["Flapping"]);
	}

	[Fact]
	public void AHeldTouchFlapsAndATouchOnTheDashButtonDashes() {
		Play();
		Run("touch Ptok\nwait 0.5\nuntouch");
		Assert.Equal(70, Bird.rotation.eulerAngles.z, 0);
		string output = Run("touch DashButton\nwait 0.02\nuntouch");
		Assert.Contains("sound Woosh\nvibrate", output);
	}

	[Fact]
	public void DashMovesTheBoardTwiceAsFastOnceAtATime() {
		Play();
		float offset = PlanszaBehaviour.instance.Offset;
		// Two X presses and a click give only one "sound Woosh", counted by splitting the output,
		// so a dash cannot restart while it runs. The bound 4 * 5 * 1.2 / 60 works out to 0.4
		// units of board movement.
		string output = Run("press X\npress X\nclick DashButton");
		Assert.Equal(1, output.Split("sound Woosh").Length - 1);
		Assert.Contains("vibrate", output);
		Assert.True(offset - PlanszaBehaviour.instance.Offset > 4 * 5 * 1.2f / 60);
		Assert.Contains("sound Woosh", Run("wait 1\nclick DashButton"));
	}

	[Fact]
	public void CandyGivesAPointStarsAndASound() {
		Play();
		string output = Meet("Candy");
		Assert.Equal(1, PointsBehaviour.instance.Points);
		Assert.Equal("1", Find("Points").GetComponent<fgSpriteTextMesh>().Text);
		Assert.Contains("sound Collect", output);
		// The stars are parented to the board so they scroll with it, and they are gone after 1.1
		// s.
		Assert.Equal(PlanszaBehaviour.instance.planszaObj, Find("Stars").transform.parent);
		Run("wait 1.1");
		Assert.DoesNotContain(Engine.objects, g => g.name == "Stars" && g.activeInHierarchy);
	}

	[Fact]
	public void ABrickWallBreaksWhenDashingAndKillsOtherwise() {
		Play();
		Run("press X");
		Assert.Contains("sound Bricks", Meet("Bricks"));
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		Assert.Equal(PlanszaBehaviour.instance.planszaObj, Find("BrickParticles").transform.parent);
		// Once 1.5 s have passed, the next wall the bird meets kills it instead of breaking.
		Run("wait 1.5");
		Meet("Bricks");
		Assert.Equal(GameBehaviour.GameMode.GameOver, Mode);
	}

	[Fact]
	public void APipeOrTheGroundKills() {
		Play();
		Vector3 at = Bird.position;
		string output = Meet("PipeBottom");
		Assert.Contains("sound Splash\nvibrate", output);
		Assert.Equal(GameBehaviour.GameMode.GameOver, Mode);
		Assert.False(Bird.gameObject.activeSelf);
		// The wreck appears at the bird's height, to one decimal.
		Assert.Equal(at.y, TruchloBehaviour.instance.transform.position.y, 1);
		Assert.True(GameOverLayerBehaviour.instance.activeSelf);
		Assert.False(HUDLayerBehaviour.instance.activeSelf);

		Play();
		// Five seconds without input also end in GameOver.
		Run("wait 5");
		Assert.Equal(GameBehaviour.GameMode.GameOver, Mode);
	}

	[Fact]
	public void ObstaclesThatLeaveOnTheLeftComeBackOnTheRight() {
		Play();
		PlanszaBehaviour plansza = PlanszaBehaviour.instance;
		Transform first = Enumerable.Range(0, plansza.transform.childCount).Select(plansza.transform.GetChild).OrderBy(t => t.localPosition.x).First();
		float length = plansza.length;
		// The leftmost obstacle is pushed off to the left. With x = 3 and width 2, Offset is -16,
		// so its right end lands at 3 + 2 - 16 = -11. The test then expects the board to grow by
		// 4, twelve obstacles to stay active and one to wait in a pool.
		plansza.Offset = -first.localPosition.x - 11 - first.GetComponent<ObstacleBehaviour>().width;
		Run("wait 0.02");
		Assert.Equal(length + 4, plansza.length);
		Assert.Equal(12, Enumerable.Range(0, plansza.transform.childCount).Count(i => plansza.transform.GetChild(i).gameObject.activeSelf));
		Assert.Equal(1, plansza.obstaclePools.Sum(p => p.Count));
	}

	[Fact]
	public void SpeedGrowsWithPointsUpToABound() {
		// Board movement in one 0.02 s frame at 0, 50, 100 and 1000 points. The ratios 1.4/1.2 ≈
		// 1.167 and 1.6/1.2 ≈ 1.333 follow, and 1000 points move no farther than 100.
		float[] moved = new[] { 0, 50, 100, 1000 }.Select(points => {
			Play();
			PointsBehaviour.instance.Points = points;
			float offset = PlanszaBehaviour.instance.Offset;
			Run("wait 0.02");
			return offset - PlanszaBehaviour.instance.Offset;
		}).ToArray();
		Assert.Equal(1.4f / 1.2f, moved[1] / moved[0], 3);
		Assert.Equal(1.6f / 1.2f, moved[2] / moved[0], 3);
		Assert.Equal(moved[2], moved[3]);
	}

	[Fact]
	public void FlyingFiftyBackReleasesTheDoge() {
		Play();
		// An Offset of 51 passes fifty. The next frame prints the kraken line, and a second later
		// the doge stands at y = 6.
		PlanszaBehaviour.instance.Offset = 51;
		Assert.Contains("release the kraken", Run("wait 0.02"));
		Run("wait 1");
		Assert.Equal(6, PtokBehaviour.instance.dogeObj.transform.position.y, 1);
	}

	[Fact]
	public void PauseResumesRestartsRatesAndLeaves() {
		Play();
		Run("press Escape\nwait 0.5");
		Assert.Equal(GameBehaviour.GameMode.Pause, Mode);
		Vector3 at = Bird.position;
		// While paused, the bird stays where it is for a whole second, and Return resumes play.
		Run("wait 1");
		Assert.Equal(at, Bird.position);
		Run("press Return");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		Run("press Escape\nwait 0.5\nclick Continue");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);

		PointsBehaviour.instance.Points = 4;
		// Restart resets the points, 4 here, to 0 and returns straight to play.
		Run("press Escape\nwait 0.5\nclick Restart");
		Assert.Equal(0, PointsBehaviour.instance.Points);
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		Assert.Contains("open URL http://play.google.com/store/apps/details?id=", Run("press Escape\nwait 0.5\nclick RateGame"));
		// Escape from the pause layer leads to the menu, with the bird hidden.
		Run("press Escape");
		Assert.Equal(GameBehaviour.GameMode.InMenu, Mode);
		Assert.True(MainMenuLayerBehaviour.instance.activeSelf);
		Assert.False(Bird.gameObject.activeSelf);
	}

	[Fact]
	public void GameOverShowsScoreAndKeepsTheBestAcrossStarts() {
		// The best score only rises: 3 is kept after 1 and replaced by 5, which is also stored
		// under "Highscore" in PlayerPrefs.
		Die(3);
		Assert.Equal("YOUR SCORE: 3", Find("Score").GetComponent<fgSpriteTextMesh>().Text);
		Assert.Equal("HIGHSCORE: 3", Find("HighScore").GetComponent<fgSpriteTextMesh>().Text);
		Die(1);
		Assert.Equal("HIGHSCORE: 3", Find("HighScore").GetComponent<fgSpriteTextMesh>().Text);
		Die(5);
		Assert.Equal("HIGHSCORE: 5", Find("HighScore").GetComponent<fgSpriteTextMesh>().Text);
		Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void GameOverButtonsAndKeys() {
		Die(0);
		// PostScore prints only the select sound and leaves the game-over layer up.
		Assert.Equal("sound Select\n", Run("click PostScore"));
		Assert.True(GameOverLayerBehaviour.instance.activeSelf);
		Assert.Contains("open URL", Run("click RateGame"));
		Run("press Return");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);
		Assert.True(Bird.gameObject.activeSelf);

		Die(0);
		Run("click Restart");
		Assert.Equal(GameBehaviour.GameMode.InGame, Mode);

		Die(0);
		// From game over, Escape goes to the menu, and a second Escape quits.
		Run("press Escape");
		Assert.Equal(GameBehaviour.GameMode.InMenu, Mode);
		Assert.Contains("quit", Run("press Escape"));
	}

	[Fact]
	public void AdsHideWhenPlayBeginsAndShowWhenItStops() {
		Menu();
		// The outputs are matched exactly: Return plays Select, starting play hides the ads, and
		// pausing shows them again.
		Assert.Equal("sound Select\nads hidden\n", Run("press Return\npress Z\nwait 0.1"));
		Assert.Equal("ads shown\n", Run("press Escape\nwait 0.1"));
	}

	[Fact]
	public void LayersSlideInFromAbove() {
		Play();
		Run("press Escape");
		Transform pause = PauseLayerBehaviour.instance.transform;
		// The pause layer starts 10 units up, is partway down after 0.1 s and rests at 0 within
		// 1.1 s.
		Assert.Equal(10, pause.localPosition.y);
		Run("wait 0.1");
		Assert.InRange(pause.localPosition.y, 1, 9);
		Run("wait 1");
		Assert.Equal(0, pause.localPosition.y, 2);
	}
}
