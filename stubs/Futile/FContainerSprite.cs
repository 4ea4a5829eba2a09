// Stand-in for the game's FContainerSprite (its version of Futile had it): a container that shows one sprite
// of its own behind whatever children are added to it (the eyeball behind its pupil, a button's face behind
// its symbol). The sprite is the container's first child; element and color reach through to it.
using System;
using UnityEngine;

public class FContainerSprite : FContainer
{
	private FSprite _containerSprite;

	public FContainerSprite(string elementName) : base()
	{
		_containerSprite = new FSprite(elementName);
		AddChild(_containerSprite);
	}

	public FSprite AccessContainerSprite()
	{
		return _containerSprite;
	}

	public FAtlasElement element
	{
		get { return _containerSprite.element; }
		set { _containerSprite.element = value; }
	}

	public Color color
	{
		get { return _containerSprite.color; }
		set { _containerSprite.color = value; }
	}
}
