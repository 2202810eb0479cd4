/*
 * Checks the Settings screen by clicking fixed screen pixels and reading both the GUISettingss
 * statics and the labels drawn. It also covers the Splash scene's music and camera, the Game
 * camera's height, and the Shell helpers. Click presses and runs one frame, and SplashTests reuses
 * it. Tests that change Screen size or PATH restore them in finally, so later tests see 1280 × 720
 * and the usual PATH.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// A click in screen pixels from the bottom left, and the frame that takes it.
	internal static void Click(float x, float y) { Input.Click(x, y); Play.Frames(1); }

	[Fact]
	public void ClicksSetTheDifficultyTheVolumesAndTheToggles()
	{
		Play.Start("Settings");
		Play.Frames(1);
		// The six clicks are applied in order. They pick Advanced, set the sound slider to 0.25
		// and the music slider to 0.75, and flip the three toggles.
		Click(280, 300);
		Click(590, 390);
		Click(690, 290);
		Click(1000, 460);
		Click(1000, 380);
		Click(1000, 300);
		Assert.Equal(2, GUISettingss.selectionLevel);
		Assert.Equal(0.25f, GUISettingss.volumeFX, 3);
		Assert.Equal(0.75f, GUISettingss.volumeBG, 3);
		Assert.True(GUISettingss.relaxMode);
		Assert.True(GUISettingss.mouseControl);
		Assert.False(GUISettingss.showInstructions);
		// The first twelve drawn strings follow the screen's layout from top to bottom, ending
		// with the flag0 selection.
		Assert.Equal(new[] { "Difficulty", "( ) Beginner", "( ) Intermediate", "(*) Advanced", "Sounds Volume", "slider 0.25",
			"Music Volume", "slider 0.75", "[x] Relax Mode", "[x] Mouse Control", "[ ] Show Instructions", "(*) flag0" }, GUI.drawn.Take(12));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFlagLoadsItsLanguageForEveryScreenAndAFlagWithoutATableKeepsEnglish()
	{
		Play.Start("Settings");
		Play.Frames(1);
		// Clicking flag1 sets both language indexes to 1, and the screen's labels change to that
		// language on the next frame.
		Click(370, 30);
		Play.Frames(1);
		Assert.Equal(1, GUISettingss.defaultLanguage);
		Assert.Equal(1, LanguageManager.loadedLang);
		Assert.Equal(new[] { "Dificultad", "(*) Principiante", "( ) Intermedio", "( ) Avanzado", "Volumen de sonidos", "slider 1.00",
			"Volumen de la música", "slider 0.50", "[ ] Modo relajado", "[ ] Control con ratón", "[x] Mostrar instrucciones", "( ) flag0", "(*) flag1" }, GUI.drawn.Take(13));

		// The same language carries into the Game scene's instructions and level label.
		Application.LoadLevel("Game");
		Play.Frames(2);
		Assert.Contains("Instrucciones", GUI.drawn);
		Assert.Contains("Nivel: 1", GUI.drawn);

		Application.LoadLevel("Settings");
		Play.Frames(1);
		// Choosing flag5 sets both indexes to 5 while the first label is still the English
		// "Difficulty".
		Click(610, 30);
		Play.Frames(1);
		Assert.Equal(5, GUISettingss.defaultLanguage);
		Assert.Equal(5, LanguageManager.loadedLang);
		Assert.Equal("Difficulty", GUI.drawn[0]);
		Assert.Contains("(*) flag5", GUI.drawn);
		Assert.Empty(Host.errors);
	}

	[Fact, System.Runtime.Versioning.SupportedOSPlatform("linux")]
	public void DownloadNewVersionRunsXdgOpenWithTheLinuxAddressWhenThePublishedVersionDiffers()
	{
		// A shell script named xdg-open writes its first argument to a file. It is put first on
		// PATH, so it is found before any real program of that name.
		string bin = Directory.CreateTempSubdirectory("bin").FullName, arg = Path.Combine(bin, "arg"), script = Path.Combine(bin, "xdg-open");
		File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > " + arg + "\n");
		File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserExecute);
		string path = Environment.GetEnvironmentVariable("PATH");
		Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		try
		{
			Play.Start("Settings");
			Play.Frames(1);
			Assert.DoesNotContain("[Download New Version]", GUI.drawn);
			// Setting the published version to 2, apart from this build's version, makes the
			// download button appear. Clicking it passes the Linux download address to xdg-open.
			PlayIntroSound.publmayorversion = 2;
			Click(650, 110);
			Assert.Contains("[Download New Version]", GUI.drawn);
			Assert.Equal("http://www.downloads-host.example/CrazyToad/downloads/Linux/CrazyToad.zip\n", File.ReadAllText(arg));
			Assert.Empty(Host.errors);
		}
		finally { Environment.SetEnvironmentVariable("PATH", path); }
	}

	[Fact]
	public void OnMobileAClickLandsThroughTheScaledGuiOnShowControlsAndNoDownloadIsOffered()
	{
		// At 640 × 360 the GUI is scaled by half. The click at (500, 190) lands where (1000, 380)
		// would on the full screen; on desktop that spot is Mouse Control, but on Android it is
		// Show Controls.
		Screen.width = 640;
		Screen.height = 360;
		try
		{
			Play.Start("Settings", RuntimePlatform.Android);
			PlayIntroSound.publmayorversion = 2;
			Click(500, 190);
			Assert.False(GUISettingss.showControls);
			Assert.Contains("[ ] Show Controls", GUI.drawn);
			Assert.DoesNotContain("[ ] Mouse Control", GUI.drawn);
			// The download button stays hidden on Android even though the published version
			// differs.
			Assert.DoesNotContain("[Download New Version]", GUI.drawn);
			Assert.Empty(Host.errors);
		}
		finally { Screen.width = 1280; Screen.height = 720; }
	}
}

public class SplashTests
{
	[Fact]
	public void MusicStartsOnLeavingSplashAtTheMusicVolumeFollowsTheSliderInSettingsAndReplays()
	{
		Play.Start("Splash");
		GUISettingss.volumeBG = 0.3f;
		// The music does not start during 150 frames of Splash. It starts within 1.1 s of loading
		// Game, at the volume set beforehand.
		Play.Frames(150);
		Assert.DoesNotContain("Music", Play.Sounds);
		Application.LoadLevel("Game");
		Assert.True(Play.Until(() => Play.Sounds.Contains("Music"), 1.1f));
		AudioSource music = Play.Find<AudioSource>("Music");
		Assert.Equal(0.3f, music.volume);
		// In Game a later volume change is not applied. Settings applies it within two frames and
		// follows the slider after that.
		GUISettingss.volumeBG = 0.8f;
		Play.Frames(1);
		Assert.Equal(0.3f, music.volume);

		Application.LoadLevel("Settings");
		Play.Frames(2);
		Assert.Equal(0.8f, music.volume);
		SettingsTests.Click(690, 290);
		Play.Frames(1);
		Assert.Equal(0.75f, music.volume, 3);
		// The music starts a second time within 160 s, so it replays.
		Assert.True(Play.Until(() => Play.Sounds.Count(s => s == "Music") == 2, 160));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCameraRoamsNearTheLogoThenThePiecesFallSpinningAndItEasesToTheGameLogo()
	{
		Play.Start("Splash");
		Transform camera = GameObject.Find("Main Camera").transform, target = GameObject.Find("Target").transform;
		Rigidbody[] pieces = new[] { "Cubes", "Games" }.SelectMany(n => GameObject.Find(n).transform.Cast<Transform>())
			.Select(t => t.GetComponent<Rigidbody>()).ToArray();
		// minX and maxX start inverted so the first frame sets both. The camera must sweep at
		// least 0.1 in x while staying in its box.
		float minX = 1, maxX = -1;
		for (int i = 0; i < 100; i++)
		{
			Play.Frames(1);
			Vector3 p = camera.position;
			Assert.InRange(p.x, -0.6f, 0.6f);
			Assert.InRange(p.y, 1.1f, 1.9f);
			Assert.InRange(p.z, -1.1f, -0.2f);
			// A dot product above 0.999 keeps the camera within about 2.6° of looking straight at
			// the target.
			Assert.True(Vector3.Dot(camera.forward, (target.position - p).normalized) > 0.999f);
			minX = Math.Min(minX, p.x);
			maxX = Math.Max(maxX, p.x);
		}
		Assert.True(maxX - minX > 0.1f);
		// The pieces are still kinematic at frame 195 and free by frame 205. Each then spins at
		// rate 1, and no two pieces share the same angular velocity.
		Play.Frames(95);
		Assert.All(pieces, r => Assert.True(r.isKinematic));
		Play.Frames(10);
		Assert.All(pieces, r => Assert.False(r.isKinematic));
		Assert.All(pieces, r => Assert.Equal(1, r.angularVelocity.magnitude, 3));
		Assert.Equal(pieces.Length, pieces.Select(r => r.angularVelocity).Distinct().Count());
		Play.Frames(200);
		// By the end the camera has settled at (0, 0.48, -1.5) and the target has moved onto
		// GameLogo.
		Assert.True(Vector3.Distance(camera.position, new Vector3(0, 0.48f, -1.5f)) < 0.01f);
		Assert.True(Vector3.Distance(target.position, GameObject.Find("GameLogo").transform.position) < 0.01f);
		Assert.Empty(Host.errors);
	}
}

public class CameraFixAndShellTests
{
	[Fact]
	public void TheGameCameraHeightFollowsTheScreenAspect()
	{
		try
		{
			Play.Start("Game");
			Transform camera = GameObject.Find("Main Camera").transform;
			Play.Frames(1);
			// The height is 1 − 2 × aspect. At 1280 × 720 that is about -2.556, and at 1024 × 768
			// it is about -1.667.
			Assert.Equal(1 - 2 * 1280f / 720, camera.position.y, 4);
			Screen.width = 1024;
			Screen.height = 768;
			Play.Frames(1);
			Assert.Equal(1 - 2 * 1024f / 768, camera.position.y, 4);
			Assert.Equal(-50, camera.position.z, 4);
			Assert.Empty(Host.errors);
		}
		finally { Screen.width = 1280; Screen.height = 720; }
	}

	[Fact]
	public async System.Threading.Tasks.Task ShellReturnsAProgramsOutputAndShellpHandsItsStreamsOver()
	{
		// A program that waited on its input, or on a full error pipe, would hang the test, so it runs with a limit.
		var run = System.Threading.Tasks.Task.Run(() => Shell.shell("sh", "-c \"cat; head -c 200000 /dev/zero >&2; echo out\""));
		// Only standard output comes back, "out\n", even though 200000 bytes went to the error
		// stream.
		Assert.Equal("out\n", await run.WaitAsync(TimeSpan.FromSeconds(10)));
		using Process p = Shell.shellp("cat", "");
		p.StandardInput.Write("toad");
		p.StandardInput.Close();
		Assert.Equal("toad", p.StandardOutput.ReadToEnd());
		p.WaitForExit();
	}
}
