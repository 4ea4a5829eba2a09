// Stand-in for Futile's FTouch: one finger's touch as handed to a touchable node, its position in
// global space (points, origin at the screen centre, y up: the space the game's node x/y and Rects use).
using System;
using UnityEngine;

public class FTouch
{
	public readonly Vector2 position;

	public FTouch(Vector2 position)
	{
		this.position = position;
	}
}
