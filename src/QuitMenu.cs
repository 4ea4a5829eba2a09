using System;

using UnityEngine;

/// <summary>
/// The exit confirmation that the back button raises on the title screen. TitleScreen adds it
/// below the bottom edge, slides it up to y = -120 and then calls ActivateMenu. Everything is
/// drawn within 160 points above the origin, so the starting position hides it completely.
/// </summary>
public class QuitMenu : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	private GUIPanel backPanel;
	private GUIPanel yesButton;
	private GUIPanel noButton;
	
	public QuitMenu()
	{
		// The title screen sorts its children once the help page has been shown, and its curtain
		// has sortZ 1; this keeps the menu above the curtain either way.
		sortZ = 2f;
		
		Vector2 panelSize = new Vector2(260f, 150f);
		backPanel = new GUIPanel(panelSize, GamePlay.colBlueTextBase, GamePlay.guiBGFill, false);
		backPanel.y = panelSize.y * 0.5f + 4f;
		AddChild(backPanel);
		
		FLabel questionLabel = new FLabel("HeaderFontBase","QUIT GAME?");
		questionLabel.color = GamePlay.colBlueTextBase;
		questionLabel.scale = 0.8f;
		questionLabel.y = backPanel.y + panelSize.y * 0.22f;
		FLabel questionLabel2 = new FLabel("HeaderFontTop",questionLabel.text);
		questionLabel2.color = GamePlay.colBlueTextTop;
		questionLabel2.shader = FShader.Additive;
		questionLabel2.scale = questionLabel.scale;
		questionLabel2.y = questionLabel.y + questionLabel2.textRect.height * 0.04f;
		AddChild(questionLabel);
		AddChild(questionLabel2);
		
		// "No" on the left, "yes" on the right. Both take the width of the longer word, so they
		// match.
		float buttonY = backPanel.y - panelSize.y * 0.2f;
		float buttonWidth = new FLabel("HeaderFontTop","YES").textRect.width * 1.6f;
		noButton = MakeTextButton("NO", GamePlay.colButtonBlue, buttonWidth);
		noButton.SetPosition(panelSize.x * -0.23f, buttonY);
		yesButton = MakeTextButton("YES", GamePlay.colButtonPurple, buttonWidth);
		yesButton.SetPosition(panelSize.x * 0.23f, buttonY);
	}
	
	private GUIPanel MakeTextButton(string text, Color buttonColor, float buttonWidth)
	{
		FLabel buttonLabel = new FLabel("HeaderFontTop",text);
		buttonLabel.shader = FShader.Additive;
		buttonLabel.alpha = 0.8f;
		
		GUIPanel button = new GUIPanel(new Vector2(buttonWidth, buttonLabel.textRect.height * 1.65f), buttonColor);
		button.scale = 0.7f;
		button.AddChild(buttonLabel);
		AddChild(button);
		return button;
	}
	
	/// <summary>
	/// Called by TitleScreen when the slide up has finished.
	/// </summary>
	public void ActivateMenu()
	{
		EnableSingleTouch();
	}
	
	/// <summary>
	/// Always returns true, so the menu claims every touch while it is up.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		// The menu is never scaled or rotated, so moving the touch by the menu's screen position
		// gives the buttons' space.
		Vector2 touchPos = touch.position - LocalToGlobal(Vector2.zero);
		
		if(yesButton.GetBoundingBox().Contains(touchPos))
		{
			DisableSingleTouch();
			yesButton.ClickAnimWithSpeed(0.1f);
			GamePlay.sharedGamePlay.QuitApp();
		}
		else if(noButton.GetBoundingBox().Contains(touchPos))
		{
			// Touch goes off on the first press: a second CancelQuit after the title screen has
			// cleared the menu would tween a menu that is gone.
			DisableSingleTouch();
			noButton.ClickAnimWithSpeed(0.1f);
			GamePlay.sharedGamePlay.CancelQuit();
		}
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch) {}
	
	public void HandleSingleTouchEnded(FTouch touch) {}
	
	public void HandleSingleTouchCanceled(FTouch touch) {}
}
