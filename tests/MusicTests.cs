/*
 * Tests the music script against a two-state song, stepping the DSP clock at 60 frames a second
 * and calling its non-public Start and Update by reflection. Each test gets a fresh instance whose
 * constructor resets the static clock, so the assembly disables parallel test runs. Expected times
 * are built from Beat and Lead and checked just either side of each boundary.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MusicTests {
	// Transition: one 4-beat segment on track 0; Abstract1: 8 beats on track 1, then 8 beats on tracks 1 and 2.
	const string Song = "{\"States\": [{\"Segments\": [{\"Length\": 4, \"muteTracks\": [], \"unmuteTracks\": [0]}]}, "
		+ "{\"Segments\": [{\"Length\": 8, \"muteTracks\": [0], \"unmuteTracks\": [1]}, {\"Length\": 8, \"muteTracks\": [0], \"unmuteTracks\": [1, 2]}]}]}";
	/// <summary>
	/// Seconds per beat at 220 beats a minute, about 0.273 s.
	/// </summary>
	const double Beat = 60.0 / 220.0;
	/// <summary>
	/// How far ahead the script is expected to schedule a source, in seconds.
	/// </summary>
	const double Lead = 0.2;

	readonly NewBehaviourScript music;
	int frame;

	public MusicTests() {
		// The clock is static and would keep an earlier test's time.
		AudioSettings.dspTime = 0;
		music = new GameObject("Music").AddComponent<NewBehaviourScript>();
		music.music_data = new TextAsset { text = Song };
		music.loops = new CustomAudioLoop[3];
		for (int l = 0; l < 3; l++) {
			music.loops[l] = new CustomAudioLoop { clip = new AudioClip(), length_beats = 4 * (l + 1) };
		}
		Call("Start");
	}

	void Call(string method) {
		// Only non-public methods are found; a public Start or Update would make this throw.
		typeof(NewBehaviourScript).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(music, null);
	}

	// Frames at 60 a second until the DSP clock has reached the given time.
	void RunUntil(double time) {
		while (AudioSettings.dspTime < time) {
			AudioSettings.dspTime = ++frame / 60.0;
			Call("Update");
		}
	}

	string Unmuted() {
		// A track counts only when both its sources are unmuted.
		return string.Join(",", Enumerable.Range(0, 3).Where(l => !music.loops[l].audio[0].mute && !music.loops[l].audio[1].mute));
	}

	// Runs to just before and just after the given time, checking the state and the unmuted tracks at both.
	void AssertChangeAt(double time, States before, string tracksBefore, States after, string tracksAfter) {
		// 0.02 s exceeds one 1/60 s frame, so a frame lands each side of the boundary.
		RunUntil(time - 0.02);
		Assert.Equal(before, music.GetCurrentState());
		Assert.Equal(tracksBefore, Unmuted());
		RunUntil(time + 0.02);
		Assert.Equal(after, music.GetCurrentState());
		Assert.Equal(tracksAfter, Unmuted());
	}

	// Asks for Abstract1 and runs one frame; its first segment then starts Lead seconds later.
	double StartAbstract1() {
		music.SetNewState(States.Abstract1);
		RunUntil(AudioSettings.dspTime + 0.01);
		// In a fresh test that frame is at 1/60 s, so the segment starts near 0.217 s.
		return AudioSettings.dspTime + Lead;
	}

	[Fact]
	public void SongDataIsParsedAtStartAndTheFirstStateSwitchesAtOnce() {
		Assert.Equal(States.None, music.GetCurrentState());
		StartAbstract1();
		Assert.Equal(States.Abstract1, music.GetCurrentState());
		Assert.Equal("1", Unmuted());
	}

	[Fact]
	public void SegmentsAdvanceAtEachSegmentEndAndTheLastRepeats() {
		double start = StartAbstract1();
		// The first segment ends 8 beats in, about 2.18 s, adding track 2; the last one then
		// repeats.
		AssertChangeAt(start + 8 * Beat, States.Abstract1, "1", States.Abstract1, "1,2");
		AssertChangeAt(start + 16 * Beat, States.Abstract1, "1,2", States.Abstract1, "1,2");
	}

	[Fact]
	public void NewStateWaitsForTheEndOfTheLastSegment() {
		double start = StartAbstract1();
		music.SetNewState(States.None);
		// The new state waits out both segments, 16 beats.
		AssertChangeAt(start + 16 * Beat, States.Abstract1, "1,2", States.None, "");
	}

	[Fact]
	public void TransitionRestartsEveryLoopInPhasePlaysItsSegmentThenMovesOnToAbstract1() {
		RunUntil(StartAbstract1() + 1);
		double t0 = AudioSettings.dspTime + Lead;
		music.SetNewState(States.Transition);
		foreach (CustomAudioLoop loop in music.loops) {
			// Restart goes on the other source, the playing one stops, and nextTime is compared to
			// 9 places for rounding.
			Assert.Equal(t0, loop.audio[1 - loop.flip].scheduledTime);
			Assert.False(loop.audio[loop.flip].isPlaying);
			Assert.Equal(t0 + loop.length_beats * Beat, loop.nextTime, 9);
		}
		AssertChangeAt(t0 + 4 * Beat, States.Transition, "0", States.Abstract1, "1");
	}

	[Fact]
	public void StopWaitsForTheSegmentEndAndAHardStopIsImmediate() {
		double start = StartAbstract1();
		RunUntil(start + 9 * Beat);
		music.Stop();
		AssertChangeAt(start + 16 * Beat, States.Abstract1, "1,2", States.None, "");

		StartAbstract1();
		Assert.Equal(States.Abstract1, music.GetCurrentState());
		music.Stop(true);
		Assert.Equal(States.None, music.GetCurrentState());
		Assert.Equal("", Unmuted());
		Assert.DoesNotContain(music.loops.SelectMany(l => l.audio), source => source.isPlaying);
	}

	[Fact]
	public void SetGlobalVolumeSetsEverySource() {
		music.SetGlobalVolume(0.3f);
		Assert.All(music.loops.SelectMany(l => l.audio), source => Assert.Equal(0.3f, source.volume));
	}

	[Fact]
	public void UpdateSchedulesTheNextRepeatOnTheOtherSourceWithinTheLeadTime() {
		CustomAudioLoop loop = music.loops[0];
		RunUntil(0.01);
		Assert.Equal(Lead, loop.audio[0].scheduledTime);
		Assert.Equal(1, loop.flip);
		double next = Lead + 4 * Beat;
		RunUntil(next - Lead - 0.01);
		Assert.Equal(1, loop.flip);
		// Within Lead of next, about 1.291 s, the repeat goes on source 1 and flip returns to 0.
		RunUntil(next - Lead + 0.02);
		Assert.Equal(0, loop.flip);
		Assert.Equal(next, loop.audio[1].scheduledTime, 9);
	}
}
