// Stand-in for Futile's FLabel: a node showing a line (or lines, split at '\n') of text in a loaded font.
// Nothing is drawn; each character is a placeholder glyph box (FAtlasManager.GlyphAdvance wide,
// FAtlasManager.LineHeight tall), so textRect grows with the text and with its line breaks.
// Also the game's own addition: opacity (another name for alpha).
using System;
using UnityEngine;

public class FLabel : FNode
{
	private FAtlasManager.FontInfo _font;
	private string _text;
	private Color _color = Color.white;
	private FShader _shader = FShader.Basic;
	private float _anchorX = 0.5f;
	private float _anchorY = 0.5f;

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

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public FShader shader
	{
		get { return _shader; }
		set { _shader = value; }
	}

	public float opacity
	{
		get { return alpha; }
		set { alpha = value; }
	}

	// Anchor as a fraction of the text's box: (0,0) bottom-left, (0.5,0.5) centre (the default).
	public float anchorX
	{
		get { return _anchorX; }
		set { _anchorX = value; }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set { _anchorY = value; }
	}

	public void SetAnchor(float newX, float newY)
	{
		_anchorX = newX;
		_anchorY = newY;
	}

	public void SetAnchor(Vector2 newAnchor)
	{
		_anchorX = newAnchor.x;
		_anchorY = newAnchor.y;
	}

	public Vector2 GetAnchor()
	{
		return new Vector2(_anchorX, _anchorY);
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
