/*
 * Ordered segments of one state; Init must size the array before AddSegment fills slots by index.
 */
using UnityEngine;

public class StateObject {
	
	public StateSegment[] segments;

	public StateObject() {}

	public void Init(int numSegments) {
		segments = new StateSegment[numSegments];
	}

	public void AddSegment(int index, StateSegment segment) {
		segments[index] = segment;
	}
}
