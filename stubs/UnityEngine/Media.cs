// Stand-in for the Unity engine's animation, audio, renderer and camera components. No picture or sound is made:
// animation states advance by time and wrap mode, audio sources hold their state, the camera maps world to screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class AnimationState
	{
		internal bool playing;
		public string name { get; internal set; }
		public float length { get; internal set; }
		public float speed = 1, time;
		public int layer;
		public WrapMode wrapMode;
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, length = clip.length }); }

		// Plays the state at once (the fade is not shown) and stops the others on its layer.
		public void CrossFade(string name)
		{
			AnimationState state = this[name];
			foreach (AnimationState s in states.Where(s => s != state && s.layer == state.layer)) Stop(s);
			state.playing = true;
		}

		public void Stop() { foreach (AnimationState s in states) Stop(s); }
		static void Stop(AnimationState s) { s.playing = false; s.time = 0; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states.Where(s => s.playing))
			{
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				// A looping state's time runs on, as in Unity: only its sampling, which is not shown, wraps.
				if (mode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
				else if (mode != WrapMode.Loop && (s.time >= s.length || s.time < 0)) Stop(s);
			}
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			var a = (Animation)source;
			wrapMode = a.wrapMode;
			states = a.states.Select(s => new AnimationState { name = s.name, length = s.length, speed = s.speed, layer = s.layer, wrapMode = s.wrapMode }).ToList();
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Playing lasts the clip's length at the source's pitch, unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, spatialBlend;
		public bool loop;
		bool playing;
		float playStart, oneShotEnd = -1;

		public bool isPlaying
		{
			get
			{
				bool main = playing && clip != null && (loop || (Time.time - playStart) * Math.Abs(pitch) < clip.length);
				return main || Time.time < oneShotEnd;
			}
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
			if (clip != null) Host.soundStarted(this, clip);
		}

		public void Stop() { playing = false; oneShotEnd = -1; }

		public void PlayOneShot(AudioClip shot)
		{
			oneShotEnd = Math.Max(oneShotEnd, Time.time + shot.length / Math.Abs(pitch));
			Host.soundStarted(this, shot);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			material = new Material { color = ((Renderer)source).material.color };
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Font : Object { }

	// A plain linear mapping: orthographicSize world units from the camera's centre to the top of the screen.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main { get { return Host.Components<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
		}
	}
}
