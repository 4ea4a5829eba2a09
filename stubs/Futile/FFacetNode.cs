// Stand-in for Futile's FFacetNode: what a sprite and a label have in common (tint colour, shader, anchor).
// Nothing is drawn; the values are kept for the game's layout maths and its tweens.
using System;
using UnityEngine;

public class FFacetNode : FNode
{
	protected Color _color = Color.white;
	protected FShader _shader = FShader.Basic;
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;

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

	// Anchor as a fraction of the node's box: (0,0) bottom-left, (0.5,0.5) centre (the default).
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
}
