// The engine's part for the scripts: builds the objects, calls Awake, Start and Update, advances the clocks.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Program.cs wires the scripts together itself, since the engine is only a stub here.
/// </summary>
class Program {
	const int tracks = 3;

	// The engine calls a script's Awake, Start and Update, private or not, where it has them.
	static void Call(MonoBehaviour script, string method) {
		// GetMethod gives null for a script without that method, so ?. skips it.
		script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
	}

	/// <summary>
	/// The Animation lets the output read isPlaying after each trigger call.
	/// </summary>
	static Collider MakeCollider(string name, string tag) {
		var gameObject = new GameObject(name) { tag = tag };
		gameObject.AddComponent<Animation>();
		return gameObject.AddComponent<Collider>();
	}

	static void Main(string[] args) {
		var music = new GameObject("Music").AddComponent<NewBehaviourScript>();
		// Without an argument the song file is read relative to the working directory.
		music.music_data = new TextAsset { text = File.ReadAllText(args.Length > 0 ? args[0] : "data/music_data.json") };
		music.loops = new CustomAudioLoop[tracks];
		for (int l = 0; l < tracks; l++) {
			music.loops[l] = new CustomAudioLoop { clip = new AudioClip(), length_beats = 8 };
		}
		var timerObject = new GameObject("Timer");
		var timerText = timerObject.AddComponent<GUIText>();
		var timer = timerObject.AddComponent<CountdownTimer>();
		// The count is set before Awake and Start run.
		timer.setTime(3);
		var head = new GameObject("Head").AddComponent<Headbobbing>();
		var trigger = new GameObject("Trigger").AddComponent<CheckIfInRadiusAndChangeAnimation>();
		Collider[] colliders = { MakeCollider("Enemy ghoul", "Enemy"), MakeCollider("Crate", "Untagged") };

		MonoBehaviour[] scripts = { music, timer, head, trigger };
		// Every script gets Awake before any script gets Start.
		foreach (string method in new[] { "Awake", "Start" }) {
			foreach (MonoBehaviour script in scripts) {
				Call(script, method);
			}
		}

		string shown = "", timerShown = "";
		bool timerDone = false;
		// 780 frames at 60 a second: 13 simulated seconds.
		for (int frame = 1; frame <= 60 * 13; frame++) {
			// Clocks are set before the frame's events and Update calls; dspTime comes from the
			// frame count, so frame 60 is exactly 1.0 s.
			Time.deltaTime = 1f / 60;
			AudioSettings.dspTime = frame / 60.0;
			// Timeline: Abstract1 at 1 s, Transition at 6 s, half volume at 10 s, stop at 11 s.
			if (frame == 60 * 1) {
				music.SetNewState(States.Abstract1);
			} else if (frame == 60 * 6) {
				music.SetNewState(States.Transition);
			} else if (frame == 60 * 10) {
				music.SetGlobalVolume(0.5f);
				Console.WriteLine("{0:F2} s: volume 0.5", AudioSettings.dspTime);
			} else if (frame == 60 * 11) {
				music.Stop();
				Console.WriteLine("{0:F2} s: stop at the segment end", AudioSettings.dspTime);
			}
			// Both colliders enter at 2 s and exit at 5 s.
			if (frame == 60 * 2 || frame == 60 * 5) {
				bool enter = frame == 60 * 2;
				foreach (Collider collider in colliders) {
					if (enter) {
						trigger.OnTriggerEnter(collider);
					} else {
						trigger.OnTriggerExit(collider);
					}
					Console.WriteLine("{0:F2} s: after {1}, {2}'s animation plays: {3}", AudioSettings.dspTime, enter ? "enter" : "exit", collider.name, collider.animation.isPlaying);
				}
			}
			foreach (MonoBehaviour script in scripts) {
				Call(script, "Update");
			}

			// A track counts as unmuted here by its first source alone.
			var unmuted = Enumerable.Range(0, tracks).Where(l => !music.loops[l].audio[0].mute);
			string now = music.GetCurrentState() + ", unmuted tracks [" + string.Join(", ", unmuted) + "]";
			// Only changes are printed.
			if (now != shown) {
				Console.WriteLine("{0:F2} s: {1}", AudioSettings.dspTime, now);
				shown = now;
			}
			// Timer text is sampled on whole-second frames and printed when it changes.
			if (frame % 60 == 0 && timerText.text != timerShown) {
				Console.WriteLine("{0:F2} s: timer shows \"{1}\"", AudioSettings.dspTime, timerText.text);
				timerShown = timerText.text;
			}
			// timerDone holds last frame's result, so done is printed once, when it first turns
			// true.
			if (timer.isDone() && !timerDone) {
				Console.WriteLine("{0:F2} s: timer is done", AudioSettings.dspTime);
			}
			timerDone = timer.isDone();
			// Head height at frames 10 to 40 in steps of 10.
			if (frame % 10 == 0 && frame <= 40) {
				Console.WriteLine("{0:F2} s: head height {1:F3}", AudioSettings.dspTime, head.transform.localPosition.y);
			}
		}
	}
}
