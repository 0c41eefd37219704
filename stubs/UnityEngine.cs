// Stand-in for the Unity engine, which is not rebuilt here: only the types and members the scripts call.
// The host sets the clocks (AudioSettings.dspTime, Time.deltaTime) and the input axes, and calls the
// scripts' Awake, Start and Update itself.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GameObject {
		public string name;
		/// <summary>
		/// Any string is accepted here; Unity throws when a tag that is not defined in the project
		/// is assigned.
		/// </summary>
		public string tag;
		public Transform transform;
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return (T)components.Find(c => c is T);
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string name { get { return gameObject.name; } }
		public Animation animation { get { return gameObject.GetComponent<Animation>(); } }
		public GUIText guiText { get { return gameObject.GetComponent<GUIText>(); } }
	}

	public class MonoBehaviour : Component {}

	public class Transform : Component {
		public Vector3 localPosition;
	}

	public class Collider : Component {}

	public class Animation : Component {
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class GUIText : Component {
		public string text;
	}

	public class TextAsset {
		public string text;
	}

	public class AudioClip {}

	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool isPlaying;
		/// <summary>The DSP time the last PlayScheduled asked for.</summary>
		public double scheduledTime;

		/// <summary>
		/// Only records the time and sets isPlaying; unlike Unity, no sound is queued.
		/// </summary>
		public void PlayScheduled(double time) {
			scheduledTime = time;
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}
	}

	public static class AudioSettings {
		public static double dspTime;
	}

	public static class Time {
		/// <summary>
		/// A settable field so the host can drive frames; in Unity it is read-only.
		/// </summary>
		public static float deltaTime;
	}

	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;

		public static float Sin(float f) {
			return (float)Math.Sin(f);
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Clamp(float value, float min, float max) {
			return Math.Clamp(value, min, max);
		}
	}
}
