/// <summary>
/// Music states; a state's value is its index in the song data's States array. None takes no slot.
/// </summary>
public enum States {
	None = -1,
	Transition = 0,
	Abstract1 = 1
}
