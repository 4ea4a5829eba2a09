// Stand-in for GoKit's GoEaseType: the easing curves a tween can follow (Linear is the default; the others are the
// ones the game names).
public enum GoEaseType
{
	Linear,
	BackOut,
	ExpoIn,
	QuadIn,
	QuintIn,
	QuintOut,
	SineIn,
	SineInOut,
	SineOut
}
