// The start: does the engine's part. It loads the scene named on the command line (then, optionally, the platform
// and the screen size, as "LinuxPlayer 1280x720"), reads timed input lines from standard input and runs the frames,
// printing each scene change, each new screen (what the GUI drew) and each sound started.
//   wait SECONDS | hold KEY | release KEY | mouse X Y | click X Y | touch X Y | lift | load SCENE | # comment
// Keys are named as Unity names them ("left", "right", "space"); positions are screen pixels from the bottom left.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static string scene, screen;

	static void Main(string[] args)
	{
		if (args.Length > 1) Application.platform = Enum.Parse<RuntimePlatform>(args[1]);
		if (args.Length > 2)
		{
			string[] size = args[2].Split('x');
			Screen.width = int.Parse(size[0]);
			Screen.height = int.Parse(size[1]);
		}
		Host.sceneBuilder = Scenes.Build;
		Host.soundStarted = (source, clip) => Print("sound " + clip.name);
		Host.LoadScene(args.Length > 0 ? args[0] : "Splash");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			string rest = string.Join(" ", words.Skip(1));
			Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
			switch (words[0])
			{
				case "wait":
					for (int n = (int)Math.Round(number(1) / Host.FrameTime); n > 0; n--) { Host.Frame(); Report(); }
					break;
				case "hold": Input.Press(rest); break;
				case "release": Input.Release(rest); break;
				case "mouse": Input.MoveMouse(number(1), number(2)); break;
				case "click": Input.Click(number(1), number(2)); break;
				case "touch": Input.SetTouch(number(1), number(2)); break;
				case "lift": Input.Lift(); break;
				case "load": Application.LoadLevel(rest); break;
				default: Console.Error.WriteLine("unknown input: " + line); break;
			}
		}
	}

	static void Report()
	{
		if (Application.loadedLevelName != scene) Print("scene " + (scene = Application.loadedLevelName));
		string drawn = string.Join(Environment.NewLine + "    ", GUI.drawn);
		if (drawn != screen && GUI.drawn.Count > 0) Print("screen" + Environment.NewLine + "    " + drawn);
		screen = drawn;
	}

	static void Print(string text) { Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + text); }
}
