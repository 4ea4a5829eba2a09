// Stand-in for the type of Futile.screen (Futile's screen metrics): the screen's size in points, set by
// Futile.Init from Screen's pixel size and the chosen resolution level's display scale.
using System;

public class FScreen
{
	public readonly float width;
	public readonly float height;
	public readonly float halfWidth;
	public readonly float halfHeight;

	internal FScreen(float width, float height)
	{
		this.width = width;
		this.height = height;
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
	}
}
