/*
 * Holds one looping clip played through a pair of AudioSources that alternate, plus the dspTime of
 * its next scheduled repeat. Init must run before Mute or UnMute, since it creates both sources.
 */
using UnityEngine;

[System.Serializable]
public class CustomAudioLoop {
	public AudioClip clip;
	public AudioSource[] audio;
	public double nextTime;
	public double startTime;
	public double tempo_spb;
	public int length_beats;
	/// <summary>
	/// Index (0 or 1) of the source that plays the next scheduled repeat.
	/// </summary>
	public int flip;

	public CustomAudioLoop() {}

	public void Mute() {
		audio[0].mute = true; audio[1].mute = true;
	}

	public void UnMute() {
		audio[0].mute = false; audio[1].mute = false;
	}

	public void Init(GameObject gameObject, double startTime) {
		tempo_spb = 60.0 / 220.0;
		nextTime = startTime;
		flip = 0;
		audio = new AudioSource[2];
		for (int i = 0; i < 2; i++) {
			audio[i] = gameObject.AddComponent<AudioSource> ();
			audio[i].clip = clip;
			audio[i].volume = 1.0f;
		}
		Mute ();
	}
}
