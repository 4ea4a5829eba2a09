using UnityEngine;

/// <summary>
/// A sprite with its own colour at each corner, in quad order: v0 top-left, v1 top-right, v2
/// bottom-right, v3 bottom-left. GUIPanel gives the top pair full colour and the bottom pair less
/// alpha for a vertical fade. The corner colours take the place of color for the quad rather than
/// being multiplied by it, since GUIPanel also sets color to the same fill.
/// </summary>
public class GradientSprite : FSprite
{
	public Color v0Color;
	public Color v1Color;
	public Color v2Color;
	public Color v3Color;
	
	public GradientSprite(FAtlasElement element, Color v0, Color v1, Color v2, Color v3) : base(element)
	{
		v0Color = v0;
		v1Color = v1;
		v2Color = v2;
		v3Color = v3;
	}
}
