/*
 * Runs the animated results sequence that follows a round. The constructor builds every label,
 * button, glow and particle definition hidden. DisplayGameOver then starts a chain of delayed
 * callbacks and tween completions: ShowScore, TriggerSpecialEffects, ShowAverageHitScore,
 * ApplyAverageBonus, a per-frame count of the bonus into the score, an optional second time-bonus
 * pass, ApplyCoins, and finally FadeInButtons and ShowHint. Touch first turns on when the button
 * glow finishes growing; HandleSingleTouchBegan then routes taps to quit, costumes, share or rate.
 * The share path grabs the panel area of the screen, writes it as a PNG in persistent storage,
 * opens the system share chooser and animates the grab away before touch returns. Most state sits
 * in fields shared by these steps, so each step depends on what the previous one left, such as
 * avgPtsPerHit, timeLeft and isNewHighScore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shown at game over.  Displays results with joy-inducing effects.
/// </summary>
public class GameOverScreen : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	// Colors
	private Color hintColorClassic = new Color(0.855f, 0.678f, 1f);
	/// <summary>
	/// hintColorClassic and this colour tint the first hint line according to the game mode in
	/// ShowHint.
	/// </summary>
	private Color hintColor60Sec = new Color(0.682f, 0.937f, 0.808f);
	
	// End screen properties and displayed UI items 
	private float screenWidth,screenHeight;
	/// <summary>
	/// Both components hold the same length: the vertical distance from just above the header down
	/// to the bottom of the quit button. The panel is therefore laid out as a square of that side.
	/// </summary>
	public Vector2 contentSize { get; private set; }
	/// <summary>
	/// Derived in the constructor as the header y minus 41% of contentSize. The coin counter and
	/// the share panel are placed relative to it.
	/// </summary>
	public float gameOverBGYPos { get; private set; } // Center of the gameover panel
	/// <summary>
	/// Copied once from GamePlay.textTopOpac. It is the resting alpha of the additive Top labels,
	/// while their Base shadows rest at full alpha.
	/// </summary>
	private float textTopDefOpac;
	/// <summary>
	/// Backpressed only quits while this is set, and DisplayGameOver clears it at the start of
	/// every showing.
	/// </summary>
	private bool waitingForUser; // True after the appear animations end and waiting for button press.
	/// <summary>
	/// Set at the end of CreateShareShot and cleared by FinishScoreShare. FinishScoreShare returns
	/// early when this is false, so the delayed call and a Back press cannot both close the same
	/// snapshot.
	/// </summary>
	public bool showingSnapShot { get; private set; } // True while panel with shot is displayed.
	/// <summary>
	/// Reset to 0.96 for each count and raised by 0.02 per counted point, capped at 2.0.
	/// </summary>
	private float bonusEffectPitch; // Pitch of sound effects.
	/// <summary>
	/// Saved from the header when the share shot swaps in its own text, and written back by
	/// FinishScoreShare.
	/// </summary>
	private string scoreTextText; // Either "High Score" or "Your Score"

	private FContainer sharePanel;
	private MyButton quitButton; // Goes back to the title screen.
	private MyButton costumesButton;
	private FSprite curtain;
	private GUIPanel shareShotBG;
	/// <summary>
	/// True while the rate speech bubble is on screen. It enables the rateButtonRect hit test in
	/// HandleSingleTouchBegan.
	/// </summary>
	private bool showingRateMe;
	/// <summary>
	/// Starts from GamePlay.ratingPressed and is set once the bubble has been offered, so ShowHint
	/// offers it at most once per screen object unless this is changed from outside.
	/// </summary>
	public bool shownRateMe {get; set;}
	private MyButton shareButton;
	/// <summary>
	/// Each Top/Base pair shares its text. The Base label sits 4% of the glyph height lower at
	/// child index 30, and the additive Top label is drawn over it at index 31.
	/// </summary>
	private FLabel scoreNumberBase, scoreNumberTop; // Score label.
	private FLabel scoreTextBase, scoreTextTop; // "HighScore!" / "Your Score" label.
	private FLabel avgTextBase, avgTextTop; // Average hit text label.
	private FLabel avgNumberBase,avgNumberTop; // Formatted average number.
	private FLabel shareLabel; // Share score label.
	private FLabel gameModeTop, gameModeBase; // Category of score: "60s Challenge", "Classic Mode"
	private FLabel hintLine1,hintLine2; // Hint line displayed after game-over score transitions.
	/// <summary>
	/// Set when ShowHint reveals the hint lines. The share path reads it to hide them and later
	/// bring them back.
	/// </summary>
	private bool showingHint;
	private GoTweenConfig hintLineTweenConfig;
	/// <summary>
	/// These definitions act as reusable templates: their fields are changed before each
	/// AddParticle call rather than creating new definitions.
	/// </summary>
	private FParticleDefinition impactLines,avgBonusStars,impactPuff;
	private FParticleSystem mainAdditivePS;
	/// <summary>
	/// A tip is removed from its list once shown, so tips do not repeat while this object lives,
	/// and an emptied list gives no tip.
	/// </summary>
	private List<string> classicBegTips,classicMedTips,timerBegTips; // Shuffled tip system

	// Tweens and Animation
	FSprite redGlow;
	/// <summary>
	/// Shares redGlow's image, re-tinted blue, and pulses behind the quit button once the buttons
	/// appear.
	/// </summary>
	FSprite buttonGlow;
	/// <summary>
	/// Set next to most EnableSingleTouch/DisableSingleTouch calls, so Backpressed can tell whether
	/// input is being accepted.
	/// </summary>
	bool touchEnabled;
	/// <summary>
	/// Fixed at 1; the score scale configs below are built as multiples of it.
	/// </summary>
	float scoreOrigScale;

	// Games property
	private int playerScore,previousBest,playfieldScale,avgPointsLength,avgPtsPerHit;
	/// <summary>
	/// avgPtsCountDown holds the bonus points still to be moved into playerScore. avgPtsCountUp is
	/// the number shown while the bonus counts up from zero.
	/// </summary>
	int avgPtsCountDown,avgPtsCountUp;
	/// <summary>
	/// Zero until the time-bonus pass starts. A non-zero value marks that this pass has already
	/// happened for the current result.
	/// </summary>
	int timeLeft; // Displays time bonus
	/// <summary>
	/// isNewHighScore is set in DisplayGameOver when the raw score beats previousBest, or later in
	/// UpdateLoop once bonus points push the score past it.
	/// </summary>
	private bool playerWon,isNewHighScore;
	/// <summary>
	/// Captured from GamePlay in DisplayGameOver. Hints, achievements and share text use this copy,
	/// while UpdateLoop reads sharedGP.gameMode directly.
	/// </summary>
	GamePlay.gameModes currentGameMode;

	/// <summary>
	/// Hit area for the rate bubble, in this container's coordinates. It spans 120% of the bubble
	/// width and twice its height, so it also covers the figure drawn below the bubble.
	/// </summary>
	Rect rateButtonRect;

	bool ach500AlreadyEarned,ach1000AlreadyEarned,ach250AlreadyEarned; // Shortcut property for classic mode achievements
	bool ach500TimeAttackEarned, ach700TimeAttackEarned; // Shortcut property for challenge mode achievements
	/// <summary>
	/// Like the flags above, this lets the achievement be submitted at most once per screen object.
	/// </summary>
	bool achCostumeUnlockEarned;
	
	// Screenshot properties
	FContainer snapShotBorder,snapShotWhiteBorder;
	/// <summary>
	/// The clear window left between the four dark mask strips, in screen-centred point
	/// coordinates. ShareText converts it to pixels for the capture.
	/// </summary>
	Rect snapShotRect;
	FSprite shareShotSprite;
	Texture2D screenShotTex;
	FSprite moonCoinSprite;
	FLabel moonCoinTotalTop,moonCoinTotalBase,newCoinsNumTop,newCoinsNumBase;
	/// <summary>
	/// Vertical centre of snapShotRect. The captured sprite is placed here so it lands exactly over
	/// the area it was read from.
	/// </summary>
	float shareShotY;
	
	/// <summary>
	/// Texture width of the quit button, used as the spacing unit for the button row and for the
	/// hint position.
	/// </summary>
	float buttonWidth;
	
	// GoTween components
	GoTweenConfig numOrigScale;
	/// <summary>
	/// Fixed scale targets at 85%, 120% and 140% of scoreOrigScale, used by the score pop and
	/// bounce in ShowScore.
	/// </summary>
	GoTweenConfig numOrigScale85pc, numOrigScale120pc, numOrigScale140pc;
	GoTweenConfig zeroX, fadeAlphaOne, fadeAlphaDefOpac,fadeAlpha75pc;
	/// <summary>
	/// Squash the header wide and flat, then restore it while shifting its colour to gold.
	/// </summary>
	GoTweenConfig newHiScoreTextScalePt1, newHiScoreTextScalePt2;
	GoTweenConfig coinTotalTopEnter, coinTotalBaseEnter;
	/// <summary>
	/// Growth, flight and fade steps for the earned-coins number in ApplyCoins.
	/// </summary>
	GoTweenConfig newCoinsBaseTween, newCoinsTConfig1,newCoinsTConfig2,newCoinsTConfig3;
	GoTweenConfig coinTotalTopConfig, coinTotalBaseConfig, coinSprNewCoins;
	GoTweenConfig scaleToZero;
	/// <summary>
	/// buttonGlowFadeIn grows the glow and turns on touch when it finishes; buttonGlowTween pulses
	/// its alpha without end.
	/// </summary>
	GoTweenConfig buttonGlowTween, buttonGlowFadeIn;
	
	/// <summary>
	/// While set, UpdateLoop raises the shown bonus by one on the first frame of each two-frame
	/// cycle, until it reaches avgPtsPerHit.
	/// </summary>
	bool incAvgPtsActive;
	/// <summary>
	/// While set, UpdateLoop moves one bonus point into playerScore on the second frame of each
	/// cycle. It turns on 0.4 s after the count-up starts, so the score lags behind the bonus
	/// number.
	/// </summary>
	bool incScoreActive;
	/// <summary>
	/// Runs 1, 2 and then back to 0 in UpdateLoop, so each of the two steps happens at most once
	/// every two frames.
	/// </summary>
	int frameCounter;
	GamePlay sharedGP;
	/// <summary>
	/// Distance from the label's centre to the left edge of the bonus number: 48% of the label
	/// width, which puts the number just past the label's right end.
	/// </summary>
	float avgHitNumOffset;

	/// <summary>
	/// Builds everything hidden and untouchable; nothing moves until DisplayGameOver. The order
	/// matters: ConfigButtons reads avgTextTop.y, so it must come after that label is placed, and
	/// buttonGlow and contentSize read the quit button, so they must come after ConfigButtons.
	/// </summary>
	public GameOverScreen(bool canRestart)
	{	// Lots of configurations for this screen.
		sharedGP = GamePlay.sharedGamePlay;
		
		// Must be false before ConfigButtons runs, because the buttons copy this value and so
		// start hidden.
		isVisible = false;
		screenWidth = sharedGP.screenWidth;
		screenHeight = sharedGP.screenHeight;
		
		// Set all valid references to null, as one of the game modes may create what isn't needed.
		costumesButton = null;
		
		snapShotBorder = null;
		snapShotWhiteBorder = null;
		
		curtain = null;
		speechBubble = null;
		
		// The rate bubble is only offered when this is false.
		shownRateMe = sharedGP.ratingPressed;
	
		textTopDefOpac = GamePlay.textTopOpac;
		playerScore = 0;
		isNewHighScore = false;
		
		// Additive tinted glow, reused as the impact flash. PlayImpactExplosion scales it up from
		// 0 and back each time.
		redGlow = new FSprite("greyGlow");
		redGlow.color = new Color(200/255f, 60/255f, 80/255f);
		redGlow.shader = FShader.Additive;
		AddChild(redGlow);
		
		buttonGlow = new FSprite(redGlow.element);
		buttonGlow.color = GamePlay.colBlueTextTop;
		buttonGlow.alpha = 0.5f;
		buttonGlow.scale = 2.0f;
		buttonGlow.isVisible = false;
		buttonGlow.shader = FShader.Additive;
		AddChild(buttonGlow);

		scoreNumberBase = new FLabel("BigNumsBase",(99999).ToString());
		scoreNumberTop = new FLabel("BigNumsTop",(99999).ToString());
		
		scoreTextTop = new FLabel("HeaderFontTop","HIGH SCORE!");
		
		scoreTextBase = new FLabel("HeaderFontBase","HIGH SCORE!");
		scoreTextBase.color = GamePlay.colBlueTextBase;
		scoreTextTop.color = GamePlay.colBlueTextTop;
		scoreNumberBase.color = GamePlay.colRedTextBase;
		scoreNumberTop.color = GamePlay.colRedTextTop;
		scoreNumberTop.alpha = textTopDefOpac;
		
		scoreTextTop.shader = FShader.Additive;
		scoreNumberTop.shader = FShader.AdditiveOld;
		scoreNumberBase.shader = FShader.Basic;

		scoreTextTop.alpha = textTopDefOpac;

		// Drop of the shadow label, 4% of the glyph height. For example, a 50-unit-high header
		// gives a 2-unit offset.
		float shadowOffset = scoreTextTop.textRect.height * 0.04f;
		// Starts one screen width to the right, off screen; DisplayGameOver slides it to x 0.
		scoreTextTop.SetPosition(screenWidth,scoreTextTop.textRect.height*3.5f);
		// Keeps the header 2.5 text heights below the top edge. Example: with screenHeight 640 and
		// text height 100, 3.5×100 = 350 exceeds 320 − 250 = 70, so y becomes 70. With text height
		// 40, 140 is below 220 and is kept.
		if(scoreTextTop.y > screenHeight*0.5f - scoreTextTop.textRect.height*2.5f)
			scoreTextTop.y = screenHeight*0.5f - scoreTextTop.textRect.height*2.5f;
		scoreTextBase.SetPosition(scoreTextTop.x,scoreTextTop.y-shadowOffset);

		// The score sits 0.9 of its own height below the header.
		scoreNumberTop.y = scoreTextTop.y - scoreNumberTop.textRect.height*0.9f;

		shadowOffset = scoreNumberTop.textRect.height * 0.04f;
		scoreNumberBase.y = scoreNumberTop.y - shadowOffset;
		
		scoreOrigScale = 1f;

		avgTextTop = new FLabel("SmallFontTop","AVERAGE HIT POINTS:");
		// The average line sits 2.6 of its own height below the score.
		avgTextTop.y = scoreNumberTop.y - avgTextTop.textRect.height*2.6f;
		avgTextTop.alpha = textTopDefOpac;
		shadowOffset = avgTextTop.textRect.height * 0.04f;

		avgTextBase = new FLabel("SmallFontBase",avgTextTop.text);
		avgTextBase.y = avgTextTop.y - shadowOffset;
		// With anchorX 0, the bonus number starts at its x and extends to the right, so adding
		// this offset to the label's x places it right after the text.
		avgHitNumOffset = avgTextTop.textRect.width * 0.48f;
		
		avgTextBase.color = GamePlay.colBlueTextBase;
		avgTextTop.color = GamePlay.colBlueTextTop;

		avgTextTop.shader = FShader.Additive;
		
		// Index 30 for shadows and 31 for tops keeps each Base label under its Top label, whatever
		// else is added later.
		AddChildAtIndex(avgTextBase,30);
		AddChildAtIndex(avgTextTop,31);
		
		avgNumberTop = new FLabel("SmallFontTop","33");
		avgNumberTop.anchorX = 0.0f;
		// anchorY 0.51 lines the number's baseline up with the centred label beside it.
		avgNumberTop.anchorY = 0.51f;
		avgNumberBase = new FLabel("SmallFontBase","33");
		avgNumberBase.anchorX = 0.0f;
		avgNumberBase.anchorY = 0.51f;
	
		avgNumberTop.color = GamePlay.colBlueTextTop;
		avgNumberBase.color = GamePlay.colBlueTextBase;
		avgNumberTop.shader = FShader.Additive;
		
		avgNumberTop.y = avgTextTop.y;
		avgNumberBase.y = avgTextBase.y;
		
		AddChildAtIndex(avgNumberBase,30);
		AddChildAtIndex(avgNumberTop,31);
		
		// Creates the quit, share and costumes buttons and positions them under the average line.
		ConfigButtons();
		
		// The glow sits centred behind the quit button, the default choice.
		buttonGlow.SetPosition(quitButton.GetPosition());
		
		// Iterations of −1 repeat without end, ping-ponging alpha between the 0.5 set in
		// FadeInButtons and 1.0.
		buttonGlowTween = new GoTweenConfig().fAlpha(1.0f).setIterations(-1,GoLoopType.PingPong);
		// The only step that turns touch on at the end of the results sequence, which is why input
		// waits until the glow has finished growing.
		buttonGlowFadeIn = new GoTweenConfig().fScale(2.0f).onComplete((c)=>
		{
			EnableSingleTouch(); waitingForUser = true; touchEnabled = true;
		});
		
		scaleToZero = new GoTweenConfig().fScale(0.0f);
		
		// Touch stays off through the whole results sequence.
		DisableSingleTouch();
		touchEnabled = false;
		
		// Prepare redGlow to be used for impacts
		redGlow.x = scoreNumberBase.x;
		// The flash and the particle bursts all centre on the score number.
		redGlow.y = scoreNumberBase.y;
		redGlow.isVisible = false;
		
		AddChildAtIndex(scoreNumberBase,30);
		AddChildAtIndex(scoreTextBase,30);
		AddChildAtIndex(scoreNumberTop,31);
		AddChildAtIndex(scoreTextTop,31);
		
		gameModeTop = new FLabel("SmallFontTop","60 SECOND CHALLENGE");
		gameModeTop.y = avgTextTop.y - avgTextTop.textRect.height*1.2f;
		gameModeTop.alpha = textTopDefOpac;
		gameModeBase = new FLabel("SmallFontBase",gameModeTop.text);
		gameModeBase.y = gameModeTop.y - shadowOffset;
		gameModeBase.color = GamePlay.colGreenTextBase;
		gameModeTop.color = new Color(175/255f, 140/255f, 195/255f);
		// Both start transparent; ShowAverageHitScore fades them in the first time, when their
		// alpha is below 0.5.
		gameModeTop.alpha = 0.0f;
		gameModeBase.alpha = 0.0f;
		
		gameModeTop.shader = FShader.Additive;

		gameModeTop.scale = 0.85f;
		gameModeBase.scale = 0.85f;

		AddChildAtIndex(gameModeBase,30);
		AddChildAtIndex(gameModeTop,31);
		
		float hdScale = sharedGP.hdScale;
		
		// All additive particles on this screen go into GamePlay's shared batch.
		mainAdditivePS = sharedGP.AccessAdditiveParticleBatch();
		
		// The scale values here are overwritten by PlayImpactExplosion on each impact. The angle
		// spread, colours and position stay as set here.
		impactLines = new ExpLinesA("expLine3-3");
		impactLines.startScale = 0.75f*hdScale;
		impactLines.startScaleVar = 0.16f*hdScale;
		impactLines.endScale = 2.0f*hdScale;
		impactLines.endScaleVar = 0.08f*hdScale;
		impactLines.emitAngleVar = 16;
		impactLines.startScaleY = impactLines.startScale*2.0f;
		impactLines.startScaleYVar = impactLines.startScaleVar;
		impactLines.endScaleY = impactLines.startScale*0.25f;
		impactLines.endScaleYVar = impactLines.startScaleVar*0.5f;
		impactLines.x = scoreNumberBase.x;
		impactLines.y = scoreNumberBase.y;
		impactLines.SetStartColor(1.0f,0.6f,0.8f,0.45f);
		impactLines.SetEndColor(0.5f,0.5f,0.8f,0.0f);
		
		// Lifetime, gravity and dampening stay as set here. Scale and speed are recomputed for
		// each impact.
		impactPuff = new BigBangSmoke();
		impactPuff.SetStartColor(0.8f,0.8f,1.0f,0.1f);
		impactPuff.startScale = 3.0f*hdScale;
		impactPuff.startScaleVar = 0.15f*hdScale;
		impactPuff.endScale = 0.57f*hdScale;
		impactPuff.endScaleVar = 0.08f*hdScale;
		impactPuff.lifetime = 2.5f;
		impactPuff.lifeVar = 0.75f;
		impactPuff.accelY = -50f;
		impactPuff.speed = 650;
		impactPuff.speedVar = 50;
		impactPuff.dampeningPercent = 10f;
		impactPuff.x = impactLines.x;
		impactPuff.y = impactLines.y;
		
		// Stars burst at the average line's height; their x is set for each counted point in
		// UpdateLoop.
		avgBonusStars = new AvgBonusParticles();
		avgBonusStars.y = avgTextBase.y;

		// Scale and alpha targets are built once here and shared by many tweens below.
		numOrigScale = new GoTweenConfig().fScale(scoreOrigScale);
		numOrigScale85pc = new GoTweenConfig().fScale(scoreOrigScale*0.85f);
		numOrigScale120pc = new GoTweenConfig().fScale(scoreOrigScale*1.2f);
		numOrigScale140pc = new GoTweenConfig().fScale(scoreOrigScale*1.4f);
		
		zeroX = new GoTweenConfig().fPositionX(0.0f);
		fadeAlphaOne = new GoTweenConfig().fAlpha(1.0f);
		fadeAlphaDefOpac = new GoTweenConfig().fAlpha(textTopDefOpac);
		fadeAlpha75pc = new GoTweenConfig().fAlpha(0.75f);
		
		// Part 1 squashes the header wide and flat. Its completion swaps the text and colours in
		// AnnounceHiScorePt2, and then part 2 restores the scale.
		newHiScoreTextScalePt1 = new GoTweenConfig().fScaleX(1.5f).fScaleY(0.3f).onComplete(AnnounceHiScorePt2);
		newHiScoreTextScalePt2 = new GoTweenConfig().fScaleX(1.0f).fScaleY(1.0f).fLabelColor(GamePlay.colGoldTextBase);

		// Distance from 95% of a text height above the header shadow down to the quit button's
		// lower edge. Example: header base y 200 with height 40 gives 238; quit y −150 with sprite
		// height 80 gives −190; the side is 428.
		float shortestToQuit = scoreTextBase.y + scoreTextBase.textRect.height*0.95f - (quitButton.y - quitButton.AccessContainerSprite().textureRect.height*0.5f);
		contentSize = new Vector2(shortestToQuit,shortestToQuit);
		// With a side of 428, the panel centre sits 175.48 below the header.
		gameOverBGYPos = scoreTextTop.y - shortestToQuit*0.41f;
		
		// Prepare hint lines
		hintLine1 = new FLabel("SmallFontTop","TIP: 60 SECOND CHALLENGE");
		hintLine1.anchorY = 0f;
		hintLine1.alpha = 0.0f;
		hintLine1.isVisible = false;
		hintLine2 = new FLabel("SmallFontTop","THE MOON GETS ANGRIER WHEN HIT\nMAKE EVERY SHOT COUNT!");
		hintLine2.anchorY = 1.1f;
		hintLine2.isVisible = false;
		hintLine2.alpha = 0.0f;
		hintLine2.y = hintLine1.y;

		hintLine1.scale = 0.9f;
		hintLine2.scale = 0.9f;

		AddChildAtIndex(hintLine1,30);
		AddChildAtIndex(hintLine2,30);

		// Config tips shuffle
		classicBegTips = new List<string>{"THE MOON GETS ANGRIER WHEN HIT\nMAKE EVERY SHOT COUNT",
			"LONGER SHOTS = MORE POINTS\nLONGSHOTS ARE THE KEY TO BIG SCORES",
			"REACH THE 70 POINT GOAL\nTO GAIN A SECOND CHANCE","RED THINGS APPEAR EVERY 5 HITS\nDO NOT SHOOT THEM!!",
			"DON'T RUSH!\nTIME YOUR SHOTS CAREFULLY :)"};
		
		classicMedTips = new List<string>{"TO GET 20 POINTS PER HIT\nKEEP GETTING LONGSHOTS",
			"REACH A GOAL WITH SECOND CHANCE LIT\nTO GET A x4 BONUS","PASS TWO GOALS WITH ONE HIT\nTO ZAP AN ANGRY RED THING"};
		
		timerBegTips = new List<string>{"REACHING A GOAL WITH A LONGSHOT\nGETS YOU CLOSER TO THE NEXT ONE",
			"MISSING THE MOON WASTES LESS TIME\nTHAN HITTING AN ANGRY RED THING","SHORT SHOTS CAN BE HANDY\nFOR GETTING QUICK POINTS",
			"BEAT THE MOON WITH TIME REMAINING\nTO EARN A POINTS BONUS"};
		
		hintLineTweenConfig = new GoTweenConfig().fAlpha(1.0f).fScale(1.0f);
		// Two ping-pong iterations play a single pulse: the line grows to full alpha and scale 1,
		// then returns to the values set in ShowHint.
		hintLineTweenConfig.setIterations(2,GoLoopType.PingPong);


		moonCoinSprite = new FSprite("moonyCoin");
		// Padding is 65% of the coin's width. The coin is placed one padding in from the panel's
		// left edge and one padding above its top edge, and the total label starts one padding to
		// the right of the coin.
		float padding = moonCoinSprite.textureRect.width*0.65f;
		moonCoinSprite.SetPosition((contentSize.x*-0.5f) + padding,(gameOverBGYPos) + contentSize.y*0.5f + padding);

		moonCoinTotalTop = new FLabel("SmallFontTop","000000");
		moonCoinTotalTop.SetAnchor(0.0f,0.35f);
		moonCoinTotalTop.x = moonCoinSprite.x + padding;
		moonCoinTotalTop.y = moonCoinSprite.y;
		moonCoinTotalBase = new FLabel("SmallFontBase","000000");
		moonCoinTotalBase.SetAnchor(moonCoinTotalTop.GetAnchor());
		shadowOffset = moonCoinTotalBase.textRect.height * 0.04f;
		moonCoinTotalBase.x = moonCoinTotalTop.x;
		moonCoinTotalBase.y = moonCoinTotalTop.y - shadowOffset;
		moonCoinTotalTop.color = GamePlay.colGoldTextTop;
		moonCoinTotalBase.color = GamePlay.colGoldTextBase;
		moonCoinTotalTop.alpha = textTopDefOpac * 0.75f;
		moonCoinTotalTop.shader = FShader.Additive;
		
		moonCoinTotalTop.scale = 1.25f;
		moonCoinTotalBase.scale = 1.25f;
		
		// The earned-coins number appears over the score and then flies to the coin total in
		// ApplyCoins.
		newCoinsNumTop = new FLabel("BigNumsTop","999");
		newCoinsNumTop.shader = FShader.AdditiveOld;
		newCoinsNumTop.isVisible = false;
		
		newCoinsNumBase = new FLabel("BigNumsBase","999");
		newCoinsNumBase.shader = FShader.AdditiveOld;
		
		newCoinsNumTop.y = scoreNumberTop.y;
		newCoinsNumBase.y = scoreNumberBase.y;
		
		AddChildAtIndex(moonCoinTotalBase,30);
		AddChildAtIndex(moonCoinTotalTop,31);
		AddChildAtIndex(newCoinsNumBase,31);
		AddChildAtIndex(newCoinsNumTop,31);
		AddChild(moonCoinSprite);
		
		// The whole coin display stays hidden until ShowAverageHitScore first runs.
		moonCoinTotalBase.isVisible = false;
		moonCoinTotalTop.isVisible = false;
		moonCoinSprite.isVisible = false;
		newCoinsNumTop.isVisible = false;
		newCoinsNumBase.isVisible = false;
		
		// The enter tweens move the labels to the x recorded here. ShowAverageHitScore first moves
		// them back to the coin's x, so they slide right as they fade in.
		coinTotalBaseEnter = new GoTweenConfig().fAlpha(1.0f).fPositionX(moonCoinTotalBase.x);
		coinTotalTopEnter = new GoTweenConfig().fAlpha(textTopDefOpac).fPositionX(moonCoinTotalTop.x);
		
		// The shadow copy swells to 2.5 and fades out while the top number flies.
		newCoinsBaseTween = new GoTweenConfig().fScale(2.5f).fAlpha(0);
		newCoinsTConfig1 = new GoTweenConfig().fScale(2.25f);
		// Moves to the height of the coin total and shrinks. The coin sound plays when this step
		// begins.
		newCoinsTConfig2 = new GoTweenConfig().fPositionY(moonCoinTotalTop.y).fScale(0.4f).onBegin((c)=>{ FSoundManager.PlaySound("sfx/misc6",0.6f,2f);}).setEaseType(GoEaseType.BackOut);
		// Finishes 40 units right of the total, flattened and transparent.
		newCoinsTConfig3 = new GoTweenConfig().fPositionX(moonCoinTotalTop.x + 40).fScaleX(0.85f).fScaleY(0.2f).fAlpha(0.0f).setEaseType(GoEaseType.QuadIn);
		
		// Two ping-pong iterations give a single swell-and-return pulse of the total when the new
		// coins land.
		coinTotalTopConfig = new GoTweenConfig().fScale(1.75f).fAlpha(1f).setIterations(2,GoLoopType.PingPong);
		coinTotalBaseConfig = new GoTweenConfig().fScale(1.75f).fLabelColor(Futile.white).setIterations(2,GoLoopType.PingPong);
		
		// Two full turns, easing out past the target and back.
		coinSprNewCoins = new GoTweenConfig().fRotation(720f).setEaseType(GoEaseType.BackOut);


	}
	
	public void Backpressed()
	{
		// Back is ignored while animations run or while a press is being handled, but it closes a
		// share snapshot once it is on screen.
		if(!touchEnabled && !(showingSnapShot && shareShotSprite != null))
			return;
		
		// The snapshot check comes first because touchEnabled is false during a share. Otherwise
		// Back only quits once the results sequence is finished.
		if(showingSnapShot)
			FinishScoreShare();
		else if(waitingForUser)
			QuitPressed();
	}
	
	/// <summary>
	/// Sizes the flash and particle bursts from the score. Example with pValue 350: the flash scale
	/// is 350/300 + 3 ≈ 4.17; integer division gives 12 line particles and 350/70 + 10 = 15 puffs.
	/// </summary>
	public void PlayImpactExplosion(int pValue)
	{	// Flash & particle burst.
		
		// The glow grows to this scale in 0.1 s and shrinks back to 0 in 0.2 s.
		float flash = (pValue/300f) + 3.0f;
		
		redGlow.scale = 0f;
		redGlow.isVisible = true;
		
		GoTweenChain glowChain = new GoTweenChain();
		
		GoTween twGlowScale = new GoTween(redGlow,0.1f,new GoTweenConfig().fScale(flash));
		
		glowChain.autoRemoveOnComplete = true;
		glowChain.append(twGlowScale).append(new GoTween(redGlow,0.2f,scaleToZero));
		
		glowChain.play();
	
		int flareCount;
		int expCount;
		
		float hdScale = sharedGP.hdScale;
		
		// Scores above 700 are capped at 25 lines and 20 puffs.
		if(pValue > 700)
		{
			expCount = 25;
			flareCount = 20;
		}
		else
		{
			expCount = pValue/28;
			flareCount = pValue/70 + 10;
		}
		// Scores below 112 would give fewer than 4 lines, so at least 4 are emitted; a score of 0
		// gives 4 lines and 10 puffs.
		if(expCount < 4)
			expCount = 4;

		// BURST!
		float modExp = pValue*0.00125f;
		
		// modExp is score × 0.00125. With 350 it is 0.4375, giving puff start scale
		// 1.9375×hdScale, end scale 1.1875×hdScale and speed 687.5.
		impactPuff.startScale = (1.5f + modExp)*hdScale;
		impactPuff.startScaleVar = impactPuff.startScale*0.15f;
		impactPuff.endScale = (0.75f + modExp)*hdScale;
		impactPuff.endScaleVar = impactPuff.endScale*0.15f;
		impactPuff.speed = 600 + pValue*0.25f;
		impactPuff.speedVar = impactPuff.speed*0.08f;
		
		// The line particles get a quarter of the puff growth, so 0.109 for a score of 350.
		modExp *= 0.25f;
		
		impactLines.startScale = (0.75f + modExp)*hdScale;
		impactLines.startScaleVar = impactLines.startScale*0.16f;
		impactLines.endScale = (2f + modExp)*hdScale;
		impactLines.endScaleVar = impactLines.endScale*0.10f;
		impactLines.startScaleY = impactLines.startScale*2f;
		impactLines.startScaleYVar = impactLines.startScaleVar;
		impactLines.endScaleY = impactLines.startScale*0.25f;
		impactLines.endScaleYVar = impactLines.startScaleVar*0.5f;
		impactLines.speed = impactPuff.speed*0.75f;
		impactLines.speedVar = impactPuff.speedVar*0.75f;
		
		// Resetting the angle here is needed because the loop below leaves it at a full turn. The
		// same definition is re-aimed between AddParticle calls, spacing the particles evenly; 12
		// lines gives 30° apart.
		impactLines.emitAngle = 0;
		float angleStep = 360f/expCount;
		for(int i = 0; i < expCount; i++)
		{
			mainAdditivePS.AddParticle(impactLines);
			impactLines.emitAngle += angleStep;
		}
	
		impactPuff.emitAngle = 0;
		angleStep = 360f/flareCount;
		for(int i = 0; i < flareCount; i++)
		{
			// Each puff starts rotated to match its direction and turns 160° over its life.
			impactPuff.startRotation = impactPuff.emitAngle;
			impactPuff.endRotation = impactPuff.startRotation + 160;
			mainAdditivePS.AddParticle(impactPuff);
			
			impactPuff.emitAngle += angleStep;
		}
		
	}
	
	
	/// <summary>
	/// Lays out a centred row: quit in the middle at scale 0.9, with share and costumes at scale
	/// 0.7 placed 1.2 button widths to the left and right.
	/// </summary>
	private void ConfigButtons()
	{
		quitButton = new MyButton("symbolBack",GamePlay.colButtonPurple,0.9f);
		quitButton.AccessSymbol().flipX = true;

		AddChild(quitButton);
		buttonWidth = quitButton.AccessContainerSprite().textureRect.width;

		float buttonRaise = buttonWidth*1.3f;

		// The row sits 1.3 button widths below the average line.
		float buttonY = avgTextTop.y - buttonRaise;

		float sideButtonScale = 0.7f;

		shareButton = new MyButton("symbolShare",GamePlay.colButtonBlue,sideButtonScale);
		AddChild(shareButton);

		costumesButton = new MyButton("symbolCostume",GamePlay.colButtonBlue,sideButtonScale);
		AddChild(costumesButton);

		float xOffset = buttonWidth*1.2f;

		quitButton.y = buttonY;

		shareButton.x = -xOffset;
		shareButton.y = quitButton.y;

		costumesButton.x = xOffset;
		costumesButton.y = quitButton.y;

		// Copies the container's visibility, which the constructor set to false just before this
		// call.
		quitButton.isVisible = isVisible;
		costumesButton.isVisible = isVisible;
		shareButton.isVisible = isVisible;
		
	}
	
	/// <summary>
	/// Resets the per-result state and starts the timed sequence. The header slides in over 0.15 s
	/// and the score appears 0.2 s later. Every later step follows from callbacks started here.
	/// </summary>
	public void DisplayGameOver(int theScore,int prevBest,int averageHP,bool pWon)
	{
		isVisible = false;
		waitingForUser = false;
		hintLine1.isVisible = false;
		hintLine2.isVisible = false;
		
		// Clearing this allows a new time-bonus pass for this result.
		timeLeft = 0;
				
		currentGameMode = sharedGP.gameMode;
		if(currentGameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			gameModeTop.text = "60 SECOND CHALLENGE";
			gameModeBase.color = GamePlay.colGreenTextBase;
		}
		else
		{
			gameModeTop.text = "CLASSIC MODE";
			gameModeBase.color = GamePlay.colPurpleTextBase;
		}

		gameModeBase.text = gameModeTop.text;

		gameModeTop.alpha = 0;
		gameModeBase.alpha = 0;
		
		redGlow.scale = 0.0f;

		playerScore = theScore;
		previousBest = prevBest;
		playerWon = pWon;
		// A tie with the previous best does not count as a new high score.
		if(playerScore > previousBest)
		{
			isNewHighScore = true;
		}
		else
		{
			isNewHighScore = false;
		}
		// Both counters start from the bonus; the count-up runs from 0 toward it.
		avgPtsPerHit = averageHP;
		avgPtsCountDown = avgPtsPerHit;
		avgPtsCountUp = 0;

		avgTextTop.text = "AVERAGE HIT POINTS: ";
		avgTextBase.text = "AVERAGE HIT POINTS: ";
		avgNumberTop.text = avgPtsPerHit.ToString();
		avgNumberBase.text = avgNumberTop.text;

		// Moves the label left by 40% of the number's width, so the label and the number together
		// sit roughly centred.
		avgTextBase.x = avgNumberBase.textRect.width*-0.4f;
		avgTextTop.x = avgTextBase.x;
		avgNumberBase.x = avgTextBase.x + avgHitNumOffset;
		avgNumberTop.x = avgNumberBase.x;
		
		avgTextTop.alpha = 0.0f;
		avgTextBase.alpha = 0.0f;
		avgNumberTop.alpha = 0.0f;
		avgNumberBase.alpha = 0.0f;
		// A non-zero bonus is blanked so the count-up can fill it in from zero. A zero bonus stays
		// showing "0".
		if(avgPtsPerHit != 0)
		{
			avgNumberTop.text = "  ";
			avgNumberBase.text = "  ";
		}
		
		avgTextTop.color = GamePlay.colBlueTextTop;
		avgTextBase.color = GamePlay.colBlueTextBase;
		avgNumberTop.color = GamePlay.colBlueTextTop;
		avgNumberBase.color = GamePlay.colBlueTextBase;

		scoreNumberBase.isVisible = false;
		scoreNumberTop.isVisible = false;
	
		// Puts the header back off screen to the right so the slide to x 0 below can replay.
		scoreTextTop.x = screenWidth;
		scoreTextBase.x = screenWidth;

		
		isVisible = true;
		
		// Gold header and score for a new best; otherwise a blue header and red score at the
		// default top alpha.
		if(isNewHighScore)
		{
			scoreTextTop.text = "HIGH SCORE!";
			scoreTextBase.text = "HIGH SCORE!";
			
			scoreNumberTop.color = GamePlay.colGoldTextTop;
			scoreNumberBase.color = GamePlay.colGoldTextBase;
			scoreNumberTop.alpha = 1.0f;
			scoreTextTop.color = GamePlay.colGoldTextTop;
			scoreTextBase.color = GamePlay.colGoldTextBase;
			scoreTextTop.alpha = 1.0f;
		}
		else
		{
			scoreTextBase.text = "YOUR SCORE";
			scoreTextTop.text = "YOUR SCORE";
			
			scoreNumberTop.color = GamePlay.colRedTextTop;
			scoreNumberBase.color = GamePlay.colRedTextBase;
			scoreNumberTop.alpha = textTopDefOpac;
			
			scoreTextBase.color = GamePlay.colBlueTextBase;
			scoreTextTop.color = GamePlay.colBlueTextTop;
			scoreTextTop.alpha = textTopDefOpac;
			
		}
		scoreNumberBase.text = theScore.ToString();
		scoreNumberTop.text = scoreNumberBase.text;
		
		Go.to(scoreTextTop,0.15f,zeroX);
		Go.to(scoreTextBase,0.15f,zeroX);
		
		Futile.instance.StartDelayedCallback(ShowScore,0.2f);

		// Achievements for the raw score are checked here. Points added later are checked again on
		// each UpdateLoop step.
		CheckScoreAchievements();
		return;
	}

	/// <summary>
	/// Pops the score in from a large scale. Each label shrinks past its rest size, bounces up and
	/// settles, over about 0.3 s.
	/// </summary>
	void ShowScore()
	{
		scoreNumberBase.scale = scoreOrigScale*2.5f;
		scoreNumberTop.scale = scoreOrigScale*2.75f;
		
		scoreNumberBase.isVisible = true;
		scoreNumberTop.isVisible = true;
	
		float popTime = 0.1f;
		
		GoTweenChain baseChain = new GoTweenChain();
		baseChain.autoRemoveOnComplete = true;
		var baseShrink = new GoTween(scoreNumberBase,popTime,numOrigScale);
		var baseBounce = new GoTween(scoreNumberBase,popTime,numOrigScale120pc);
		var baseSettle = new GoTween(scoreNumberBase,popTime,numOrigScale);
		baseChain.append(baseShrink).append(baseBounce).append(baseSettle);
		
		GoTweenChain topChain = new GoTweenChain();
		topChain.autoRemoveOnComplete = true;
		// The top label's first shrink takes 0.12 s; when it completes, the impact effects fire.
		var topShrink = new GoTween(scoreNumberTop,popTime*1.2f,numOrigScale85pc.onComplete((c)=>{TriggerSpecialEffects();}));
		var topBounce = new GoTween(scoreNumberTop,popTime*0.9f,numOrigScale140pc);
		var topSettle = new GoTween(scoreNumberTop,popTime,numOrigScale);
		topChain.append(topShrink).append(topBounce).append(topSettle);
		
		baseChain.play();
		topChain.play();
		
	}
	
	/// <summary>
	/// Submits classic achievements above 250, 500 and 1000, and challenge achievements above 500
	/// and 700. The limits are strict, so a score of exactly 500 does not qualify. Each flag stops
	/// a resubmit while this object lives.
	/// </summary>
	void CheckScoreAchievements()
	{	// Run at game end
		if(currentGameMode == GamePlay.gameModes.classicMode)
		{
			if(playerScore > 250 && !ach250AlreadyEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_CLASSIC_250");
				ach250AlreadyEarned = true;
			}
			if(playerScore > 500 && !ach500AlreadyEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_CLASSIC_500");
				ach500AlreadyEarned = true;
			}
			if(playerScore > 1000 && !ach1000AlreadyEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_CLASSIC_1000");
				ach1000AlreadyEarned = true;
			}
		}
		else if(currentGameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			if(playerScore > 500 && !ach500TimeAttackEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_TIME_500");
				ach500TimeAttackEarned = true;
			}
			
			if(playerScore > 700 && !ach700TimeAttackEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_TIME_700");
				ach700TimeAttackEarned = true;
			}
		}
	}
	
	/// <summary>
	/// Plays the impact sound and burst for the current score, adds bolts for a new best, and 0.3 s
	/// later moves on to the average line.
	/// </summary>
	void TriggerSpecialEffects()
	{
		// Pitch factor is score/1000, capped at 1.15. A score of 500 gives volume 0.6 and pitch
		// 1.0; any score of 1150 or more gives volume 0.73 and pitch 0.35.
		float impactPitch = playerScore*0.001f;
		if(impactPitch > 1.15f)
			impactPitch = 1.15f;
		FSoundManager.PlaySound("sfx/fecho3",0.5f+0.2f*impactPitch,1.5f - impactPitch);
		
		PlayImpactExplosion(playerScore);
		
		// Keep bolts until game restarts - because new bolts pick a new color
		if(isNewHighScore)
			TriggerBolts(playerScore); 
		Futile.instance.StartDelayedCallback(ShowAverageHitScore,0.3f);
	}
	
	void TriggerBolts(int totalScore)
	{
		// Four bolts per 100 points. For example, 300 points gives 12 bolts. Below 50 points none
		// fire, and from 950 points the count stays at 38.
		int numBolts = (int)(totalScore*0.04f);
		
		if(numBolts < 2)
			return;
		if(numBolts > 38)
			numBolts = 38;
		sharedGP.AccessBoltCluster().TriggerZapBurst(scoreNumberBase.GetPosition(),5,numBolts,0.05f,GamePlay.boltOrange); 
	}
	
	/// <summary>
	/// Reached once after the score impact and again after ApplyTimeBonus has refilled the average
	/// line. The two visibility and alpha checks below keep the coin counter and the mode label
	/// from replaying on the second pass.
	/// </summary>
	void ShowAverageHitScore()
	{
		
		if(!moonCoinTotalTop.isVisible)
		{
			int totalCoins = sharedGP.tStars;

			moonCoinTotalTop.text = totalCoins.ToString();
			moonCoinTotalBase.text = moonCoinTotalTop.text;
			
			moonCoinSprite.scale = 0.0f;
			moonCoinSprite.isVisible = true;
			Go.to(moonCoinSprite,0.1f,numOrigScale);
			
			moonCoinTotalTop.x = moonCoinSprite.x;
			moonCoinTotalBase.x = moonCoinSprite.x;
			moonCoinTotalBase.alpha = 0.0f;
			moonCoinTotalTop.alpha = 0.0f;
			moonCoinTotalBase.isVisible = true;
			moonCoinTotalTop.isVisible = true;

			Go.to(moonCoinTotalBase,0.1f,coinTotalBaseEnter);
			Go.to(moonCoinTotalTop,0.1f,coinTotalTopEnter);

		}
		// The alpha test means the mode label fades in only on the first pass.
		if(gameModeBase.alpha < 0.5f)
		{
			Go.to(gameModeBase,0.12f,fadeAlphaOne);
			Go.to(gameModeTop,0.15f,fadeAlpha75pc);
		}
		
		// Moving the labels 25 left and tweening back to the old x makes them slide right as they
		// fade in.
		avgTextTop.x -= 25;
		avgTextBase.x -= 25;
	
		GoTweenConfig avgFadeIn1 = new GoTweenConfig().fAlpha(textTopDefOpac).fPositionX(avgTextTop.x+25);
		GoTweenConfig avgFadeIn2 = new GoTweenConfig().fAlpha(1.0f).fPositionX(avgTextBase.x+25);
		
		Go.to(avgTextTop,0.1f,avgFadeIn1);
		Go.to(avgTextBase,0.1f,avgFadeIn2);
		Go.to(avgNumberTop,0.1f,fadeAlphaDefOpac);
		Go.to(avgNumberBase,0.1f,fadeAlphaOne);
		// The bonus count starts 0.2 s after the line appears.
		Futile.instance.StartDelayedCallback(ApplyAverageBonus,0.2f);
	}
	
	void ApplyAverageBonus()
	{	
		// With no bonus, counting is skipped and the coins are applied next. A zero time bonus
		// comes here on the second pass, so the listener of the first pass is dropped too.
		if(avgPtsPerHit != 0)
		{
			avgPtsCountUp = 0;
			
			bonusEffectPitch = 0.96f;
			
			frameCounter = 0;
			// UpdateLoop runs both the count-up and the transfer into the score. A time-bonus pass
			// reaches here while the listener from the first pass is still registered.
			ListenForUpdate(UpdateLoop);
			
			incAvgPtsActive = true;
			// Score transfer starts 0.4 s after the count-up, so the score visibly follows the
			// bonus number.
			Futile.instance.StartDelayedCallback(ApplyAverageBonusPt2,0.4f);
		}
		else
		{
			RemoveListenForUpdate();
			Futile.instance.StartDelayedCallback(ApplyCoins,0.12f);
		}
	}
	
	void ApplyAverageBonusPt2()
	{
		incScoreActive = true;
	}
	
	/// <summary>
	/// Awards one coin per 10 points of the final score, bonuses included, and animates the number
	/// flying into the coin counter.
	/// </summary>
	void ApplyCoins()
	{	// Gold coin
		// Integer division: a score of 347 gives 34 coins. Below 10 points nothing is awarded and
		// the buttons appear straight away.
		int newCoins = playerScore/10;
		if(newCoins < 1)
		{
			FadeInButtons();
			return;
		}
		sharedGP.tStars = (sharedGP.tStars + newCoins);
		
		newCoinsNumTop.text = newCoins.ToString();
		
		// Neither number label changes its anchor, so shifting the coins number by half the width
		// difference lines up its left edge with the score's left edge. Example: score width 200
		// and coins width 100 gives a 50-unit shift to the left.
		float xOff = scoreNumberTop.textRect.width - newCoinsNumTop.textRect.width;
		
		newCoinsNumTop.scale = 1;
		newCoinsNumTop.alpha = 1;
		
		newCoinsNumTop.x = scoreNumberTop.x - xOff*0.5f;
		newCoinsNumTop.y = scoreNumberTop.y;
		newCoinsNumTop.isVisible = true;
		
		newCoinsNumBase.text = newCoinsNumTop.text;
		newCoinsNumBase.x = newCoinsNumTop.x;
		newCoinsNumBase.color = scoreNumberBase.color;
		
		newCoinsNumBase.scale = 1;
		newCoinsNumBase.alpha = 1;
		newCoinsNumBase.isVisible = true;

		Go.to(newCoinsNumBase,0.25f,newCoinsBaseTween);

		GoTweenChain coinChain = new GoTweenChain();
		coinChain.autoRemoveOnComplete = true;
		GoTween coinGrow = new GoTween(newCoinsNumTop,0.25f,newCoinsTConfig1);
		GoTween coinFly = new GoTween(newCoinsNumTop,0.35f,newCoinsTConfig2);
		GoTween coinFade = new GoTween(newCoinsNumTop,0.3f,newCoinsTConfig3);
		coinChain.append(coinGrow).append(coinFly).append(coinFade);
		coinChain.play();
		FSoundManager.PlaySound("sfx/g3",0.75f,1.5f);
		
		Futile.instance.StartDelayedCallback(FadeInButtons,0.2f);
		// The coin chain lasts 0.25 + 0.35 + 0.3 = 0.9 s, so the total updates as the flying
		// number finishes. The buttons fade in meanwhile at 0.2 s.
		Futile.instance.StartDelayedCallback(ApplyCoinsPt2,0.9f);

	}
	
	/// <summary>
	/// Shows the new coin total with a pulse, a spin and a sound, and nudges the costumes button
	/// when coins now cover the cost of a locked costume or a bonus is pending.
	/// </summary>
	void ApplyCoinsPt2()
	{
		int totalCoins = sharedGP.tStars;

		moonCoinTotalTop.text = totalCoins.ToString();
		moonCoinTotalBase.text = moonCoinTotalTop.text;
		
		// Resetting the rotation lets the 720° spin start from upright.
		moonCoinSprite.rotation = 0.0f;
		

		
		Go.to(moonCoinTotalTop,0.15f,coinTotalTopConfig);
		Go.to(moonCoinTotalBase,0.15f,coinTotalBaseConfig);

		Go.to(moonCoinSprite,0.8f,coinSprNewCoins);
		FSoundManager.PlaySound("sfx/cecho2",0.75f,1f);
		
		if((sharedGP.totalLockedCostumes > 0 && sharedGP.tStars >= sharedGP.GetCCost()) || sharedGP.needToGiveBonus)
		{
			costumesButton.NoticeMeAnim();
		}
		
	}
	
	/// <summary>
	/// Runs every frame while registered. Example with a bonus of 20: the shown number reaches 20
	/// after 20 two-frame cycles. The score transfer, starting 0.4 s later, also adds 20 points at
	/// one point per 2 frames, and then moves on to the time bonus or the coins.
	/// </summary>
	void UpdateLoop()
	{
		frameCounter++;
		
		if(frameCounter == 1 && incAvgPtsActive)
		{
			avgPtsCountUp++;
			// The count-up stops on an exact match with the bonus.
			if(avgPtsCountUp == avgPtsPerHit)
			{	
				incAvgPtsActive = false;
			}
			
			avgNumberTop.text = avgPtsCountUp.ToString();
			avgNumberBase.text = avgNumberTop.text;
			
			bonusEffectPitch += 0.02f;
			if(bonusEffectPitch > 2.0f)
				bonusEffectPitch = 2.0f;
			FSoundManager.PlayPitchSoundSource1("sfx/misc20",0.25f,bonusEffectPitch);
			
			// Stars burst at the middle of the current number, with a random jitter of up to 6
			// units and a 6° turn per point.
			avgBonusStars.x = avgNumberTop.x + avgNumberTop.textRect.width*0.5f + (RXRandom.Float_Minus1_1()*6.0f);
			avgBonusStars.startRotation += 6.0f;
			mainAdditivePS.AddParticle(avgBonusStars);
		}
		else if(frameCounter == 2)
		{
			// Resetting here restarts the two-frame cycle.
			frameCounter = 0;
			
			if(incScoreActive)
			{
				playerScore++;
				scoreNumberBase.text = playerScore.ToString();
				scoreNumberTop.text = scoreNumberBase.text;

				// Once the countdown reaches zero, the transfer ends and the next step is chosen.
				avgPtsCountDown--;
				if(avgPtsCountDown <= 0)
				{
					incScoreActive = false;
					
					// The timeLeft == 0 test makes the time bonus run only once. ApplyTimeBonus
					// reuses this loop, and on its second pass timeLeft is non-zero, so the loop
					// falls through to coins. If timeRemaining is 0, the bonus is 0 and
					// ApplyAverageBonus goes straight to the coins.
					if(sharedGP.gameMode == GamePlay.gameModes.sixtySecChallenge && playerWon && timeLeft == 0)
					{	// Bonus points! Time remaining x 5
						timeLeft = sharedGP.AccessTopPanel().timeRemaining;
						Futile.instance.StartDelayedCallback(ApplyTimeBonus,0.4f);
					}
					else
					{
						RemoveListenForUpdate();
						Futile.instance.StartDelayedCallback(ApplyCoins,0.12f);
					}
				}
				// A score that passes the previous best during the transfer gets the high-score
				// effects at that moment. The bolt count is sized from the final total, the
				// current score plus the points still to come.
				if(playerScore > previousBest && !isNewHighScore)
				{
					isNewHighScore = true;
					TriggerBolts(playerScore + avgPtsCountDown);
					AnnounceHiScore();
				}
				// Checked on each added point, so thresholds crossed by bonus points also earn
				// achievements.
				CheckScoreAchievements();
			}
		}
	}
	
	/// <summary>
	/// Announces a new best reached during the bonus count. The header squashes and flips to gold
	/// through the two-part chain, and the score shrinks back from 1.5–1.65 while its shadow fades
	/// from white to gold.
	/// </summary>
	void AnnounceHiScore()
	{
		Go.to(scoreTextTop,0.05f,new GoTweenConfig().fScaleX(1.5f).fScaleY(0.30f).setIterations(2,GoLoopType.PingPong));
		
		GoTweenChain headerChain = new GoTweenChain();
		headerChain.autoRemoveOnComplete = true;
		GoTween headerSquash = new GoTween(scoreTextBase,0.05f,newHiScoreTextScalePt1);
		GoTween headerRestore = new GoTween(scoreTextBase,0.1f,newHiScoreTextScalePt2);
		headerChain.append(headerSquash).append(headerRestore);
		
		headerChain.play();
		
		// These scales are applied at once and then eased back to 1 over 0.15 s.
		scoreNumberTop.scale = 1.65f;
		scoreNumberBase.scale = 1.5f;
		scoreNumberBase.color = Futile.white;

		GoTweenConfig overScaleNum = new GoTweenConfig().fScale(1.0f);
		
		Go.to(scoreNumberTop,0.15f,overScaleNum);
		overScaleNum.fLabelColor(GamePlay.colGoldTextBase);
		Go.to(scoreNumberBase,0.15f,overScaleNum);
		
		isNewHighScore = true;
		FSoundManager.PlaySound("sfx/g3",1.0f,1.2f);
	}
	
	/// <summary>
	/// Runs when the header is fully squashed, so the text and colour change is hidden by the
	/// squash.
	/// </summary>
	void AnnounceHiScorePt2(AbstractGoTween tw)
	{
		scoreTextTop.text = "HIGH SCORE!";
		scoreTextBase.text = "HIGH SCORE!";
		
		scoreTextTop.alpha = 1.0f;
		scoreTextTop.color = GamePlay.colGoldTextTop;
		scoreTextBase.color = Color.white;
	}
	
	/// <summary>
	/// Reuses the average line and the whole bonus pipeline for the time bonus, by setting
	/// avgPtsPerHit and then replaying ShowAverageHitScore.
	/// </summary>
	void ApplyTimeBonus()
	{
		// Five points per remaining second: 12 s left gives 60 bonus points and the text "TIME
		// BONUS: 12s x 5 = ".
		avgPtsPerHit = timeLeft * 5;
		avgPtsCountDown = avgPtsPerHit;
		avgPtsCountUp = 0;

		avgTextTop.text = "TIME BONUS: " + timeLeft + "s x 5 = ";
		avgTextBase.text = avgTextTop.text;
		avgNumberTop.text = avgPtsPerHit.ToString();
		avgNumberBase.text = avgNumberTop.text;

		avgTextBase.x = avgNumberBase.textRect.width*-0.4f;
		avgTextTop.x = avgTextBase.x;
		avgNumberBase.x = avgTextBase.x + avgHitNumOffset;
		avgNumberTop.x = avgNumberBase.x;	
		
		avgTextTop.alpha = 0.0f;
		avgTextBase.alpha = 0.0f;
		avgNumberTop.alpha = 0.0f;
		avgNumberBase.alpha = 0.0f;
		if(avgPtsPerHit != 0)
		{
			avgNumberTop.text = "  ";
			avgNumberBase.text = "  ";
		}
		
		avgTextTop.color = GamePlay.colBlueTextTop;
		avgTextBase.color = GamePlay.colBlueTextBase;
		avgNumberTop.color = GamePlay.colBlueTextTop;
		avgNumberBase.color = GamePlay.colBlueTextBase;
		
		// The UpdateLoop listener is still registered at this point but idle, since both of its
		// flags are off.
		Futile.instance.StartDelayedCallback(ShowAverageHitScore,0.3f);
	}
	
	/// <summary>
	/// Flags any newly unlocked costume and fades in the three buttons and the glow. The glow's
	/// growth then enables touch, and the hint follows 0.25 s later.
	/// </summary>
	void FadeInButtons()
	{
		// Called with the final score and win state, after all bonuses have been added.
		if(sharedGP.CheckNewCostumeUnlocks(playerScore,playerWon))
		{
			costumesButton.ShowNewIndicatorWithColor(GamePlay.colButtonPurple);
			FSoundManager.PlaySound("sfx/g3",1.0f,1.0f);
			if(!achCostumeUnlockEarned)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_COSTUME_UNLOCK");
				achCostumeUnlockEarned = true;
			}
		}
		
		FSoundManager.PlaySound("sfx/pop",0.75f,1.5f);
		quitButton.FadeButton(0.1f,true);
		costumesButton.FadeButton(0.1f,true);
		
		shareButton.FadeButton(0.1f,true);
		
		
		buttonGlow.scale = 0;
		buttonGlow.isVisible = true;
		buttonGlow.alpha = 0.5f;
		// Two tweens run on the glow: a 0.1 s growth whose completion turns touch on, and the
		// endless alpha pulse.
		Go.to(buttonGlow,0.1f,buttonGlowFadeIn);
		Go.to(buttonGlow,0.75f,buttonGlowTween);
		
		showingHint = false;
		Futile.instance.StartDelayedCallback(ShowHint,0.25f);
	}
	
	/// <summary>
	/// Used only while a share snapshot covers the screen; ShowButtons reverses it.
	/// </summary>
	void HideButtons()
	{
		quitButton.isVisible = false;
		costumesButton.isVisible = false;
		shareButton.isVisible = false;
		buttonGlow.isVisible = false; 
	}
	
	void ShowButtons()
	{
		quitButton.isVisible = true;
		costumesButton.isVisible = true;
		shareButton.isVisible = true;
		buttonGlow.isVisible = true; 
	}
	
	void ShowHint()
	{	// Decides what combination of tip & ratings to display, then shows them
		
		// The hint goes 45 below the playfield offset, but is pulled down to 1.25 button widths
		// under the quit button when that would leave less than one button width between them.
		hintLine1.y = sharedGP.playfieldYOffset  - 45f;
		if(quitButton.y - hintLine1.y < buttonWidth)
			hintLine1.y = quitButton.y - buttonWidth*1.25f;
		hintLine2.y = hintLine1.y;
	
		
		switch(currentGameMode)
		{
			case GamePlay.gameModes.classicMode:
			{
				hintLine1.text = "TIP: CLASSIC MODE";
				hintLine1.color = hintColorClassic;
				break;
			}
			case GamePlay.gameModes.sixtySecChallenge:
			{
				hintLine1.text = "TIP: 60 SECOND CHALLENGE";
				hintLine1.color = hintColor60Sec;
				break;
			}
			default:
			{
				hintLine1.text = "TIP: CLASSIC MODE";
				hintLine1.color = hintColorClassic;
				break;				
			}
		}
		hintLine2.color = Color.white;
		
		int rand;
		int tipsCount;
		bool showHintText = false;
		
		// A score of 0 gets no tip and no win message, so only the rate bubble can still appear.
		if(playerScore > 0)
		{	// see if a tip is applicable
			if(currentGameMode == GamePlay.gameModes.classicMode)
			{
				// Tiers use the score without the last bonus added, which holds the time bonus
				// after that pass ran. Example: classic score 100 with average bonus 40 gives 60,
				// under 70, so a beginner tip.
				if((playerScore - avgPtsPerHit) < 70)
				{
					tipsCount = classicBegTips.Count;
					if(tipsCount > 0)
					{
						rand = RXRandom.Int(tipsCount);
						hintLine2.text = classicBegTips[rand];
						classicBegTips.RemoveAt(rand);
						showHintText = true;
					}
				}
				else if((playerScore - avgPtsPerHit) < 250)
				{
					tipsCount = classicMedTips.Count;
					if(tipsCount > 0)
					{
						rand = RXRandom.Int(tipsCount);
						hintLine2.text = classicMedTips[rand];
						classicMedTips.RemoveAt(rand);
						showHintText = true;
					}
				}
					
				// A win replaces any tip with a score-graded message; the classic limits are 500,
				// 750 and 1000.
				if(playerWon)
				{
					showHintText = true;
					hintLine1.text = "YOU BEAT THE MOON!";
					if(playerScore < 500)
						hintLine2.text = "BUT CAN YOU BEAT YOUR SCORE?";
					else if(playerScore < 750)
						hintLine2.text = "AND GOT A GOOD SCORE!";
					else if(playerScore < 1000)
						hintLine2.text = "AND GOT A GREAT SCORE!!";
					else
						hintLine2.text = "AND GOT AN AMAZING SCORE!!!";
					
				}
			}
			
			else if(currentGameMode == GamePlay.gameModes.sixtySecChallenge)
			{
				// Challenge tips appear only for a loss under 350. A win uses the limits 500, 600
				// and 700.
				if(!playerWon && playerScore < 350)
				{
					tipsCount = timerBegTips.Count;
					if(tipsCount > 0)
					{
						rand = RXRandom.Int(tipsCount);
						hintLine2.text = timerBegTips[rand];
						timerBegTips.RemoveAt(rand);
						showHintText = true;
					}
				}
				if(playerWon)
				{
					showHintText = true;
					hintLine1.text = "YOU BEAT THE MOON!";
					if(playerScore < 500)
						hintLine2.text = "BUT CAN YOU BEAT YOUR SCORE?";
					else if(playerScore < 600)
						hintLine2.text = "AND GOT A GOOD SCORE!";
					else if(playerScore < 700)
						hintLine2.text = "AND GOT A GREAT SCORE!!";
					else
						hintLine2.text = "AND GOT AN AMAZING SCORE!!!";
					
				}
			}
		}
		
		
		// The rate bubble only takes the hint slot when no tip or win message was chosen, it has
		// not been offered yet, and this result is a new best.
		if(!showHintText && !shownRateMe && isNewHighScore)
		{
			CreateRateMeButton();
			showHintText = true;
		}
		
		if(showHintText)
		{
			showingHint = true;
			hintLine1.alpha = 0.9f;
			hintLine2.alpha = 0.9f;
			hintLine1.scale = 0.90f;
			hintLine2.scale = 0.85f;
			hintLine1.isVisible = true;
			Go.to(hintLine1,0.1f,hintLineTweenConfig);
			
			GoTweenConfig hintLine2TweenConfig = new GoTweenConfig().fAlpha(1.0f).fScale(0.95f).onBegin((c)=>{hintLine2.isVisible = true;}).setIterations(2,GoLoopType.PingPong);
			GoTweenChain hintLine2Chain = new GoTweenChain().appendDelay(0.25f).append(new GoTween(hintLine2,0.1f,hintLine2TweenConfig));
			hintLine2Chain.autoRemoveOnComplete = true;
			
			hintLine2Chain.play();
		}
		
	}

	/// <summary>
	/// Built once on first use and added behind every other child. ResetGameOverMenu and
	/// RateMeClicked remove it and set it back to null.
	/// </summary>
	FContainer speechBubble = null;

	/// <summary>
	/// Turns the hint lines into a black-text rate request inside a speech bubble with a figure
	/// under it. On first use it also builds the bubble art and the tap rectangle.
	/// </summary>
	void CreateRateMeButton()
	{	// A temporary speech bubble to get around the pain of having to learn "flash"
		

		hintLine1.color = Color.black;
		hintLine2.color = Color.black;
		hintLine1.text = "ENJOYING SHOOT THE MOON?";
		hintLine2.text = "PLEASE TAP ME TO RATE IT!";

		hintLine1.y += 15;
		hintLine2.y += 15;

		

		if(speechBubble == null) // not disposing of previous BG
		{
			speechBubble = new FContainer();
			
			FSprite backGround = new FSprite("speechBubbleFill");
			backGround.width = hintLine1.textRect.width*0.9f;
			backGround.height = hintLine1.textRect.height + hintLine2.textRect.height + 4;
			speechBubble.y = hintLine1.y - 4;
			speechBubble.AddChild(backGround);
			
			FSprite bubbleEdge = new FSprite("speechBubbleEdge");
			bubbleEdge.height = backGround.height;
			bubbleEdge.scaleX = bubbleEdge.scaleY;
			bubbleEdge.anchorX = 0.5f;
			bubbleEdge.x = backGround.width*-0.5f;
			speechBubble.AddChild(bubbleEdge);
			
			FSprite bubbleEdge2 = new FSprite(bubbleEdge.element);
			bubbleEdge2.scale = bubbleEdge.scale;
			bubbleEdge2.flipX = true;
			bubbleEdge2.anchorX = 0.5f;
			bubbleEdge2.x = -bubbleEdge.x;
			speechBubble.AddChild(bubbleEdge2);
			
			FSprite bubbleStem = new FSprite("speechBubbleStem");
			bubbleStem.anchorY = 0.98f;
			bubbleStem.y = backGround.height*-0.5f;
			bubbleStem.x = backGround.width*0.25f;
			speechBubble.AddChild(bubbleStem);
			
			FSprite gherkin = new FSprite("gherkin6");
			gherkin.y = -backGround.height*1.1f;
			FSprite bubbleFace = new FSprite("happyFace2");
			bubbleFace.SetPosition(gherkin.width*0.34f + gherkin.x,gherkin.height*-0.08f + gherkin.y);
			bubbleFace.scale = 0.8f;
			bubbleFace.alpha = 0.8f;
			speechBubble.AddChild(gherkin);
			speechBubble.AddChild(bubbleFace);
			
			// Index 0 keeps the bubble behind the hint text and every other child.
			AddChildAtIndex(speechBubble,0);
			// The rect is built from the same hint y and bubble size used for the art, so it lines
			// up with what is drawn.
			rateButtonRect = new Rect(backGround.width*-0.6f,hintLine1.y + gherkin.y - gherkin.height*0.65f,backGround.width*1.20f,backGround.height*2f);
		}
		
		// Setting shownRateMe here keeps later ShowHint calls from offering the bubble again.
		showingRateMe = true;
		shownRateMe = true;
		speechBubble.scale = 0.85f;
		GoTweenChain speechBubbleChain = new GoTweenChain().append(new GoTween(speechBubble,0.1f,new GoTweenConfig().fScale(1.2f))).append(new GoTween(speechBubble,0.15f,new GoTweenConfig().fScale(1.0f)));
		speechBubbleChain.autoRemoveOnComplete = true;
		speechBubbleChain.play();

	}
	
	/// <summary>
	/// Runs 0.2 s after the quit tap, or straight away from Backpressed.
	/// </summary>
	void QuitPressed()
	{	// Disable screen, call GamePlay to quit back to the title screen.
		ResetGameOverMenu();

		sharedGP.QuitGame();
	}

	void ResetGameOverMenu()
	{
		// ShowHint may still be pending from FadeInButtons, and ApplyCoinsPt2 from ApplyCoins.
		Futile.instance.StopDelayedCall(ShowHint); // This could quite possibly be running still.
		Futile.instance.StopDelayedCall(ApplyCoinsPt2);
		waitingForUser = false;
		quitButton.isVisible = false;
		costumesButton.StopNoticeMe();
		// The costumes button is put back at the row height and cleared of its nudge and
		// indicator, in case its notice animation left it elsewhere.
		costumesButton.y = quitButton.y;
		costumesButton.RemoveNewIndicator();
		costumesButton.isVisible = false;
		shareButton.isVisible = false;
		Go.killAllTweensWithTarget(buttonGlow);
		buttonGlow.isVisible = false;
		
		// Hints
		Go.killAllTweensWithTarget(hintLine1);
		hintLine1.isVisible = false;
		Go.killAllTweensWithTarget(hintLine2);
		hintLine2.isVisible = false;
		
		isVisible = false;
		// The bubble is removed and nulled, so CreateRateMeButton builds a fresh one next time.
		if(showingRateMe && speechBubble != null)
		{
			Go.killAllTweensWithTarget(speechBubble);
			RemoveChild(speechBubble);
			speechBubble = null;
			showingRateMe = false;
		}
		
		// Score updates
		Go.killAllTweensWithTarget(moonCoinTotalTop);
		Go.killAllTweensWithTarget(moonCoinTotalBase);
		Go.killAllTweensWithTarget(moonCoinSprite);
		Go.killAllTweensWithTarget(newCoinsNumTop);
		Go.killAllTweensWithTarget(newCoinsNumBase);
		newCoinsNumTop.isVisible = false;
		newCoinsNumBase.isVisible = false;

		
		moonCoinTotalTop.isVisible = false;
		moonCoinTotalBase.isVisible = false;
		moonCoinSprite.isVisible = false;
		moonCoinTotalTop.color = GamePlay.colGoldTextTop;
		moonCoinTotalBase.color = GamePlay.colGoldTextBase;
		
		moonCoinTotalTop.scale = 1.25f;
		moonCoinTotalBase.scale = 1.25f;
	}
	
	/// <summary>
	/// Tests quit, costumes and share, in that order, then the rate bubble. Quit and share turn
	/// touch off and act 0.2 s later so the click animation can play. The method returns true for
	/// every touch, so this screen takes the touch even when it misses every button.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		float touchSpeed = 0.1f;
		
		Vector2 touchPos = touch.position;
		if(quitButton.BoundingBox.Contains(touchPos))
		{
			DisableSingleTouch();
			touchEnabled = false;
			quitButton.ButtonClickWithSpeed(touchSpeed);
			Futile.instance.StartDelayedCallback(QuitPressed,0.2f);
		}
		
		else if(costumesButton.BoundingBox.Contains(touchPos))
		{
			// This branch only disables single touch and opens the costume menu straight away,
			// without a delayed callback.
			DisableSingleTouch();
			costumesButton.ButtonClickWithSpeed(touchSpeed);
			costumesButton.RemoveNewIndicator();
			costumesButton.StopNoticeMe();
			costumesButton.y = quitButton.y;
			sharedGP.ShowCostumeMenu();
		}
		
		else if(shareButton.BoundingBox.Contains(touchPos))
		{
			DisableSingleTouch();
			touchEnabled = false;
			shareButton.ButtonClickWithSpeed(touchSpeed);
			Futile.instance.StartDelayedCallback(CreateShareShot,0.2f);
		}
		
		else if(showingRateMe && rateButtonRect.Contains(touchPos))
		{
			// Once GamePlay records that rating was pressed, taps on the bubble are ignored.
			if(!sharedGP.ratingPressed)
			{
				DisableSingleTouch();
				touchEnabled = false;
				
				Go.to(speechBubble,0.1f,new GoTweenConfig().fScale(0.95f).setIterations(2,GoLoopType.PingPong));
				Go.to(hintLine1,0.1f,new GoTweenConfig().fScale(hintLine1.scale*0.95f).setIterations(2,GoLoopType.PingPong));
				Go.to(hintLine2,0.1f,new GoTweenConfig().fScale(hintLine2.scale*0.95f).setIterations(2,GoLoopType.PingPong));
				FSoundManager.PlaySound("sfx/hee1",1.0f,1.5f);
				Futile.instance.StartDelayedCallback(RateMeClicked,0.5f);
			}
		
		}

		return true;
	}
	
	/// <summary>
	/// Only replaces the total's text, with no animation.
	/// </summary>
	public void UpdateCoinTotal(int nTotal)
	{
		moonCoinTotalTop.text = nTotal.ToString();
		moonCoinTotalBase.text = moonCoinTotalTop.text;
	}
	
	/// <summary>
	/// Runs 0.5 s after the bubble tap, leaving time for its pulse and sound. It reports the press
	/// to GamePlay, turns touch back on and removes the hint and bubble.
	/// </summary>
	void RateMeClicked()
	{
		sharedGP.rateMeClicked();
		RestoreTouch();

		// Hints
		Go.killAllTweensWithTarget(hintLine1);
		hintLine1.isVisible = false;
		Go.killAllTweensWithTarget(hintLine2);
		hintLine2.isVisible = false;
		
		if(showingRateMe && speechBubble != null)
		{
			Go.killAllTweensWithTarget(speechBubble);
			RemoveChild(speechBubble);
			speechBubble = null;
			showingRateMe = false;
			showingHint = false;
		}
	}
	
	/// <summary>
	/// Turns single touch back on and sets touchEnabled to match.
	/// </summary>
	void RestoreTouch()
	{
		EnableSingleTouch();
		touchEnabled = true;
	}
	public void HandleSingleTouchMoved(FTouch touch){}
	public void HandleSingleTouchEnded(FTouch touch){}
	public void HandleSingleTouchCanceled(FTouch touch){}
	
	
	void CreateShareShot()
	{	// Current score panel is captured and displayed as a shareable post button.
	 // Share shot captures the rectangle behind gameover panel. so need gameover panel scale/pos.
		DisableSingleTouch();
		touchEnabled = false;
		
		// Hint lines and the bubble are hidden rather than removed, so FinishScoreShare can show
		// them again.
		if(showingHint) // Hide hint 
		{
			Go.killAllTweensWithTarget(hintLine1);
			hintLine1.isVisible = false;
			Go.killAllTweensWithTarget(hintLine2);
			hintLine2.isVisible = false;
			
			if(showingRateMe && speechBubble != null)
			{
				Go.killAllTweensWithTarget(speechBubble);
				speechBubble.isVisible = false;
			}
		}
	
		// The curtain is created once and re-added on each share; CleanUpPostShare removes it
		// again.
		if(curtain == null)
		{
			curtain = new FSprite(Futile.whiteElement);
			curtain.width = Futile.screen.width;
			curtain.height = Futile.screen.height;
		}
		AddChild(curtain);
		
		HideButtons();
		
		// Saved before the text may become "WELL DONE!", so FinishScoreShare can restore it.
		scoreTextText = scoreTextTop.text;
		
		if(playerWon)
		{
			scoreTextBase.text = "WELL DONE!";
			scoreTextTop.text = scoreTextBase.text;
			scoreTextTop.color = GamePlay.colGoldTextTop;
			scoreTextBase.color = GamePlay.colGoldTextBase;
			scoreTextTop.opacity = 1.0f;
			scoreNumberTop.color = GamePlay.colGoldTextTop;
			scoreNumberBase.color = GamePlay.colGoldTextBase;
			scoreNumberTop.opacity = 1.0f;
		}
	
		sharedGP.AccessMoon().RetrieveSnapshot();
		sharedGP.PrepareShareShot();
	
		float panelWidth = contentSize.x*0.9f;
		float panelHeight = contentSize.y*0.75f;

		// The panel background is 90% of contentSize wide and 75% tall, raised by an eighth of
		// contentSize. sortZ −1 places it behind the labels once the container is sorted.
		shareShotBG = new GUIPanel(new Vector2(panelWidth,panelHeight),GamePlay.colBlueTextBase,GamePlay.guiBGFill,false);
		shareShotBG.sortZ = -1;
		shareShotBG.y = gameOverBGYPos + contentSize.y*0.125f;
		AddChild(shareShotBG);
		
		// The coin counter is hidden so it stays out of the picture.
		moonCoinSprite.isVisible = false;
		moonCoinTotalTop.isVisible = false;
		moonCoinTotalBase.isVisible = false;
		
		// JUST FOR SCREEN SHOT: Build mask
		
		if(snapShotBorder == null)
		{
			
			// The mask strips are built only on the first share, using the panel position from
			// that call, and are reused on later shares.
			snapShotBorder = new FContainer();
			Color baseColor = new Color(20/255f,0,60/255f,0.75f);
			FSprite snapShotBorderL = new FSprite(Futile.whiteElement);
			snapShotBorderL.height = screenHeight;
			// Each side strip covers from the screen edge to 25 beyond the panel edge. Example: a
			// 480-wide screen with a 300-wide panel gives 240 − 150 − 25 = 65.
			snapShotBorderL.width = screenWidth*0.5f - panelWidth*0.5f - 25;
			snapShotBorderL.color = baseColor;
			snapShotBorderL.anchorX = 0.0f;
			snapShotBorderL.x = -screenWidth*0.5f;
			snapShotBorder.AddChild(snapShotBorderL);
			
			FSprite snapShotBorderR = new FSprite(snapShotBorderL.element);
			snapShotBorderR.height = snapShotBorderL.height;
			snapShotBorderR.width = snapShotBorderL.width;
			snapShotBorderR.anchorX = 1.0f;
			snapShotBorderR.color = baseColor;
			snapShotBorderR.x = -snapShotBorderL.x;
			snapShotBorder.AddChild(snapShotBorderR);
			
			FSprite snapShotBorderTop = new FSprite(snapShotBorderL.element);
			snapShotBorderTop.width = screenWidth - snapShotBorderL.width*2;
			// The top strip reaches down to 25 above the panel.
			snapShotBorderTop.height = screenHeight*0.5f - shareShotBG.y - panelHeight*0.5f - 25;
			snapShotBorderTop.y = screenHeight*0.5f;
			snapShotBorderTop.anchorY = 1.0f;
			snapShotBorderTop.color = baseColor;
			snapShotBorder.AddChild(snapShotBorderTop);
			
			FSprite snapShotBorderBottom = new FSprite(snapShotBorderL.element);
			snapShotBorderBottom.width = snapShotBorderTop.width;
			// The bottom strip stops 140 below the panel's lower edge, so the grabbed area
			// includes the space under the panel.
			snapShotBorderBottom.height = screenHeight*0.5f + shareShotBG.y - panelHeight*0.5f - 140;
			snapShotBorderBottom.y = -screenHeight*0.5f;
			snapShotBorderBottom.anchorY = 0.0f;
			snapShotBorderBottom.color = baseColor;
			snapShotBorder.AddChild(snapShotBorderBottom);
			
			// The clear window runs from the inner edges of the left and bottom strips, and is the
			// screen size less the strip widths and heights.
			snapShotRect = new Rect(new Vector2(screenWidth*-0.5f+ snapShotBorderL.width,
				screenHeight*-0.5f + snapShotBorderBottom.height),new Vector2(screenWidth-snapShotBorderL.width-snapShotBorderR.width,
				screenHeight-snapShotBorderTop.height-snapShotBorderBottom.height));
			
			// Snap Shot White Border
			
			snapShotWhiteBorder = new FContainer();
			
			// The white frame is 6 units thick and is drawn just outside snapShotRect.
			float sBorderWidth = 6;
			
			FSprite snapShotWhiteRectL = new FSprite(snapShotBorderL.element);
			snapShotWhiteRectL.width = sBorderWidth;
			snapShotWhiteRectL.height = snapShotRect.height + sBorderWidth*2;
			snapShotWhiteRectL.anchorX = 1.0f;
			snapShotWhiteRectL.anchorY = 0.0f;
			snapShotWhiteRectL.x = snapShotRect.position.x;
			snapShotWhiteRectL.y = snapShotRect.position.y - sBorderWidth;
			snapShotWhiteBorder.AddChild(snapShotWhiteRectL);
			
			FSprite snapShotWhiteRectR = new FSprite(snapShotBorderL.element);
			snapShotWhiteRectR.width = sBorderWidth;
			snapShotWhiteRectR.height = snapShotWhiteRectL.height;
			snapShotWhiteRectR.anchorX = 0.0f;
			snapShotWhiteRectR.x = -snapShotWhiteRectL.x;
			snapShotWhiteRectR.anchorY = 0.0f;
			snapShotWhiteRectR.y = snapShotWhiteRectL.y;
			snapShotWhiteBorder.AddChild(snapShotWhiteRectR);
			
			FSprite snapShotWhiteRectTop = new FSprite(snapShotWhiteRectL.element);
			snapShotWhiteRectTop.height = sBorderWidth;
			snapShotWhiteRectTop.width = snapShotRect.width + sBorderWidth;
			snapShotWhiteRectTop.anchorY = 0.0f;
			snapShotWhiteRectTop.y = snapShotRect.position.y + snapShotRect.height;
			snapShotWhiteBorder.AddChild(snapShotWhiteRectTop);
	
			FSprite snapShotWhiteRectBottom = new FSprite(snapShotWhiteRectL.element);
			snapShotWhiteRectBottom.height = sBorderWidth;
			snapShotWhiteRectBottom.width = snapShotWhiteRectTop.width;
			snapShotWhiteRectBottom.anchorY = 1.0f;
			snapShotWhiteRectBottom.y = snapShotRect.position.y;
			snapShotWhiteBorder.AddChild(snapShotWhiteRectBottom);
			
			// Halfway between the lower edge of the top strip and the upper edge of the bottom
			// strip.
			shareShotY = (screenHeight*0.5f - snapShotBorderTop.height + (screenHeight*-0.5f + snapShotBorderBottom.height))*0.5f;
		}
		
		AddChild(snapShotBorder);
		// FinishScoreShare slides this frame up by a screen height, so it is put back at 0 before
		// each reuse.
		snapShotWhiteBorder.y = 0f;
		AddChild(snapShotWhiteBorder);
		
		// Sorts children now, so the panel with sortZ −1 is already behind the labels when the
		// flash starts.
		HandleUpdateAndSort();
		curtain.color = Color.white;
		curtain.alpha = 1.0f;
		curtain.width = screenWidth;
		// These tweens update independently of the time scale. The white flash fades over 0.25 s,
		// and ShareText runs when the 0.4 s width tween completes.
		Go.to(curtain,0.25f,new GoTweenConfig().fAlpha(0.0f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		Go.to(curtain,0.4f,new GoTweenConfig().fScaleX(curtain.scaleX*1.01f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete((c)=>{ShareText();}));
		FSoundManager.PlaySound("sfx/cam",1.0f,1.1f);
		
		showingSnapShot = true;
		// Set last, once every capture element is in place.
		Futile.gamePaused = true;
	}
	
	
	public void ShareText() // Save the snapshot and open the share dialog
	{
		// Scheduled first, so the snapshot is dismissed 0.5 s after the share chooser is
		// requested.
		Futile.instance.StartDelayedCallback(FinishScoreShare,0.5f);
		
		// Converts the window from centred points to pixels, moving it 1 pixel in and shrinking it
		// by 1. Example: screen 480×320, displayScale 2, rect at (−150, −100) sized 300×200 gives
		// x 181, y 121, size 599×399.
		Rect snapShotCorrected = new Rect(new Vector2((int)((snapShotRect.position.x + Futile.screen.width*0.5f)*Futile.displayScale)+1,(int)((snapShotRect.position.y + Futile.screen.height*0.5f)*Futile.displayScale)+1),
			new Vector2((int)(snapShotRect.width*Futile.displayScale)-1,(int)(snapShotRect.height*Futile.displayScale)-1));
		
		// An RGB texture without mipmaps, sized to the corrected rect.
		screenShotTex = new Texture2D((int)snapShotCorrected.width,(int)snapShotCorrected.height,TextureFormat.RGB24,false);
		// Copies the pixels inside the corrected rect into the new texture.
		screenShotTex.ReadPixels(snapShotCorrected,0,0);
		// Now Shrink
		if(snapShotCorrected.width > 560 || snapShotCorrected.height > 698)
		{
		TextureScaler.scale(screenShotTex,560,698,FilterMode.Bilinear);
		}

		// The PNG bytes must be taken before Apply, because Apply with its second argument true
		// makes the texture no longer readable from script.
		byte[] bytes = screenShotTex.EncodeToPNG();
		screenShotTex.Apply(false,true);

		// The texture is registered as an atlas element, so an FSprite can show it. The sprite is
		// sized from the captured rect rather than the texture, so it shows at the grabbed size in
		// points.
		Futile.atlasManager.LoadAtlasFromTexture("shareShotPic",screenShotTex);
		shareShotSprite = new FSprite("shareShotPic");
		shareShotSprite.width = snapShotCorrected.width*Futile.displayScaleInverse;
		shareShotSprite.height = snapShotCorrected.height*Futile.displayScaleInverse;
		shareShotSprite.y = shareShotY;
		
		// Rotates through scoreshare1 to scoreshare6. The first existing file in that order is
		// deleted and the next name is written, with 6 wrapping to 1. For example, if only
		// scoreshare3 exists, it is deleted and scoreshare4 is written. With none present,
		// scoreshare1 is written.
		String filePath;
		if(File.Exists(Application.persistentDataPath + "/scoreshare1.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare1.png");
			filePath = Application.persistentDataPath + "/scoreshare2.png";
		}
		else if(File.Exists(Application.persistentDataPath + "/scoreshare2.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare2.png");
			filePath = Application.persistentDataPath + "/scoreshare3.png";
		}
		else if(File.Exists(Application.persistentDataPath + "/scoreshare3.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare3.png");
			filePath = Application.persistentDataPath + "/scoreshare4.png";
		}
		else if(File.Exists(Application.persistentDataPath + "/scoreshare4.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare4.png");
			filePath = Application.persistentDataPath + "/scoreshare5.png";
		}
		else if(File.Exists(Application.persistentDataPath + "/scoreshare5.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare5.png");
			filePath = Application.persistentDataPath + "/scoreshare6.png";
		}
		else if(File.Exists(Application.persistentDataPath + "/scoreshare6.png"))
		{
			File.Delete(Application.persistentDataPath + "/scoreshare6.png");
			filePath = Application.persistentDataPath + "/scoreshare1.png";
		}
		else
			filePath = Application.persistentDataPath + "/scoreshare1.png";
		// Writes the PNG synchronously before the share intent refers to it by path.
		File.WriteAllBytes(filePath,bytes);
		
		// The message is chosen by game mode and by whether the player won.
		string shareBody;
		if(currentGameMode == GamePlay.gameModes.classicMode)
		{
			if(playerWon)
				shareBody = "I scored " + playerScore.ToString() + " in Classic Mode and beat the moon!! #ShootTheMoonGame. http://game-site.example";
			else 

				shareBody = "I scored " + playerScore.ToString() + " in Shoot The Moon: Classic Mode! #ShootTheMoonGame. http://game-site.example";
		}
		else if(currentGameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			if(playerWon)
				shareBody = "I scored " + playerScore.ToString() + " in 60s Challenge and beat the moon!! #ShootTheMoonGame. http://game-site.example";
			else	
				shareBody = "I scored " + playerScore.ToString() + " in Shoot The Moon: 60s Challenge! #ShootTheMoonGame. http://game-site.example";
		}
		else
			shareBody = "I scored " + playerScore.ToString() + " in Shoot The Moon!! #ShootTheMoonGame. http://game-site.example";
		
		
		
		// Builds an ACTION_SEND intent for an image, with subject and body text, through Unity's
		// Java bridge.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		
		AndroidJavaObject intentObject =  new AndroidJavaObject("android.content.Intent");
		
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "My Shoot The Moon score!");
		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareBody);
		
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", filePath);
		
		AndroidJavaObject fileUri = uriClass.CallStatic<AndroidJavaObject>("fromFile",fileObject);
		bool fileExists = fileObject.Call<bool>("exists");
		
		// The image is attached only when Java can see the written file; otherwise only the text
		// is shared.
		if (fileExists)
		{
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"),fileUri);
		}
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Wraps the intent in a system chooser and starts it from Unity's current activity.
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your score!");
		
		currentActivity.Call("startActivity", jChooser);

		bytes = null;
	}

	/// <summary>
	/// Ends a share: restores the header, buttons, hints and coin display, unpauses, and slides the
	/// captured image and white frame up off the screen. Touch returns later, in CleanUpPostShare.
	/// </summary>
	void FinishScoreShare()
	{
		if(!showingSnapShot)
			return;
		
		sharedGP.CleanUpShareShot();
		
		ShowButtons();
		scoreTextBase.text = scoreTextText;
		scoreTextTop.text = scoreTextText;
		// A new best keeps its gold colours. Otherwise the blue header and red score return,
		// undoing the gold set for a win.
		if(!isNewHighScore)
		{
			scoreTextBase.color = GamePlay.colBlueTextBase;
			scoreTextTop.color = GamePlay.colBlueTextTop;
			scoreTextTop.alpha = textTopDefOpac;
			scoreNumberBase.color = GamePlay.colRedTextBase;
			scoreNumberTop.color = GamePlay.colRedTextTop;
			scoreNumberTop.alpha = textTopDefOpac;
		}

		RemoveChild(snapShotBorder);
		RemoveChild(shareShotBG);
		shareShotBG = null;
		showingSnapShot = false;

		// Cleared before the tweens below start.
		Futile.gamePaused = false;

		// The curtain becomes the dark mask colour at 75% and fades out over 0.6 s, then
		// CleanUpPostShare runs.
		curtain.color = new Color(20/255f,0,60/255f);
		curtain.alpha = 0.75f;
		
		Go.to(curtain,0.6f,new GoTweenConfig().fAlpha(0.0f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete(CleanUpPostShare));
		AddChild(shareShotSprite);

		// The grabbed image and its frame move up by one screen height over 0.3 s, while the live
		// screen appears under them.
		Go.to(shareShotSprite,0.3f,new GoTweenConfig().fPositionY(shareShotSprite.y + Futile.screen.height));
		Go.to(snapShotWhiteBorder,0.3f,new GoTweenConfig().fPositionY(snapShotWhiteBorder.y + Futile.screen.height));
		// The bubble's scale is reset to 1 because its pop tween was killed when the share began.
		if(showingHint)
		{
			hintLine1.alpha = 0.86f;
			hintLine2.alpha = 0.86f;
			hintLine1.isVisible = true;
			hintLine2.isVisible = true;
			
			if(showingRateMe && speechBubble != null)
			{
				speechBubble.isVisible = true;
				speechBubble.scale = 1.0f;
			}
		}

		moonCoinSprite.isVisible = true;
		moonCoinTotalTop.isVisible = true;
		moonCoinTotalBase.isVisible = true;
	}
	
	
	/// <summary>
	/// Runs when the curtain fade ends. It turns touch back on and releases the capture's sprite,
	/// atlas and texture, so the next share starts clean.
	/// </summary>
	void CleanUpPostShare(AbstractGoTween tw)
	{
		RemoveChild(curtain);
		EnableSingleTouch();
		touchEnabled = true;
		
		RemoveChild(shareShotSprite);
		shareShotSprite = null;
		
		// The atlas is unloaded and the texture destroyed only after the sprite using them has
		// been removed.
		Futile.atlasManager.UnloadAtlas("shareShotPic");
		sharedGP.DestroyTexture2d(screenShotTex);
		screenShotTex = null;
		
		RemoveChild(snapShotWhiteBorder);
	}
}
