/*
 * One step of a state: its length in beats, its index within the state, and the loops, given as
 * States values, listed to mute and to unmute.
 */
using UnityEngine;

public class StateSegment {

	public int length;
	public int progIndex;

	public States[] muteTracks;
	public States[] unmuteTracks;

	public StateSegment() {}

	public void Init(int length, int progIndex, States[] muteTracks, States[] unmuteTracks) {
		this.length 		= length;
		this.progIndex 		= progIndex;
		this.muteTracks 	= muteTracks;
		this.unmuteTracks 	= unmuteTracks;
	}
}
