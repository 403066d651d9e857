/// <summary>
/// Five values, Noodle through Pet, numbered 0 to 4 by default.
/// </summary>
public enum StoryCharacter {
	Noodle,
	Goobert,
	Art,
	Oops,
	Pet
}
