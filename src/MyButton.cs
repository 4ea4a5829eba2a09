using System.Text;
using UnityEngine;

/// <summary>
/// Round menu button: the tinted container sprite (the button's face) with a centred symbol and a
/// small name label over it. It does no touch handling of its own; the screens hit-test BoundingBox
/// and call the animations. The constructor's scale goes on the node, so
/// AccessContainerSprite().width stays an unscaled spacing unit for the callers' layouts.
/// </summary>
public class MyButton : FContainerSprite
{
	// Child Elements
	private FSprite containerSprite;
	private FSprite symbol;
	private FLabel symbolLabel;
	private FSprite newIndicator;
	
	// State
	private Color buttonColor;
	private float buttonScale;
	private bool newIndicatorOn;
	private bool noticeMeOn;
	
	// Tweens kept so a new one can replace them without touching the callers' own tweens on
	// this node (x slides, the help button pulse).
	private GoTween fadeTween;
	private GoTween noticeMeTween;
	
	/// <summary>
	/// Alpha of the symbol and its label while the button is toggled off.
	/// </summary>
	private const float offAlpha = 0.3f;
	
	public bool toggledOn { get; private set; }
	
	/// <summary>
	/// Centred on x and y in the parent's space and sized as the container sprite times the node's
	/// scale. Worked out on every read, because x and scale are tweened.
	/// </summary>
	public Rect BoundingBox
	{
		get
		{
			float bWidth = Mathf.Abs(containerSprite.width) * scaleX;
			float bHeight = Mathf.Abs(containerSprite.height) * scaleY;
			
			return new Rect(x - bWidth * 0.5f, y - bHeight * 0.5f, bWidth, bHeight);
		}
	}
	
	public MyButton(string symbolElement, Color tint, float bScale) : base("buttonBase")
	{
		buttonColor = tint;
		buttonScale = bScale;
		toggledOn = true;
		
		containerSprite = AccessContainerSprite();
		containerSprite.color = buttonColor;
		
		// The "new" flare sits behind the face and turns slowly while shown.
		newIndicator = new FSprite("buttonFlareBigger");
		newIndicator.isVisible = false;
		AddChildAtIndex(newIndicator, 0);
		
		symbol = new FSprite(symbolElement);
		AddChild(symbol);
		
		symbolLabel = new FLabel("SmallFontTop", NameForSymbol(symbolElement));
		symbolLabel.scale = 0.5f;
		AddChild(symbolLabel);
		
		scale = buttonScale;
	}
	
	public FSprite AccessSymbol()
	{
		return symbol;
	}
	
	public void ChangeButtonSymbol(string symbolElement)
	{
		symbol.SetElementByName(symbolElement);
		symbolLabel.text = NameForSymbol(symbolElement);
	}
	
	/// <summary>
	/// Sets the state and its look at once, with no animation.
	/// </summary>
	public void SetButtonStatus(bool buttonOn)
	{
		toggledOn = buttonOn;
		
		Go.killAllTweensWithTarget(symbol);
		Go.killAllTweensWithTarget(symbolLabel);
		Go.killAllTweensWithTarget(containerSprite);
		
		symbol.alpha = StatusAlpha();
		symbolLabel.alpha = symbol.alpha;
		containerSprite.color = StatusColor();
	}
	
	/// <summary>
	/// Flips the state with a press and fades the symbol to the new look over animSpeed.
	/// </summary>
	public void ButtonToggleWithSpeed(float animSpeed)
	{
		toggledOn = !toggledOn;
		
		ButtonClickWithSpeed(animSpeed);
		
		Go.to(symbol, animSpeed, new GoTweenConfig().fAlpha(StatusAlpha()));
		Go.to(symbolLabel, animSpeed, new GoTweenConfig().fAlpha(StatusAlpha()));
		Go.to(containerSprite, animSpeed, new GoTweenConfig().fSpriteColor(StatusColor()));
	}
	
	/// <summary>
	/// Press pulse: down to 0.9 of the button's scale and back, 2 × animSpeed in all, ending at the
	/// constructor scale.
	/// </summary>
	public void ButtonClickWithSpeed(float animSpeed)
	{
		FSoundManager.PlaySound("sfx/blip1");
		
		// Starting from the resting scale means the pulse also ends there, even if an earlier
		// pulse is still running.
		scale = buttonScale;
		Go.to(this, animSpeed, new GoTweenConfig().fScale(0.9f * buttonScale).setIterations(2, GoLoopType.PingPong));
	}
	
	/// <summary>
	/// Fades the whole button. Fading in shows it first, from alpha 0 when it was hidden; fading out
	/// hides it when the fade ends.
	/// </summary>
	public void FadeButton(float animSpeed, bool fadeIn)
	{
		if(fadeTween != null)
		{
			fadeTween.destroy();
			fadeTween = null;
		}
		
		if(fadeIn)
		{
			if(!isVisible)
			{
				alpha = 0f;
			}
			isVisible = true;
			fadeTween = Go.to(this, animSpeed, new GoTweenConfig().fAlpha(1f));
		}
		else
		{
			fadeTween = Go.to(this, animSpeed, new GoTweenConfig().fAlpha(0f).onComplete((t) => 
			{
				isVisible = false;
			}));
		}
	}
	
	/// <summary>
	/// Shows the turning flare behind the button. Calling it again while shown only changes the
	/// colour.
	/// </summary>
	public void ShowNewIndicatorWithColor(Color indicatorColor)
	{
		newIndicator.color = indicatorColor;
		
		if(newIndicatorOn) return;
		
		newIndicatorOn = true;
		newIndicator.rotation = 0f;
		newIndicator.isVisible = true;
		Go.to(newIndicator, 4f, new GoTweenConfig().fRotation(360f).setIterations(-1));
	}
	
	public void RemoveNewIndicator()
	{
		newIndicatorOn = false;
		Go.killAllTweensWithTarget(newIndicator);
		newIndicator.isVisible = false;
	}
	
	/// <summary>
	/// A bounce on y that repeats until StopNoticeMe. The caller puts y back itself after stopping.
	/// </summary>
	public void NoticeMeAnim()
	{
		if(noticeMeOn) return;
		
		noticeMeOn = true;
		noticeMeTween = Go.to(this, 0.3f, new GoTweenConfig()
				.fPositionY(y + containerSprite.textureRect.height * 0.15f)
				.setEaseType(GoEaseType.SineInOut)
				.setIterations(-1, GoLoopType.PingPong));
	}
	
	public void StopNoticeMe()
	{
		if(noticeMeTween != null)
		{
			noticeMeTween.destroy();
			noticeMeTween = null;
		}
		noticeMeOn = false;
	}
	
	private float StatusAlpha()
	{
		if(toggledOn)
		{
			return 1f;
		}
		return offAlpha;
	}
	
	/// <summary>
	/// Off buttons keep their tint at 60% brightness.
	/// </summary>
	private Color StatusColor()
	{
		if(toggledOn)
		{
			return buttonColor;
		}
		return new Color(buttonColor.r * 0.6f, buttonColor.g * 0.6f, buttonColor.b * 0.6f, buttonColor.a);
	}
	
	/// <summary>
	/// "symbolGooglePlay" reads "GOOGLE PLAY": the prefix goes and each inner capital starts a word.
	/// </summary>
	private static string NameForSymbol(string symbolElement)
	{
		string sName = symbolElement;
		if(sName.StartsWith("symbol"))
		{
			sName = sName.Substring(6);
		}
		
		StringBuilder nameBuilder = new StringBuilder();
		for(int i = 0; i < sName.Length; i++)
		{
			if(i > 0 && char.IsUpper(sName[i]) && char.IsLower(sName[i - 1]))
			{
				nameBuilder.Append(' ');
			}
			nameBuilder.Append(sName[i]);
		}
		return nameBuilder.ToString().ToUpper();
	}
}
