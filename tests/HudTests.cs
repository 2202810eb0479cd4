using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	/// <summary>
	/// Counts "&lt;hero&gt;" entries among the strings drawn in the last frame. An unlocked game
	/// starts with 3.
	/// </summary>
	static int Heroes() { return GUI.drawn.Count(s => s == "<hero>"); }

	static bool Shows(string start) { return GUI.drawn.Any(s => s.StartsWith(start)); }

	[Fact]
	public void ALostBallCostsALifeAndParksANewBall()
	{
		Play.Start("Game", RuntimePlatform.LinuxPlayer, () => GUIAbout.unlocked = true);
		Play.Frames(10);
		Assert.Equal(3, Heroes());

		// Destroying the ball counts as losing it. lives becomes 3 while the icons drop from 3 to
		// 2, so one fewer icon is drawn than lives holds.
		Object.Destroy(GameObject.Find("Ball(Clone)"));
		Assert.True(Play.Until(() => GUISettingss.lives == 3, 2));
		Play.Frames(2);
		Assert.True(GUISettingss.isStarting);
		// The replacement ball is parked: isStarting is set and the ball is parented to HONGO.
		Assert.Equal("HONGO", GameObject.Find("Ball(Clone)").transform.parent.gameObject.name);
		Assert.Equal(2, Heroes());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InstructionsByControlModeUntilAKeyThenLevelScoreBannerAndChomp()
	{
		Play.Start("Game");
		Play.Frames(2);
		// The keyboard instructions show first. Switching mouseControl changes the text on the
		// next frame.
		Assert.True(Shows("Walk the gnome with the left and right arrows"));
		Assert.Contains("<instructions>", GUI.drawn);
		GUISettingss.mouseControl = true;
		Play.Frames(1);
		Assert.True(Shows("Move the mouse and the gnome follows the pointer"));
		// Pressing any key, here x, dismisses the instructions. The Level and Score lines are
		// drawn in their place.
		Input.Press("x");
		Play.Frames(1);
		Input.Release("x");
		Play.Frames(1);
		Assert.False(Shows("Move the mouse"));
		Assert.DoesNotContain("<instructions>", GUI.drawn);
		Assert.Contains("Level: 1", GUI.drawn);
		Assert.Contains("Score: 0", GUI.drawn);

		// Setting isNewLevel draws the level banner. SetChomp at the screen centre draws the chomp
		// overlay, which is gone within ten frames.
		GUISettingss.isNewLevel = true;
		Play.Find<GameGUI>("GUI").SetChomp(new Vector2(640, 360));
		Play.Frames(1);
		Assert.Contains("Entering Level 1", GUI.drawn);
		Assert.Contains("<chomp>", GUI.drawn);
		Play.Frames(10);
		Assert.DoesNotContain("<chomp>", GUI.drawn);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnMobileTouchInstructionsAndButtonsShowAndRelaxModeHidesLevelAndScore()
	{
		// On Android the touch text replaces the keyboard and mouse text even with mouseControl
		// set.
		Play.Start("Game", RuntimePlatform.Android);
		GUISettingss.mouseControl = true;
		// Relax mode removes the Level and Score lines.
		GUISettingss.relaxMode = true;
		Play.Frames(2);
		Assert.True(Shows("Touch the left or right side of the screen"));
		Assert.Contains("<leftButton>", GUI.drawn);
		Assert.Contains("<rightButton>", GUI.drawn);
		Assert.False(Shows("Level:"));
		Assert.False(Shows("Score:"));
		// Clearing showControls hides both touch buttons on the next frame.
		GUISettingss.showControls = false;
		Play.Frames(1);
		Assert.DoesNotContain("<leftButton>", GUI.drawn);
		Assert.DoesNotContain("<rightButton>", GUI.drawn);
		// A touch followed by a lift dismisses the touch instructions.
		Input.SetTouch(100, 100);
		Play.Frames(1);
		Input.Lift();
		Play.Frames(1);
		Assert.False(Shows("Touch the left or right side of the screen"));
		Assert.Empty(Host.errors);
	}
}

public class HudGameOverTests
{
	[Fact]
	public void LockedTheFirstLostBallEndsTheGame()
	{
		// No setup is passed, so the game is locked and a single lost ball draws Game Over with
		// lives at 0.
		Play.Start("Game");
		Play.Frames(10);
		GUISettingss.score = 120;
		Object.Destroy(GameObject.Find("Ball(Clone)"));
		Assert.True(Play.Until(() => GUI.drawn.Contains("Game Over"), 2));
		Assert.Equal(0, GUISettingss.lives);
		// Within 3.5 s the game moves to the About scene, and the score of 120 has been reset to
		// 0.
		Assert.True(Play.Until(() => Application.loadedLevelName == "About", 3.5f));
		Assert.Equal(0, GUISettingss.score);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UnlockedTheGameEndsAtNoLivesThenScoresUnlessRelaxed()
	{
		// Both passes run in one test. Play.Start restores every static, so the relax setting from
		// the first pass does not carry into the second.
		foreach (bool relax in new[] { false, true })
		{
			Play.Start("Game", RuntimePlatform.LinuxPlayer, () => { GUISettingss.horSize = 0; GUIAbout.unlocked = true; GUISettingss.relaxMode = relax; });
			Play.Frames(10);
			GUISettingss.score = 120;
			// Four losses take lives from 3 down to 0, and Game Over is drawn only after the
			// fourth.
			for (int lives = 3; lives >= 0; lives--)
			{
				Assert.DoesNotContain("Game Over", GUI.drawn);
				Object.Destroy(GameObject.Find("Ball(Clone)"));
				Assert.True(Play.Until(() => GUISettingss.lives == lives, 2));
				Play.Frames(2);
			}
			Assert.Contains("Game Over", GUI.drawn);
			// After the last loss no new ball is spawned.
			Assert.Null(GameObject.Find("Ball(Clone)"));
			Play.Frames(200);
			// After 200 frames a normal game has moved to Scores, while relax mode stays in Game.
			// The score survives in both cases.
			Assert.Equal(relax ? "Game" : "Scores", Application.loadedLevelName);
			Assert.NotEqual(0, GUISettingss.score);
			Assert.Empty(Host.errors);
		}
	}
}

public class HudKoinTests
{
	[Fact]
	public void TheFirstLostBallAsksTheKoinRegisterWhichRefuses()
	{
		var server = Play.Server(Path.Combine(Play.Home, "koins.log"));
		try
		{
			Play.Start("Game");
			// The koin count is set after the scene starts and is unchanged after ten frames, so
			// only the lost ball triggers the request.
			GUIAbout.koins = 3;
			Play.Frames(10);
			Assert.Equal(3, GUIAbout.koins);
			Object.Destroy(GameObject.Find("Ball(Clone)"));
			Assert.True(Play.Until(() => GUIAbout.koins == 0, 3));
			Assert.False(GUIAbout.coincharged);
			Assert.DoesNotContain("Koin", Play.Sounds);
			Assert.Empty(Host.errors);
		}
		finally { server.Kill(); server.WaitForExit(); }
	}
}

public class HudAnalyticsTests
{
	/// <summary>
	/// This is the file Analytiks keeps unsent records in, under the temporary HOME that Play sets.
	/// </summary>
	static readonly string backlog = Path.Combine(Play.Home, "Library/Application Support/quabeTix Games/CazyToad/Logs/lastsent.txt");

	static void Log(string name)
	{
		// LogEvent is a coroutine, so it is started on the Analytiks object and given two frames
		// to send and write.
		Play.Find<Analytiks>("Analytiks").StartCoroutine(Analytiks.LogEvent(name));
		Play.Frames(2);
	}

	[Fact]
	public void AtStartTheEventAndTheDeviceReportReachTheServer()
	{
		string log = Path.Combine(Play.Home, "start.log");
		var server = Play.Server(log);
		try
		{
			Play.Start("Game");
			Play.Frames(3);
			string[] lines = File.ReadAllLines(log);
			// No run count is stored: this is the first run.
			Assert.Contains(lines, l => l.StartsWith("analytics.baknogames.com/log.php ") && l.Contains("event=Start+Game") && l.Contains("firstrun=1"));
			Assert.Contains(lines, l => l.StartsWith("analytics.baknogames.com/report_device.php ") && l.Contains("op=set"));
			Assert.Empty(Host.errors);
		}
		finally { server.Kill(); server.WaitForExit(); }
	}

	[Fact]
	public void TheBacklogKeptWhileTheServerIsDownGoesWithTheNextEventAndANewDayEmptiesIt()
	{
		// The backlog is deleted first so the test starts without records. No server is running
		// yet, so the start event has to be kept.
		if (File.Exists(backlog)) File.Delete(backlog);
		Play.Start("Game");
		Play.Frames(3);
		Assert.Equal(Path.GetDirectoryName(backlog), Analytiks.logspath);
		string record = File.ReadAllText(backlog);
		// A record is comma-separated and ends in ';'. The event name is the third field.
		Assert.StartsWith("N/A,0,Start Game,1,", record);
		Assert.EndsWith(";", record);

		string log = Path.Combine(Play.Home, "backlog.log");
		var server = Play.Server(log);
		try
		{
			Log("Same Day");
			// The waiting records travel URL-encoded in an entries parameter of the next event's
			// request.
			string entries = "entries=" + System.Net.WebUtility.UrlEncode(record);
			Assert.Contains(File.ReadAllLines(log), l => l.Contains("event=Same+Day") && l.Contains(entries));
			// On the same day the backlog stays as it was after the send.
			Assert.Equal(record, File.ReadAllText(backlog));

			// An old logDate makes the next event count as a new day. A successful upload on a new
			// day empties the backlog.
			Analytiks.logDate = "2000-01-01";
			Log("New Day");
			Assert.Contains(File.ReadAllLines(log), l => l.Contains("event=New+Day") && l.Contains(entries));
			Assert.Equal("", File.ReadAllText(backlog));
		}
		finally { server.Kill(); server.WaitForExit(); }

		// A new day whose upload fails keeps the records that were waiting.
		Log("Down");
		Analytiks.logDate = "2000-01-01";
		Log("Down Again");
		// Records from both failed sends are joined in order, each ending in ';'.
		Assert.Matches("^N/A,0,Down,.*;N/A,0,Down Again,.*;$", File.ReadAllText(backlog));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UrlFormatKeepsTheUrlPunctuationAndEscapesTheRest()
	{
		// Space is escaped as %20 and ñ as its UTF-8 bytes C3 B1, while / ? = & are kept as they
		// are.
		Assert.Equal("a/b%20c?d=e&f%C3%B1", NIO.ToURLFormat("a/b c?d=e&f\u00f1"));
	}
}
