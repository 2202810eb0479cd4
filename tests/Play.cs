// What the tests share: a new run of the engine stand-in with the scripts' statics as they start, the scenes built
// by the start's code, and the server stand-in started on a free port that http_proxy points at.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static readonly string Home = Directory.CreateTempSubdirectory("home").FullName;
	public static readonly int Port = FreePort();
	public static readonly List<string> Sounds = new List<string>();
	static readonly Dictionary<FieldInfo, object> statics = typeof(GUISettingss).Assembly.GetTypes()
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

	static Play()
	{
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
		Host.sceneBuilder = Scenes.Build;
		Host.soundStarted = (source, clip) => Sounds.Add(clip.name);
	}

	/// <summary>Starts a run with the named scene loaded, on the given platform, after the setup given.</summary>
	public static void Start(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action setup = null)
	{
		foreach (var saved in statics) saved.Key.SetValue(null, saved.Value);
		Application.platform = platform;
		setup?.Invoke();
		Sounds.Clear();
		Host.Reset();
		Host.LoadScene(scene);
	}

	public static void Frames(int count) { for (int i = 0; i < count; i++) Host.Frame(); }

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>Runs frames until the condition holds; false if it never does within the seconds given.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		for (int n = (int)(seconds / Host.FrameTime); n > 0; n--)
		{
			if (condition()) return true;
			Host.Frame();
		}
		return condition();
	}

	/// <summary>Starts the server stand-in as the README does; disposing it stops it.</summary>
	public static Process Server(string log)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Server.dll");
		Process server = Process.Start(new ProcessStartInfo("dotnet", dll + " " + Port + " " + log) { RedirectStandardOutput = true });
		server.StandardOutput.ReadLine();
		return server;
	}

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
