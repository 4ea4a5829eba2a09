using System;

using UnityEngine;

/// <summary>
/// The in-game pause menu: a dim layer over the game and a panel that slides up from below with
/// resume, restart and quit, plus the music and sound toggles. GamePlay builds it once at startup
/// and calls SlideOn from PauseGame, after Time.timeScale has been set to 0. Every tween here is
/// therefore time-scale independent, and nothing waits on delayed callbacks, which run on game
/// time and would never fire while paused.
/// </summary>
public class PauseMenu : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	private FSprite dimmer;
	private FContainer menuHolder;
	private GUIPanel backPanel;
	private GUIPanel resumeButton;
	private GUIPanel restartButton;
	private GUIPanel quitButton;
	private MyButton musicButton;
	private MyButton sfxButton;
	private FLabel musicLabel;
	private FLabel sfxLabel;
	
	private Color offLabelColor = new Color(0.5f,0.5f,0.75f);
	private float offScreenY;
	private float dimAlpha = 0.75f;
	private float textButtonScale = 0.8f;
	private float toggleButtonScale = 0.55f;
	
	/// <summary>
	/// True only while the panel is fully in. Taps and the back button are ignored while it slides.
	/// </summary>
	private bool menuIn;
	
	private bool _musicOn = true;
	private bool _sfxOn = true;
	
	/// <summary>
	/// Written by GamePlay.ApplyOptions at startup and after every change. Only the look is
	/// updated here: the toggle taps go through GamePlay.ApplyAndSaveOptions, which writes back.
	/// </summary>
	public bool musicOn
	{
		set
		{
			_musicOn = value;
			musicButton.SetButtonStatus(value);
			UpdateToggleLabel(musicLabel, "MUSIC", value);
		}
	}
	
	public bool sfxOn
	{
		set
		{
			_sfxOn = value;
			sfxButton.SetButtonStatus(value);
			UpdateToggleLabel(sfxLabel, "SOUND FX", value);
		}
	}
	
	public PauseMenu()
	{
		float sW = Futile.screen.width;
		float sH = Futile.screen.height;
		
		// Covers the whole game behind the panel while paused.
		dimmer = new FSprite(Futile.whiteElement);
		dimmer.color = GamePlay.bgColor;
		dimmer.scaleX = (sW + 6f) / dimmer.textureRect.width;
		dimmer.scaleY = (sH + 6f) / dimmer.textureRect.height;
		dimmer.alpha = 0f;
		AddChild(dimmer);
		
		menuHolder = new FContainer();
		AddChild(menuHolder);
		
		Vector2 panelSize = new Vector2(280f, 400f);
		float panelTop = panelSize.y * 0.5f;
		backPanel = new GUIPanel(panelSize, GamePlay.colBlueTextBase, GamePlay.guiBGFill, false);
		menuHolder.AddChild(backPanel);
		
		// Title, drawn as the base and top font layers like the other screens' headers.
		FLabel pausedLabel = new FLabel("HeaderFontBase","PAUSED");
		pausedLabel.color = GamePlay.colBlueTextBase;
		pausedLabel.y = panelTop - pausedLabel.textRect.height * 0.9f;
		FLabel pausedLabel2 = new FLabel("HeaderFontTop",pausedLabel.text);
		pausedLabel2.color = GamePlay.colBlueTextTop;
		pausedLabel2.shader = FShader.Additive;
		pausedLabel2.y = pausedLabel.y + pausedLabel2.textRect.height * 0.04f;
		menuHolder.AddChild(pausedLabel);
		menuHolder.AddChild(pausedLabel2);
		
		// Text buttons, one under the other. They share the width of the widest word, so they line
		// up.
		float buttonGap = 62f;
		float buttonWidth = new FLabel("HeaderFontTop","RESTART").textRect.width * 1.4f;
		resumeButton = MakeTextButton("RESUME", GamePlay.colButtonBlue, buttonWidth);
		resumeButton.y = pausedLabel.y - buttonGap * 1.1f;
		restartButton = MakeTextButton("RESTART", GamePlay.colButtonBlue, buttonWidth);
		restartButton.y = resumeButton.y - buttonGap;
		quitButton = MakeTextButton("QUIT", GamePlay.colButtonPurple, buttonWidth);
		quitButton.y = restartButton.y - buttonGap;
		
		// Music and sound toggles side by side along the bottom.
		musicButton = new MyButton("symbolMusic",GamePlay.colButtonBlue,toggleButtonScale);
		sfxButton = new MyButton("symbolSFX",GamePlay.colButtonBlue,toggleButtonScale);
		float toggleY = -panelTop + 80f;
		musicButton.SetPosition(-panelSize.x * 0.22f, toggleY);
		sfxButton.SetPosition(panelSize.x * 0.22f, toggleY);
		menuHolder.AddChild(musicButton);
		menuHolder.AddChild(sfxButton);
		
		musicLabel = new FLabel("SmallFontTop","MUSIC ON");
		musicLabel.scale = 0.8f;
		musicLabel.SetPosition(musicButton.x, toggleY - musicButton.BoundingBox.height * 0.5f - 14f);
		sfxLabel = new FLabel("SmallFontTop","SOUND FX ON");
		sfxLabel.scale = 0.8f;
		sfxLabel.SetPosition(sfxButton.x, musicLabel.y);
		menuHolder.AddChild(musicLabel);
		menuHolder.AddChild(sfxLabel);
		
		// Parked below the bottom edge and hidden until the game pauses.
		offScreenY = -sH * 0.5f - panelTop - 20f;
		menuHolder.y = offScreenY;
		menuIn = false;
		isVisible = false;
	}
	
	private GUIPanel MakeTextButton(string text, Color buttonColor, float buttonWidth)
	{
		FLabel buttonLabel = new FLabel("HeaderFontTop",text);
		buttonLabel.shader = FShader.Additive;
		buttonLabel.alpha = 0.8f;
		
		Vector2 bSize = new Vector2(buttonWidth, buttonLabel.textRect.height * 1.65f);
		
		GUIPanel button = new GUIPanel(bSize, buttonColor);
		button.scale = textButtonScale;
		button.AddChild(buttonLabel);
		menuHolder.AddChild(button);
		return button;
	}
	
	private void UpdateToggleLabel(FLabel label, string name, bool on)
	{
		if(on)
		{
			label.text = name + " ON";
			label.color = Color.white;
		}
		else
		{
			label.text = name + " OFF";
			label.color = offLabelColor;
		}
	}
	
	/// <summary>
	/// Called by GamePlay.PauseGame with the game already frozen. The menu is put on top of the
	/// title stage first: that stage does not sort, so the player panel added after it would
	/// otherwise draw over the menu.
	/// </summary>
	public void SlideOn()
	{
		MoveToFront();
		StopMenuTweens();
		
		menuIn = false;
		isVisible = true;
		dimmer.alpha = 0f;
		menuHolder.y = offScreenY;
		
		Go.to(dimmer, 0.2f, new GoTweenConfig().fAlpha(dimAlpha)
		                                      .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		Go.to(menuHolder, 0.3f, new GoTweenConfig().fPositionY(0f)
		                                          .setEaseType(GoEaseType.BackOut)
		                                          .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
		                                          .onComplete(MenuIsIn));
	}
	
	private void MenuIsIn(AbstractGoTween tw)
	{
		menuIn = true;
		EnableSingleTouch();
	}
	
	/// <summary>
	/// Android back while paused acts as resume, once the menu is fully in.
	/// </summary>
	public void BackButtonExit()
	{
		if(menuIn)
		{
			SlideOffAndResume();
		}
	}
	
	/// <summary>
	/// The game stays frozen while the panel slides away; it resumes when the slide ends.
	/// </summary>
	private void SlideOffAndResume()
	{
		menuIn = false;
		DisableSingleTouch();
		
		Go.to(dimmer, 0.2f, new GoTweenConfig().fAlpha(0f)
		                                      .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		Go.to(menuHolder, 0.25f, new GoTweenConfig().fPositionY(offScreenY)
		                                           .setEaseType(GoEaseType.SineIn)
		                                           .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
		                                           .onComplete(FinishedSlidingOff));
	}
	
	private void FinishedSlidingOff(AbstractGoTween tw)
	{
		isVisible = false;
		GamePlay.sharedGamePlay.UnpauseGameWithSongAction(0);
	}
	
	/// <summary>
	/// Restart and quit hide the menu at once: GamePlay kills every tween as it resets, which would
	/// freeze a slide halfway.
	/// </summary>
	private void HideAtOnce()
	{
		menuIn = false;
		DisableSingleTouch();
		StopMenuTweens();
		
		isVisible = false;
		dimmer.alpha = 0f;
		menuHolder.y = offScreenY;
	}
	
	private void StopMenuTweens()
	{
		Go.killAllTweensWithTarget(dimmer);
		Go.killAllTweensWithTarget(menuHolder);
		Go.killAllTweensWithTarget(resumeButton);
		Go.killAllTweensWithTarget(musicButton);
		Go.killAllTweensWithTarget(sfxButton);
		resumeButton.scale = textButtonScale;
		musicButton.scale = toggleButtonScale;
		sfxButton.scale = toggleButtonScale;
	}
	
	/// <summary>
	/// A press pulse that runs while paused (the buttons' own click animations follow game time).
	/// </summary>
	private void PressPulse(FNode button, float restScale)
	{
		Go.killAllTweensWithTarget(button);
		button.scale = restScale;
		Go.to(button, 0.08f, new GoTweenConfig().fScale(restScale * 0.9f)
		                                       .setIterations(2, GoLoopType.PingPong)
		                                       .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}
	
	/// <summary>
	/// Always returns true, so the menu claims every touch while it is up.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if(!menuIn)
		{
			return true;
		}
		
		// The buttons' rects are in the holder's space. The menu is never scaled or rotated, so
		// moving the touch by the holder's screen position is enough.
		Vector2 touchPos = touch.position - menuHolder.LocalToGlobal(Vector2.zero);
		GamePlay sharedGP = GamePlay.sharedGamePlay;
		
		if(resumeButton.GetBoundingBox().Contains(touchPos))
		{
			PressPulse(resumeButton, textButtonScale);
			SlideOffAndResume();
		}
		else if(restartButton.GetBoundingBox().Contains(touchPos))
		{
			HideAtOnce();
			sharedGP.ResetGame();
		}
		else if(quitButton.GetBoundingBox().Contains(touchPos))
		{
			HideAtOnce();
			sharedGP.QuitGame();
		}
		else if(musicButton.BoundingBox.Contains(touchPos))
		{
			PressPulse(musicButton, toggleButtonScale);
			// Writes back into musicOn, which updates the button and label.
			sharedGP.ApplyAndSaveOptions(!_musicOn, _sfxOn);
		}
		else if(sfxButton.BoundingBox.Contains(touchPos))
		{
			PressPulse(sfxButton, toggleButtonScale);
			sharedGP.ApplyAndSaveOptions(_musicOn, !_sfxOn);
		}
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch) {}
	
	public void HandleSingleTouchEnded(FTouch touch) {}
	
	public void HandleSingleTouchCanceled(FTouch touch) {}
}
