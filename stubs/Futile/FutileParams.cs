// Stand-in for Futile's FutileParams: what Futile.Init is told: the supported orientations, the resolution
// levels (for screens up to a height: display scale in pixels per point, art scale, art file suffix), the
// origin of the stage space as a fraction of the screen, the background colour and the intended frame rate.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FResolutionLevel
{
	public float maxScreenHeight;
	public float displayScale;
	public string resourceSuffix;
}

public class FutileParams
{
	internal List<FResolutionLevel> resLevels = new List<FResolutionLevel>();
	public Vector2 origin = new Vector2(0.5f, 0.5f);
	public Color backgroundColor = Color.black;
	public int targetFrameRate = 60;

	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	public void AddResolutionLevel(float maxScreenHeight, float displayScale, float resourceScale, string resourceSuffix)
	{
		resLevels.Add(new FResolutionLevel { maxScreenHeight = maxScreenHeight, displayScale = displayScale, resourceSuffix = resourceSuffix });
	}
}
