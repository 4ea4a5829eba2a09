// Stand-in for Futile's FAtlasManager: loads atlases (sprite sheets), fonts and textures by name and hands
// out their elements. There is no art in the project and no renderer, so loading records what was asked
// for, and every element name gives a blank placeholder element of one nominal size (PlaceholderElementSize).
// Fonts give placeholder glyph boxes derived from the same size, so label text rects grow with the text.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FAtlasManager
{
	// The one nominal size, in points, of every element (placeholder art). Glyph boxes are derived from it.
	public const float PlaceholderElementSize = 32f;
	// Placeholder glyph box: every character advances this far; every line is this tall.
	internal const float GlyphAdvance = PlaceholderElementSize * 0.5f;
	internal const float LineHeight = PlaceholderElementSize;

	internal class AtlasInfo
	{
		public string name;
		public string suffix;
		public bool isNonPng;
		public bool nonPngFlag;
		public Texture2D texture;
	}

	internal class FontInfo
	{
		public string name;
		public string elementName;
		public string configPath;
		public float offsetX;
		public float offsetY;
	}

	private List<AtlasInfo> _atlases = new List<AtlasInfo>();
	private Dictionary<string, FontInfo> _fonts = new Dictionary<string, FontInfo>();
	private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();

	public FAtlasManager()
	{
	}

	// The element with this name: the same placeholder object every time for a name.
	public FAtlasElement GetElementWithName(string elementName)
	{
		if (elementName == null) throw new FutileException("GetElementWithName: name is null");
		FAtlasElement element;
		if (!_elements.TryGetValue(elementName, out element))
		{
			element = new FAtlasElement(elementName, PlaceholderElementSize, PlaceholderElementSize);
			_elements[elementName] = element;
		}
		return element;
	}

	// Records the atlas at path (resource path without suffix) in its resolution variant.
	public void LoadAtlas(string atlasPath, string resourceSuffix)
	{
		AddAtlas(new AtlasInfo { name = atlasPath, suffix = resourceSuffix });
	}

	// As LoadAtlas, for the game's atlases whose image is not a PNG; the flag is kept with the record.
	public void LoadNonPngAtlas(string atlasPath, string resourceSuffix, bool flag)
	{
		AddAtlas(new AtlasInfo { name = atlasPath, suffix = resourceSuffix, isNonPng = true, nonPngFlag = flag });
	}

	// A texture made at run time becomes an atlas whose one element has the atlas's name.
	public void LoadAtlasFromTexture(string atlasName, Texture2D texture)
	{
		AddAtlas(new AtlasInfo { name = atlasName, suffix = "", texture = texture });
		GetElementWithName(atlasName);
	}

	public void UnloadAtlas(string atlasName)
	{
		_atlases.RemoveAll(a => a.name == atlasName);
		// The element of a texture atlas goes with it (a later texture under the same name is a new element).
		_elements.Remove(atlasName);
	}

	// Records a font: its name (used by FLabel), the element holding its glyphs, and its .fnt description.
	public void LoadFont(string fontName, string elementName, string configPath, float offsetX, float offsetY)
	{
		_fonts[fontName] = new FontInfo { name = fontName, elementName = elementName, configPath = configPath, offsetX = offsetX, offsetY = offsetY };
	}

	internal FontInfo GetFontWithName(string fontName)
	{
		FontInfo font;
		_fonts.TryGetValue(fontName, out font);
		return font;
	}

	internal bool IsAtlasLoaded(string atlasName)
	{
		return _atlases.Exists(a => a.name == atlasName);
	}

	private void AddAtlas(AtlasInfo info)
	{
		_atlases.RemoveAll(a => a.name == info.name);
		_atlases.Add(info);
	}
}
