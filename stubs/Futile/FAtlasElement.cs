// Stand-in for Futile's FAtlasElement: one named image in a loaded atlas. The project has no art, so every
// element is a blank placeholder of FAtlasManager.PlaceholderElementSize points square; only its name
// tells elements apart.
using System;
using UnityEngine;

public class FAtlasElement
{
	public readonly string name;
	// Size in points (what a sprite showing it measures at scale 1).
	internal readonly float width;
	internal readonly float height;

	internal FAtlasElement(string name, float width, float height)
	{
		this.name = name;
		this.width = width;
		this.height = height;
	}
}
