using System;

using UnityEngine;

/// <summary>
/// Resizes a readable texture in place on the CPU. Used to shrink the share screenshot before it is
/// encoded, so the result must stay readable: the texture is applied without
/// makeNoLongerReadable, and the caller encodes it before making it unreadable itself.
/// </summary>
public static class TextureScaler
{
	/// <summary>
	/// Resamples tex to exactly width x height (the aspect ratio is not kept). FilterMode.Point
	/// takes the nearest source pixel; any other mode blends the four nearest source pixels
	/// (bilinear). Sizes below 1 are treated as 1.
	/// </summary>
	public static void scale(Texture2D tex, int width, int height, FilterMode mode)
	{
		if(tex == null)
		{
			return;
		}
		
		int srcWidth = tex.width;
		int srcHeight = tex.height;
		int dstWidth = Math.Max(1, width);
		int dstHeight = Math.Max(1, height);
		
		// Nothing to sample from, so the texture just takes the new size.
		if(srcWidth < 1 || srcHeight < 1)
		{
			tex.Reinitialize(dstWidth, dstHeight);
			tex.Apply(false, false);
			return;
		}
		
		Color[] srcPixels = tex.GetPixels();
		Color[] dstPixels = Resample(srcPixels, srcWidth, srcHeight, dstWidth, dstHeight, mode != FilterMode.Point);
		
		tex.Reinitialize(dstWidth, dstHeight);
		tex.SetPixels(dstPixels);
		// Keeps the texture readable; EncodeToPNG runs next.
		tex.Apply(false, false);
	}
	
	/// <summary>
	/// Pixel arrays are row by row from the bottom, as Unity stores them. Each destination pixel
	/// samples the source at its centre mapped into source space, so the edges are not shifted.
	/// </summary>
	private static Color[] Resample(Color[] src, int srcWidth, int srcHeight, int dstWidth, int dstHeight, bool bilinear)
	{
		Color[] dst = new Color[dstWidth * dstHeight];
		float ratioX = (float)srcWidth / dstWidth;
		float ratioY = (float)srcHeight / dstHeight;
		
		for(int y = 0; y < dstHeight; y++)
		{
			float srcY = (y + 0.5f) * ratioY;
			int rowOffset = y * dstWidth;
			
			if(!bilinear)
			{
				int nearY = Math.Min(srcHeight - 1, (int)srcY);
				for(int x = 0; x < dstWidth; x++)
				{
					int nearX = Math.Min(srcWidth - 1, (int)((x + 0.5f) * ratioX));
					dst[rowOffset + x] = src[nearY * srcWidth + nearX];
				}
				continue;
			}
			
			// Pixel centres sit at +0.5, so the blend is between the two centres either side.
			float fy = Mathf.Clamp(srcY - 0.5f, 0f, srcHeight - 1);
			int y0 = (int)fy;
			int y1 = Math.Min(srcHeight - 1, y0 + 1);
			float ty = fy - y0;
			
			for(int x = 0; x < dstWidth; x++)
			{
				float fx = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0f, srcWidth - 1);
				int x0 = (int)fx;
				int x1 = Math.Min(srcWidth - 1, x0 + 1);
				float tx = fx - x0;
				
				Color bottom = Lerp(src[y0 * srcWidth + x0], src[y0 * srcWidth + x1], tx);
				Color top = Lerp(src[y1 * srcWidth + x0], src[y1 * srcWidth + x1], tx);
				dst[rowOffset + x] = Lerp(bottom, top, ty);
			}
		}
		
		return dst;
	}
	
	private static Color Lerp(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t,
		                 a.g + (b.g - a.g) * t,
		                 a.b + (b.b - a.b) * t,
		                 a.a + (b.a - a.a) * t);
	}
}
