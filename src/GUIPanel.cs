using UnityEngine;

/// <summary>
/// Rounded interface panel: a flat, tinted rounded rect, or a bordered gradient panel with optional
/// gloss, plus a click pulse.
/// </summary>
public class GUIPanel : FContainer
{
	// Usage Variables
	private float gradStrength;
	private FLabel textLabel;
	public Vector2 guiPanelSize;
	
	// Child Elements
	private GradientSprite bgLayer;
	private FSprite hilightLayer;
	private FContainer guiBorder;
	
	// Tween-related
	private GoTweenConfig clickHilightLayer;
	// The push still running, and the scale it returns to.
	private GoTween pushTween;
	private float pushRestScale;
	
	/// <summary>
	/// Decides which fields exist: flat panels have no bgLayer and their border sprites carry the
	/// fill colour, so the colour methods branch on it.
	/// </summary>
	private bool flatRect;		// Is the panel a simple flat rect or a fancy, gradient rounded rect
	
	/// <summary>
	/// Flat panel: the rounded-rect sprites are themselves the fill, tinted by fillColor through
	/// ChangeFillColor.
	/// </summary>
	public GUIPanel(Vector2 panelSize, Color fillColor)
	{
		float halfWidth = panelSize.x * 0.5f;
		float halfHeight = panelSize.y * 0.5f;
		
		guiPanelSize = panelSize;
		flatRect = true;
		
		FAtlasElement ele_roundRectCorner = Futile.atlasManager.GetElementWithName("roundRectCorner");
		FAtlasElement ele_roundRectEdge = Futile.atlasManager.GetElementWithName("roundRectEdge");
		
		// Corners
		FSprite roundRectCornerBL = new FSprite(ele_roundRectCorner);
		FSprite roundRectCornerBR = new FSprite(ele_roundRectCorner);
		FSprite roundRectCornerTR = new FSprite(ele_roundRectCorner);
		FSprite roundRectCornerTL = new FSprite(ele_roundRectCorner);
		// Corners share one texture and are rotated into place, so every corner uses the same
		// anchor and only rotation sets its orientation.
		roundRectCornerTL.SetAnchor(0f, 1f);
		roundRectCornerTR.anchorX = 0f;
		roundRectCornerBR.anchorX = 0f;
		roundRectCornerBL.anchorX = 0f;
		roundRectCornerTR.anchorY = 1f;
		roundRectCornerBR.anchorY = 1f;
		roundRectCornerBL.anchorY = 1f;
		
		roundRectCornerTR.rotation = 90f;
		roundRectCornerBL.rotation = -90f;
		roundRectCornerBR.rotation = 180f;
		
		// Edges
		FSprite roundRectEdgeL = new FSprite(ele_roundRectEdge);
		FSprite roundRectEdgeB = new FSprite(ele_roundRectEdge);
		FSprite roundRectEdgeR = new FSprite(ele_roundRectEdge);
		FSprite roundRectEdgeT = new FSprite(ele_roundRectEdge);
		// Edges share one texture rotated per side, so scaleY stretches each edge along its own
		// side.
		roundRectEdgeT.rotation = 90f;
		roundRectEdgeR.rotation = 180f;
		roundRectEdgeB.rotation = 270f;
		roundRectEdgeL.anchorX = 0f;
		roundRectEdgeT.anchorX = 0f;
		roundRectEdgeR.anchorX = 0f;
		roundRectEdgeB.anchorX = 0f;
		
		
		
		// Create an overlay to show push feedback
		hilightLayer = new FSprite("whiteBox");
		
		
		
		// Horizontal corner positioning
		roundRectCornerBL.SetPosition(-halfWidth, -halfHeight);
		roundRectCornerBR.SetPosition(halfWidth, -halfHeight);
		roundRectCornerTL.SetPosition(-halfWidth, halfHeight);
		roundRectCornerTR.SetPosition(halfWidth, halfHeight);
		
		// Vertical Positioning
		roundRectEdgeB.y = -halfHeight - 0.25f;
		roundRectEdgeT.y = halfHeight + 0.25f;
		roundRectEdgeL.x = -halfWidth;
		roundRectEdgeR.x = halfWidth;
		
		// Scale the edges to fill depending on whether the option rect is horizontal or vertical
		roundRectEdgeB.scaleY = (panelSize.x - roundRectCornerBL.textureRect.width * 1.55f) / roundRectEdgeL.textureRect.height;
		roundRectEdgeT.scaleY = roundRectEdgeB.scaleY;
		roundRectEdgeL.scaleY = (panelSize.y - roundRectCornerBL.textureRect.height * 1.9f) / roundRectEdgeL.textureRect.height;
		roundRectEdgeR.scaleY = roundRectEdgeL.scaleY;
		
		// Apply stretch to hilightLayer
		hilightLayer.scaleX = (panelSize.x - roundRectCornerBL.textureRect.width) / hilightLayer.textureRect.width;
		hilightLayer.scaleY = (panelSize.y - roundRectCornerBL.textureRect.height) / hilightLayer.textureRect.height;
		
		guiBorder = new FContainer();
		AddChild(guiBorder);
		guiBorder.AddChild(roundRectEdgeT);
		guiBorder.AddChild(roundRectEdgeL);
		guiBorder.AddChild(roundRectEdgeR);
		guiBorder.AddChild(roundRectEdgeB);
		guiBorder.AddChild(roundRectCornerBL);
		guiBorder.AddChild(roundRectCornerBR);
		guiBorder.AddChild(roundRectCornerTL);
		guiBorder.AddChild(roundRectCornerTR);
		
		// The highlight is a border child, so ChangeFillColor on a flat panel tints it too.
		guiBorder.AddChild(hilightLayer);
		
		ChangeFillColor(fillColor);
	}
	
	// Creates an GUI Panel out of rounded elements with rectangle background
	public GUIPanel(Vector2 panelSize, Color borderColor, Color fillColor, bool glossLayerOn)
	{
		float halfWidth = panelSize.x * 0.5f;
		float halfHeight = panelSize.y * 0.5f;
		
		guiPanelSize = panelSize;
		bool drawBorder = true;
		flatRect = false;
		
		float borderThickness = 0f;	// So most calculations are unaffected when no border is present
					// Border thickness is updated if border is present
		
		
		// Create a rounded rect border
		if(borderColor.r == 0f && borderColor.g == 0f && borderColor.b == 0f)
		{
			drawBorder = false;
			guiBorder = null;
		}
		else
		{
			// Bottom Left Corner
			FSprite borderCornerBL = new FSprite("menuBorderBL");
			// Bottom Right Corner
			FSprite borderCornerBR = new FSprite("menuBorderBL");
			// Negative width mirrors the left-hand sprite to make the right-hand piece from one
			// texture.
			borderCornerBR.width *= -1f;		// Provides an even border size
			// Top Left Corner
			FSprite borderCornerTL = new FSprite("menuBorderTL");
			// Top Right Corner
			FSprite borderCornerTR = new FSprite("menuBorderTL");
			borderCornerTR.width *= -1f;		// Provides an even border size
			// Top Edge
			FSprite borderEdgeT = new FSprite("menuBorderT");
			// Bottom Edge
			FSprite borderEdgeB = new FSprite("menuBorderB");
			// Left Edge
			FSprite borderEdgeL = new FSprite("menuBorderL");
			// Right Edge
			FSprite borderEdgeR = new FSprite("menuBorderL");
			borderEdgeR.width *= -1f;		// Provides an even border size
			
			// Set anchors for corners
			borderCornerBL.SetAnchor(0f, 0f);
			borderCornerBR.SetAnchor(0f, 0f);
			borderCornerTL.SetAnchor(0f, 1f);
			borderCornerTR.SetAnchor(0f, 1f);
			
			// Set anchors for edges
			borderEdgeB.anchorY = 0f;
			borderEdgeT.anchorY = 1f;
			borderEdgeL.anchorX = 0f;
			borderEdgeR.anchorX = 0f;
			
			// Horizontal corner positioning
			borderCornerBL.SetPosition(-halfWidth, -halfHeight);
			borderCornerBR.SetPosition(halfWidth, -halfHeight);
			borderCornerTL.SetPosition(-halfWidth, halfHeight);
			borderCornerTR.SetPosition(halfWidth, halfHeight);
			
			// Vertical Positioning
			borderEdgeB.y = -halfHeight;
			borderEdgeT.y = halfHeight;
			borderEdgeL.x = -halfWidth;
			borderEdgeR.x = halfWidth;
			
			// Scale the edges to fill depending on whether the option rect is horizontal or vertical
			borderEdgeB.scaleX = (panelSize.x - borderCornerBL.textureRect.width * 0.75f) / borderEdgeB.textureRect.width;
			borderEdgeT.scaleX = borderEdgeB.scaleX;
			borderEdgeL.scaleY = (panelSize.y - borderCornerBL.textureRect.height) / borderEdgeL.textureRect.height;
			borderEdgeR.scaleY = borderEdgeL.scaleY;
			
			// Border Colors
			borderEdgeT.color = borderColor;
			borderEdgeB.color = borderColor;
			borderEdgeL.color = borderColor;
			borderEdgeR.color = borderColor;
			borderCornerBL.color = borderColor;
			borderCornerBR.color = borderColor;
			borderCornerTL.color = borderColor;
			borderCornerTR.color = borderColor;
			
			guiBorder = new FContainer();
			guiBorder.AddChild(borderEdgeT);
			guiBorder.AddChild(borderEdgeL);
			guiBorder.AddChild(borderEdgeR);
			guiBorder.AddChild(borderEdgeB);
			guiBorder.AddChild(borderCornerBL);
			guiBorder.AddChild(borderCornerBR);
			guiBorder.AddChild(borderCornerTL);
			guiBorder.AddChild(borderCornerTR);
			
			// A quarter of the corner width is treated as the border's inner thickness; the
			// backdrop shrinks by this so it sits inside the border.
			borderThickness = borderCornerBL.textureRect.width * 0.25f;
		}
		
		
		// Overlay a standard background rect
		Vector2 backdropSize;
		if(drawBorder)
		{
			backdropSize = new Vector2(panelSize.x - borderThickness, panelSize.y - borderThickness);
		}
		else
		{
			backdropSize = panelSize;
		}
		
		// A fully transparent fill creates no bgLayer, so ChangeFillColor and
		// ChangeBorderAndFillColor must not be called on such a panel.
		if(fillColor.a > 0f)
		{
			CreateBackdrop(backdropSize, fillColor, glossLayerOn);
		}
		
		// Create an overlay to show push feedback
		hilightLayer = new FSprite(Futile.whiteElement);
		hilightLayer.width = backdropSize.x;
		hilightLayer.height = backdropSize.y;
		hilightLayer.alpha = 0f;
		hilightLayer.isVisible = false;
		// Highlight is added after the backdrop and before the border, so it brightens the fill
		// while the border stays on top.
		AddChild(hilightLayer);
		
		
		// Finish application of border here - want to draw it on top, but activate
		// the hilightLayer before this
		if(drawBorder)
		{
			AddChild(guiBorder);
		}
		
		// Fades the highlight to 0.2 alpha and back, then hides it again so it costs nothing while
		// idle.
		clickHilightLayer = new GoTweenConfig()
				.fAlpha(0.2f)
				.setIterations(2, GoLoopType.PingPong)
				.onComplete((x) => 
				{
					hilightLayer.isVisible = false;
				});
	}
	
	// Creates the gradient background fill with an optional glossy top layer
	private void CreateBackdrop(Vector2 bgSize, Color fillColor, bool glossOn)
	{
		// Base Colour
		Color fillAlpha = fillColor;
		// The lower two vertices get half alpha, giving a fade from full colour at top to half at
		// bottom.
		fillAlpha.a = fillColor.a * 0.5f;
		bgLayer = new GradientSprite(Futile.whiteElement, fillColor, fillColor, fillAlpha, fillAlpha);
		bgLayer.color = fillColor;
		bgLayer.width = bgSize.x;
		bgLayer.height = bgSize.y;
		AddChild(bgLayer);

		// Glossy Gradient top layer
		if(glossOn)
		{
			Color topHighlight = Futile.white;
			topHighlight.a = 0.32f;
			Color bottomHighlight = Futile.white;
			bottomHighlight.a = 0.05f;
			
			GradientSprite gradTopRect = new GradientSprite(Futile.whiteElement, topHighlight, topHighlight, bottomHighlight, bottomHighlight);
			gradTopRect.width = bgSize.x;
			gradTopRect.height = bgSize.y * 0.4f;
			gradTopRect.anchorY = 1f;
			gradTopRect.y = bgSize.y * 0.5f;
			
			AddChild(gradTopRect);
		}

	}
	
	public void ClickAnimWithSpeed(float animSpeed)
	{
		// Panel Push. A click during a push first puts the panel back at its rest scale, so the
		// new push does not start from the pushed-in scale and leave the panel shrunk.
		if(pushTween != null)
		{
			pushTween.destroy();
			scale = pushRestScale;
		}
		pushRestScale = scale;
		pushTween = Go.to(this, animSpeed, new GoTweenConfig().fScale(0.95f * scale).setIterations(2, GoLoopType.PingPong).onComplete(c => pushTween = null));
		
		// Flat panels get only the push, with no highlight flash.
		if(flatRect) return;
		
		hilightLayer.alpha = 0f;
		hilightLayer.isVisible = true;
		Go.to(hilightLayer, animSpeed, clickHilightLayer);

	}
	
	public void ChangeFillColor(Color fColor)
	{
		if(flatRect == true)
		{
			foreach(FSprite tempChild in guiBorder.GetAllChildren())
			{
				tempChild.color = fColor;
			}
		}
		else
		{
			Color fillAlpha = fColor;
			fillAlpha.a = fColor.a * 0.5f;
			bgLayer.v0Color = fColor;
			bgLayer.v1Color = fColor;
			bgLayer.v2Color = fillAlpha;
			bgLayer.v3Color = fillAlpha;
			// Vertex colours alone do not mark the sprite for redraw, so the matrix is flagged
			// dirty to push the change.
			_isMatrixDirty = true;
		}
	}
	
	public void ChangeBorderAndFillColor(Color bColor, Color fColor)
	{
		if(guiBorder != null)
		{
			foreach(FSprite tempChild in guiBorder.GetAllChildren())
			{
				tempChild.color = bColor;
			}
		}
		
		if(flatRect == true)
		{
			return;
		}
		
		Color fillAlpha = fColor;
		fillAlpha.a = fColor.a * 0.5f;
		bgLayer.v0Color = fColor;
		bgLayer.v1Color = fColor;
		bgLayer.v2Color = fillAlpha;
		bgLayer.v3Color = fillAlpha;
		_isMatrixDirty = true;
	}
	
	public Rect GetBoundingBox()
	{
		// The full scaled width and height; the rect is centred on x and y by halving them below.
		float scaledWidth = guiPanelSize.x * scaleX;		// Account for any scaling since instatiation
		float scaledHeight = guiPanelSize.y * scaleY;
		
		return new Rect(x - scaledWidth * 0.5f, y - scaledHeight * 0.5f, scaledWidth, scaledHeight);
	}
}
