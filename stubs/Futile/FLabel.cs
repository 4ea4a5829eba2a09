// Stand-in for Futile's FLabel: a node showing a line (or lines, split at '\n') of text in a loaded font.
// Nothing is drawn; each character is a placeholder glyph box (FAtlasManager.GlyphAdvance wide,
// FAtlasManager.LineHeight tall), so textRect grows with the text and with its line breaks.
// Also the game's own addition: opacity (another name for alpha).
using System;
using UnityEngine;

public class FLabel : FFacetNode
{
	private FAtlasManager.FontInfo _font;
	private string _text;

	public FLabel(string fontName, string text) : base()
	{
		// A font that was never loaded still gets the placeholder glyphs (there are no real ones anyway).
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_text = text ?? "";
	}

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public float opacity
	{
		get { return alpha; }
		set { alpha = value; }
	}

	// The text's box in the label's own space (unscaled points), placed by the anchor and the font's offset:
	// as wide as the longest line, one line height per line.
	public Rect textRect
	{
		get
		{
			string[] lines = _text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				int length = line.TrimEnd('\r').Length;
				if (length > longest) longest = length;
			}
			float w = longest * FAtlasManager.GlyphAdvance;
			float h = lines.Length * FAtlasManager.LineHeight;
			float offsetX = _font != null ? _font.offsetX : 0f;
			float offsetY = _font != null ? _font.offsetY : 0f;
			return new Rect(-_anchorX * w + offsetX, -_anchorY * h + offsetY, w, h);
		}
	}
}
