// Stand-in for Futile's FSprite: a node showing one atlas element, with tint, anchor and size. Nothing is
// drawn; the element's (placeholder) size gives textureRect, width and height for the game's layout maths.
// Also the game's own additions: baseColor (a stored colour the game multiplies into color, white by
// default), ChangeColor, simpleSkewX.
using System;
using UnityEngine;

public class FSprite : FFacetNode
{
	protected FAtlasElement _element;
	protected Color _baseColor = Color.white;
	protected float _simpleSkewX = 0f;

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
	{
	}

	public FSprite(FAtlasElement element) : base()
	{
		if (element == null) throw new FutileException("FSprite: element is null");
		_element = element;
	}

	public FAtlasElement element
	{
		get { return _element; }
		set
		{
			if (value == null) throw new FutileException("FSprite.element: element is null");
			_element = value;
		}
	}

	public void SetElementByName(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	// Stored colour, independent of color; white until set.
	public Color baseColor
	{
		get { return _baseColor; }
		set { _baseColor = value; }
	}

	// Sets the tint's r, g, b (its alpha stays).
	public void ChangeColor(float r, float g, float b)
	{
		_color = new Color(r, g, b, _color.a);
	}

	// The element's rectangle in the sprite's own space (unscaled points), placed by the anchor.
	public Rect textureRect
	{
		get
		{
			float w = _element.width;
			float h = _element.height;
			return new Rect(-_anchorX * w, -_anchorY * h, w, h);
		}
	}

	// The drawn width in the container's units: element width times scaleX (signed: negative mirrors).
	public float width
	{
		get { return _scaleX * _element.width; }
		set { scaleX = value / _element.width; }
	}

	public float height
	{
		get { return _scaleY * _element.height; }
		set { scaleY = value / _element.height; }
	}

	// Mirrors the sprite left to right about its position.
	public bool flipX
	{
		get { return _flipX; }
		set { _flipX = value; _isMatrixDirty = true; }
	}

	// Mirrors the sprite top to bottom about its position.
	public bool flipY
	{
		get { return _flipY; }
		set { _flipY = value; _isMatrixDirty = true; }
	}

	// Horizontal skew of the drawn quad (kept for drawing; it does not move the sprite's rect).
	public float simpleSkewX
	{
		get { return _simpleSkewX; }
		set { _simpleSkewX = value; }
	}

	// textureRect with the sprite's own position, scale and rotation applied: the box it covers in its
	// container's space.
	public Rect GetTextureRectRelativeToContainer()
	{
		Rect r = textureRect;
		Vector2 p0 = LocalToParent(new Vector2(r.xMin, r.yMin));
		Vector2 p1 = LocalToParent(new Vector2(r.xMax, r.yMin));
		Vector2 p2 = LocalToParent(new Vector2(r.xMin, r.yMax));
		Vector2 p3 = LocalToParent(new Vector2(r.xMax, r.yMax));
		float minX = Mathf.Min(Mathf.Min(p0.x, p1.x), Mathf.Min(p2.x, p3.x));
		float maxX = Mathf.Max(Mathf.Max(p0.x, p1.x), Mathf.Max(p2.x, p3.x));
		float minY = Mathf.Min(Mathf.Min(p0.y, p1.y), Mathf.Min(p2.y, p3.y));
		float maxY = Mathf.Max(Mathf.Max(p0.y, p1.y), Mathf.Max(p2.y, p3.y));
		return new Rect(minX, minY, maxX - minX, maxY - minY);
	}
}
