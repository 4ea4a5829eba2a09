/*
 * Runs the whole game from one scene object. Start sets up sound, screen scaling, texture atlases
 * and the parallax stages; Init then loads saved data and builds the interface, background, rocket
 * and moon, and a chain of delayed callbacks reveals the title screen. Input arrives through
 * TouchBegan and the back key in Update, and each hit goes through UpdateScore to MoveGoal, which
 * animates the score, moves the goal and best-score lines and plays out goal bonuses. Shared flags
 * such as gameOver, playerWinStarted, gamePaused, canShoot and goalBonus decide which branch each
 * entry point takes. SavePdata and LoadPdata persist progress, options and costume states, and
 * QuitOrResetGame tears a session down before restarting or returning to the title.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamePlay : MonoBehaviour
{
	
	/// <summary>
	/// Set to this instance at the top of Start, so it is null until Start has run.
	/// </summary>
	public static GamePlay sharedGamePlay;
	
	public static float textTopOpac = 0.85f;
	public static Color bgColor = new Color(0.0745f, 0.0745f, 0.251f, 1f);
	
	public static Color colBlueTextTop = new Color(0.671f, 0.604f, 0.929f);
	public static Color colBlueTextBase = new Color(0.412f, 0.392f, 0.725f);
	
	public static Color colRedTextTop = new Color(0.824f, 0.667f, 0.529f);
	public static Color colRedTextBase = new Color(0.804f, 0.314f, 0.451f);

	public static Color colGreenTextTop = new Color(0.565f, 0.616f, 0.549f);
	public static Color colGreenTextBase = new Color(0.353f, 0.549f, 0.353f);
	
	public static Color colPurpleTextTop = new Color(0.608f, 0.549f, 0.843f);
	public static Color colPurpleTextBase = new Color(0.520f, 0.376f, 0.686f);
	
	public static Color colSilverTextTop = new Color(0.608f, 0.549f, 0.843f);
	public static Color colSilverTextBase = new Color(0.784f, 0.765f, 0.902f);
	
	public static Color colGoldTextTop = new Color(0.824f, 0.667f, 0.529f);
	public static Color colGoldTextBase = new Color(0.775f, 0.65f, 0.3f);
	
	public static Color colButtonBlue = new Color(0.50f, 0.47f, 0.84f, 1f);
	public static Color colButtonPurple = new Color(0.85f, 0.72f, 1f);
	public static Color colButtonTeal = new Color(0.678f, 0.827f, 1f);
	public static Color colButtonRed = new Color(0.898f, 0.451f, 0.6f);
	public static Color colButtonGreen = new Color(0.5725f, 0.78f, 0.333f);
	
	public static Color guiBGFill = new Color(0.078f, 0f, 0.235f, 0.65f);
	
	public static Color boltRed = new Color(1f, 0.196f, 0.235f);
	public static Color boltGreen = new Color(0.235f, 0.902f, 0.235f);
	public static Color boltBlue = new Color(0.235f, 0.235f, 1f);
	public static Color boltOrange = new Color (1f, 0.5f, 0.235f);
	public static Color boltPurple = new Color(0.745f, 0.353f, 1f);
	public static Color boltYellow = new Color(0.863f, 0.843f, 0.118f);
	
	// Dark Color Options
	public static Color planetDkerBlue = new Color(0.2745f, 0.2627f, 0.6f);
	public static Color planetDkBlue = new Color(0.298f, 0.2863f, 0.651f);
	public static Color planetMaroon = new Color(0.4902f, 0.2627f, 0.5686f);
	public static Color planetPurple = new Color(0.4118f, 0.3059f, 0.651f);
	public static Color planetTeal = new Color(0.5216f, 0.6314f, 0.8392f);
	public static Color planetLtBlue = new Color(0.4902f, 0.4705f, 0.8039f);
	
	// Light Color Options
	public static Color moonTeal = new Color(0.7137f, 0.8314f, 0.949f);
	public static Color moonRose = new Color(0.8549f, 0.5882f, 0.7843f);
	public static Color moonLtGreen = new Color(0.8627f, 0.9412f, 0.8431f);
	public static Color moonLtBlue = new Color(0.6862f, 0.6667f, 0.9804f);

	/// <summary>
	/// Created in InitGame. Costume, tallies, sound flags and most reactions go through it, so
	/// anything that reads it needs InitGame to have run.
	/// </summary>
	EnemyMoon moon;
	
	public static FAtlasElement moonSleepFace;
	public static FAtlasElement moonWakeFace;
	public static FAtlasElement softGas;
	
	public GamePlay.gameModes gameMode;
	public GamePlay.bonusTypes goalBonus;
	/// <summary>
	/// Which goal bonus MoveGoal is playing out. Any value other than noGoal sends MoveGoal into
	/// its bonus branch and makes a second goal hit throw. The values 1 to 3 also pick the goal
	/// sound, sfx/g1 to sfx/g3; larger values fall back to g3.
	/// </summary>
	public enum bonusTypes
	{
		noGoal = 0,
		standardGoal = 1,
		x4BonusGoal = 2,
		doubleGoal = 3,
		doubleGoal2 = 4,
		newScore = 5,
		x4BonusPt2 = 6
	}
	public enum gameModes
	{
		classicMode = 1,
		sixtySecChallenge
	}
	
	/// <summary>
	/// The 21 values from noCostume to cactus match totalCostumes and serve as indexes into the
	/// unlock list. randomCostume (-1) is stored only as the active choice.
	/// </summary>
	public enum costumeTypes
	{
		randomCostume = -1,
		noCostume = 0,
		villain,
		cat,
		king,
		hilda,
		wolf,
		bat,
		cool,
		monster,
		onion,
		pirate,
		octopus,
		saturn,
		alien,
		daisy,
		wiggy,
		monkeyKing,
		koala,
		bee,
		partyMoon,
		cactus
	}
	
	int totalCostumes = 21;

	/// <summary>
	/// Mean of the last eight Time.deltaTime values. Update recomputes it every frame from delta1
	/// (newest) to delta8.
	/// </summary>
	public float smoothedDelta = 0f;
	float delta1 = 0f;
	float delta2 = 0f;
	float delta3 = 0f;
	float delta4 = 0f;
	float delta5 = 0f;
	float delta6 = 0f;
	float delta7 = 0f;
	float delta8 = 0f;

	/// <summary>
	/// Counts frames after a return from the background. Update restores normal timing once the
	/// count passes 19.
	/// </summary>
	int framesSinceResumed = 0;

	// Device independent vars
	float intendedFramerate = 60f;
	/// <summary>
	/// One point of score equals 11 pixels of goal-line travel, so a 70-point goal step is 770
	/// pixels.
	/// </summary>
	int pixelsToPointsRatio = 11;
	int numOfFramesToMoveGoal = 45; // Time allowed to move the goal line the given number of points
	/// <summary>
	/// Set after the first ten-point hit submits its achievement, so that submission is made once
	/// per run of the app.
	/// </summary>
	bool ach001 = false;
	
	// Costumes Data structures //
	List<int> intArray;
	/// <summary>
	/// Costume chosen at load or in ChangeCostume; -1 means random. RevealTitle applies it when the
	/// title appears.
	/// </summary>
	int activeCostume;
	
	// GUI //
	TitleScreen _titleScreen;
	GameOverScreen _gameOverScreen;
	WinGame playerWinScreen = null;
	GUIPanel gameOverBG;
	TopPanel topPanelStuff;
	FLabel skipLabel;
	FLabel subTitle;
	FSprite curtain;
	PauseMenu pauseMenuUI;
	BaseLine targetBaseLine;
	PlayerPanel playerInterface;
	FParticleSystem additiveParticleSys;
	FParticleSystem nonadditiveParticleSys;
	FContainer effectSpritesBatch;
	FContainer lowerEffectSpritesBatch;
	FSprite canShootIndicator;
	FLabel scoreLabel, hsLabel, nextGoalLabel, hsLineLabel;
	GoalLine nextGoalLine, hiScoreLine;
	FContainer subEnemyFreakout;
	FSprite subEnemyFreakoutSprite;
	LightningBolt zapBolt1, zapBolt2;
	LightningCluster boltCluster;
	FParticleDefinition angryPopSmoke;
	FParticleDefinition newHiParticles;
	CostumeSelector costumeMenu;
	FSprite darkZone;
	FSprite touchIndicator;
	PowerOrb powerOrb1, powerOrb2;
	
	// Tweens //
	GoTweenConfig slidePlayerPanelOn, touchIndFade, tweenConfigZeroX, scaleXTo1, scaleTo1, scaleXAndYTo1, fadeCurtain, fadeIn, fadeOut;
	GoTweenConfig orbScale1, orbScale2, angryStartled1, angryStartled2, freakOutZoom, freakOutWobblePt1, freakOutWobblePt2;
	
	// BG Graphics //
	BGContainerNode para2BG1, para2BG2, para1BG1, para1BG2, BG1, BG2;
	List<int> BGTopLayerSequence;
	List<int> BGP1LayerSequence;
	PlayerRocket pRocket;
	PointsLabel pointsLabelNode;
	FSprite tenPtsLine;
	FContainer enemyContainer;
	
	// Container nodes
	FStage para2Stage, para1Stage, bgStage;
	float bgStageLowerLimit, para1StageLowerLimit, para2StageLowerLimit;
	public Vector2 objectContainerSize { get; private set; }
	FStage titleStage;
	FContainer dummyHatHolder;
	public Vector2 dummyHatPos { get; set; }
	bool endSequenceSkipped = false;
	/// <summary>
	/// Read from and stored under the key vamb in LoadPdata; ShowGameOver decrements only the
	/// in-memory copy.
	/// </summary>
	int bannerSkipsLeft;
	
	// Score and game state //
	float hiScoreLineOldYpos;
	float pointsStep;
	float addedPoints;
	int currentScoreStringInt;
	float goalOldYpos;
	int lives;
	int playerScore;
	int prevBest;
	int prevTimeAttackBest;
	int prevScore;
	int topPanelHeight;
	int extralife;
	int extralifeInc;
	int feverCount;
	int scoreIncrease;
	int scoreIncreaseTemp;
	/// <summary>
	/// 0 means a best score exists but is beyond the first goal, so the line stays hidden until the
	/// score gets within 150 points. 1 means the line is visible and moves with the meter. 2 means
	/// there is no best yet or it has been passed.
	/// </summary>
	int hiScoreLineActive;
	int conseqTens;
	/// <summary>
	/// Goal index (goal value divided by 70) whose label must flip to the other side of its line
	/// because a best score lies within 2 points of it; 0 means none.
	/// </summary>
	int goalLabelAboveLine;
	float hScreenWidth;
	float hScreenHeight;
	public string hitSound;
	Vector2 heartSymbolPos;
	bool gameOver;
	public bool playerWinStarted;
	bool waitForEndExpression;
	bool resumingFromInactive;
	public bool gamePaused;
	bool autoScrollOn;
	public bool onCostumesScreen { get; private set; }
	bool moveGoalActive;
	AdManager _adManager;
	/// <summary>
	/// The three most recent hit values, newest first. They are seeded with 10s so the average
	/// reads 10 before any hit.
	/// </summary>
	int[] lastThreeHits = new int[]{10, 10, 10};
	public float lastThreeHitsAvg { get; set; }
	public float soundDelayOffset { get; set; }

	public bool onTitleScreen { get; private set; }
	public bool onGameOverScreen { get; private set; }
	public bool sfxON { get; private set; }
	public bool musicOn { get; private set; }
	public float screenWidth { get; private set; }
	public float screenHeight { get; private set; }
	public float hdScale { get; private set; }
	public int playfieldHeight { get; private set; }
	public int playfieldYOffset { get; private set; }
	public bool olderDevice { get; private set; }
	public bool timeIsUp { get; set; }
	public bool moonWillExplode { get; set; }
	public int totalHits { get; private set; }
	public int hintMsgStatus { get; set; } // 0: awaiting first miss, 1: tutorial msg on screen, 2: hints disabled, 3: hints canceled
	public bool canShoot { get; set; }
	public bool ratingPressed { get; private set; }
	public bool needToGiveBonus { get; private set; }
	public bool randomCostumeOn { get; set; }
	public float lastVidTimestamp { get; set; }
	/// <summary>
	/// Returns the live costume state list, not a copy. The index is the costumeTypes value; 0
	/// means locked, 1 unlocked, and 2 unlocked but still marked new. LoadPdata always sets index 0
	/// to 1.
	/// </summary>
	public List<int> GetArray() { return (intArray); }
	/// <summary>
	/// Marks a costume as plainly unlocked (1), which also clears a 2 (new) mark.
	/// </summary>
	public void UnlockCost(costumeTypes targetCostume) { intArray[(int)(targetCostume)] = 1; }
	/// <summary>
	/// Walks every costume after index 0 and unlocks each locked one whose rule the finished game
	/// meets, setting it to 2. Villain to hilda unlock on the moon's lifetime hit tally or on a
	/// score in a set mode. Wolf to pirate need a score while the moon wears a named earlier
	/// costume and no costume change since the game began; wolf to monster can also come from the
	/// hit tally. Octopus to daisy need a win with a score in a set mode. Returns true when any
	/// entry is 2, including leftovers from earlier calls.
	/// </summary>
	public bool CheckNewCostumeUnlocks(int playerPoints, bool didPlayerWin)
	{
		int arrayCount = intArray.Count;
		int i, val;
		bool newUnlock = false;
		int hitTally = moon.hitTally;
		
		bool newCostume = false;
		int numLockedCostumes = 0;
		for (i = 1 ; i < arrayCount ; i++)
		{
			val = intArray[i];
			
			if (val == 0)
			{
				numLockedCostumes++;
				switch ((costumeTypes)i)
				{
					// Example: a lifetime hitTally of 320 unlocks villain in either mode;
					// otherwise it needs 150 points in a classic game.
					case costumeTypes.villain:
						if ((hitTally >= 300) || (gameMode == GamePlay.gameModes.classicMode && playerPoints >= 150))
							newUnlock = true;
						break;
					case costumeTypes.cat:
						if ((hitTally >= 500) || (gameMode == GamePlay.gameModes.sixtySecChallenge && playerPoints >= 250))
							newUnlock = true;
						break;
					case costumeTypes.king:
						if ((hitTally >= 800) || (gameMode == GamePlay.gameModes.classicMode && playerPoints >= 350))
							newUnlock = true;
						break;
					case costumeTypes.hilda:
						if ((hitTally >= 1000) || (gameMode == GamePlay.gameModes.sixtySecChallenge && playerPoints >= 450))
							newUnlock = true;
						break;
					// The costumeMenuAccessed test means a costume change made during this game
					// blocks the chain route, but not the hit-tally route.
					case costumeTypes.wolf:
						if (((playerPoints >= 350) && (gameMode == GamePlay.gameModes.classicMode) && (moon.costumeType == costumeTypes.villain)
							&& (costumeMenuAccessed == false)) || (hitTally >= 1250))
							newUnlock = true;
						break;
					case costumeTypes.bat:
						if (((playerPoints >= 450) && (gameMode == GamePlay.gameModes.sixtySecChallenge) && (moon.costumeType == costumeTypes.cat)
							&& (costumeMenuAccessed == false)) || (hitTally >= 1500))
							newUnlock = true;
						break;
					case costumeTypes.cool:
						if (((playerPoints >= 600) && (moon.costumeType == costumeTypes.king)
							&& (costumeMenuAccessed == false)) || (hitTally >= 1750))
							newUnlock = true;
						break;
					case costumeTypes.monster:
						if (((playerPoints >= 650) && (moon.costumeType == costumeTypes.hilda)
							&& (costumeMenuAccessed == false)) || (hitTally >= 2000))
							newUnlock = true;
						break;
					case costumeTypes.onion:
						if ((playerPoints >= 600) && (moon.costumeType == costumeTypes.wolf)
							&& (costumeMenuAccessed == false))
							newUnlock = true;
						break;
					case costumeTypes.pirate:
						if ((playerPoints >= 650) && (moon.costumeType == costumeTypes.bat)
							&& (costumeMenuAccessed == false))
							newUnlock = true;
						break;
					case costumeTypes.octopus:
						if ((playerPoints >= 500) && didPlayerWin && (gameMode == GamePlay.gameModes.sixtySecChallenge))
							newUnlock = true;
						break;
					case costumeTypes.saturn:
						if ((playerPoints >= 700) && didPlayerWin && (gameMode == GamePlay.gameModes.classicMode))
							newUnlock = true;
						break;
					case costumeTypes.alien:
						if ((playerPoints >= 600) && didPlayerWin && (gameMode == GamePlay.gameModes.sixtySecChallenge))
							newUnlock = true;
						break;
					case costumeTypes.daisy:
						if ((playerPoints >= 900) && didPlayerWin && (gameMode == GamePlay.gameModes.classicMode))
							newUnlock = true;
						break;
					default:
						break;
				}
				
				// A fresh unlock is taken back out of the locked count and marked 2. newUnlock is
				// reset so the next index starts clean.
				if (newUnlock == true)
				{
					numLockedCostumes--;
					intArray[i] = 2;
					newUnlock = false;
					newCostume = true;
				}
			}
			else if (val == 2)
			{
				// An earlier unlock that is still marked 2 counts as new for the return value.
				newCostume = true;
			}
		}
		
		// Left as the number of costumes still at 0 after this pass, including those with no rule
		// in the switch.
		totalLockedCostumes = numLockedCostumes;

		return (newCostume);
	}
	/// <summary>
	/// Saves at once only when the value drops; an increase stays in memory until the next
	/// SavePdata. Example: 10 to 7 saves, 7 to 12 does not.
	/// </summary>
	public int tStars {
		get { return (_tStars); }
		set { bool changed = false; if (value < _tStars) changed = true; _tStars = value; if (changed) SavePdata(); }
	}
	int _tStars;
	public int totalLockedCostumes;
	
	/// <summary>
	/// Unity entry point. It builds three short strings from fixed character positions, preloads
	/// every sound, picks the atlas tier from screen height, starts Futile, loads atlases and
	/// fonts, creates the four stages and calls Init. Everything after Init depends on Futile being
	/// initialised here first.
	/// </summary>
	void Start()
	{
		sharedGamePlay = this;
		
		// Characters are taken from pN by index: entries 0 to 2 form pv1, entries 3 and 4 form
		// pv2, and entries 5 to 7 are appended to whatever hitSound holds.
		int[] its = new int[]{11, 49, 44, 51, 28, 53, 36, 25, 18};
		string pN = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		pv1 = String.Empty;
		pv2 = String.Empty;
		int asbin;
		
		for (int i = 0 ; i < 3 ; i++)
		{
			asbin = its[i];
			pv1 += pN[asbin];
		}

		for (int i = 3 ; i < 5 ; i++)
		{
			asbin = its[i];
			pv2 += pN[asbin];
		}

		for (int i = 5 ; i < 8 ; i++)
		{
			asbin = its[i];
			hitSound += pN[asbin];
		}

		// PData has to be ready before Init calls LoadPdata.
		PData.Init();
		
		// Delta time smoothing
		smoothedDelta = 0f;
    	delta1 = 0f;
    	delta2 = 0f;
    	delta3 = 0f;
    	delta4 = 0f;
    	delta5 = 0f;
    	delta6 = 0f;
    	delta7 = 0f;
    	delta8 = 0f;
		
		FSoundManager.Init();
		
		// Preloads sfx/hit1 to sfx/hit12, with X running from 1 to 12.
		for(int X=1; X<13; X++)
		{
			FSoundManager.PreloadSound("sfx/hit"+X);
		}
		
		FSoundManager.PreloadSound("sfx/blip1");
		FSoundManager.PreloadSound("sfx/bolt1");
		FSoundManager.PreloadSound("sfx/bolt2");
		FSoundManager.PreloadSound("sfx/bonus1");
		FSoundManager.PreloadSound("sfx/bonus2");
		FSoundManager.PreloadSound("sfx/c4");
		FSoundManager.PreloadSound("sfx/cam");
		FSoundManager.PreloadSound("sfx/cecho1");
		FSoundManager.PreloadSound("sfx/cecho2");
		FSoundManager.PreloadSound("sfx/cshort1");
		FSoundManager.PreloadSound("sfx/f1");
		FSoundManager.PreloadSound("sfx/f5");
		FSoundManager.PreloadSound("sfx/fecho3");
		FSoundManager.PreloadSound("sfx/fhit1");
		FSoundManager.PreloadSound("sfx/fhit2");
		FSoundManager.PreloadSound("sfx/finalAnger1");
		FSoundManager.PreloadSound("sfx/finalAnger2");
		FSoundManager.PreloadSound("sfx/g1");
		FSoundManager.PreloadSound("sfx/g2");
		FSoundManager.PreloadSound("sfx/g3");
		FSoundManager.PreloadSound("sfx/gloatPWhistle1");
		FSoundManager.PreloadSound("sfx/gloatPWhistle2");
		FSoundManager.PreloadSound("sfx/haha1");
		FSoundManager.PreloadSound("sfx/hee1");
		FSoundManager.PreloadSound("sfx/hee2");
		FSoundManager.PreloadSound("sfx/hit1W");
		FSoundManager.PreloadSound("sfx/hit2W");
		FSoundManager.PreloadSound("sfx/hit3W");
		FSoundManager.PreloadSound("sfx/hmph1");
		FSoundManager.PreloadSound("sfx/hmph2");
		FSoundManager.PreloadSound("sfx/misc3");
		FSoundManager.PreloadSound("sfx/misc5");
		FSoundManager.PreloadSound("sfx/misc6");
		FSoundManager.PreloadSound("sfx/misc20");
		FSoundManager.PreloadSound("sfx/misc21");
		FSoundManager.PreloadSound("sfx/notify2");
		FSoundManager.PreloadSound("sfx/ooh1");
		FSoundManager.PreloadSound("sfx/ooh2");
		FSoundManager.PreloadSound("sfx/partyWhistleSpit");
		FSoundManager.PreloadSound("sfx/pffft1");
		FSoundManager.PreloadSound("sfx/pop");
		FSoundManager.PreloadSound("sfx/puff");
		FSoundManager.PreloadSound("sfx/razz1");
		FSoundManager.PreloadSound("sfx/razz2");
		FSoundManager.PreloadSound("sfx/redGuyAlert");
		FSoundManager.PreloadSound("sfx/redGuyScream");
		FSoundManager.PreloadSound("sfx/rocketHit1");
		FSoundManager.PreloadSound("sfx/rocketHit2");
		FSoundManager.PreloadSound("sfx/sanger1");
		FSoundManager.PreloadSound("sfx/sanger2");
		FSoundManager.PreloadSound("sfx/sanger3");
		FSoundManager.PreloadSound("sfx/sanger4");
		FSoundManager.PreloadSound("sfx/sanger5");
		FSoundManager.PreloadSound("sfx/sanger6");
		FSoundManager.PreloadSound("sfx/sanger7");
		FSoundManager.PreloadSound("sfx/shing");
		FSoundManager.PreloadSound("sfx/shocked1");
		FSoundManager.PreloadSound("sfx/shocked2");
		FSoundManager.PreloadSound("sfx/shocked3");
		FSoundManager.PreloadSound("sfx/weirdDream");
		FSoundManager.PreloadSound("sfx/woo");
		
		FSoundManager.PreloadSound("music/introNote");
		FSoundManager.PreloadSound("music/kickDrum");
		FSoundManager.PreloadSound("music/rideHat");
		FSoundManager.PreloadSound("music/vocalsTrack");
		FSoundManager.PreloadSound("music/partyWhistleSong");
		FSoundManager.PreloadSound("music/titleTune");
		FSoundManager.PreloadSound("music/musicTrackc");
		
		boltCluster = null;
	
		string futileSuffix;
		float displayScale, resourceScale;
		float currentWidth = Screen.width;
		float currentHeight = Screen.height;
		
		//Select atlas based on screen height
		if (currentHeight <= 568f)
		{
			// Atlas tiers: heights up to 568 use _S1 at scale 1, heights up to 1136 use _S2 at
			// scale 2, and anything taller uses _S4 at scale 4.
			futileSuffix = "_S1";
			resourceScale = 1f;
		}
		else if (currentHeight <= 1136f)
		{
			futileSuffix = "_S2";
			resourceScale = 2f;
		}
		else
		{
			futileSuffix = "_S4";
			resourceScale = 4f;
		}
	
		//If we have a wide screen, scale based on height
		if (currentWidth / currentHeight >= (2f / 3f))
		{
			// A screen at least 2:3 wide is fitted to a 480-point-tall layout (3/2 times 320),
			// never scaled past the atlas scale; a narrower screen is fitted to a 320-point width.
			// Example: 1536x2048 gives 2048/480 = 4.27, capped to 4. A 750x1334 screen is narrower
			// than 2:3 and gives 750/320 = 2.34.
			displayScale = currentHeight/(3f / 2f * 320f);
			if (displayScale > resourceScale)
				displayScale = resourceScale;
		}
		//Otherwise, scale on width
		else
			displayScale= currentWidth/320f;
		
		// Only the resolution level just chosen is registered. The centre origin puts (0,0) in the
		// middle of the screen, which is why later positions use half widths and heights.
		FutileParams futileParams = new FutileParams(false, false, true, true);
		futileParams.AddResolutionLevel(currentHeight,		displayScale,	resourceScale,	futileSuffix);
		futileParams.origin = new Vector2(0.5f, 0.5f);
		futileParams.backgroundColor = bgColor;
		futileParams.targetFrameRate = ((int)intendedFramerate);

		Futile.instance.Init(futileParams);
		
		string suffix = Futile.resourceSuffix;
		
		// hdScale 2 marks the largest atlas tier. In that case the particle atlas and BGSheet1 are
		// loaded from the _S2 set instead.
		if (suffix == "_S4")
			hdScale = 2f;
		else
			hdScale = 1f;

		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/InstructionsEN", suffix, false);
		Futile.atlasManager.LoadAtlas("SpriteSheets/TitleLetters",suffix);
		Futile.atlasManager.LoadAtlas("SpriteSheets/Fonts/BigNums",suffix);
		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/Fonts/FontEn",suffix, true);
		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/GenSprs",suffix, true);
		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/ButtonSprs",suffix, true);
		if (hdScale == 2f)
		{
			Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/CartoonParticles","_S2", true);
			Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/BGSheet1","_S2", true);
		}
		else
		{
			Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/CartoonParticles",suffix, true);
			Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/BGSheet1",suffix, true);
		}
		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/BGSheet0",suffix, true);
		Futile.atlasManager.LoadNonPngAtlas("SpriteSheets/EffectsSprites",suffix, true);

		Futile.atlasManager.LoadFont("HeaderFontTop","HeaderFontTop","SpriteSheets/Fonts/HeaderFontTop"+Futile.resourceSuffix+".fnt",0.0f,0.0f);

		Futile.atlasManager.LoadFont("HeaderFontBase","HeaderFontBase","SpriteSheets/Fonts/HeaderFontTop"+Futile.resourceSuffix+".fnt",0.0f,0.0f);
		
		Futile.atlasManager.LoadFont("SmallFontTop","SmallFontTop","SpriteSheets/Fonts/SmallFontTop"+Futile.resourceSuffix+".fnt",0.0f,0.0f);
		
		Futile.atlasManager.LoadFont("SmallFontBase","SmallFontBase","SpriteSheets/Fonts/SmallFontBase"+Futile.resourceSuffix+".fnt",0.0f,0.0f);
		
		Futile.atlasManager.LoadFont("BigNumsBase","BigNumsBase","SpriteSheets/Fonts/BigNumsBase"+Futile.resourceSuffix+".fnt",0.0f,0.0f);
		
		Futile.atlasManager.LoadFont("BigNumsTop","BigNumsTop","SpriteSheets/Fonts/BigNumsTop"+Futile.resourceSuffix+".fnt",0.0f,0.0f);
		
		// Get screen info and create containers
		hScreenWidth = Futile.screen.halfWidth;
		hScreenHeight = Futile.screen.halfHeight;
		screenWidth = Futile.screen.width;
		screenHeight = Futile.screen.height;
		// Touches within 6 points of either side edge do not launch the rocket; see TouchBegan.
		screenEdgeDeadZone = hScreenWidth - 6f;

		para2Stage = new FStage("para2Stage");
		para1Stage = new FStage("para1Stage");
		bgStage = new FStage("bgStage");
		titleStage = new FStage("titleStage");
		
		// The three background stages are inserted at the front of the stage list in far-to-near
		// order, so they draw under the default stage. titleStage is appended, so menus and the
		// curtain draw over everything.
		Futile.AddStageAtIndex(para2Stage,0);
		Futile.AddStageAtIndex(para1Stage,1);
		Futile.AddStageAtIndex(bgStage,2);
		Futile.AddStage(titleStage);
		
		_adManager = new AdManager();
		
		// Init needs the stages and the screen size fields set above.
		Init();
	}
	
	float screenEdgeDeadZone;
	public int GetCCost()
	{
		return (cCost);
	}
	int cCost = 200;
	
	public FParticleSystem AccessAdditiveParticleBatch()
	{
		return (additiveParticleSys);
	}
	
	public FParticleSystem AccessNonadditiveParticleBatch()
	{
		return nonadditiveParticleSys;
	}
	
	public FContainer AccessEffectSpritesBatch()
	{
		return effectSpritesBatch;
	}
	
	public string pv1;
	
	public string pv2;
	
	/// <summary>
	/// Asks Google Play services, through the Android Java bridge, whether they can be used. Only a
	/// result code of 1 counts as unavailable; any other code returns true. The check relies on
	/// AndroidJavaClass, so it is for Android builds.
	/// </summary>
	public bool IsPlayServicesAvailable ()
	{
		bool availableYN = true;
		AndroidJavaClass GooglePlayUtilsClass = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
		AndroidJavaObject googleApiAvailability = GooglePlayUtilsClass.CallStatic<AndroidJavaObject>("getInstance");
		
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		int resultCode = googleApiAvailability.Call<int>("isGooglePlayServicesAvailable", currentActivity);
		
		if (resultCode == 1)
		{
			availableYN = false;
		}
		
		return (availableYN);
	}
	
	public int useGP;
	
	/// <summary>
	/// Loads saved data first, because InitGame and the GUI it builds read the mode, best scores,
	/// options and costume states restored there.
	/// </summary>
	void Init()
	{
		lastVidTimestamp = -20f;
		olderDevice = false;
		totalLockedCostumes = 0;

		LoadPdata();
		
		// useGP is 0 only when the last save recorded an authenticated PlayKit session, so PlayKit
		// starts automatically only for players who were signed in.
		if (IsPlayServicesAvailable() && useGP == 0)
		{
			PlayKit.Init(false);
		}

		RXRandom.Float(Time.time);
		
		SetDeviceSpecificVars();	
		
		costumeMenu = null;
		
		onTitleScreen = true;
		onGameOverScreen = false;
		
		playerWinScreen = null;
		
		soundDelayOffset = 0.075f;
		playerWinScreen = null;
		
		InitGame();
	} // end Init()
	
	/// <summary>
	/// Fits a 358-point playfield whose base starts 152 points above the screen bottom into the
	/// real height, sets the top panel height, then turns playfieldYOffset into centre-origin
	/// coordinates by subtracting half the screen height. Example with a 480-point screen: 358 +
	/// 152 - 480 = 30 points too tall, so the base drops to 122, is held at 144, and the playfield
	/// shrinks by 22 to 336. The top panel is 40, and the stored offset ends as 144 - 240 = -96.
	/// </summary>
	void SetDeviceSpecificVars()
	{
		int preferredPlayfieldGap = 144;
		int maxPlayfieldYOffset = 170;
		
		int maxTopPanelHeight = 50;
		int minTopPanelHeight = 44;
		int newPlayfieldYOffset = 152;
		
		playfieldYOffset = newPlayfieldYOffset;
		playfieldHeight = 358;
		
		int offsetForScreenSize = playfieldHeight + playfieldYOffset - (int)screenHeight;

		tallPhone = true;
		// tallPhone ends false when the screen is too short, fits exactly, or has at most 18 spare
		// points. For any larger gap it stays true, and the top panel takes whatever height
		// remains above the playfield; otherwise the panel is fixed at 40.
		if (offsetForScreenSize > 0)
		{
			tallPhone = false;
			
			playfieldYOffset = playfieldYOffset - offsetForScreenSize;
			if (playfieldYOffset < preferredPlayfieldGap)
			{
				offsetForScreenSize = preferredPlayfieldGap - playfieldYOffset;
				playfieldYOffset = preferredPlayfieldGap;
				playfieldHeight = playfieldHeight - offsetForScreenSize;
			}
		}
		else if (offsetForScreenSize < 0)
		{
			// With 18 or fewer spare points (170 - 152), the playfield is simply lifted. With 19
			// to 43 it is lowered again to leave a 44-point top panel. Above 50 it is lifted by
			// the excess, up to 170. From 44 to 50 nothing changes and the panel takes the gap.
			// Example with 568: the gap is 58, the base rises by 8 to 160, the top panel is 568 -
			// (358 + 160) = 50, and the stored offset is 160 - 284 = -124.
			int heightGap = -offsetForScreenSize;
			if (heightGap <= (maxPlayfieldYOffset - playfieldYOffset))
			{
				playfieldYOffset = playfieldYOffset + heightGap;
				
				// Extra vertical room for taller devices
				tallPhone = false;
			}
			else if (heightGap < minTopPanelHeight)
			{
				offsetForScreenSize = minTopPanelHeight - heightGap;
				
				playfieldYOffset = playfieldYOffset - offsetForScreenSize;
				if (playfieldYOffset < preferredPlayfieldGap)
				{
					offsetForScreenSize = preferredPlayfieldGap - playfieldYOffset;
					playfieldYOffset = preferredPlayfieldGap;
					playfieldHeight = playfieldHeight - offsetForScreenSize;
				}
			}
			else if (heightGap > maxTopPanelHeight)
			{
				offsetForScreenSize = heightGap - maxTopPanelHeight;
				
				playfieldYOffset = playfieldYOffset + offsetForScreenSize;
				if (playfieldYOffset > maxPlayfieldYOffset)
				{
					playfieldYOffset = maxPlayfieldYOffset;
				}
			}
		}
		else
		{
			// Exactly 16:9 ;)
			tallPhone = false;
		}
		
		// Top panel height now that playfieldYOffset is known
		if (tallPhone)
			topPanelHeight = (int)(screenHeight - (playfieldHeight + playfieldYOffset)); //4 inch iPhones
		else
			topPanelHeight = 40;
		
		// To make the start and end positions of objects/effects easier to calculate
		playfieldYOffset = (int)(playfieldYOffset - (screenHeight / 2f));
	}
	
	bool tallPhone = false;
	
	/// <summary>
	/// Builds every scene object in dependency order. BuildGUI creates the labels, lines and orbs
	/// that InitVariables then resets; the layer lists exist before BuildBGMap fills them; and the
	/// moon exists before ApplyOptions and tenPtsLine read from it. It ends with gameOver true and
	/// the title screen up, then starts the delayed intro callbacks.
	/// </summary>
	void InitGame()
	{
		// Particle System init //
		additiveParticleSys = new FParticleSystem(180);
		additiveParticleSys.shader = FShader.Additive;
		
		nonadditiveParticleSys = new FParticleSystem(50);
		
		// Both particle batches sit at sortZ 7, above the enemy container (4) and below the rocket
		// (8), once z sorting is switched on at the end of this method.
		nonadditiveParticleSys.sortZ = 7f;
		additiveParticleSys.sortZ = 7f;
		
		Futile.stage.AddChild(nonadditiveParticleSys);
		Futile.stage.AddChild(additiveParticleSys);
		
		// Atlas element init //
		FAtlasManager fAtlasManager = Futile.atlasManager;
		
		moonSleepFace = fAtlasManager.GetElementWithName("happyFace1b");
		moonWakeFace = fAtlasManager.GetElementWithName("happyFace2b");
		softGas = fAtlasManager.GetElementWithName("softGasBG");

		// Alt GUI init //
		objectContainerSize = new Vector2(368, 680);
		
		BuildGUI();
		InitVariables();

		BGTopLayerSequence = new List<int>();
		BGP1LayerSequence = new List<int>();

		BuildBGMap();
		InitBackground();
		
		pRocket = new PlayerRocket();
		pRocket.sortZ = 8f;
		Futile.stage.AddChild(pRocket);
		pointsLabelNode = new PointsLabel();
		pointsLabelNode.sortZ = 11f;
		Futile.stage.AddChild(pointsLabelNode);

		enemyContainer = new FContainer();
		enemyContainer.sortZ = 4f;
		Futile.stage.AddChild(enemyContainer);

		moon = new EnemyMoon();
		enemyContainer.AddChild(moon);
		moon.InitMoonVariables();
		moon.ChangeCostume(GamePlay.costumeTypes.king);
		moon.sortZ = 4;
		// The moon's lifetime hit and win tallies are restored here rather than in LoadPdata,
		// because the moon exists only from this point.
		moon.hitTally = PData.GetInt("t1");
		moon.winTally = PData.GetInt("t2");
		ApplyOptions();
		
		//Tweens Init
		freakOutWobblePt1 	= new GoTweenConfig()
			.fPositionX(1f);
		// Wobble for the freakout sprite: one short step right, then ten back-and-forth passes.
		// StartFreakout chains them.
		freakOutWobblePt2 	= new GoTweenConfig()
			.fPositionX(-2f)
			.setIterations(10, GoLoopType.PingPong);
		angryStartled1 		= new GoTweenConfig()
			.fScaleX(0.9f)
			.fScaleY(1.3f);
		angryStartled2 		= new GoTweenConfig()
			.fScaleX(1.3f)
			.fScaleY(0.9f);
		tweenConfigZeroX 	= new GoTweenConfig()
			.fPositionX(0);
		scaleTo1 		= new GoTweenConfig()
			.fScale(1);
		scaleXTo1 		= new GoTweenConfig()
			.fScaleX(1);
		scaleXAndYTo1 	= new GoTweenConfig()
			.fScaleX(1)
			.fScaleY(1);
		// After the fade the curtain is hidden and detached from titleStage, so every use of this
		// config must add the curtain back first.
		fadeCurtain 		= new GoTweenConfig()
			.fAlpha(0)
			.onComplete (c => {
				curtain.isVisible = false;
				titleStage.RemoveChild(curtain);
			});
		fadeIn 			= new GoTweenConfig()
			.fAlpha(1);
		fadeOut 			= new GoTweenConfig()
			.fAlpha(0);
		orbScale1 		= new GoTweenConfig().fScale(0.8f);
		orbScale2 		= new GoTweenConfig().fScale(0.2f);
		
		tenPtsLine = new FSprite("barBrightb");
		tenPtsLine.color = boltBlue;
		tenPtsLine.alpha = 0.25f;
		tenPtsLine.scaleX = 0;
		tenPtsLine.scaleY = 0.3f;
		tenPtsLine.shader = FShader.Additive;

		// The line is placed at the moon's ten-point line height and stays hidden until a game
		// starts.
		tenPtsLine.y = moon.tenPointLineY;
		tenPtsLine.isVisible = false;
		Futile.stage.AddChild(tenPtsLine);
		
		CreateTitleScreen();
		gameOver = true;
		Futile.stage.shouldSortByZ = true;
	
		pointsLabelNode.ShowPoints(9, 0f, screenHeight);
		
		Futile.instance.ChageBackgroundColor(GamePlay.bgColor);
		// Intro timeline: InitMoonTweens1 after 0.2 s, InitMoonTweens2 0.6 s later, then
		// RevealTitle 0.5 s after that, about 1.3 s in all.
		Futile.instance.StartDelayedCallback(InitMoonTweens1,0.2f);
		
	} // end InitGame()
	
	void InitMoonTweens1()
	{
		Futile.instance.ChageBackgroundColor(GamePlay.bgColor);
		
		moon.InitGloatTween();
		
		Futile.instance.StartDelayedCallback(InitMoonTweens2,0.6f);
	}
	
	void InitMoonTweens2()
	{
		FSoundManager.StopMusic2();
		moon.InitHitAnim();
		
		Futile.instance.StartDelayedCallback(RevealTitle,0.5f);
	}
	
	/// <summary>
	/// Cancels any pending delayed calls and puts the moon in its large title form. It applies the
	/// saved costume, or a random one when the choice is -1, then fades the title curtain. Setting
	/// gameLoaded here is what lets SavePdata write from now on.
	/// </summary>
	void RevealTitle()
	{
		Futile.instance.StopAllDelayedCalls();
		moon.StopFacialAnimation();
		moon.InitMoonVariables();
		moon.scale = 2f;
		moon.SwitchToHiresMoon();
		
		if (activeCostume == -1)
		{
			randomCostumeOn = true;
			ChooseRandomCostume();
		}
		else
		{
Debug.Log ("Changing costume to " + activeCostume);
			moon.ChangeCostume((costumeTypes)activeCostume);
		}
		
		moon.CloseEyes();
		
		_titleScreen.FadeCurtain();

		gameLoaded = true;
	}
	
	bool gameLoaded = false;
	
	bool costumeMenuAccessed = false;
	
	/// <summary>
	/// Creates every interface node once; later code only moves, shows, hides or resets them. It
	/// reads topPanelHeight and playfieldYOffset from SetDeviceSpecificVars, and the mode and best
	/// scores from LoadPdata, so it must run after both.
	/// </summary>
	void BuildGUI()
	{
		// TopPanelStuff //
		topPanelStuff = new TopPanel(topPanelHeight);
		topPanelStuff.sortZ = 11f;
		Futile.stage.AddChild(topPanelStuff);
		heartSymbolPos = topPanelStuff.heartSymbolPos;
		topPanelStuff.y = screenHeight * 0.3f;
		
		curtain = new FSprite(Futile.whiteElement);
		curtain.color = new Color(0f, 0f, 0f);
		// Scaled to cover the screen plus 6 points, so no edge shows during fades.
		curtain.scaleX = (Futile.screen.width + 6f) / curtain.textureRect.width;
		curtain.scaleY = (Futile.screen.height + 6f) / curtain.textureRect.height;
		curtain.sortZ = 45f;
		curtain.isVisible = false;
		titleStage.AddChild(curtain);

		pauseMenuUI = new PauseMenu();
		pauseMenuUI.sortZ = 50f;
		titleStage.AddChild(pauseMenuUI);

		// TargetBaseLine //
		targetBaseLine = new BaseLine();
		targetBaseLine.y = playfieldYOffset;
		targetBaseLine.isVisible = false;
		targetBaseLine.scaleX = 0f;

		// nextGoalLine //
		nextGoalLine = new GoalLine(GoalLine.LineTypes.goalLine);
		nextGoalLine.y = screenHeight;
		Futile.stage.AddChild(nextGoalLine);
		
		// hiScoreLine //
		hiScoreLine = new GoalLine(GoalLine.LineTypes.hiScoreLine);
		hiScoreLine.y = screenHeight * 0.75f;
		hiScoreLine.isVisible = false;
		Futile.stage.AddChild(hiScoreLine);
		
		// playerPanel //
		playerInterface = new PlayerPanel(playfieldYOffset);
		// The player panel and darkZone start 0.3 screen heights below their in-game place;
		// TitleToGameTransition slides them up to playfieldYOffset.
		playerInterface.y = playfieldYOffset - (screenHeight * 0.3f);
		slidePlayerPanelOn 	= new GoTweenConfig().fPositionY(playfieldYOffset);
		
		darkZone = new FSprite("lightZone");
		darkZone.color = Color.black;
		darkZone.scaleY = 3;
		darkZone.width = screenWidth *1.1f;
		darkZone.anchorY = 1.25f;
		darkZone.y = playerInterface.y;
		darkZone.sortZ = -1f;
		
		playerInterface.sortZ = 10f;
		
		Futile.stage.AddChild(darkZone);
		titleStage.AddChild(playerInterface);

		// Effect Sprites //

		lowerEffectSpritesBatch = new FContainer();
		lowerEffectSpritesBatch.sortZ = 2f;
		Futile.stage.AddChild(lowerEffectSpritesBatch);

		// EffectSpritesBatch
		effectSpritesBatch = new FContainer(); 
		effectSpritesBatch.sortZ = 11f;
		Futile.stage.AddChild(effectSpritesBatch);

		// GameOverScreen //
		_gameOverScreen = new GameOverScreen(false);
		gameOverBG = new GUIPanel(_gameOverScreen.contentSize, GamePlay.colBlueTextBase, GamePlay.guiBGFill, false);
		gameOverBG.y = _gameOverScreen.gameOverBGYPos;
		gameOverBG.sortZ = 5f;
		Futile.stage.AddChild(gameOverBG);
		gameOverBG.isVisible = false;

		// TargetBaseLine
		lowerEffectSpritesBatch.AddChild(targetBaseLine);

		// zapBolt1
		zapBolt1 = new LightningBolt(true);
		zapBolt1.y = playfieldYOffset;
		effectSpritesBatch.AddChild(zapBolt1);
		
		// zapBolt2 (visibility controlled)
		zapBolt2 = new LightningBolt(true);
		zapBolt2.x = -screenWidth;
		zapBolt2.isVisible = false;
		effectSpritesBatch.AddChild(zapBolt2);
		
		boltCluster = new LightningCluster();
		effectSpritesBatch.AddChild(boltCluster);
		boltCluster.isVisible = false;
		
		// Targeting info, Message display //
		canShootIndicator = new FSprite("barGlowb");
		canShootIndicator.color = new Color(0.823f, 0.823f, 1f);
		canShootIndicator.shader = FShader.Additive;
		canShootIndicator.scaleX = screenWidth * 1.1f;
		// The same height that TitleToGameTransition later tweens the indicator to.
		canShootIndicator.y = playfieldYOffset - playerInterface.gapAboveScorePanel - (canShootIndicator.height * 0.25f);
		canShootIndicator.alpha = 0.3f;
		canShootIndicator.isVisible = false;
		lowerEffectSpritesBatch.AddChild(canShootIndicator);

		// Score Label //
		scoreLabel = new FLabel("HeaderFontTop", "0");
		scoreLabel.SetAnchor(0f, 0f);
		scoreLabel.x = -(Futile.screen.halfWidth) + (playerInterface.scorePanelHeight * 0.05f);
		scoreLabel.y = -(playerInterface.gapAboveScorePanel) - ((playerInterface.scorePanelHeight * 0.42f) + (scoreLabel.textRect.height * 0.5f));
		playerInterface.AddChild(scoreLabel);

		// prevScore is the best for the current mode. It drives both best-score labels and the
		// best-score line.
		switch (gameMode)
		{
			case (GamePlay.gameModes.classicMode):
				prevScore = prevBest;
				break;
			case (GamePlay.gameModes.sixtySecChallenge):
				prevScore = prevTimeAttackBest;
				break;
		}

		hsLabel = new FLabel("SmallFontTop", "BEST: " + prevScore);
		hsLabel.SetAnchor(1f, 0f);
		hsLabel.y = scoreLabel.y + (hsLabel.textRect.height * 0.17f);
		hsLabel.x = -(scoreLabel.x);
		hsLabel.alpha = 0.5f;
		playerInterface.AddChild(hsLabel);
		
		nextGoalLabel = new FLabel("SmallFontTop", "GOAL: " + 70);
		nextGoalLabel.scale = 0.75f;
		nextGoalLabel.SetAnchor(1f, 0.9f);
		nextGoalLabel.alpha = 0.784f;
		nextGoalLabel.x = (screenWidth * 0.5f) - 3f; // Accounting for scale
		nextGoalLabel.anchorX = 1f; // Setting true x anchor
		nextGoalLine.AddChild(nextGoalLabel);
		
		hsLineLabel = new FLabel("SmallFontTop", "BEST: " + prevScore);
		hsLineLabel.SetAnchor(1f, 0.9f);
		hsLineLabel.scale = 0.75f;
		hsLineLabel.alpha = 0.784f;
		hsLineLabel.x = nextGoalLabel.x;
		hsLineLabel.anchorX = 1f;
		hiScoreLine.AddChild(hsLineLabel);

		// Freakout init //
		subEnemyFreakout = new FContainer();
		subEnemyFreakout.SetPosition(-screenWidth, -screenHeight);
		subEnemyFreakout.isVisible = false;

		subEnemyFreakoutSprite = new FSprite("angryThing3");
		subEnemyFreakout.AddChild(subEnemyFreakoutSprite);
		
		// These particle definitions are reused for every explosion and new-best burst; their
		// fields are rewritten before each emission.
		angryPopSmoke = new AngrySmoke("smokePuff1-3"); // Particle def
		
		// New high score particles
		newHiParticles = new StarBurst(); // Particle def
		newHiParticles.y = playfieldYOffset;

		// Touch indicator init //
		touchIndicator = new FSprite("greyGlow");
		touchIndicator.scaleX = 0.5f;
		touchIndicator.scaleY = 3f;
		touchIndicator.anchorY = 0.85f;
		touchIndicator.SetPosition(0f, playfieldYOffset);
		touchIndicator.isVisible = false;
		touchIndicator.shader = FShader.Additive;
		Futile.stage.AddChild(touchIndicator);
		
		touchIndFade = new GoTweenConfig()
			.fAlpha(0)
			.fScaleX(2f);

		// Power Orbs init //
		powerOrb1 = new PowerOrb();
		powerOrb2 = new PowerOrb();

		powerOrb1.isVisible = false;
		powerOrb2.isVisible = false;

		lowerEffectSpritesBatch.AddChild(powerOrb1);
		lowerEffectSpritesBatch.AddChild(powerOrb2);
		
		// Skip label //
		skipLabel = new FLabel("SmallFontTop", "SKIP >");
		skipLabel.isVisible = false;
		skipLabel.x = hScreenWidth - (skipLabel.textRect.width * 0.6f);
		skipLabel.y = playfieldYOffset - playerInterface.gapAboveScorePanel + (skipLabel.textRect.height * 0.5f);
		
		// DUMMYHATHOLDER
		dummyHatHolder = new FContainer();
		dummyHatHolder.sortZ = 5f;
		Futile.stage.AddChild(dummyHatHolder);
	} // end BuildGUI()
	
	public void QuitApp()
	{
		SavePdata();
		Application.Quit();
	}

	public void CancelQuit()
	{
		_titleScreen.RemoveQuitMenu();
	}
	
	// Auto-save on application focus removal
	void OnApplicationFocus(bool hasFocus)
	{
		// Saves whenever focus is lost. SavePdata itself does nothing before RevealTitle has run.
		if (!hasFocus)
		{
			SavePdata();
		}
	}
	
	// Auto-save on app pause decision
	void OnApplicationPause(bool paused)
	{
		// Skipped until BuildGUI has created the player panel. Going to the background pauses all
		// sound and both Futile and Unity time, then saves.
		if (playerInterface != null)
		{
			if (paused)
			{
				FSoundManager.PauseAllSound();
				Futile.gamePaused = true;
				Time.timeScale = 0f;
				SavePdata();
			}
			else if (gameOver || playerWinStarted)
			{
				// Outside live play, Update lifts the pause once 20 frames have passed after the
				// return.
				resumingFromInactive = true;
			}
			else
			{
				// was an active session
				if (!gamePaused)
				{
					// During live play the game stays paused: PauseGame clears
					// resumingFromInactive again and shows the pause menu, and time resumes only
					// through UnpauseGameWithSongAction. If the player had already paused, nothing
					// changes and the menu is still up.
					resumingFromInactive = true;
					PauseGame();
				}
			}
		}
	}
	
	public LightningCluster AccessBoltCluster()
	{
		return (boltCluster);
	}
	
	public EnemyMoon AccessMoon()
	{
		return (moon);
	}
	
	public PlayerRocket AccessRocket()
	{
		return (pRocket);
	}
	
	public TopPanel AccessTopPanel()
	{
		if (topPanelStuff != null)
		{
			return (topPanelStuff);
		}
		else
			return (null);
	}
	
	/// <summary>
	/// Does nothing outside sixty-second mode. timerPaused pauses the countdown, with or without
	/// its animation. Otherwise the timer stops, and its ring fades if the moon is about to
	/// explode.
	/// </summary>
	public void Stop60SecTimer(bool timerPaused, bool showPauseAnim)
	{
		if (gameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			if (timerPaused)
			{
				topPanelStuff.PauseTimer(showPauseAnim);
			}
			else
			{
				topPanelStuff.StopTimer();

				if (moonWillExplode)
				{
					topPanelStuff.FadeTimerRing();
				}
			}
		}
	}
	
	public void AddToEnemyContainer(EnemyBase newEnemy)
	{
		enemyContainer.AddChild(newEnemy);
	}
	
	// Cost menu pause/resume
	public void ShowCostumeMenu()
	{
		// Marks the costume menu as visited, which blocks the chain-costume unlock rules in
		// CheckNewCostumeUnlocks until BeginGame clears the flag.
		costumeMenuAccessed = true;
		
		costumeMenu = new CostumeSelector();
		costumeMenu.sortZ = 50f;
		titleStage.AddChild(costumeMenu);
		onCostumesScreen = true;
		if (_adManager != null)
		{
			_adManager.HideBanner();
		}
		// Opening the menu clears the pending bonus flag; SavePdata stores its inverse under bc.
		needToGiveBonus = false;
	}
	
	/// <summary>
	/// Hands input back to whichever screen lay under the menu, then saves so unlock and costume
	/// choices persist.
	/// </summary>
	public void RemoveCostumeMenu()
	{
		if (costumeMenu != null)
		{
			titleStage.RemoveChild(costumeMenu);
			costumeMenu = null;
		}
		
		if (onTitleScreen)
		{
			_titleScreen.EnableSingleTouch();
		}
		else if (onGameOverScreen)
		{
			_gameOverScreen.EnableSingleTouch();
		}
		
		// The menu reference is dropped before this collection, so the collection can reclaim it.
		System.GC.Collect ();
		
		onCostumesScreen = false;
		
		SavePdata();
	}
	
	bool interstitialRequested = false;
	
	/// <summary>
	/// Resets score, lives, the goal and best-score lines and their labels for a new game in the
	/// current mode. It runs at the first build, before each game from the title, and on restart.
	/// Classic mode starts with 1 life and red orbs; sixty-second mode starts with 2 lives and blue
	/// orbs.
	/// </summary>
	void InitVariables()
	{
		playerScore = 0;

		moonWillExplode = false;
		
		// Goals come every 70 points: extralife holds the next goal value and extralifeInc the
		// step.
		extralifeInc = 70;
		extralife = extralifeInc;
		
		playerWinStarted = false;
		
		SetCanShoot(false);
		gameOver = true;
		
		switch (gameMode)
		{
			case (GamePlay.gameModes.classicMode):
				lives = 1; 
				prevScore = prevBest;
				break;
			case (GamePlay.gameModes.sixtySecChallenge):
				lives = 2; 
				prevScore = prevTimeAttackBest;
				break;
		}
		
		scoreLabel.text = "0";
		hsLineLabel.text = "BEST: " + prevScore;
		hsLabel.text = hsLineLabel.text;
		nextGoalLabel.text = "GOAL: " + extralife;
		
		powerOrb1.scale = 0.2f;
		powerOrb2.scale = 0.2f;
		
		powerOrb1.x = -hScreenWidth;
		powerOrb1.y = playfieldYOffset;
		
		powerOrb2.x = hScreenWidth;
		powerOrb2.y = playfieldYOffset;
		
		// The goal line starts one full step, 770 pixels, above the base line.
		nextGoalLine.y = playfieldYOffset + (extralifeInc * pixelsToPointsRatio);
		
		if (lives == 1)
		{
			powerOrb1.ResetPowerOrbWithColor(boltRed);
			powerOrb2.ResetPowerOrbWithColor(boltRed);

			targetBaseLine.ResetBaseLineWithColor(boltRed);
		}
		else
		{
			powerOrb1.ResetPowerOrbWithColor(boltBlue);
			powerOrb2.ResetPowerOrbWithColor(boltBlue);

			targetBaseLine.ResetBaseLineWithColor(boltBlue);
		}

		lastThreeHits[0] = 10;
		lastThreeHits[1] = 10;
		lastThreeHits[2] = 10;
		lastThreeHitsAvg = 10f;

		feverCount = 0;

		goalBonus = GamePlay.bonusTypes.noGoal;

		resumingFromInactive = false;
		
		conseqTens = 0;
		playerScore = 0;
		totalHits = 0;
		
		hiScoreLine.isVisible = false;
		hiScoreLineActive = 0;
		
		if (prevScore <= extralifeInc && prevScore > 0)
		{
			hiScoreLine.y = playfieldYOffset + (prevScore * pixelsToPointsRatio);
			hiScoreLineOldYpos = hiScoreLine.y;
			
			int goalStepHeight = extralifeInc * pixelsToPointsRatio;
			float opac = (goalStepHeight - (hiScoreLine.y - playfieldYOffset)) / ((hiScoreLine.y - playfieldYOffset) + goalStepHeight);
			hiScoreLine.InitHiScoreLineOpac(opac);
			hsLineLabel.alpha = opac;
		}
		else
		{
			hiScoreLine.y = screenHeight;
			// A larger best waits in state 0 until MoveGoal brings the score within 150 points. No
			// best means state 2, with no line at all.
			if (prevScore > 0)
			{
				hiScoreLineActive = 0;
			}
			else
			{
				hiScoreLineActive = 2;
			}
		}
		
		// Hide goal labels if they are right above their proper line. We'll use the FLabel.x property for line positioning and only use .anchorY 
		// to either show the label right above its line or out of view.
		
		// Cast to floats for more accurate comparisons
		// offRatio is the fractional part of prevScore / 70. The thresholds 0.971 and 0.0286 are
		// about 68/70 and 2/70, so they catch a best within 2 points of a goal, where the two
		// labels would overlap.
		float bestInGoalSteps = ((float)prevScore / (float)extralifeInc);
		
		// Example: a best of 69 gives 0.986 with 0 whole steps, so goalLabelAboveLine becomes 1
		// and the first goal label flips at once. A best of 141 gives 2.014 with offRatio 0.014,
		// so the best label flips instead.
		int wholeGoalSteps = (prevScore / extralifeInc);
		float offRatio = bestInGoalSteps - wholeGoalSteps;
		
		goalLabelAboveLine = 0;
		bool hideHiLabel = false;

		// Use the remainder to see how close the number was to being exactly divisible.
		// Also ints truncate, not round, so we need to go to the next number.
		if (offRatio > 0.971f)
		{
			goalLabelAboveLine = wholeGoalSteps + 1;
		}
		else if (offRatio < 0.0286)
		{
			hideHiLabel = true;
		}
		
		if (goalLabelAboveLine == 1)
		{
			nextGoalLabel.anchorY = -0.1f;
		}
		else
		{
			nextGoalLabel.anchorY = 0.9f;
		}
		
		if (hideHiLabel)
		{
			hsLineLabel.anchorY = -0.1f;
		}
		else
		{
			hsLineLabel.anchorY = 0.9f;
		}

	} // end InitVariables()

	/// <summary>
	/// Fills the 1-based tile ID lists read by GetNextTopLayerID and GetNextBGP1LayerID. Classic
	/// mode always uses the same order. Sixty-second mode shuffles IDs 20 to 30 plus 11, 13 and 5
	/// for the top layer (15 entries with the leading 1) and IDs 10 to 13 for the middle layer,
	/// with tile 1 always first.
	/// </summary>
	void BuildBGMap()
	{
		// Clear
		BGTopLayerSequence.Clear();
		BGP1LayerSequence.Clear();
		
		bool bgsRandom;
		if (gameMode == GamePlay.gameModes.classicMode)
		{
			bgsRandom = false;
		}
		else
		{
			bgsRandom = true;
		}
		
		if (!bgsRandom)
		{
			int[] list = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 12, 20, 29};
			
			int listLen = 15;
		
			for (int i = 0 ; i < listLen ; i++)
			{
				BGTopLayerSequence.Add(list[i]);
			}
		
			int[] sList = {1, 2, 3, 4, 5, 4, 6, 7};
			listLen = 8;
			
			for (int i = 0 ; i < listLen ; i++)
			{
				BGP1LayerSequence.Add(sList[i]);
			}
		}
		else
		{
			for (int i = 20 ; i < 31 ; i++)
			{
				BGTopLayerSequence.Add(i);
			}
			
			BGTopLayerSequence.Add (11);
			BGTopLayerSequence.Add (13);
			BGTopLayerSequence.Add (5);
			
			RXRandom.Shuffle(BGTopLayerSequence);
			BGTopLayerSequence.Insert(0, 1);

			// Parallax layer 1
			BGP1LayerSequence.Add(10);
			BGP1LayerSequence.Add(11);
			BGP1LayerSequence.Add(12);
			BGP1LayerSequence.Add(13);
			RXRandom.Shuffle(BGP1LayerSequence);
			BGP1LayerSequence.Insert(0, 1);
		}
	}
	
	/// <summary>
	/// Each of the three stages gets two container nodes, for tile slots 1 and 2. The lower limits
	/// sit one container height (680) below zero, where ScrollBackground recycles.
	/// </summary>
	void InitBackground()
	{
		// Init four containers //
		para2BG1 = new BGContainerNode(BGContainerNode.LayerTypes.paraLayerTwo, 1, 4);
		para2BG2 = new BGContainerNode(BGContainerNode.LayerTypes.paraLayerTwo, 2, 4);
		
		para1BG1 = new BGContainerNode(BGContainerNode.LayerTypes.paraLayerOne, 1, 8);
		para1BG2 = new BGContainerNode(BGContainerNode.LayerTypes.paraLayerOne, 2, 8);
		
		BG1 = new BGContainerNode(BGContainerNode.LayerTypes.topLayer, 1, 16);
		BG2 = new BGContainerNode(BGContainerNode.LayerTypes.topLayer, 2, 16);

		para2Stage.AddChild(para2BG1);
		para2Stage.AddChild(para2BG2);
		
		para1Stage.AddChild(para1BG1);
		para1Stage.AddChild(para1BG2);
		
		bgStage.AddChild(BG1);
		bgStage.AddChild(BG2);
		
		para1Stage.y = -16f;
		para2Stage.y = -29f;

		bgStageLowerLimit = -objectContainerSize.y;
		para1StageLowerLimit = bgStageLowerLimit;
		para2StageLowerLimit = bgStageLowerLimit;
	}
	
	/// <summary>
	/// Rebuilds the tile order for the current mode before the nodes re-read it, and puts all three
	/// stages back at their start heights.
	/// </summary>
	void ResetBackground()
	{
		BuildBGMap();
		
		para2BG1.InitOrReset();
		para2BG2.InitOrReset();
		
		para1BG1.InitOrReset();
		para1BG2.InitOrReset();
		
		BG1.InitOrReset();
		BG2.InitOrReset();
		
		para1Stage.y = -16f;
		para2Stage.y = -29f;
		bgStage.y = 0f;
	}
	
	/// <summary>
	/// Parallax: the far layer moves a quarter and the middle layer half of the top layer's
	/// distance. Example: a distance of 10 moves bgStage 10, para1Stage 5 and para2Stage 2.5 down.
	/// </summary>
	void ScrollBackground(float distance)
	{
		para2Stage.y = para2Stage.y - (distance * 0.25f);
		para1Stage.y = para1Stage.y - (distance * 0.5f);
		bgStage.y = bgStage.y - distance;
		
		// Recycle vertical tile holders
		if (bgStage.y <= bgStageLowerLimit)
		{
			// Once a stage has slid a full container height, it jumps back up by 680 and its two
			// nodes reposition themselves. This lets each layer scroll without end using only two
			// containers.
			bgStage.y = bgStage.y + objectContainerSize.y;
			BG1.UpdateBGContainerPos();
			BG2.UpdateBGContainerPos();
		}
		
		// Same for midlayer tile holders
		if (para1Stage.y <= para1StageLowerLimit)
		{
			para1Stage.y = para1Stage.y + objectContainerSize.y;
			para1BG1.UpdateBGContainerPos();
			para1BG2.UpdateBGContainerPos();
		}
		
		// ..and backlayer bgs
		if (para2Stage.y <= para2StageLowerLimit)
		{
			para2Stage.y = para2Stage.y + objectContainerSize.y;
			para2BG1.UpdateBGContainerPos();
			para2BG2.UpdateBGContainerPos();
		}
	}
	
	/// <summary>
	/// tileNumber counts from 1; past the end of the list the result is 0. Example: classic mode
	/// has 15 top tiles, so tile 16 gives 0.
	/// </summary>
	public int GetNextTopLayerID(int tileNumber)
	{
		if (tileNumber <= BGTopLayerSequence.Count)
		{
			return (BGTopLayerSequence[tileNumber - 1]);
		}
		else
		{
			return (0);
		}
	}
	
	public int GetNextBGP1LayerID(int tileNumber)
	{
		if (tileNumber <= BGP1LayerSequence.Count)
		{
			return (BGP1LayerSequence[tileNumber - 1]);
		}
		else
		{
			return (0);
		}
	}
	
	/// <summary>
	/// Only the sign of topLayerDist picks the background shift: the top layer moves 180 points
	/// that way, the middle 90 and the far 45. The moon moves by the full topLayerDist.
	/// </summary>
	public void ScrollBGSideways(float topLayerDist, float animTime)
	{
		float topLayerDest;
		
		if (topLayerDist < 0)
		{
			topLayerDest = -180f;
		}
		else
		{
			topLayerDest = 180f;
		}
		
		// TweenSettings //
		GoTweenConfig tweenConfigBG = new GoTweenConfig()
			.fPositionX( (para2BG1.x + (topLayerDest * 0.25f)) );
		
		GoTweenConfig tweenConfigP1 = new GoTweenConfig()
			.fPositionX( (para1BG1.x + (topLayerDest * 0.5f)) );
		
		GoTweenConfig tweenConfigTopLayer = new GoTweenConfig()
			.fPositionX( (BG1.x + topLayerDest) );

		GoTweenConfig tweenConfigMoonPos = new GoTweenConfig()
			.fPositionX( (moon.x + topLayerDist) );

		Go.to( para2BG1, animTime, tweenConfigBG );
		Go.to( para1BG1, animTime, tweenConfigP1 );
		Go.to( BG1, animTime, tweenConfigTopLayer );
		Go.to ( moon, animTime, tweenConfigMoonPos);
	}
	
	public void ApplyAndSaveOptions(bool music, bool sfx)
	{
		musicOn = music;
		sfxON = sfx;
		ApplyOptions();
		SavePdata();
	}
	
	/// <summary>
	/// Pushes the option flags to the moon, the pause menu and the sound manager, so both the moon
	/// and the pause menu must already exist.
	/// </summary>
	void ApplyOptions()
	{
		moon.songON = musicOn;
		moon.sfxON = sfxON;
		
		pauseMenuUI.musicOn = musicOn;
		pauseMenuUI.sfxOn = sfxON;
		
		FSoundManager.soundEffectsOn = sfxON;
		FSoundManager.musicOn = musicOn;
	}
	
	/// <summary>
	/// Toggles between the two modes. It sets the starting lives and the matching orb and base-line
	/// colour (red for one life, blue for two), then rebuilds the background order for the new
	/// mode.
	/// </summary>
	public void ChangeModeNext(bool moveToNext)
	{
		switch (gameMode)
		{
			case (GamePlay.gameModes.classicMode):
				gameMode = GamePlay.gameModes.sixtySecChallenge;
				lives = 2;
				powerOrb1.ChangeColor(GamePlay.boltBlue, 0f);
				powerOrb2.ChangeColor(GamePlay.boltBlue, 0f);
				targetBaseLine.ChangeColor(GamePlay.boltBlue);
				break;
			case (GamePlay.gameModes.sixtySecChallenge):
				gameMode = GamePlay.gameModes.classicMode;
				lives = 1;
				powerOrb1.ChangeColor(GamePlay.boltRed, 0f);
				powerOrb2.ChangeColor(GamePlay.boltRed, 0f);
				targetBaseLine.ChangeColor(GamePlay.boltRed);
				break;
		}
		ResetBackground();
	}
	
	void CreateTitleScreen()
	{
		_titleScreen = new TitleScreen();
		_titleScreen.sortZ = 20f;
		titleStage.AddChild(_titleScreen);
	}
	
	/// <summary>
	/// Starts a game from the title and resets state. The moon shrinks to game size over 0.65 s,
	/// switching to the low-res sprite at 0.375 s. TitleToGameTransition runs after 0.4 s and
	/// starts GameStart 0.5 s later.
	/// </summary>
	public void PreTitleToGameTrans()
	{
		titleStage.RemoveChild(_titleScreen);
		
		// SOUNDLIB //
		FSoundManager.PlayMusicSound("music/introNote", 1f);

		topPanelStuff.ResetTopPanel();
		InitVariables();
		
		onTitleScreen = false;
		
		Go.to(moon, 0.65f, scaleTo1);
		Futile.instance.StartDelayedCallback(moon.SwitchToLoresMoon, 0.375f);
		
		Invoke("TitleToGameTransition", 0.4f);
	}
	
	void TitleToGameTransition()
	{
		float subAnimTime = 0.3f;
		topPanelStuff.isVisible = true;
		GoTweenConfig topInConfig = new GoTweenConfig().fPositionY(0);
		Go.to(topPanelStuff, subAnimTime, topInConfig);
		
		targetBaseLine.isVisible = true;
		Go.to(targetBaseLine, subAnimTime, scaleXTo1);
		
		// The best-score line slides in only when the best lies inside the first goal step,
		// matching InitVariables.
		if (prevScore <= extralifeInc && prevScore > 0)
		{
			hiScoreLine.scaleX = 0;
			hiScoreLine.isVisible = true;
			hiScoreLineActive = 1;
			hiScoreLine.StartUpdate();
			Go.to(hiScoreLine, subAnimTime, scaleXTo1);
		}
		
		tenPtsLine.isVisible = true;
	
		float xScaleFactor = screenWidth * 1.2f / tenPtsLine.textureRect.width;
		GoTweenConfig lineInConfig = new GoTweenConfig().fScaleX(xScaleFactor);
		Go.to(tenPtsLine, subAnimTime, lineInConfig);
		
		powerOrb1.scale = 0f;
		powerOrb2.scale = 0f;

		powerOrb1.isVisible = true;
		powerOrb2.isVisible = true;
		
		// Each orb waits 0.3 s, grows to 0.8 and settles at 0.2, the same resting scale
		// InitVariables sets.
		GoTweenChain powerOrb1InChain = new GoTweenChain()
			.appendDelay(0.3f)
				.append(Go.to(powerOrb1, 0.2f, orbScale1))
				.append(Go.to(powerOrb1, 0.2f, orbScale2));

		GoTweenChain powerOrb2InChain = new GoTweenChain()
			.appendDelay(0.3f)
				.append(Go.to(powerOrb2, 0.2f, orbScale1))
				.append(Go.to(powerOrb2, 0.2f, orbScale2));
		
		powerOrb1InChain.autoRemoveOnComplete = true;
		powerOrb2InChain.autoRemoveOnComplete = true;
		
		powerOrb1InChain.play();
		powerOrb2InChain.play();

		Go.to(playerInterface, subAnimTime, slidePlayerPanelOn);
		Go.to(darkZone, subAnimTime, slidePlayerPanelOn);
		
		GoTweenConfig topIndPanelIn = new GoTweenConfig().fPositionY(playfieldYOffset - playerInterface.gapAboveScorePanel - (canShootIndicator.height * 0.25f));
		Go.to(canShootIndicator, subAnimTime, topIndPanelIn);
		
		Invoke("GameStart", 0.5f);
	} // end TitleToGameTransition()
	
	void GameToTitleTransition()
	{
		PreGameToTitleTransition();
		

		titleStage.AddChild(_titleScreen);
		_titleScreen.ResetTitleScreen();
		onTitleScreen = true;
			
		curtain.isVisible = false;
		curtain.alpha = 0;
		titleStage.RemoveChild(curtain);
	}
	
	/// <summary>
	/// Undoes the in-game layout without tweens. darkZone and canShootIndicator are moved
	/// relatively, by 0.3 screen heights, so they must be at their in-game heights when this runs.
	/// </summary>
	void PreGameToTitleTransition()
	{
		topPanelStuff.y = 60f;
		hiScoreLine.isVisible = false;
		
		nextGoalLine.y = playfieldYOffset + (extralifeInc * pixelsToPointsRatio);
		
		tenPtsLine.scaleX = 0;
		
		targetBaseLine.isVisible = false;
		targetBaseLine.scaleX = 0f;
		
		powerOrb1.isVisible = false;
		powerOrb2.isVisible = false;
		
		float playerPanelZeroPos = screenHeight * 0.3f;
		playerInterface.y = playfieldYOffset - playerPanelZeroPos;
		
		darkZone.y = darkZone.y - playerPanelZeroPos;
		 
		canShootIndicator.y = canShootIndicator.y - playerPanelZeroPos;
		
		moon.SwitchToHiresMoon();
		
		moon.scale = 2f;
		
		moon.CloseEyes();
	}
	
	/// <summary>
	/// Hands the mode to the rocket and clears gameOver before BeginGame, since TouchBegan ignores
	/// play input while gameOver is set.
	/// </summary>
	void GameStart()
	{
		pRocket.SetRocketGameMode(gameMode);

		gameOver = false;

		BeginGame();
	}
	
	/// <summary>
	/// Schedules the tap-to-shoot hint sooner for weaker players: after 2 s for a best up to 20,
	/// after 5 s for a best up to 200, otherwise hints are off (status 2). Clearing
	/// costumeMenuAccessed here means the unlock checks see only costume changes made during this
	/// game.
	/// </summary>
	void BeginGame()
	{
		if (prevScore <= 20)
		{
			Futile.instance.StartDelayedCallback(playerInterface.ShowTapToShootMsg,2f);
			hintMsgStatus = 0;
		}
		else if (prevScore <= 200)
		{
			Futile.instance.StartDelayedCallback(playerInterface.ShowTapToShootMsg,5f);
			hintMsgStatus = 0;
		}
		else
		{
			hintMsgStatus = 2;
		}
	
		nextGoalLine.StartUpdate();
		
		targetBaseLine.StartUpdate();
		
		powerOrb1.StartUpdate();
		powerOrb2.StartUpdate();

		moon.StartMoon();

		costumeMenuAccessed = false;
		
		playerInterface.EnableSingleTouch();
	} // end BeginGame
	
	public void WakeMoon()
	{
		moon.OpenEyes(true,true);
	}
	
	/// <summary>
	/// Per-frame work: routes the back key, updates the smoothed frame time, finishes a return from
	/// the background, and drives the score meter, deferred pauses and background auto-scroll.
	/// </summary>
	void Update()
	{

		// Back key priority: the costume menu first, then the title, then the game-over screen.
		// During live play it pauses, or leaves the pause menu when already paused.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (onCostumesScreen)
			{
				costumeMenu.BackPressed();
			}
			else if (onTitleScreen)
			{
				_titleScreen.BackPressed();
			}
			else if (onGameOverScreen)
			{
				_gameOverScreen.Backpressed();
			}
			else if (!gameOver && !playerWinStarted)
			{
				if (!gamePaused)
					PauseGame();
				else
				{
					pauseMenuUI.BackButtonExit();
				}
			}
		}
		// Shift delta1 value down into delta2, ect.
		delta8 = delta7;
		delta7 = delta6;
		delta6 = delta5;
		delta5 = delta4;
		delta4 = delta3;
		delta3 = delta2;
		delta2 = delta1;
		delta1 = Time.deltaTime;
		
		// Example: seven frames of 0.0166 s and one of 0.05 s average to about 0.0208 s.
		smoothedDelta = (delta1+delta2+delta3+delta4+delta5+delta6+delta7+delta8) * 0.125f;
	
		if (resumingFromInactive)
		{
			framesSinceResumed++;
			// After 20 frames back, the history is refilled with 1/60 s so the frames measured
			// right after the return do not skew smoothedDelta. Then sound and time resume.
			if (framesSinceResumed > 19)
			{
				framesSinceResumed = 0;
				
				// Fill delta/smoothedDelta with 1/60th of a second
				delta1 = 0.0166f;
				delta2 = 0.0166f;
				delta3 = 0.0166f;
				delta4 = 0.0166f;
				delta5 = 0.0166f;
				delta6 = 0.0166f;
				delta7 = 0.0166f;
				delta8 = 0.0166f;
				smoothedDelta = 0.0166f;
				
				resumingFromInactive = false;
				FSoundManager.UnPauseAllSFX();
				
				// Title music comes back directly. Elsewhere the moon restarts its music unless an
				// interstitial was requested on leaving the game-over screen.
				if (onTitleScreen && !onCostumesScreen)
				{
					FSoundManager.UnPauseMusic1();
				}
				else if (!interstitialRequested)
				{
					moon.ResumeMusicAfterGamePause();
				}
				
				// Futile stays paused while the game-over screen is showing a snapshot.
				if (!_gameOverScreen.showingSnapShot)
				{
					Futile.gamePaused = false;
				}
				
				Time.timeScale = 1;
				
				if (onCostumesScreen)
				{
					costumeMenu.EnableSingleTouch();
				}
			}
		} // end if we're resuming from paused
		
		// Misc timing //
		if (moveGoalActive)
		{
			MoveGoal();
		}
		
		if (waitForEndExpression)
		{
			CheckIfExpressionChanging();
		}

		if (autoScrollOn)
		{
			ScrollBackground(0.125f);
		}
		
	} // end Update()
	
	/// <summary>
	/// In sixty-second mode, enabling first checks timeIsUp. If time ran out while a rocket was in
	/// flight, the game ends through TimeUp2 instead of re-arming the shot; otherwise the top-panel
	/// timer is started. The player panel is always told the requested state.
	/// </summary>
	public void SetCanShoot(bool cShoot)
	{
		if (cShoot)
		{
			switch (gameMode)
			{
				case (GamePlay.gameModes.classicMode):
					canShoot = true;
					canShootIndicator.isVisible = true;
					break;
				case (GamePlay.gameModes.sixtySecChallenge):
					if (timeIsUp)
					{
						TimeUp2();
					}
					else
					{
						topPanelStuff.StartTimer();

						canShoot = true;
						canShootIndicator.isVisible = true;
					}
					break;
			}
		}
		else
		{
			canShoot = false;
			canShootIndicator.isVisible = false;
		}

		playerInterface.SetShootStatus(cShoot);
	}
	
	/// <summary>
	/// During live play, a touch below the base line and away from the side edges launches the
	/// rocket when a shot is allowed, and a touch in the 60-point top-left corner pauses. During
	/// the win sequence only the skip label reacts.
	/// </summary>
	public void TouchBegan(Vector2 touchLoc)
	{
		if (gameOver == false && playerWinStarted == false)
		{
			if (canShoot && touchLoc.y <= playfieldYOffset && touchLoc.x > -screenEdgeDeadZone && touchLoc.x < screenEdgeDeadZone)
			{
				// Status 0 cancels the scheduled hint but stays 0, so later shots cancel it again.
				// Status 1 removes the visible hint and moves to 3.
				switch (hintMsgStatus)
				{
					case 0:
						Futile.instance.StopDelayedCall(playerInterface.ShowTapToShootMsg);
						break;
					case 1:
						playerInterface.RemoveTapToShootMsg();
						hintMsgStatus = 3;
						break;
				}
				
				SetCanShoot(false);

				touchIndicator.alpha = 0.2f;
				touchIndicator.scaleX = 0.25f;
				touchIndicator.x = touchLoc.x;
				touchIndicator.isVisible = true;
				Go.to(touchIndicator, 0.3f, touchIndFade);

				pRocket.LaunchFromXPos(touchLoc.x);
				
				moon.eyesActive = true;
			}
	
			if (touchLoc.y > hScreenHeight - 60f && touchLoc.x < -hScreenWidth + 60f)
			{
				PauseGame ();
			}
		}
		else if (playerWinStarted && skipLabel.isVisible)
		{
			// CUSTOM - detect finger location within the the skip label hitbox
			Rect skipHitRect = skipLabel.textRect;
			// textRect is relative to the label, so the label's position is added to get stage
			// coordinates for the hit test.
			skipHitRect.x += skipLabel.x;
			skipHitRect.y += skipLabel.y;
			if (skipHitRect.Contains(touchLoc))
			{
				SkipEndSequence();
			}
		}
	} // end TouchBegan()
	
	/// <summary>
	/// If a shot is ready, time-up ends the game after 0.2 s. If a rocket is still in flight, only
	/// timeIsUp is set, and the game ends when SetCanShoot or LoseLifeWithRedThingRemoval next sees
	/// it.
	/// </summary>
	public void TimeUp()
	{
		if (canShoot)
		{
			SetCanShoot(false);
			Futile.instance.StartDelayedCallback(TimeUp2, 0.2f);
		}
		
		timeIsUp = true;
	}
	
	/// <summary>
	/// Reached after TimeUp's 0.2 s delay, or directly from SetCanShoot when time ran out during a
	/// shot.
	/// </summary>
	void TimeUp2()
	{
		moon.PlayerMissReaction(true);
		SetGameOverState();
	}
	
	/// <summary>
	/// Handles a miss or a red thing reaching the moon. Only classic mode spends a life and can end
	/// the game this way; sixty-second mode ends only when time is already up. Example in classic:
	/// with 2 lives a miss leaves 1, turns the orbs red and cancels fever; with 1 life a miss ends
	/// the game.
	/// </summary>
	public void LoseLifeWithRedThingRemoval(bool removeSubEnemy)
	{
		if (gameMode != GamePlay.gameModes.sixtySecChallenge)
		{
			lives--;
		}
		
		conseqTens = 0;
		
		// Handle incoming Red Thing and miss reaction
		if (removeSubEnemy)
		{
			// With removal, the red thing explodes and the heart and x2 indicators go at once.
			// Otherwise, after a freakout, the heart indicator goes after 0.2 s.
			pRocket.ExplodeOldestSubEnemyWithAnim(true);
			
			topPanelStuff.KillHeartIndicator();
			topPanelStuff.KillX2Indicator();
		}
		else
		{
			Futile.instance.StartDelayedCallback(topPanelStuff.KillHeartIndicator, 0.2f);
		}
		
		if (gameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			if (timeIsUp)
			{
				SetGameOverState();
				moon.PlayerMissReaction(true);
			}
			else
			{
				SetCanShoot(true);
				
				// With a second or less left, the moon's miss reaction is skipped.
				if (topPanelStuff.timeRemaining > 1)
				{
					moon.PlayerMissReaction(false);
				}
			}
		}
		else if (lives > 0)
		{
			powerOrb1.ChangeColor(GamePlay.boltRed, 0.5f);
			powerOrb2.ChangeColor(GamePlay.boltRed, 0.5f);
			targetBaseLine.ChangeColor(GamePlay.boltRed);
			
			SetCanShoot(true);
			if (pRocket.feverMode)
			{
				pRocket.feverMode = false;
			}
			
			feverCount = 0;
			moon.PlayerMissReaction(false);
		}
		else
		{
			SetGameOverState();
			moon.PlayerMissReaction(true);
		}
	} // end LoseLifeWithRedThingRemoval()

	/// <summary>
	/// Emits 16 smoke particles from one shared definition. During a goal bonus they spread all
	/// round at higher speed and no puff sound plays. Otherwise they fan 45 degrees around
	/// expAngle.
	/// </summary>
	public void PlayExplosion(float expXPos, float expYPos, float expAngle)
	{
		// Pop smoke puff //
		angryPopSmoke.x = expXPos;
		angryPopSmoke.y = expYPos;
		angryPopSmoke.emitAngle = expAngle;
		if (goalBonus != GamePlay.bonusTypes.noGoal)
		{
			angryPopSmoke.emitAngleVar = 360f;
			angryPopSmoke.speed = 330f;
			angryPopSmoke.speedVar = 50f;
		}
		else
		{
			FSoundManager.PlaySound("sfx/puff", 0.7f, 1f);
			angryPopSmoke.emitAngleVar = 45f;
			angryPopSmoke.speed = 290f;
			angryPopSmoke.speedVar = 60f;
		}
		
		for (int i = 0 ; i < 16 ; i++)
		{
			nonadditiveParticleSys.AddParticle(angryPopSmoke);
		}
	}
	
	/// <summary>
	/// Setting playerWinStarted switches TouchBegan to the skip-label check, and keeps the back key
	/// and the resume path from pausing.
	/// </summary>
	public void StartPlayerWinSeq()
	{
		playerWinScreen = new WinGame();
		
		playerWinStarted = true;
		
		titleStage.AddChild(playerWinScreen);
		
		topPanelStuff.FadePauseButton();
	}
	
	/// <summary>
	/// The label is added to titleStage here; DreamTransition or SkipEndSequence removes it.
	/// </summary>
	public void ShowSkipLabel()
	{
		if (skipLabel != null)
		{
			skipLabel.alpha = 0f;
			skipLabel.isVisible = true;
			titleStage.AddChild(skipLabel);
			Go.to(skipLabel, 0.5f, fadeIn);
		}
	}
	
	/// <summary>
	/// Freakout timeline: the red thing squashes and stretches for 0.3 s and holds for 0.25 s.
	/// StartFreakout then zooms it to scale 85 towards the top over 1 s while it wobbles, and
	/// EndFreakout flashes the curtain and takes the life.
	/// </summary>
	public void RedThingFreakout(float startX, float startY)
	{
		topPanelStuff.KillX2Indicator();

		FSoundManager.PlaySound("sfx/redGuyAlert");
		
		subEnemyFreakoutSprite.SetElementByName("angryThing3");
		subEnemyFreakoutSprite.scale = 1f;
		subEnemyFreakout.scale = 1f;
		subEnemyFreakout.x = startX;
		subEnemyFreakout.y = startY;
		subEnemyFreakout.isVisible = true;
		
		topPanelStuff.AddChild(subEnemyFreakout);
		
		GoTweenChain freakoutChain = new GoTweenChain();
		
		freakoutChain
			.append(new GoTween(subEnemyFreakout,0.1f,angryStartled1))
			.append(new GoTween(subEnemyFreakout,0.1f,angryStartled2))
			.append(new GoTween(subEnemyFreakout,0.1f,scaleXAndYTo1))
			.appendDelay(0.25f)
			.setOnCompleteHandler(delegate(AbstractGoTween c) {
				StartFreakout();
		});

		freakoutChain.autoRemoveOnComplete = true;
		freakoutChain.play();
	}
	
	void StartFreakout()
	{
		FSoundManager.PlaySound("sfx/redGuyScream");
		
		subEnemyFreakoutSprite.SetElementByName("angryThing4");
		
		subEnemyFreakoutSprite.scale = 0.25f;
		
		freakOutZoom 	= new GoTweenConfig()
			.fScale(85)
			.fPositionX(0)
			.fPositionY(screenHeight * 1.25f)
			.setEaseType(GoEaseType.QuintIn)
			.onComplete(delegate(AbstractGoTween cw) {
				EndFreakout();
			});
		
		Go.to(subEnemyFreakout, 1f, freakOutZoom);
		
		GoTweenChain redThingWobbleTween = new GoTweenChain();
		redThingWobbleTween
			.appendDelay(0.1f)
			.append(new GoTween(subEnemyFreakoutSprite,0.04f,freakOutWobblePt1))
			.append(new GoTween(subEnemyFreakoutSprite,0.08f,freakOutWobblePt2));

		redThingWobbleTween.autoRemoveOnComplete = true;
		redThingWobbleTween.play();
	}
	
	/// <summary>
	/// Stops the wobble and returns the sprite to rest. The curtain is shown fully opaque and faded
	/// out over 0.4 s before the miss is charged.
	/// </summary>
	void EndFreakout()
	{
		Go.killAllTweensWithTarget(subEnemyFreakoutSprite);
		subEnemyFreakoutSprite.x = 0;
		
		curtain.alpha = 1;
		curtain.isVisible = true;
		titleStage.AddChild(curtain);

		subEnemyFreakoutSprite.SetElementByName("angryThing3");

		subEnemyFreakoutSprite.scale = 1f;
		subEnemyFreakout.scale = 1f;
		
		topPanelStuff.RemoveChild(subEnemyFreakout);
		Go.to(curtain, 0.4f, fadeCurtain);
		
		// The life is charged without removing another red thing; the heart indicator goes after
		// 0.2 s.
		LoseLifeWithRedThingRemoval(false);
	}
	
	/// <summary>
	/// Ends play: shooting and touch input go off, the pause button fades, and the orbs, base line,
	/// goal line and best-score line are all deactivated. It does not show the game-over screen.
	/// </summary>
	void SetGameOverState()
	{
		SetCanShoot(false);
		gameOver = true;

		playerInterface.DisableSingleTouch();
		topPanelStuff.FadePauseButton();
		
		powerOrb1.DeactivateOrb();
		powerOrb2.DeactivateOrb();
		targetBaseLine.DeactivateBaseLine();
		nextGoalLine.DeactivateGoalLine();
		hiScoreLine.DeactivateGoalLine();
	}
	
	/// <summary>
	/// The final score is the score, plus the average points per hit (integer division), plus 5 per
	/// second left in sixty-second mode. Example: 230 points from 20 hits with 12 s left gives 230
	/// + 11 + 60 = 301.
	/// </summary>
	public void ShowGameOver()
	{
		gameOverBG.x = screenWidth;
		gameOverBG.isVisible = true;
		
		Go.to(gameOverBG, 0.15f, tweenConfigZeroX);

		int avgBonus;
		if (totalHits != 0)
		{
			avgBonus = (playerScore / totalHits);
		}
		else
		{
			avgBonus = 0;
		}
		
		int timeBonus = 0;
		if (gameMode == gameModes.sixtySecChallenge)
		{
			timeBonus = topPanelStuff.timeRemaining * 5;
			if (playerWinStarted && topPanelStuff.timeRemaining >= 10)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_TIME_LEFT");
			}
		}
		
		int finalScore = (playerScore + avgBonus + timeBonus);
		
		// The average achievements are classic-only; an average of 11 passes the first threshold,
		// above 10.
		if (gameMode == gameModes.classicMode)
		{
			if (avgBonus > 10f)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_AVERAGE_10");
			}
			if (avgBonus > 20f)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_AVERAGE_20");
			}
			if (avgBonus > 30f)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_AVERAGE_30");
			}
		}
		
		// The screen receives prevScore before it is updated below, so it compares against the old
		// best.
		titleStage.AddChild(_gameOverScreen);
		_gameOverScreen.DisplayGameOver(playerScore, prevScore, avgBonus, playerWinStarted);
		
		// Scores are posted only while the average is under 60. A win posts a second time, with
		// the last argument true.
		if (avgBonus < 60f)
		{
			PlayKit.PostScore(finalScore, gameMode, false);
			
			if (playerWinStarted)
			{
				PlayKit.PostScore(finalScore, gameMode, true);
			}
		}
		
		// Only a higher final score replaces the best for the current mode.
		if (finalScore > prevScore)
		{
			switch (gameMode)
			{
				case gameModes.classicMode:
					prevBest = finalScore;
					break;
				case gameModes.sixtySecChallenge:
					prevTimeAttackBest = finalScore;
					break;
			}
			
			prevScore = finalScore;
		}
		
		onGameOverScreen = true;
		if (_adManager != null)
		{
			// The banner is skipped for the first bannerSkipsLeft game-over screens after launch.
			if (bannerSkipsLeft > 0)
			{
				bannerSkipsLeft--;
			}
			else
			{
				_adManager.ShowBanner();
			}
		}
		
	} // end ShowGameOver()
	
	/// <summary>
	/// Stamps the current time into both the ad manager's lIntTime and lastVidTimestamp.
	/// </summary>
	public void ResetIntTime()
	{
		if (_adManager != null)
		{
			_adManager.lIntTime = Time.time;
		}
		
		lastVidTimestamp = Time.time;
	}
	
	public AdManager AccessAM()
	{
		if (_adManager != null)
		{
			return (_adManager);
		}
		else
			return (null);
	}
	
	/// <summary>
	/// The RW callbacks pass through to the costume menu only while it is open.
	/// </summary>
	public void RWFinished()
	{
		if (costumeMenu != null)
		{
			costumeMenu.VidFinished();
		}
	}
	
	public void RWVidStarted()
	{
		if (costumeMenu != null)
		{
			costumeMenu.VidPlaying();
		}
	}
	
	public void RWDismissed()
	{
		if (costumeMenu != null)
		{
			costumeMenu.VidDismissed();
		}
	}
	
	/// <summary>
	/// Sets ratingPressed, which SavePdata stores under RR, before opening the store page.
	/// </summary>
	public void rateMeClicked()
	{
		ratingPressed = true;
		Application.OpenURL("market://details?id=com.example.shootthemoon");
	}

	/// <summary>
	/// Starts the animated score increase for one hit. It records hit history, doubles the points
	/// in fever mode, tracks tens for achievements and fever, sets the meter speed and turns on
	/// MoveGoal. MoveGoal adds the points to playerScore when it finishes.
	/// </summary>
	public void UpdateScore(int hitPoints)
	{
		lastThreeHits[2] = lastThreeHits[1];
		lastThreeHits[1] = lastThreeHits[0];
		lastThreeHits[0] = hitPoints;
		
		// Example: hits of 4, 7 and 10, newest first, average 7.
		lastThreeHitsAvg = ((float)hitPoints + (float)lastThreeHits[1] + (float)lastThreeHits[2]) / 3f;

		totalHits++;
	
		if (pRocket.feverMode)
		{
			scoreIncrease = hitPoints * 2;
		}
		else
		{
			scoreIncrease = hitPoints;
		}
		
		// The popup shows the raw value, before the clamp below.
		pointsLabelNode.ShowPoints(hitPoints, moon.x, moon.y);

		// Clamp for sounds
		if (hitPoints > 10)
		{
			hitPoints = 10;
		}
		if (hitPoints < 1)
		{
			hitPoints = 1;
		}
		
		// After clamping, a hit worth more than 10 also counts as a ten here.
		if (hitPoints == 10)
		{
			conseqTens++;
			
			if (ach001 == false)
			{
				PlayKit.SubmitAchievement("ACHIEVEMENT_ID_FIRST_TEN");
				ach001 = true;
			}

			// Sixty-second mode keeps feverCount at 0, so fever never builds there.
			if (gameMode == GamePlay.gameModes.sixtySecChallenge)
			{
				feverCount = 0;
			}
			
			switch (conseqTens)
			{
				case 10: 
					PlayKit.SubmitAchievement("ACHIEVEMENT_ID_TENS_IN_A_ROW_10");
					break;
				case 20:
					PlayKit.SubmitAchievement("ACHIEVEMENT_ID_TENS_IN_A_ROW_20");
					break;
			}
			
			if ((feverCount < 3) && (gameMode != GamePlay.gameModes.sixtySecChallenge))
			{
				feverCount++;
				// The indicator reads feverCount when the callback fires 0.92 s later. At 3 it
				// turns fever on, so from the fourth ten in a row the points are doubled.
				Futile.instance.StartDelayedCallback(UpdateX2Indicator, 0.92f);
			}
		}
		else
		{
			// Any hit other than a ten ends the streak and cancels fever and its indicator.
			conseqTens = 0;
			
			if (feverCount > 0)
			{
				topPanelStuff.KillX2Indicator();
				
				feverCount = 0;
				
				if (pRocket.feverMode)
				{
					pRocket.feverMode = false;
				}
			}
		}
		
		// Points per second that finish the increase in 45 frames at 60 fps, which is 0.75 s.
		// Example: a 10-point hit gives 13.3 points per second.
		pointsStep = ((float)scoreIncrease / (float)numOfFramesToMoveGoal) * intendedFramerate; // Reset how fast the meter moves
		
		addedPoints = 0f;
		currentScoreStringInt = playerScore;
		goalOldYpos = (int)nextGoalLine.y;
		nextGoalLine.revertTrail = false;

		moveGoalActive = true;
		
	}
	
	void UpdateX2Indicator()
	{
		topPanelStuff.LightUpComponent(feverCount + 1);
		
		if (feverCount == 3)
		{
			pRocket.feverMode = true;
		}
	}
	
	void MoveGoal()
	{
		// Local vars
		float delta = Time.deltaTime;
		int goalStepHeight = extralifeInc * pixelsToPointsRatio;
		
		// addedPoints climbs at pointsStep per second and is capped at scoreIncrease; addPoints is
		// its whole part.
		if (addedPoints < scoreIncrease)
		{
			addedPoints = addedPoints + (pointsStep * delta);
		}

		if (addedPoints > scoreIncrease)
		{
			addedPoints = scoreIncrease;
		}
		
		int addPoints = (int)addedPoints;
		int playerTotalScore = playerScore + addPoints;

		// GOAL HIT
		if (playerTotalScore >= extralife)
		{
			targetBaseLine.ReachedGoal();
			targetBaseLine.ShowDummyTrail(nextGoalLine.FetchGoalTrailCurrentAlpha(), nextGoalLine.FetchGoalTrailCurrentScaleY());
			nextGoalLine.ResetOpacity();

			// A goal reached while a bonus is still running is treated as an error.
			if (goalBonus != GamePlay.bonusTypes.noGoal)
				throw new FutileException("Already applying goal bonus!");

			// Reset score increase for bonus reporting
			addPoints = extralife - playerScore;
			
			// Add exceeding points to meter
			addedPoints = addPoints;
			
			extralife = extralife + extralifeInc;
			nextGoalLabel.text = "GOAL: " + extralife;
			
			// When the next goal reaches the index set in InitVariables, its label flips. Once the
			// goals pass that index, the label returns and the marker is cleared.
			if (goalLabelAboveLine != 0)
			{
				// This moves the goal label out of the hi-score
				// label's way only while the two coincide.
				if ((extralife / extralifeInc) == goalLabelAboveLine)
				{
					nextGoalLabel.anchorY = -0.1f;
				}
				else if ((extralife/extralifeInc) > goalLabelAboveLine)
				{
					nextGoalLabel.anchorY = 0.9f;
					goalLabelAboveLine = 0;
				}
			}
			
			// Give bonuses for goal hit
			lives++;
			// Lives after the increment pick the bonus. Classic starts with 1, so the first goal
			// gives 2 and a standard bonus. Each finished increase caps lives at 2, so later goals
			// give 3 and the x4 bonus. Sixty-second mode starts at 2, so its goals give x4. Lives
			// above 3 come from a second goal within the same increase, such as after an x4.
			if (lives > 3)
			{
				if (pRocket.IsThereARedThing())
				{
					goalBonus = GamePlay.bonusTypes.doubleGoal;
				}
				else
				{
					goalBonus = GamePlay.bonusTypes.doubleGoal2;
				}
					goalOldYpos = goalOldYpos + goalStepHeight;
			}
			else if (lives > 2)
			{
				// Show max 2 power orbs
				goalBonus = GamePlay.bonusTypes.x4BonusGoal;
				// For the x4 bonus, the goal line is rebased so that it sits exactly one step
				// above the base at this moment.
				addedPoints = addPoints;
				goalOldYpos = playfieldYOffset + goalStepHeight + (addPoints * pixelsToPointsRatio);
				
				// Recolours the orbs when the quadrupled hit will also reach the following goal.
				// Example: a 20-point hit crossing 2 points in leaves 80 - 2 = 78, which is at
				// least 70, so the orbs turn green or yellow. A 10-point hit leaves at most 40 and
				// does not.
				if (((scoreIncrease * 4) - addedPoints) >= extralifeInc)
				{
					Color newColor;
					if (pRocket.IsThereARedThing())
					{
						 newColor = GamePlay.boltGreen;
					}
					else
					{
						newColor = GamePlay.boltYellow;
					}
					
					powerOrb1.ChangeColor(newColor, 0.5f);
					powerOrb2.ChangeColor(newColor, 0.5f);

					targetBaseLine.ChangeColor(newColor);
				}
			}
			else
			{
				goalBonus = GamePlay.bonusTypes.standardGoal;
				
				goalOldYpos = goalOldYpos + goalStepHeight;
			}
			
			// The bonus branch below runs only once finishedZapping is true again; TriggerBolt
			// fires the bolt when the orb tween ends.
			zapBolt1.finishedZapping = false;
			// doubleGoal2 (4) has no sound of its own and uses sfx/g3.
			if (((int)goalBonus) > 3)
			{
				FSoundManager.PlaySound("sfx/g" + 3, 0.8f, 1f);
			}
			else
			{
				FSoundManager.PlaySound("sfx/g" + ((int)goalBonus), 0.8f, 1f);
			}
			zapBolt1.isVisible = true;

			powerOrb2.scaleX = 4f;
			powerOrb1.scaleX = 4f;
			
			powerOrb2.scaleY = 0.5f;
			powerOrb1.scaleY = 0.5f;
			
			// The orbs stretch and slide to the centre. powerOrb2's tween is 0.01 s longer, and
			// its completion fires TriggerBolt.
			Go.to(powerOrb2, 0.2f, new GoTweenConfig().fPositionX(0).onComplete(TriggerBolt));
			Go.to(powerOrb1, 0.19f, new GoTweenConfig().fPositionX(0));
			
			playerInterface.ShowMessageWithID(goalBonus);
		}
		
		// The label text is rebuilt only when the whole-point total changes.
		if (currentScoreStringInt != playerTotalScore)
		{
			scoreLabel.text = playerTotalScore.ToString();
			currentScoreStringInt = playerTotalScore;
		}
		
		nextGoalLine.y = goalOldYpos - (addedPoints * pixelsToPointsRatio);
		
		if (hiScoreLineActive == 1)
		{
			UpdateHiScoreLine();
		}
		
		// Err, this shouldn't happen, but just in case...
		if (nextGoalLine.y < playfieldYOffset)
		{
			throw new FutileException("Goaline overshot goal!");
		}
		
		ScrollBackground(pointsStep * delta * pixelsToPointsRatio * 0.65f);
		
		if (goalBonus != GamePlay.bonusTypes.noGoal)
		{
			// RUN BONUS //
			if (zapBolt1.finishedZapping)
			{
				// Runs once the bolt has finished. Standard and double goals end here and restore
				// blue colours; x4 moves on to a second stage that waits for the points-label
				// animation.
				switch (goalBonus)
				{
					case GamePlay.bonusTypes.standardGoal:
						
						powerOrb1.ChangeColor(GamePlay.boltBlue, 0f);
						powerOrb2.ChangeColor(GamePlay.boltBlue, 0f);

						targetBaseLine.ChangeColor(GamePlay.boltBlue);
						
						topPanelStuff.LightUpComponent(0);
						goalBonus = GamePlay.bonusTypes.noGoal;
						break;
					case GamePlay.bonusTypes.x4BonusGoal:
						// In sixty-second mode the x4 bonus also zaps the heart, pauses the timer
						// and adds 10 s through BonusTime after 0.2 s.
						pointsLabelNode.TriggerX4Bonus();
						
						goalBonus = GamePlay.bonusTypes.x4BonusPt2;
						
						if (gameMode == GamePlay.gameModes.sixtySecChallenge)
						{
							zapBolt2.isVisible = true;
							zapBolt2.SetPosition(pointsLabelNode.x4ZapTarget);
							zapBolt2.ShootBolt(heartSymbolPos.x, heartSymbolPos.y, GamePlay.boltPurple, 0.705f);
							zapBolt2.finishedZapping = false;
							
							Stop60SecTimer(true, false);
							Futile.instance.StartDelayedCallback(BonusTime, 0.2f);
						}
						break;
					case GamePlay.bonusTypes.doubleGoal:
						pRocket.ExplodeOldestSubEnemyWithAnim(false);
						
						powerOrb1.ChangeColor(GamePlay.boltBlue, 0f);
						powerOrb2.ChangeColor(GamePlay.boltBlue, 0f);
						targetBaseLine.ChangeColor(GamePlay.boltBlue);
						
						goalBonus = GamePlay.bonusTypes.noGoal;
					
						PlayKit.SubmitAchievement("ACHIEVEMENT_ID_DOUBLE_GOAL");
						
						break;
					// Adds 50 to the increase, commits the points already shown to playerScore,
					// and animates the rest from the current line. Example: a 10-point hit
					// crossing at 6 gives an increase of 60; the score gains 6 and 54 are left to
					// animate.
					case GamePlay.bonusTypes.doubleGoal2:
						// Add 50 points
						scoreIncrease = scoreIncrease + 50;
	
						// force goal ypos
						nextGoalLine.y = goalOldYpos - (addPoints * pixelsToPointsRatio);
						
						goalOldYpos = nextGoalLine.y;
						
						if (hiScoreLineActive == 1)
						{
							hiScoreLine.y = hiScoreLineOldYpos - (addPoints * pixelsToPointsRatio);
							hiScoreLineOldYpos = (int)hiScoreLine.y;
						}
						
						playerScore = playerScore + addPoints;
						scoreIncrease = scoreIncrease - addPoints;
						
						pointsStep = ((float)scoreIncrease / (float)numOfFramesToMoveGoal) * intendedFramerate; // Reset
						addedPoints = 0f;
						
						goalBonus = GamePlay.bonusTypes.noGoal;
						
						pointsLabelNode.TriggerExtraBonus();
						
						powerOrb1.ChangeColor(GamePlay.boltBlue, 0f);
						powerOrb2.ChangeColor(GamePlay.boltBlue, 0f);
						targetBaseLine.ChangeColor(GamePlay.boltBlue);
						break;
					case GamePlay.bonusTypes.x4BonusPt2:
						// Reset
						if (pointsLabelNode.x4AnimFinished)
						{
							// Applies the x4 once the points-label animation ends. The increase is
							// quadrupled, the points already shown are committed, and the rest
							// animates from the current line. Example: a 10-point hit crossing at
							// 4 gives 40; the score gains 4 and 36 are left.
							scoreIncrease = scoreIncrease * 4;
	
							// force goal ypos
							nextGoalLine.y = goalOldYpos - (addPoints * pixelsToPointsRatio);
							goalOldYpos = nextGoalLine.y;
							if (hiScoreLineActive == 1)
							{
								hiScoreLine.y = hiScoreLineOldYpos - (addPoints * pixelsToPointsRatio);
								hiScoreLineOldYpos = (int)hiScoreLine.y;
							}
							playerScore = playerScore + addPoints;
							
							scoreIncrease = scoreIncrease - addPoints;
							
							pointsStep = ((float)scoreIncrease / (float)numOfFramesToMoveGoal) * intendedFramerate; // Reset
							addedPoints = 0f;
							
							goalBonus = GamePlay.bonusTypes.noGoal;
						}
						break;
				}
				
				powerOrb1.isVisible = true;
				powerOrb2.isVisible = true;
			}
		}
		else
		{
			// SET COLORS //
			float goalLineHeight = (goalOldYpos - addedPoints * pixelsToPointsRatio - playfieldYOffset);
			float opac = (goalStepHeight - goalLineHeight) / (goalLineHeight + goalStepHeight);

			nextGoalLine.UpdateOpacity(opac);
			targetBaseLine.UpdateOpacity(opac);
			nextGoalLabel.alpha = 1f * opac;
			
			if (hiScoreLineActive == 1)
			{
				float hiScoreLineHeight = hiScoreLine.y - playfieldYOffset;
				float hiScoreOpac = (goalStepHeight - hiScoreLineHeight) / (hiScoreLineHeight + goalStepHeight);
				hiScoreLine.UpdateOpacity(hiScoreOpac);
				hsLineLabel.alpha = hiScoreOpac;
			}
			
			// Powerorb adjust
			powerOrb1.scale = (opac * 1.8f) + 0.2f;
			powerOrb2.scale = powerOrb1.scale;
			
			// Trail length
			nextGoalLine.SetTrailLength((goalOldYpos - nextGoalLine.y) * 0.8f);
		}
		
		// END MOVETO (addpoint check)
		if (addPoints == scoreIncrease)
		{
			// The increase is fully shown; from here pointsStep shrinks by a quarter each frame
			// until it reaches 0.
			if (pointsStep > 1f)
			{
				pointsStep = pointsStep * 0.75f;
			}
			else
			{
				pointsStep = 0f;
			}
				
			// With no bonus pending, the increase is committed: lives are capped at 2, playerScore
			// rises, and the best-score line appears once the best is 150 points or less ahead.
			// Example: with a best of 400 and a new score of 260, the line starts 140 x 11 = 1540
			// pixels above the base.
			if (goalBonus == GamePlay.bonusTypes.noGoal)
			{
				moveGoalActive = false;
				
				nextGoalLine.revertTrail = true;
				
				if (lives > 2)
				{
					lives = 2;
				}
				
				playerScore = playerScore + scoreIncrease;

				if ((prevScore - playerScore <= 150) && (hiScoreLineActive == 0))
				{
					hiScoreLineActive = 1;
					hiScoreLine.isVisible = true;
					hiScoreLine.StartUpdate();
					hiScoreLine.y = playfieldYOffset + ((prevScore - playerScore) * pixelsToPointsRatio);
					hiScoreLineOldYpos = hiScoreLine.y;
				}

				// The line's current height becomes the starting point for the next increase.
				hiScoreLineOldYpos = (int)hiScoreLine.y;
				
				pointsLabelNode.pauseSequence = false;
				moon.delay = false;

			}
		}
	} // end MoveGoal()
	
	/// <summary>
	/// Fires the goal-bonus bolt from the centre where the orbs met. A standard goal sends a red
	/// bolt to the heart, x4 a blue bolt to the points label, doubleGoal a green bolt to the oldest
	/// red thing, and doubleGoal2 a yellow bolt to the label with a new moon expression. The orbs
	/// then go back, hidden, to the screen sides at rest scale.
	/// </summary>
	void TriggerBolt(AbstractGoTween tw)
	{
		switch (goalBonus)
		{
			case GamePlay.bonusTypes.standardGoal:
				zapBolt1.ShootBolt(heartSymbolPos.x, heartSymbolPos.y, GamePlay.boltRed, 1f);
				moon.LookAtPoint(heartSymbolPos.x, heartSymbolPos.y, 0.4f);
				FSoundManager.PlaySound("sfx/bolt1", 0.5f, 1f);
				break;
			case GamePlay.bonusTypes.x4BonusGoal:
				zapBolt1.ShootBolt(pointsLabelNode.x4ZapTarget.x, pointsLabelNode.x4ZapTarget.y, GamePlay.boltBlue, 1.0f);
				FSoundManager.PlaySound("sfx/bolt1", 0.6f, 1f);
				break;
			case GamePlay.bonusTypes.doubleGoal:
				Vector2 redThingEnemyPos = pRocket.OldestRedThingPos();
				// A y of 0 is taken to mean there is no red thing, and no bolt is fired.
				if (redThingEnemyPos.y != 0)
				{
					zapBolt1.ShootBolt(redThingEnemyPos.x, redThingEnemyPos.y, GamePlay.boltGreen, 1f);
					moon.LookAtPoint(redThingEnemyPos.x, redThingEnemyPos.y, 0.5f);
					FSoundManager.PlaySound("sfx/bolt2", 0.7f, 1f);
				}
				break;
			case GamePlay.bonusTypes.doubleGoal2:
				zapBolt1.ShootBolt(pointsLabelNode.x4ZapTarget.x, pointsLabelNode.x4ZapTarget.y, GamePlay.boltYellow, 1);
				moon.LookAtPoint(pointsLabelNode.x4ZapTarget.x, pointsLabelNode.x4ZapTarget.y, 0.5f);
				moon.NewExpression(12, false, false);
				FSoundManager.PlaySound("sfx/bolt1", 0.7f, 1f);
				break;
		}
		
		powerOrb1.isVisible = false;
		powerOrb2.isVisible = false;
		
		powerOrb1.scale = 0.2f;
		powerOrb2.scale = 0.2f;

		powerOrb1.x = -hScreenWidth;
		powerOrb2.x = hScreenWidth;
	}
	
	/// <summary>
	/// Moves the best-score line with the meter. When it would drop below the base, the new best is
	/// celebrated with sounds, a message and 50 star particles from each side (25 on older
	/// devices), and the line is retired in state 2.
	/// </summary>
	void UpdateHiScoreLine()
	{
		float newHiScoreLineY = hiScoreLineOldYpos - (addedPoints * pixelsToPointsRatio);
		
		if (newHiScoreLineY < playfieldYOffset)
		{
			FSoundManager.PlaySound("sfx/rocketHit2", 1f, 1.25f);
			FSoundManager.PlaySound("sfx/g" + 3, 1f, 1.2f);
			hiScoreLineActive = 2;
			
			playerInterface.ShowMessageWithID(GamePlay.bonusTypes.newScore);
			hiScoreLine.RemoveListenForUpdate();
			
			targetBaseLine.ReachedHiScore();
			
			// Pop star particle
			int hiParticleAmount = 50;
			
			if (olderDevice)
			{
				hiParticleAmount = 25;
			}
			
			newHiParticles.x = -hScreenWidth;
			newHiParticles.emitAngle = 310f;
			newHiParticles.endRotation = -180f;
			for (int i = 0 ; i < hiParticleAmount ; i++)
			{
				additiveParticleSys.AddParticle(newHiParticles);
			}
			
			newHiParticles.emitAngle = 230f;
			newHiParticles.x = hScreenWidth;
			newHiParticles.endRotation = 180f;
			for (int i = 0 ; i < hiParticleAmount ; i++)
			{
				additiveParticleSys.AddParticle(newHiParticles);
			}
			
			// End pop
			hiScoreLine.isVisible = false;
		}
		else
		{
			hiScoreLine.y = newHiScoreLineY;
		}
	} // end UpdateHiScoreLine()
	
	/// <summary>
	/// Adds 10 s to the sixty-second timer and clears timeIsUp, so a run that reached zero during
	/// the bonus carries on.
	/// </summary>
	void BonusTime()
	{
		topPanelStuff.IncreaseTime(10);

		moon.LookAtPoint(heartSymbolPos.x, heartSymbolPos.y, 0.4f);
		timeIsUp = false;
	}
	
	/// <summary>
	/// Passes each music beat to the orbs, the lines and all six background containers, giving each
	/// container its stage's scroll offset.
	/// </summary>
	public void AnimToSongBeat(int bType, int songLevel, float singleBeatLength)
	{
		powerOrb1.OrbBeatAnim(bType, songLevel);
		powerOrb2.OrbBeatAnim(bType, songLevel);
		
		nextGoalLine.GoalBeatAction(bType, singleBeatLength);
		targetBaseLine.BaseLineBeatAction(bType, singleBeatLength);
		
		BG1.BeatAction(bType, songLevel, singleBeatLength, bgStage.y);
		BG2.BeatAction(bType, songLevel, singleBeatLength, bgStage.y);
		para1BG1.BeatAction(bType, songLevel, singleBeatLength, para1Stage.y);
		para1BG2.BeatAction(bType, songLevel, singleBeatLength, para1Stage.y);
		para2BG1.BeatAction(bType, songLevel, singleBeatLength, para2Stage.y);
		para2BG2.BeatAction(bType, songLevel, singleBeatLength, para2Stage.y);
		
		if (hiScoreLineActive == 1)
		{
			hiScoreLine.GoalBeatAction(bType, singleBeatLength);
		}
	}
	
	/// <summary>
	/// Only a fixed choice updates activeCostume; a random choice leaves it as it was, and
	/// SavePdata records -1 instead.
	/// </summary>
	public void ChangeCostume(costumeTypes newCostume)
	{
		if (newCostume == costumeTypes.randomCostume)
		{
			randomCostumeOn = true;
			ChooseRandomCostume();
		}
		else
		{
			randomCostumeOn = false;
			moon.ChangeCostume(newCostume);
			activeCostume = (int)newCostume;
		}
	}
	
	/// <summary>
	/// If the moon is mid-expression, the pause is deferred: Update calls CheckIfExpressionChanging
	/// each frame until the expression ends. The pause itself applies only during live play, but
	/// touch input is disabled in every case.
	/// </summary>
	void PauseGame()
	{
		playerInterface.DisableSingleTouch();
		
		if (moon.changingExpression && !resumingFromInactive)
		{
			waitForEndExpression = true;
		}
		else
		{
			if ((gameOver == false) && (playerWinStarted == false))
			{
				resumingFromInactive = false;
				waitForEndExpression = false;
	
				FSoundManager.PauseAllSound();
				
				Futile.gamePaused = true;
				Time.timeScale = 0f;

				pauseMenuUI.SlideOn();
			
				gamePaused = true;
			}
		}
	}
	
	/// <summary>
	/// Resumes from the pause menu, bringing back music, sound effects, Futile and Unity time, and
	/// touch input.
	/// </summary>
	public void UnpauseGameWithSongAction(int sAction)
	{
		moon.ResumeMusicAfterGamePause();
		
		FSoundManager.UnPauseAllSFX();
		
		Futile.gamePaused = false;
		Time.timeScale = 1f;
		gamePaused = false;
		playerInterface.EnableSingleTouch();
	}
	
	/// <summary>
	/// Polled from Update while a pause is waiting; once the moon's expression ends, the pause goes
	/// through.
	/// </summary>
	void CheckIfExpressionChanging()
	{
		if (moon.changingExpression == false)
		{
			waitForEndExpression = false;
			
			PauseGame();
		}
	}
	
	/// <summary>
	/// Picks at random among unlocked costumes (state 1 or 2, index 0 included) other than the one
	/// worn; with none, it falls back to index 0. It also counts as a costume change for the unlock
	/// rules.
	/// </summary>
	public void ChooseRandomCostume()
	{
		costumeMenuAccessed = true;
		
		int curCost = (int)moon.costumeType;
		
		List<int> validCosts = new List<int>();
		
		int arrayCount = intArray.Count;
		int i, val;
		
		for (i = 0 ; i < arrayCount ; i++)
		{
			val = intArray[i];
			
			if (val != 0 && i != curCost)
			{
				validCosts.Add(i);
			}
		}
		
		arrayCount = validCosts.Count;
		
		int randomPicked = 0;
		if (arrayCount > 1)
		{
			randomPicked = validCosts[RXRandom.Int(arrayCount)];
		}
		else if (arrayCount > 0)
		{
			randomPicked = validCosts[0];
		}

		moon.ChangeCostume((costumeTypes)randomPicked);
	}
	
	/// <summary>
	/// A successful sign-in sets useGP to 0; SavePdata records the authenticated state under gpO
	/// for the next launch.
	/// </summary>
	public void signInToGPSucceeded()
	{
		if (onTitleScreen)
		{
			_titleScreen.GPSignInSuccess();
		}

		useGP = 0;
	}
	
	public void signInToGPFailed()
	{
		if (onTitleScreen)
		{
			_titleScreen.GooglePlayLogonFailed();
		}
	}

	/// <summary>
	/// Writes the bests, options, sign-in state, tStars, mode, moon tallies, costume states and
	/// costume choice, then saves. The flags under sO, mO and bc are stored inverted, so true means
	/// off or already given.
	/// </summary>
	void SavePdata()
	{
		// sometimes called before initialized
		if (gameLoaded == false)
		{
			return;
		}


		PData.SetInt("s1", prevBest);
		PData.SetInt("s2", prevTimeAttackBest);

		PData.SetBool("sO", !sfxON);
		PData.SetBool("mO", !musicOn);

		PData.SetBool("RR", ratingPressed);

		if (PlayKit.Authenticated)
		{
			PData.SetInt("gpO", 0);
		}
		else
		{
			PData.SetInt("gpO", 1);
		}

		PData.SetInt("dor", _tStars);
		
		// slightly more data
		PData.SetInt("mode", (int)gameMode);
		
		PData.SetInt("t1", moon.hitTally);
		PData.SetInt("t2", moon.winTally);
		
		// Each costume state is one digit from 0 to 2, so the string holds one character per
		// costume. Example: states 1, 1, 0, 2 become 1102.
		string costumeDigits = String.Empty;
		
		for (int i = 0 ; i < intArray.Count ; i++)
		{
			costumeDigits = costumeDigits + intArray[i].ToString();
		}

		PData.SetString("chill", costumeDigits);
		
		// -1 records a random choice, which LoadPdata turns back into activeCostume -1.
		if (randomCostumeOn)
		{
			PData.SetInt("cx", -1);
		}
		else
		{
			PData.SetInt("cx", (int)(moon.costumeType));
		}

		PData.SetBool("bc", !needToGiveBonus);

		PData.Save();
	}
	
	/// <summary>
	/// Reads back what SavePdata wrote and rebuilds the costume state list. A saved mode outside 1
	/// to 2 falls back to classic.
	/// </summary>
	void LoadPdata()
	{
		prevBest = PData.GetInt("s1");
		prevTimeAttackBest = PData.GetInt("s2");

		if (PData.GetBool("sO"))
		{
			sfxON = false;
		}
		else
		{
			sfxON = true;
		}
		
		if (PData.GetBool("mO"))
		{
			musicOn = false;
		}
		else
		{
			musicOn = true;
		}
		
		ratingPressed = PData.GetBool("RR");
		
		// The default is 1 when the key is absent, so a fresh install does not start PlayKit
		// automatically.
		useGP = PData.GetInt("gpO", 1);
		
		_tStars = PData.GetInt("dor");
		
		// slightly more gameData
		
		int savedMode = PData.GetInt("mode");
		if (savedMode < 1 || savedMode > 2)
		{
			savedMode = 1;
		}
		
		gameMode = (GamePlay.gameModes)savedMode;

		intArray = new List<int>();
		activeCostume = 0;

		string costumeString = PData.GetString("chill");
		
		int cCount = totalCostumes;
		
		// With no saved costumes, index 0 is unlocked and the other 20 are locked.
		if (costumeString == string.Empty || costumeString == null)
		{
			intArray.Add(1);
			for (int i = 1 ; i < cCount ; i++)
			{
				intArray.Add(0);
			}
		}
		else
		{
			// A string shorter than 15 characters is read in an older layout, whose first digit is
			// the active costume; that digit is replaced by 1 before parsing.
			if(costumeString.Length < 15)
			{
				needToGiveBonus = true;
				activeCostume = (int)Char.GetNumericValue(costumeString[0]);
				costumeString = "1" + costumeString.Substring (1);
			}
			else
			{
				activeCostume = PData.GetInt("cx");
			}
			
			if (activeCostume > totalCostumes)
			{
				activeCostume = 0;
			}

			// Index 0 is always unlocked, whatever the string holds. The rest are parsed digit by
			// digit and padded with locked entries up to 21.
			intArray.Add(1);
			
			int val;
			char s;
			for (int i = 1 ; i < costumeString.Length ; i++)
			{
				s = costumeString[i];
				val = (int)Char.GetNumericValue(s);
				intArray.Add(val);
			}
			
			if (costumeString.Length < (cCount))
			{
				for (int i = costumeString.Length ; i < (cCount) ; i++)
				{
					intArray.Add(0);
				}
			}
		}

		// The stored bc flag sets needToGiveBonus last, whatever the costume string suggested.
		needToGiveBonus = !PData.GetBool("bc");
		
		bannerSkipsLeft = PData.GetInt("vamb");
		// Banner skip count: 2 when the bonus flag is set; otherwise 6 whenever the stored count
		// is 0.
		if (needToGiveBonus)
		{
			bannerSkipsLeft = 2;
			PData.SetInt("vamb", bannerSkipsLeft);
		}
		else
		{
			if (bannerSkipsLeft == 0)
			{
				bannerSkipsLeft = 6;
				PData.SetInt("vamb", bannerSkipsLeft);
			}
		}
	}
	
	public void QuitGame()
	{
		if (_adManager != null)
		{
			_adManager.HideBanner();
		}
		
		QuitOrResetGame(false);
	}
	
	public void ResetGame()
	{
		QuitOrResetGame(true);
	}
	
	/// <summary>
	/// Tears down the current session. It saves first while the scores are intact, then kills every
	/// tween and delayed call so nothing fires on objects being reset. It resets all actors and
	/// effects and covers the screen with the black curtain, then either restarts at once or
	/// returns to the title after 0.04 s.
	/// </summary>
	void QuitOrResetGame(bool restart)
	{
		SavePdata();
		
		canShoot = false;
		gameOver = true;
		gamePaused = false;
		
		FSoundManager.Music1Pitch = 1f;
		
		Go.killAllTweens();
		Futile.instance.StopAllDelayedCalls();
		moon.StopFacialAnimation();
		
		if (playerWinScreen != null)
		{
			if (playerWinScreen.container != null)
			{
				titleStage.RemoveChild(playerWinScreen);
			}
			playerWinScreen = null;
		}
		
		playerWinStarted = false;
		interstitialRequested = false;
		
		gameOverBG.isVisible = false;
		
		// Leaving the game-over screen is when an interstitial is requested. interstitialRequested also keeps the
		// moon's music from resuming after a resume.
		if (_gameOverScreen.container != null)
		{
			_gameOverScreen.RemoveFromContainer();
			onGameOverScreen = false;
			interstitialRequested = true;
			
			if (interstitialRequested && _adManager != null)
			{
				_adManager.ShowInt();
			}
		}
		
		clearDummyHat();
		
		moveGoalActive = false;
		waitForEndExpression = false;
		
		FSoundManager.StopAllSounds();
		
		pRocket.ResetRocket();
		moon.StopMoon();
		
		zapBolt1.ResetLightningBolt();
		zapBolt2.ResetLightningBolt();
		boltCluster.ResetBoltCluster();
		boltCluster.isVisible = false;
		
		hiScoreLine.StopUpdate();
		nextGoalLine.StopUpdate();
		
		powerOrb1.DeactivateOrb();
		powerOrb2.DeactivateOrb();
		
		playerInterface.ResetPlayerPanel();
		topPanelStuff.ResetTopPanel();
		
		ResetBackground();
		
		pointsLabelNode.ResetPointsLabel();
		
		additiveParticleSys.KillAllParticles();
		nonadditiveParticleSys.KillAllParticles();
		
		subEnemyFreakout.isVisible = false;
		subEnemyFreakout.scale = 1f;
		
		if (hintMsgStatus == 1)
		{
			playerInterface.RemoveTapToShootMsg();
		}
		
		moon.InitMoonVariables();
		
		curtain.alpha = 1f;
		curtain.isVisible = true;
		titleStage.AddChild(curtain);
		
		// A random costume is re-rolled for every new session.
		if (randomCostumeOn)
		{
			ChooseRandomCostume();
		}
		
		Futile.gamePaused = false;
		Time.timeScale = 1f;
		
		if (restart)
		{
			RestartGame();
		}
		else
		{
			Invoke("GameToTitleTransition", 0.04f);
		}
	} // end QuitOrResetGame()
	
	/// <summary>
	/// Restarts without the title. It makes the same reset as the title path but shows everything
	/// at once, fades the curtain over 0.4 s and returns the moon to game size.
	/// </summary>
	void RestartGame()
	{
		InitVariables();
		
		moon.OpenEyes(false, false);
		
		targetBaseLine.isVisible = true;
		tenPtsLine.isVisible = true;
		powerOrb1.isVisible = true;
		powerOrb2.isVisible = true;
		topPanelStuff.isVisible = true;
		
		Go.to(curtain, 0.4f, fadeCurtain);
		
		if (moon.scale > 1f)
		{
			moon.SwitchToLoresMoon();
			moon.scale = 1f;
		}
		
		// As in TitleToGameTransition, the best-score line shows only when the best lies inside
		// the first goal step.
		if (prevScore <= extralifeInc && prevScore > 0)
		{
			hiScoreLine.isVisible = true;
			hiScoreLineActive = 1;
			hiScoreLine.StartUpdate();
		}
		
		gameOver = false;
		
		BeginGame();
	}
	
	/// <summary>
	/// Every child of dummyHatHolder is cast to DummyHat; in this class, LoseHat is the only place
	/// that adds to it.
	/// </summary>
	void clearDummyHat()
	{
		List<FNode> hats = dummyHatHolder.GetAllChildren();
		int hatCount = hats.Count;
		
		for (int i = hatCount - 1 ; i >= 0 ; i--)
		{
			DummyHat hat = (DummyHat)hats[i];
			hat.StopDummyHat();
		}
	}
	
	/// <summary>
	/// Spawns a falling copy of a hat sprite with the given motion, using the basic shader for some
	/// party and pirate sprites. The lost-hat achievement is skipped during the win sequence.
	/// </summary>
	public void LoseHat (Vector2 hatPos, float hatVelX, float hatVelY, float hatRotation,
							Vector2 anchorPoint, float hatXScale, float hatYScale, string spriteName,
							float rotationDelta, float gravity, float scaleYDelta,
							bool yScaleLoop, float gravityLimit, Color sprColor, bool awardAchievement, bool xFlip)
	{
		DummyHat newDumHat = new DummyHat(spriteName);
		
		if (moon.costumeType == GamePlay.costumeTypes.partyMoon)
		{
			if (spriteName == "pWhistle1" || spriteName == "partyGlasses")
			{
				newDumHat.shader = FShader.Basic;
			}
		}
		else if (moon.costumeType == GamePlay.costumeTypes.pirate)
		{
			if (spriteName == "pirateHat")
			{
				newDumHat.shader = FShader.Basic;
			}
		}
		
		dummyHatHolder.AddChild(newDumHat);
		
		newDumHat.scaleX = hatXScale;
		newDumHat.scaleY = hatYScale;
		
		newDumHat.anchorX = anchorPoint.x;
		newDumHat.anchorY = anchorPoint.y;

		newDumHat.SetPosition(hatPos);	
		newDumHat.rotation = hatRotation;
		newDumHat.flipX = xFlip;
		
		newDumHat.StartDummyHat(hatVelX, hatVelY, rotationDelta, gravity, scaleYDelta, yScaleLoop, gravityLimit, sprColor);
	
		if (!playerWinStarted && awardAchievement)
		{
			PlayKit.SubmitAchievement("ACHIEVEMENT_ID_HAT_LOST"); // Getting ooofed
		}
	
	}
	
	/// <summary>
	/// Win ending timeline: the white curtain fades in over 1.75 s, the scene is reset behind it,
	/// and it fades out over 0.4 s. At 2.3 s WakeFromDream wakes the moon; the line follows 1.15 s
	/// later and the game-over screen at 3.85 s.
	/// </summary>
	public void DreamTransition()
	{
		Futile.instance.StartDelayedCallback(WakeFromDream, 2.3f);
	
		curtain.alpha = 0f;
		curtain.color = Futile.white;
		curtain.isVisible = true;
		titleStage.AddChild(curtain);
		
		if (skipLabel.container != null)
		{
			skipLabel.isVisible = false;
			titleStage.RemoveChild(skipLabel);
		}

		GoTweenChain dreamTransChain = new GoTweenChain();

		dreamTransChain.autoRemoveOnComplete = true;
		
		GoTween flashIn = new GoTween(curtain, 0.4f, fadeOut);

		dreamTransChain.append
			(new GoTween(curtain,1.75f,new GoTweenConfig().fAlpha(1).onComplete(delegate(AbstractGoTween c)
		{
			PrepareToWakeFromDream();
		}))).append(flashIn);
		
		dreamTransChain.play();
	}
	
	/// <summary>
	/// Resets the play scene for the ending: game over is set, the moon and background are reset,
	/// the gameplay lines are hidden, and the moon goes large with its eyes closed.
	/// </summary>
	void PrepareToWakeFromDream()
	{
		SetGameOverState();
		
		moon.InitMoonVariables();
	
		
		ResetBackground();
		
		
		topPanelStuff.isVisible = false;
		
		hiScoreLine.isVisible = false;
		
		tenPtsLine.isVisible = false;
		
		targetBaseLine.isVisible = false;
		
		powerOrb1.isVisible = false;
		powerOrb2.isVisible = false;
		
		nextGoalLine.y = playfieldYOffset + (extralifeInc * pixelsToPointsRatio);
		
		moon.SwitchToHiresMoon();
		
		moon.scale = 2f;
		
		moon.CloseEyes();
	}
	
	void WakeFromDream()
	{
		WakeMoon();
		curtain.alpha = 0f;
		curtain.color = Color.black;
		titleStage.RemoveChild(curtain);
		
		Futile.instance.StartDelayedCallback(TellMoonToDeliverLine,1.15f);
		
		Futile.instance.StartDelayedCallback(ShowGameOver,3.85f);
	}
	
	void TellMoonToDeliverLine()
	{
		moon.DeliverWeirdDreamLine();

		ShowSubtitle();
		
		// After a skip the song was paused; with music on, it resumes from a fixed position.
		if (endSequenceSkipped)
		{
			if (musicOn)
			{
				FSoundManager.Music1PosInSeconds = 167.8f;
				FSoundManager.UnPauseMusic1();
				moon.songPaused = false;
			}
			
			endSequenceSkipped = false;
		}
	}
	
	/// <summary>
	/// Refreshes the coin total only while the game-over screen is showing.
	/// </summary>
	public void UpdateCoinsOnGameOverScreen()
	{
		if (onGameOverScreen)
		{
			_gameOverScreen.UpdateCoinTotal(_tStars);
		}
	}
	
	/// <summary>
	/// Jumps past the win sequence. It cancels delayed calls, removes the win screen, hats and sub
	/// enemies, and resets the scene. A white curtain then fades out between 0.25 s and 0.65 s, and
	/// the moon wakes at 0.75 s.
	/// </summary>
	void SkipEndSequence()
	{
		endSequenceSkipped = true;
		
		if (skipLabel.container != null)
		{
			skipLabel.isVisible = false;
			titleStage.RemoveChild(skipLabel);
		}
		
		FSoundManager.PauseMusic1();
		
		Futile.instance.StopAllDelayedCalls();
		
		playerWinScreen.RemoveListenForUpdate();
		
		additiveParticleSys.KillAllParticles(); // Particles not auto cleared on EndRun() call

		clearDummyHat();

		PrepareToWakeFromDream();
		
		curtain.alpha = 1f;
		curtain.color = Futile.white;
		curtain.isVisible = true;
		titleStage.AddChild(curtain);
		
		pRocket.RemoveAllSubEnemies();
		
		Invoke("WakeFromDream",0.75f);
		
		titleStage.RemoveChild(playerWinScreen);
		playerWinScreen = null;
		
		GoTweenChain skippedDreamChain = new GoTweenChain();
		
		skippedDreamChain.autoRemoveOnComplete = true;
		
		GoTween flashIn = new GoTween(curtain, 0.4f, fadeOut);

		skippedDreamChain
			.appendDelay(0.25f)
				.append(flashIn);
		
		skippedDreamChain.play();

	}
	
	/// <summary>
	/// Shows a subtitle below the moon, changes its text at 0.9 s and removes it at 2.4 s.
	/// </summary>
	void ShowSubtitle()
	{
		subTitle = new FLabel("SmallFontTop","WHOA!");
		subTitle.y = moon.y - (subTitle.textRect.height * 6f);
		titleStage.AddChild(subTitle);		
		
		Futile.instance.StartDelayedCallback(UpdateSubtitle, 0.9f);
		
		Futile.instance.StartDelayedCallback(RemoveSubtitle, 2.4f);
	}
	
	void UpdateSubtitle()
	{
		subTitle.text = "WHAT A WEIRD DREAM!";
	}
	
	void RemoveSubtitle()
	{
		titleStage.RemoveChild(subTitle);
		subTitle = null;
	}
	
	/// <summary>
	/// Final explosion from the moon's centre: rings of 18 flashes 20 degrees apart, 22 smoke puffs
	/// and 28 lines, plus 36 stars in each of three colours. That is 176 particles in total,
	/// against the 180 the additive batch was built with.
	/// </summary>
	public void TriggerFinalExplosion()
	{
		PlayKit.SubmitAchievement("ACHIEVEMENT_ID_FINAL_EXPLOSION"); // Final Explosion finished
		
		pRocket.BlowAwaySubEnemies();
		
		float bangVol;
		if (musicOn)
		{
			bangVol = 0.3f;
		}
		else
		{
			bangVol = 1f;
		}
			
		if (!musicOn)
		{
			FSoundManager.PlaySound("sfx/bolt2", bangVol, 1.25f);
		}
		
		FParticleDefinition bangFlashSprite = new BigBangFlash();
		FParticleDefinition bangLinesSprite = new BigBangLines();
		FParticleDefinition bangSmokeSprite = new BigBangSmoke();

		// Add stars to Explosion
		FParticleDefinition bangStarSprite1 = new BigBangStars();
		bangStarSprite1.flickerSpeed = 2;
		bangStarSprite1.flickerIntensity = 0.25f;
		bangStarSprite1.SetStartColor(0.9f, 0.9f, 1f, 1f);
		bangStarSprite1.SetEndColor(0.5f, 0.5f, 1f, 0.7f);
		bangStarSprite1.endRotation = 600;
		
		FParticleDefinition bangStarSprite2 = new BigBangStars();
		bangStarSprite2.flickerSpeed = 3;
		bangStarSprite2.flickerIntensity = 0.25f;
		bangStarSprite2.SetStartColor(1f, 0.9f, 1f, 1f);
		bangStarSprite2.SetEndColor(1f, 0.5f, 1f, 0.7f);
		bangStarSprite2.endRotation = -600;
		
		FParticleDefinition bangStarSprite3 = new BigBangStars();
		bangStarSprite3.flickerSpeed = 4;
		bangStarSprite3.flickerIntensity = 0.25f;
		bangStarSprite3.SetStartColor(1f, 0.9f, 0.9f, 1f);
		bangStarSprite3.SetEndColor(1f, 0.5f, 0.5f, 0.7f);
		bangStarSprite3.endRotation = 300;
		
		// F A S T
		int bflashCount = 18;
		// Each emission advances the angle, so every group forms an even ring round the moon.
		float bflashAngleDelta = 360f / bflashCount;
		
		bangFlashSprite.x = moon.x;
		bangFlashSprite.y = moon.y;
		for (int i = 0 ; i < bflashCount ; i++)
		{
			additiveParticleSys.AddParticle(bangFlashSprite);
			bangFlashSprite.emitAngle = bangFlashSprite.emitAngle + bflashAngleDelta;
		}

		int basmokeCount = 22;
		float basmokeAngleDelta = 360f / basmokeCount;
		
		bangSmokeSprite.dampeningPercent = 10;
		bangSmokeSprite.accelY = 25;
		bangSmokeSprite.x = moon.x;
		bangSmokeSprite.y = moon.y;
		for (int i = 0 ; i < basmokeCount ; i++)
		{
			additiveParticleSys.AddParticle(bangSmokeSprite);
			bangSmokeSprite.emitAngle = bangSmokeSprite.emitAngle + basmokeAngleDelta;
		}
		
		int balineCount = 28;
		float balineAngleDelta = 360f / balineCount;
		
		bangLinesSprite.x = moon.x;
		bangLinesSprite.y = moon.y;
		for (int i = 0 ; i < balineCount ; i++)
		{
			additiveParticleSys.AddParticle(bangLinesSprite);
			bangLinesSprite.emitAngle = bangLinesSprite.emitAngle + balineAngleDelta;
		}
			
		// Starbursts
		bangStarSprite1.x = moon.x;
		bangStarSprite1.y = moon.y;

		bangStarSprite2.x = moon.x;
		bangStarSprite2.y = moon.y;
		
		bangStarSprite3.x = moon.x;
		bangStarSprite3.y = moon.y;
		
		int starCount = 36;
		for (int i = 0 ; i < starCount ; i++)
		{
			additiveParticleSys.AddParticle(bangStarSprite1);
			additiveParticleSys.AddParticle(bangStarSprite2);
			additiveParticleSys.AddParticle(bangStarSprite3);
		}
	}
	
	/// <summary>
	/// Hides the gameplay lines and the game-over panel and centres the moon under the panel for a
	/// share snapshot; CleanUpShareShot reverses it.
	/// </summary>
	public void PrepareShareShot()
	{
		gameOverBG.isVisible = false;

		targetBaseLine.isVisible = false;
		nextGoalLine.isVisible = false;
		powerOrb1.isVisible = false;
		powerOrb2.isVisible = false;
		tenPtsLine.isVisible = false;
		
		if (hiScoreLineActive == 1)
		{
			hiScoreLine.isVisible = false;
		}
		
		moon.x = 0f;
		moon.y = _gameOverScreen.gameOverBGYPos - (_gameOverScreen.contentSize.y * 0.52f);
		moon.scale = 1f;
	}
	
	/// <summary>
	/// Restores everything PrepareShareShot hid, plus the top and player panels. After a win the
	/// moon goes back to its large form.
	/// </summary>
	public void CleanUpShareShot()
	{
		gameOverBG.isVisible = true;
		
		targetBaseLine.isVisible = true;
		nextGoalLine.isVisible = true;
		powerOrb1.isVisible = true;
		powerOrb2.isVisible = true;
		tenPtsLine.isVisible = true;
		
		topPanelStuff.isVisible = true;
		
		if (hiScoreLineActive == 1)
		{
			hiScoreLine.isVisible = true;
		}
	
		playerInterface.isVisible = true;
		
		if (playerWinStarted)
		{
			moon.SwitchToHiresMoon();
			moon.scale = 2f;
		}
		
		moon.ReleaseSnapshot();
	}
	
	/// <summary>
	/// Lets callers without a MonoBehaviour release a texture through Unity's Destroy.
	/// </summary>
	public void DestroyTexture2d(Texture2D target)
	{
		Destroy(target);
	}
}
