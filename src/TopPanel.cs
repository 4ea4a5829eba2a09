using System;
using UnityEngine;

/// <summary>
/// The band along the top of the play screen: the pause icon in the top-left corner, and either
/// the heart ("second chance") with the three x2 pips (classic mode) or the 60-second timer
/// (challenge). At rest (x = y = 0) its local space is the stage's, so heartSymbolPos and
/// x2SymbolPos are stage points. The content stays within 60 points of the top edge, because
/// y = 60 is how GamePlay hides the panel on the title.
/// </summary>
public class TopPanel : FContainer
{
	public Vector2 heartSymbolPos { get; private set; }
	public Vector2 x2SymbolPos { get; private set; }
	
	/// <summary>
	/// Whole seconds left, rounded up, as the display shows them. It keeps its value after the
	/// timer stops, for the game-over time bonus, until ResetTopPanel.
	/// </summary>
	public int timeRemaining
	{
		get
		{
			return (int)Math.Ceiling(timeLeft);
		}
	}
	
	// Child Elements
	private FLabel pauseIcon;
	private FContainer heartHolder;
	private FSprite heartSprite;
	private FContainer x2Holder;
	private FSprite[] x2Pips;
	private FLabel x2Label;
	private FContainer timerHolder;
	private FSprite timerRing;
	private FLabel timerLabel;
	
	// Timer state
	private const float challengeSeconds = 60f;
	private float timeLeft;
	private bool timerRunning;
	private bool timerStopped;
	private bool timeUpSent;
	private int shownSeconds;
	private GoTween timerPauseBlink;
	
	private bool heartOn;
	
	/// <summary>
	/// Alpha of the heart and the pips while they are off.
	/// </summary>
	private const float unlitAlpha = 0.25f;
	
	/// <summary>
	/// panelHeight is 40, or on tall phones the gap above the playfield. The indicators sit in the
	/// middle of that band, but never more than 25 points below the top edge.
	/// </summary>
	public TopPanel(int panelHeight)
	{
		float hWidth = Futile.screen.halfWidth;
		float hHeight = Futile.screen.halfHeight;
		float rowY = hHeight - Mathf.Min(panelHeight, 50f) * 0.5f;
		
		// The timer takes the heart's place in the challenge, so both modes share this point
		// (GamePlay caches it once).
		heartSymbolPos = new Vector2(0f, rowY);
		x2SymbolPos = new Vector2(hWidth * 0.55f, rowY);
		
		// Pause icon in the top-left 60 x 60 corner; GamePlay.TouchBegan handles the tap there.
		pauseIcon = new FLabel("HeaderFontTop", "II");
		pauseIcon.scale = 0.6f;
		pauseIcon.color = GamePlay.colBlueTextTop;
		pauseIcon.SetPosition(-hWidth + 30f, hHeight - 30f);
		AddChild(pauseIcon);
		
		// Heart
		heartHolder = new FContainer();
		heartHolder.SetPosition(heartSymbolPos);
		AddChild(heartHolder);
		
		heartSprite = new FSprite("heartSymbol");
		heartSprite.color = GamePlay.boltRed;
		heartHolder.AddChild(heartSprite);
		
		// x2 pips, spaced 16 points apart around the x2 point, with the x2 sign over them
		x2Holder = new FContainer();
		x2Holder.SetPosition(x2SymbolPos);
		AddChild(x2Holder);
		
		x2Pips = new FSprite[3];
		for(int i = 0; i < x2Pips.Length; i++)
		{
			x2Pips[i] = new FSprite("x2Pip");
			x2Pips[i].color = GamePlay.colGoldTextBase;
			x2Pips[i].x = (i - 1) * 16f;
			x2Holder.AddChild(x2Pips[i]);
		}
		
		x2Label = new FLabel("SmallFontTop", "x2");
		x2Label.color = GamePlay.colGoldTextTop;
		x2Holder.AddChild(x2Label);
		
		// Timer
		timerHolder = new FContainer();
		timerHolder.SetPosition(heartSymbolPos);
		AddChild(timerHolder);
		
		timerRing = new FSprite("timerRing");
		timerRing.color = GamePlay.boltBlue;
		timerHolder.AddChild(timerRing);
		
		timerLabel = new FLabel("BigNumsTop", "60");
		timerLabel.scale = 0.5f;
		timerHolder.AddChild(timerLabel);
		
		ResetTopPanel();
		
		// Scaled time drives the clock, so it stands still while the game is paused.
		ListenForUpdate(UpdateTimer);
	}
	
	/// <summary>
	/// Starts the countdown, or resumes it after a pause. It does nothing once the timer has been
	/// stopped for good or has run out.
	/// </summary>
	public void StartTimer()
	{
		if(timerStopped || timeLeft <= 0f) return;
		
		StopPauseBlink();
		timerRunning = true;
	}
	
	/// <summary>
	/// Freezes the countdown until the next StartTimer. With showPauseAnim the seconds blink while
	/// it waits.
	/// </summary>
	public void PauseTimer(bool showPauseAnim)
	{
		timerRunning = false;
		
		if(showPauseAnim && !timerStopped && timerPauseBlink == null)
		{
			timerPauseBlink = Go.to(timerLabel, 0.25f, new GoTweenConfig().fAlpha(0.3f).setIterations(-1, GoLoopType.PingPong));
		}
	}
	
	/// <summary>
	/// Stops the countdown for good. timeRemaining keeps its value.
	/// </summary>
	public void StopTimer()
	{
		timerRunning = false;
		timerStopped = true;
		StopPauseBlink();
	}
	
	public void FadeTimerRing()
	{
		Go.killAllTweensWithTarget(timerRing);
		Go.to(timerRing, 0.5f, new GoTweenConfig().fAlpha(0f));
	}
	
	/// <summary>
	/// Adds seconds and lets the clock call TimeUp again when it next runs out.
	/// </summary>
	public void IncreaseTime(int addedSeconds)
	{
		timeLeft += addedSeconds;
		timeUpSent = false;
		
		ShowSeconds();
		Go.killAllTweensWithTarget(timerLabel);
		timerLabel.scale = 0.5f;
		timerLabel.alpha = 1f;
		timerPauseBlink = null;
		Go.to(timerLabel, 0.15f, new GoTweenConfig().fScale(0.8f).setIterations(2, GoLoopType.PingPong));
	}
	
	/// <summary>
	/// 0 lights the heart. 2, 3 and 4 light the x2 pips one to three; 4 also shows the x2 sign,
	/// because that is when fever mode starts.
	/// </summary>
	public void LightUpComponent(int componentID)
	{
		if(componentID == 0)
		{
			heartOn = true;
			LightSprite(heartSprite);
		}
		else if(componentID >= 2 && componentID <= 4)
		{
			LightSprite(x2Pips[componentID - 2]);
			
			if(componentID == 4)
			{
				Go.killAllTweensWithTarget(x2Label);
				x2Label.scale = 0.5f;
				x2Label.isVisible = true;
				Go.to(x2Label, 0.2f, new GoTweenConfig().fScale(1f).setEaseType(GoEaseType.BackOut));
			}
		}
	}
	
	/// <summary>
	/// Turns the heart off. Safe to call when it is already off.
	/// </summary>
	public void KillHeartIndicator()
	{
		if(!heartOn) return;
		
		heartOn = false;
		Go.killAllTweensWithTarget(heartSprite);
		heartSprite.scale = 1f;
		Go.to(heartSprite, 0.2f, new GoTweenConfig().fAlpha(unlitAlpha));
	}
	
	public void KillX2Indicator()
	{
		for(int i = 0; i < x2Pips.Length; i++)
		{
			Go.killAllTweensWithTarget(x2Pips[i]);
			x2Pips[i].scale = 1f;
			x2Pips[i].alpha = unlitAlpha;
		}
		Go.killAllTweensWithTarget(x2Label);
		x2Label.isVisible = false;
	}
	
	public void FadePauseButton()
	{
		Go.killAllTweensWithTarget(pauseIcon);
		Go.to(pauseIcon, 0.3f, new GoTweenConfig().fAlpha(0f));
	}
	
	/// <summary>
	/// Readies the panel for a new run in the current mode: the timer back at 60 and idle, heart and
	/// pips off, the pause icon shown, and GamePlay.timeIsUp cleared, which nothing else does
	/// between runs. y and isVisible belong to GamePlay and are left alone.
	/// </summary>
	public void ResetTopPanel()
	{
		bool timerMode = (GamePlay.sharedGamePlay.gameMode == GamePlay.gameModes.sixtySecChallenge);
		
		// Timer
		timerRunning = false;
		timerStopped = false;
		timeUpSent = false;
		timeLeft = challengeSeconds;
		Go.killAllTweensWithTarget(timerLabel);
		Go.killAllTweensWithTarget(timerRing);
		timerPauseBlink = null;
		timerLabel.scale = 0.5f;
		timerLabel.alpha = 1f;
		timerRing.alpha = 1f;
		shownSeconds = -1;
		ShowSeconds();
		timerHolder.isVisible = timerMode;
		
		// Heart and x2
		heartOn = false;
		Go.killAllTweensWithTarget(heartSprite);
		heartSprite.scale = 1f;
		heartSprite.alpha = unlitAlpha;
		KillX2Indicator();
		heartHolder.isVisible = !timerMode;
		x2Holder.isVisible = !timerMode;
		
		Go.killAllTweensWithTarget(pauseIcon);
		pauseIcon.alpha = 1f;
		
		GamePlay.sharedGamePlay.timeIsUp = false;
	}
	
	/// <summary>
	/// Counts down while running and calls GamePlay.TimeUp once when the clock reaches 0.
	/// </summary>
	private void UpdateTimer()
	{
		if(!timerRunning) return;
		
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0f)
		{
			timeLeft = 0f;
			timerRunning = false;
		}
		
		ShowSeconds();
		
		if(timeLeft <= 0f && !timeUpSent)
		{
			timeUpSent = true;
			GamePlay.sharedGamePlay.TimeUp();
		}
	}
	
	/// <summary>
	/// Writes timeRemaining into the label when it changes. The last ten seconds show in red with a
	/// beat on each second.
	/// </summary>
	private void ShowSeconds()
	{
		int seconds = timeRemaining;
		if(seconds == shownSeconds) return;
		
		bool countingDown = (shownSeconds > seconds);
		shownSeconds = seconds;
		timerLabel.text = seconds.ToString();
		
		if(seconds <= 10)
		{
			timerLabel.color = GamePlay.boltRed;
			if(countingDown && timerPauseBlink == null)
			{
				timerLabel.scale = 0.5f;
				Go.to(timerLabel, 0.1f, new GoTweenConfig().fScale(0.6f).setIterations(2, GoLoopType.PingPong));
			}
		}
		else
		{
			timerLabel.color = Futile.white;
		}
	}
	
	private void StopPauseBlink()
	{
		if(timerPauseBlink != null)
		{
			timerPauseBlink.destroy();
			timerPauseBlink = null;
			timerLabel.alpha = 1f;
		}
	}
	
	/// <summary>
	/// Brings an indicator to full alpha with a small pop.
	/// </summary>
	private void LightSprite(FSprite indicator)
	{
		Go.killAllTweensWithTarget(indicator);
		indicator.alpha = 1f;
		indicator.scale = 1f;
		Go.to(indicator, 0.15f, new GoTweenConfig().fScale(1.4f).setIterations(2, GoLoopType.PingPong));
	}
}
