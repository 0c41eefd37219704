// The engine's part for the scripts: builds the objects, calls Start and Update, advances the clocks.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

class Program {
	const int tracks = 3;

	// The engine calls the scripts' Start and Update, private or not, by reflection.
	static void Call(object script, string method) {
		script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(script, null);
	}

	static void Main(string[] args) {
		var music = new GameObject("Music").AddComponent<NewBehaviourScript>();
		music.music_data = new TextAsset { text = File.ReadAllText(args.Length > 0 ? args[0] : "001_part/data/music_data.json") };
		music.loops = new CustomAudioLoop[tracks];
		for (int l = 0; l < tracks; l++) {
			music.loops[l] = new CustomAudioLoop { clip = new AudioClip(), length_beats = 8 };
		}
		Call(music, "Start");

		string shown = "";
		for (int frame = 1; frame <= 60 * 13; frame++) {
			Time.deltaTime = 1f / 60;
			AudioSettings.dspTime = frame / 60.0;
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
			Call(music, "Update");

			var unmuted = Enumerable.Range(0, tracks).Where(l => !music.loops[l].audio[0].mute);
			string now = music.GetCurrentState() + ", unmuted tracks [" + string.Join(", ", unmuted) + "]";
			if (now != shown) {
				Console.WriteLine("{0:F2} s: {1}", AudioSettings.dspTime, now);
				shown = now;
			}
		}
	}
}
