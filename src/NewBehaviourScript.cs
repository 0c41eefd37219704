/*
 * Drives adaptive music. Each frame it keeps every loop scheduled ahead in dspTime and counts
 * beats from startTime. At segment boundaries it steps through the current state's segments,
 * unmuting the loops each one lists. Requests made through SetNewState wait in pendingState until
 * a boundary, unless nothing is playing or Transition is asked for. Start must run first; Play
 * then restarts all loops in phase.
 */
using UnityEngine;
using System.Collections;

public class NewBehaviourScript : MonoBehaviour {

	public TextAsset music_data;
	public CustomAudioLoop[] loops;

	public States currentState;
	States pendingState;
	int stateProgress;
	int currentSegmentLength;

	double startTime;
	double tempo_spb;

	StateObject[] stateObjects;

	bool canSwitchState = true;

	/// <summary>
	/// Lead time in seconds, so PlayScheduled is given a start time that has not yet passed.
	/// </summary>
	double buf = 0.2;

	public States GetCurrentState() {
		return currentState;
	}

	public void SetGlobalVolume(float vol) {
		for (int l = 0; l < loops.Length; l++) {
			for (int i = 0; i < 2; i++) {
				loops[l].audio[i].volume = vol;
			}
		}
	}

	void ParseSongData() {
		var data = (Hashtable)MiniJSON.jsonDecode(music_data.text);
		// Slot j holds the j-th JSON state, so JSON order must match the States values used to
		// index it.
		stateObjects = new StateObject[10];
		var states = ((ArrayList)data["States"]);
		for (int j = 0; j < states.Count; j++) {
			var state = (Hashtable)states[j];
			var segments = (ArrayList)state["Segments"];
			stateObjects[j] = new StateObject();
			stateObjects[j].Init(segments.Count);
			for (int i = 0; i < segments.Count; i++) {
				var segment = (Hashtable)segments[i];
				// Numbers arrive boxed as double, so they are unboxed as double before narrowing
				// to int.
				int length = (int)(double)segment["Length"];

				var muteTracks = (ArrayList)segment["muteTracks"];
				var unmuteTracks = (ArrayList)segment["unmuteTracks"];
				States[] mutes = new States[muteTracks.Count];
				States[] unmutes = new States[unmuteTracks.Count];

				for (int k = 0; k < muteTracks.Count; k++) {
					mutes[k] = (States)(int)(double)muteTracks[k];
				}

				for (int k = 0; k < unmuteTracks.Count; k++) {
					unmutes[k] = (States)(int)(double)unmuteTracks[k];
				}

				StateSegment seg = new StateSegment ();
				seg.Init (length, i, mutes, unmutes);
				stateObjects [j].AddSegment (i, seg);
			}
		}
	}

	public void SetNewState(States newState) {
		pendingState = newState;
		if (newState == States.Transition)
		{
			Play (States.Transition);
		}
	}

	void SwitchState() {
		if (currentState == States.None) {
			startTime = AudioSettings.dspTime + buf;
		}
		currentState = pendingState;
		// Set to -1 so the increment in SwitchSegment lands on segment 0.
		stateProgress = -1;
		SwitchSegment ();
	}

	/// <summary>
	/// Once the last index is reached it stays there, so the final segment repeats. startTime moves
	/// past the finished segment so that Update's beat count restarts at zero; for example, a
	/// 16-beat segment moves it 16 × 60/220 ≈ 4.36 s.
	/// </summary>
	void SwitchSegment() {
		if (currentState != States.None) {
			if (stateProgress < stateObjects [(int)currentState].segments.Length - 1) {
				stateProgress++;
			}
		} else {
			currentSegmentLength = 0;
		}

		//Move start time forward
		startTime += currentSegmentLength * tempo_spb;

		canSwitchState = true;

		// Every loop is muted first, so only the new segment's unmuteTracks are heard; their
		// States values index loops.
		for (int j = 0; j < loops.Length; j++) {
			loops [j].Mute ();
		}

		if (currentState != States.None) {

			if (stateProgress < stateObjects [(int)currentState].segments.Length) {
				currentSegmentLength = stateObjects [(int)currentState].segments [stateProgress].length;
				for (int b = 0; b < stateObjects [(int)currentState].segments [stateProgress].unmuteTracks.Length; b++) {
					loops [(int)stateObjects [(int)currentState].segments [stateProgress].unmuteTracks [b]].UnMute ();
				}
				if (stateProgress == stateObjects [(int)currentState].segments.Length - 1) {
					canSwitchState = true;
				} else {
					canSwitchState = false;
				}
			}
		}
	}

	/// <summary>
	/// Restarts every loop muted at one shared t0 so they stay in phase. Setting
	/// currentSegmentLength to 0 lets the next Update apply newState at once.
	/// </summary>
	public void Play(States newState) {
		double t0 = AudioSettings.dspTime+buf;
		for (int l = 0; l < loops.Length; l++) {
			for (int i = 0; i < 2; i++) {
				loops [l].audio [i].Stop ();
			}
			loops [l].Mute ();
			loops [l].nextTime = t0;
			loops [l].audio [loops[l].flip].PlayScheduled (loops[l].nextTime);
			if (loops [l].flip == 0) {
				loops [l].flip = 1;
			} else {
				loops [l].flip = 0;
			}
			loops [l].nextTime += loops [l].length_beats * loops [l].tempo_spb;
		}
		startTime = t0;
		canSwitchState = true;
		pendingState = newState;
		currentSegmentLength = 0;
	}

	/// <summary>
	/// A soft stop waits for the segment boundary. A hard stop switches to None now, muting
	/// everything, and stops all sources.
	/// </summary>
	public void Stop(bool hard = false) {
		SetNewState (States.None);
		if (hard) {
			SwitchState ();
			for (int l = 0; l < loops.Length; l++) {
				for (int i = 0; i < 2; i++) {
					loops [l].audio [i].Stop ();
				}
			}
		}
	}

	void Start () {
		tempo_spb = 60.0 / 220.0;
		double t0 = AudioSettings.dspTime+buf;

		startTime = t0;
		for (int l = 0; l < loops.Length; l++) {
			loops [l].Init (gameObject, t0);
		}
		currentState = States.None;
		pendingState = States.None;

		ParseSongData ();

	}
	
	// Update is called once per frame
	void Update () {
		// When a loop's next start falls within buf, it is queued on the idle source of the pair
		// and flip swaps, so repeats chain without gaps.
		for (int l = 0; l < loops.Length; l++) {
			if (AudioSettings.dspTime+buf > loops [l].nextTime) {
				loops [l].audio [loops[l].flip].PlayScheduled (loops[l].nextTime);
				if (loops [l].flip == 0) {
					loops [l].flip = 1;
				} else {
					loops [l].flip = 0;
				}
				loops [l].nextTime += loops [l].length_beats * loops [l].tempo_spb;
			}
		}
		double curTime = AudioSettings.dspTime-startTime;
		// Beats elapsed since startTime; 2.2 s gives floor(2.2 / (60/220)) = floor(8.07) = 8.
		int measureProgress = (int)System.Math.Floor(curTime/tempo_spb);

		if (currentState != States.None) {
			// Folds the count back into the current segment; 20 beats in a 16-beat segment becomes
			// 4.
			while (measureProgress > currentSegmentLength) {
				measureProgress = measureProgress - currentSegmentLength;
			}
		}


		if (canSwitchState && currentState != pendingState) {
			// A pending change waits for the segment's last beat unless nothing is playing or
			// Transition is requested.
			if (currentSegmentLength == 0 || measureProgress == currentSegmentLength || pendingState == States.Transition) {		
				SwitchState();
			}
		} else if (measureProgress == currentSegmentLength && currentState != States.None) {
			// At a boundary, Transition hands over to Abstract1; other states advance a segment.
			if (currentState != States.Transition) {
				SwitchSegment ();
			} else {
				SetNewState (States.Abstract1);
				SwitchState ();
			}
		}
	}
}
