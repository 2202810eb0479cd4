// Stand-in for the Unity engine's player loop: the live objects, Awake/Start/Update/LateUpdate/OnGUI sent by name,
// coroutines, end-of-frame Destroy and LoadLevel, on simulated time. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool loading;
		internal static string levelToLoad;
		internal static long frame;

		/// <summary>Builds the named scene's objects, as a scene file would; set by the start.</summary>
		public static Action<string> sceneBuilder = delegate { };
		/// <summary>Each sound started: the source and its clip.</summary>
		public static Action<AudioSource, AudioClip> soundStarted = delegate { };
		/// <summary>What the scripts threw; the frame goes on, as in Unity.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public float resumeAt;
		}

		/// <summary>Forgets every object and resets time, input and the seed: a new run.</summary>
		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			routines.Clear();
			errors.Clear();
			levelToLoad = null;
			frame = 0;
			Time.time = 0;
			Time.levelLoadTime = 0;
			Input.Clear();
			Random.InitState(0);
		}

		/// <summary>Loads a scene at once: what the engine does at start and at the end of a frame after LoadLevel.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.kept).ToList()) Kill(o);
			objects.RemoveAll(o => o.destroyed);
			Application.loadedLevelName = name;
			Time.levelLoadTime = Time.time;
			int first = objects.Count;
			loading = true;
			try { sceneBuilder(name); }
			finally { loading = false; }
			foreach (GameObject o in objects.Skip(first).Where(o => !o.destroyed).ToList())
				foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList()) Send(m, "Awake");
		}

		/// <summary>Takes an object and its children out of the scene: a prefab, which Find does not see.</summary>
		public static GameObject Prefab(GameObject o)
		{
			objects.Remove(o);
			foreach (Transform child in o.transform) Prefab(child.gameObject);
			return o;
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			Time.time = (float)(frame * (double)FrameTime);
			StartNew();
			List<MonoBehaviour> all = Behaviours().ToList();
			foreach (MonoBehaviour m in all) Send(m, "Update");
			foreach (Routine r in routines.ToList()) if (Ready(r)) Step(r);
			foreach (Animation a in Components<Animation>()) a.Advance(Time.deltaTime);
			StartNew();
			Physics.Contacts();
			foreach (MonoBehaviour m in all) Send(m, "LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour m in all) { GUI.BeginCall(); Send(m, "OnGUI"); }
			foreach (Object o in destroyQueue.ToList()) Kill(o is Component c ? c.gameObject : (GameObject)o);
			destroyQueue.Clear();
			objects.RemoveAll(o => o.destroyed);
			if (levelToLoad != null) { string name = levelToLoad; levelToLoad = null; LoadScene(name); }
			Input.EndFrame();
			frame++;
		}

		// Start comes before a behaviour's first Update and before any physics message, as in Unity.
		static void StartNew()
		{
			List<MonoBehaviour> unstarted;
			while ((unstarted = Behaviours().Where(m => !m.started).ToList()).Count > 0)
				foreach (MonoBehaviour m in unstarted) { m.started = true; Send(m, "Start"); }
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Components<MonoBehaviour>().Where(m => m.enabled);
		}

		internal static IEnumerable<T> Components<T>() where T : Component
		{
			return objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToList();
		}

		static void Kill(GameObject o)
		{
			if (o.destroyed) return;
			foreach (Transform child in o.transform) Kill(child.gameObject);
			o.destroyed = true;
			foreach (Component c in o.components) c.destroyed = true;
			Transform parent = o.transform.parent;
			if (parent != null) parent.children.Remove(o.transform);
		}

		/// <summary>Sends a message by name, as Unity does; what the script throws is kept and the loop goes on.</summary>
		public static void Send(MonoBehaviour m, string message, object arg = null)
		{
			if (m.destroyed) return;
			var key = (m.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo method))
				methods[key] = method = m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (method == null) return;
			try
			{
				object result = method.Invoke(m, arg == null ? null : new[] { arg });
				if (result is IEnumerator e) StartCoroutine(m, e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}

		internal static void SendToObject(GameObject o, string message, object arg)
		{
			foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList()) Send(m, message, arg);
		}

		static void Report(Exception ex)
		{
			errors.Add(ex);
			Console.Error.WriteLine(ex);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator e, string name = null)
		{
			var r = new Routine { owner = owner, name = name };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
		}

		// Ends the owner's coroutines that were started by this name.
		internal static void StopCoroutine(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}

		static bool Ready(Routine r)
		{
			if (!routines.Contains(r)) return false;
			if (r.owner.destroyed) { routines.Remove(r); return false; }
			if (r.wait is WWW www) www.Wait();
			return Time.time >= r.resumeAt;
		}

		// Runs a coroutine to its next yield; a yielded enumerator runs nested until it ends.
		static void Step(Routine r)
		{
			r.wait = null;
			try
			{
				while (r.stack.Count > 0)
				{
					IEnumerator top = r.stack.Peek();
					if (!top.MoveNext()) { r.stack.Pop(); continue; }
					object y = top.Current;
					if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
					r.wait = y;
					r.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : Time.time + FrameTime / 2;
					return;
				}
			}
			catch (Exception ex) { Report(ex); }
			routines.Remove(r);
		}

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			Func<object, object> remap = null;
			remap = v =>
			{
				if (v is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
				if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
				{
					Array b = (Array)a.Clone();
					for (int i = 0; i < b.Length; i++) b.SetValue(remap(a.GetValue(i)), i);
					return b;
				}
				return v;
			};
			foreach (var pair in map.ToList())
				if (pair.Key is Component c) ((Component)pair.Value).CopyFrom(c, remap);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in original.transform)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
			}
			return copy;
		}

		internal static void Awaken(GameObject o)
		{
			foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList()) Send(m, "Awake");
			foreach (Transform child in o.transform) Awaken(child.gameObject);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		internal static float levelLoadTime;
		public static float time { get; internal set; }
		public static float deltaTime { get { return Host.FrameTime; } }
		public static float timeScale = 1;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
	}
}
