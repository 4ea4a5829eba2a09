using UnityEngine;

/// <summary>
/// The in-game input panel. Its origin is the playfield baseline (x = 0 is the screen centre), so
/// local x equals stage x. Below the baseline is a gap, then the score panel that holds GamePlay's
/// score and best labels. Every tap during play comes in here and goes on to GamePlay.TouchBegan,
/// which decides between a shot, the pause corner and "SKIP >".
/// </summary>
public class PlayerPanel : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	/// <summary>
	/// Distance from the baseline down to the top edge of the score panel.
	/// </summary>
	public float gapAboveScorePanel { get; private set; }
	/// <summary>
	/// Height of the score panel below that edge, reaching the bottom of the screen.
	/// </summary>
	public float scorePanelHeight { get; private set; }
	
	// Child Elements
	private FSprite scorePanelBG;
	private FSprite panelEdge;
	private FLabel tapToShootLabel;
	private FLabel goalMessageLabel;
	private FLabel newScoreLabel;
	
	// Running message sequences, one per row, so a new message can cut the old one short
	private GoTweenChain goalMessageChain;
	private GoTweenChain newScoreChain;
	
	private bool shootStatus;
	private bool hintOn;
	
	/// <summary>
	/// Alpha of the panel's top edge while shooting is armed and while it is not.
	/// </summary>
	private const float edgeArmedAlpha = 0.6f;
	private const float edgeIdleAlpha = 0.2f;
	
	/// <summary>
	/// playfieldY is the baseline in screen-centred coordinates. The room under it, down to the
	/// bottom edge, is split into a 30% gap and the score panel.
	/// </summary>
	public PlayerPanel(float playfieldY)
	{
		float screenWidth = Futile.screen.width;
		float roomBelow = playfieldY + Futile.screen.halfHeight;
		
		gapAboveScorePanel = roomBelow * 0.3f;
		scorePanelHeight = roomBelow - gapAboveScorePanel;
		
		// Score panel backdrop, hanging down from its top edge
		scorePanelBG = new FSprite(Futile.whiteElement);
		scorePanelBG.color = GamePlay.guiBGFill;
		scorePanelBG.anchorY = 1f;
		scorePanelBG.width = screenWidth;
		scorePanelBG.height = scorePanelHeight;
		scorePanelBG.y = -gapAboveScorePanel;
		AddChild(scorePanelBG);
		
		panelEdge = new FSprite(Futile.whiteElement);
		panelEdge.color = GamePlay.colBlueTextBase;
		panelEdge.width = screenWidth;
		panelEdge.height = 2f;
		panelEdge.y = -gapAboveScorePanel;
		panelEdge.alpha = edgeIdleAlpha;
		AddChild(panelEdge);
		
		// Bonus messages pop up in the gap, just under the baseline.
		goalMessageLabel = new FLabel("SmallFontTop", "");
		goalMessageLabel.y = -gapAboveScorePanel * 0.5f;
		goalMessageLabel.isVisible = false;
		AddChild(goalMessageLabel);
		
		// The tutorial hint and the new-best message share the row under the score.
		tapToShootLabel = new FLabel("SmallFontTop", "TAP BELOW THE LINE TO SHOOT");
		tapToShootLabel.color = GamePlay.colBlueTextTop;
		tapToShootLabel.y = -gapAboveScorePanel - scorePanelHeight * 0.8f;
		tapToShootLabel.isVisible = false;
		AddChild(tapToShootLabel);
		
		newScoreLabel = new FLabel("SmallFontTop", "NEW BEST!");
		newScoreLabel.color = GamePlay.colGoldTextTop;
		newScoreLabel.y = tapToShootLabel.y;
		newScoreLabel.isVisible = false;
		AddChild(newScoreLabel);
	}
	
	/// <summary>
	/// Shows the pulsing tutorial hint. GamePlay removes it on the first shot, which it knows from
	/// hintMsgStatus 1. The text is only drawn while a shot is armed (see SetShootStatus).
	/// </summary>
	public void ShowTapToShootMsg()
	{
		GamePlay.sharedGamePlay.hintMsgStatus = 1;
		
		hintOn = true;
		Go.killAllTweensWithTarget(tapToShootLabel);
		tapToShootLabel.alpha = 1f;
		tapToShootLabel.scale = 1f;
		tapToShootLabel.isVisible = shootStatus;
		Go.to(tapToShootLabel, 0.5f, new GoTweenConfig().fAlpha(0.4f).setIterations(-1, GoLoopType.PingPong));
	}
	
	public void RemoveTapToShootMsg()
	{
		hintOn = false;
		Go.killAllTweensWithTarget(tapToShootLabel);
		tapToShootLabel.isVisible = false;
		tapToShootLabel.alpha = 1f;
	}
	
	/// <summary>
	/// Lights the panel's top edge while a shot is armed, and shows the hint, if it is up, only then.
	/// Does nothing if the status is unchanged.
	/// </summary>
	public void SetShootStatus(bool canShoot)
	{
		if(canShoot == shootStatus) return;
		
		shootStatus = canShoot;
		tapToShootLabel.isVisible = hintOn && shootStatus;
		Go.killAllTweensWithTarget(panelEdge);
		if(shootStatus)
		{
			Go.to(panelEdge, 0.15f, new GoTweenConfig().fAlpha(edgeArmedAlpha));
		}
		else
		{
			panelEdge.alpha = edgeIdleAlpha;
		}
	}
	
	/// <summary>
	/// Pops up the message for a goal bonus or a new best. A new best has its own row, so it can
	/// show at the same time as a goal message.
	/// </summary>
	public void ShowMessageWithID(GamePlay.bonusTypes messageID)
	{
		bool timerMode = (GamePlay.sharedGamePlay.gameMode == GamePlay.gameModes.sixtySecChallenge);
		
		switch(messageID)
		{
			case GamePlay.bonusTypes.standardGoal:
				goalMessageChain = PopMessage(goalMessageChain, goalMessageLabel, "SECOND CHANCE!", GamePlay.boltRed);
				break;
			case GamePlay.bonusTypes.x4BonusGoal:
				if(timerMode)
				{
					goalMessageChain = PopMessage(goalMessageChain, goalMessageLabel, "x4 BONUS! +10 SECONDS", GamePlay.boltPurple);
				}
				else
				{
					goalMessageChain = PopMessage(goalMessageChain, goalMessageLabel, "x4 BONUS!", GamePlay.colGoldTextTop);
				}
				break;
			case GamePlay.bonusTypes.doubleGoal:
				goalMessageChain = PopMessage(goalMessageChain, goalMessageLabel, "RED THING ZAPPED!", GamePlay.boltGreen);
				break;
			case GamePlay.bonusTypes.doubleGoal2:
				goalMessageChain = PopMessage(goalMessageChain, goalMessageLabel, "+50 POINTS!", GamePlay.boltYellow);
				break;
			case GamePlay.bonusTypes.newScore:
				newScoreChain = PopMessage(newScoreChain, newScoreLabel, "NEW BEST!", GamePlay.colGoldTextTop);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Grows the label in, holds it for a second and a half, then fades it out and hides it. Any
	/// earlier sequence on the row is stopped first. Returns the new sequence.
	/// </summary>
	private GoTweenChain PopMessage(GoTweenChain oldChain, FLabel msgLabel, string msgText, Color msgColor)
	{
		StopMessage(oldChain, msgLabel);
		
		msgLabel.text = msgText;
		msgLabel.color = msgColor;
		msgLabel.scale = 0.5f;
		msgLabel.alpha = 1f;
		msgLabel.isVisible = true;
		
		GoTweenChain msgChain = new GoTweenChain()
			.append(new GoTween(msgLabel, 0.1f, new GoTweenConfig().fScale(1.2f)))
			.append(new GoTween(msgLabel, 0.1f, new GoTweenConfig().fScale(1f)))
			.appendDelay(1.5f)
			.append(new GoTween(msgLabel, 0.3f, new GoTweenConfig().fAlpha(0f)));
		msgChain.setOnCompleteHandler(delegate(AbstractGoTween c) {
			msgLabel.isVisible = false;
		});
		msgChain.autoRemoveOnComplete = true;
		msgChain.play();
		
		return msgChain;
	}
	
	/// <summary>
	/// Stops a message sequence and puts its label back hidden at full size and alpha.
	/// </summary>
	private void StopMessage(GoTweenChain msgChain, FLabel msgLabel)
	{
		if(msgChain != null)
		{
			msgChain.destroy();
		}
		Go.killAllTweensWithTarget(msgLabel);
		
		msgLabel.isVisible = false;
		msgLabel.scale = 1f;
		msgLabel.alpha = 1f;
	}
	
	/// <summary>
	/// Clears messages, the hint and the shoot status, and undoes what killed tweens left behind.
	/// GamePlay's own labels stay where they are.
	/// </summary>
	public void ResetPlayerPanel()
	{
		StopMessage(goalMessageChain, goalMessageLabel);
		goalMessageChain = null;
		StopMessage(newScoreChain, newScoreLabel);
		newScoreChain = null;
		
		RemoveTapToShootMsg();
		
		Go.killAllTweensWithTarget(panelEdge);
		shootStatus = false;
		panelEdge.alpha = edgeIdleAlpha;
	}
	
	/// <summary>
	/// Always returns true: during play this panel takes every tap, in stage coordinates.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		GamePlay.sharedGamePlay.TouchBegan(touch.position);
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch) {}
	
	public void HandleSingleTouchEnded(FTouch touch) {}
	
	public void HandleSingleTouchCanceled(FTouch touch) {}
}
