/*
 * Runs a full-screen costume picker: the constructor builds a carousel of 22 CostumePreview
 * entries (a random slot, then one per costume), a coin counter, an unlock/play button and, when
 * allowed, a rewarded-video button, then starts a staged reveal (RevealMenuPt1, then
 * RevealMenuPt2, then PopIn) that only at the end enables touch and the per-frame UpdateLoop.
 * Drags and coasting all go through SlideCostumesByXDist, which rescales previews by their
 * distance from x = 0 and calls DisplayInfoForCostume whenever a new preview grows past 0.85
 * scale, making it currentCostume and setting validSelection and the button state. Tapping the
 * centered preview or the play button applies the costume through GamePlay and closes the menu;
 * tapping the unlock button spends tStars instead. A finished video, or the one-time coin bonus
 * screen, credits tStars at once and then animates rVal coins into the counter, with CoinEnd
 * counting each arrival.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CostumeSelector : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
  private GamePlay sharedGamePlay;
  /// <summary>
  /// True when the displayed costume can be worn (unlocked, no costume or random); decides whether
  /// a tap selects it or the button tries to buy it, and whether BackPressed applies or cancels.
  /// </summary>
  private bool validSelection = true;
  private float screenWidth;
  private float screenHeight;
  /// <summary>
  /// Moon hit count read once at construction; GetUnlockInfoForCostume subtracts it from each
  /// costume's hit threshold.
  /// </summary>
  private int hTally;
  private bool isTouching = false;
  /// <summary>
  /// Lowest speed Decelerate lets the carousel coast at, so it keeps moving until a preview snaps
  /// to centre; touch handling switches it between 5 and 10.
  /// </summary>
  private float minAutoSpeed = 5.0f;
  private FSprite curtain;
  private Vector2 menuBGSize;
  private GUIPanel backdrop;
  private FLabel costumesTitleBase;
  private FLabel costumesTitle;
  private Vector2 lastTouchPos;
  private float totalXMovement;
  private float halfWidth;
  private Boolean startedVideo;
  private Boolean vidIsPlaying;
  private Boolean vCompleted;
  /// <summary>
  /// Number of coins a reward grants and animates; ShowCoinExplanation raises it to 150 and CoinEnd
  /// puts it back to 40 once that bonus has landed.
  /// </summary>
  private int rVal = 40;
  /// <summary>
  /// Seconds that must pass since sharedGamePlay.lastVidTimestamp before the video button may be
  /// offered again.
  /// </summary>
  private float vidCoolDown = 15.0f;
  /// <summary>
  /// Whether the random slot is shown and counts as the carousel's left end.
  /// </summary>
  private bool randomAvailable;

  /// <summary>
  /// Only compared against cLocked.Count for the warning log in the constructor.
  /// </summary>
  private int totalCostumes = 20;
    

  /// <summary>
  /// Costume whose details are on screen; DisplayInfoForCostume sets it and RemoveMenu hands it to
  /// ChangeCostume.
  /// </summary>
  private GamePlay.costumeTypes currentCostume;
  /// <summary>
  /// Indices into cLocked of the rightmost and leftmost costumes in state 2 (other than the
  /// starting one); 0 means none was found, and the arrows look them up at cList[index + 1].
  /// </summary>
  private int rightmostNewCostume = 0;
  private int leftmostNewCostume = 0;

  /// <summary>
  /// Previews are kept in named fields as well as in cList because SlideCostumesByXDist uses
  /// costRand, cost0 and cost20 as the carousel's ends.
  /// </summary>
  private CostumePreview costRand;
  private CostumePreview cost0;
  private CostumePreview cost1;
  private CostumePreview cost2;
  private CostumePreview cost3;
  private CostumePreview cost4;
  private CostumePreview cost5;
  private CostumePreview cost6;
  private CostumePreview cost7;
  private CostumePreview cost8;
  private CostumePreview cost9;
  private CostumePreview cost10;
  private CostumePreview cost11;
  private CostumePreview cost12;
  private CostumePreview cost13;
  private CostumePreview cost14;
  private CostumePreview cost15;
  private CostumePreview cost16;
  private CostumePreview cost17;
  private CostumePreview cost18;
  private CostumePreview cost19;
  private CostumePreview cost20;
 

  /// <summary>
  /// How far past x = 0 the end previews may be dragged (30 px either way).
  /// </summary>
  private float slideLowerLimit = -30;
  private float slideUpperLimit = 30;
  /// <summary>
  /// Tap area around the centred preview; a tap inside it selects or rejects the current costume.
  /// </summary>
  private Rect moonBoundingBox;
  /// <summary>
  /// Preview y is yPos + yOffset * scale, so smaller side previews sit lower than the centred one.
  /// </summary>
  private float yPos = -26;
  private float yOffset = 62;
  /// <summary>
  /// Index 0 is the random preview and index n + 1 holds costume n, so every costume ID is looked
  /// up as cList[id + 1].
  /// </summary>
  private CostumePreview[] cList;
    

  private FSprite newArrowLeft;
  private FSprite newArrowRight;
  private FLabel costumeName;
  private FLabel unlockInfo;
  private float unlockInfoYPos;
  /// <summary>
  /// While true, UpdateLoop calls Decelerate every frame to coast the carousel.
  /// </summary>
  private bool decelerateActive = false;
  /// <summary>
  /// Carousel movement per frame: set from drag deltas, tap nudges or snap direction, then damped
  /// by Decelerate.
  /// </summary>
  private float xVel;
  private int currentInfoCostumeID;
  private GoTweenConfig fadeIn;
  /// <summary>
  /// Per-costume state from GetArray: 0 is locked and drawn black, 1 is unlocked, 2 is unlocked and
  /// flagged new (it gets the new indicator, and showing it turns it into 1).
  /// </summary>
  private List<int> cLocked;
  /// <summary>
  /// Bottom edge of the backdrop; touches at or below it are not treated as carousel drags.
  /// </summary>
  private float selectorBottomY;

  private FLabel coinTotalTop;
  private FLabel coinTotalBase;
  private FSprite coinSpr;

  private GUIPanel unlockButton;
  private FLabel unlockLabel;
  private FLabel costumeCostLabel;
  private FSprite unlockButtonCoin;
  private FSprite playSymbol;
  private Color unlockButtonUnlock;
  private Color unlockButtonGrey;
  private Color unlockButtonPlay;
  private GUIPanel watchVidButton;
  private FLabel getCoinsLabel;
  private FSprite getCoinsSprite;
  private FSprite playMovieSpr;
  private bool wasMusicPlaying = false;
  /// <summary>
  /// One price shared by every locked costume.
  /// </summary>
  private int costumeCost;
  /// <summary>
  /// Set while the button reads "NOT ENOUGH COINS!", so the next locked costume or a coin reward
  /// restores the price text.
  /// </summary>
  private bool resetUnlockButtonText = false;
  /// <summary>
  /// Captured once in the constructor after the button is scaled to 0.7, and used for every later
  /// hit test.
  /// </summary>
  private Rect unlockButtonRect;
  private FParticleSystem pSystem;
  private FParticleDefinition sparks1;

  private FContainer coinHolder = null;
  /// <summary>
  /// While true, UpdateLoop moves the bursting reward coins in coinHolder.
  /// </summary>
  private bool coinCollectActive = false;
  /// <summary>
  /// Value shown on the counter while coins fly in; Yippee sets it to the balance before the reward
  /// and CoinEnd adds one per arriving coin.
  /// </summary>
  private int origCTotal;
  /// <summary>
  /// Yippee sets -1 to mean no coin has settled yet; the first coin to settle plays the swoosh once
  /// and resets it to 0, then CoinEnd counts arrivals up to rVal.
  /// </summary>
  private int numCoinsApplied;
  private GoTweenConfig coinApplied;
  private GoTweenConfig coinAppliedCoinTotalTop;
  private GoTweenConfig coinAppliedCoinTotalBase;
  private Boolean vidButtonOn;
  private Rect vidButtonRect;
  /// <summary>
  /// Locked costumes counted in the constructor (the starting costume is never counted); used only
  /// to decide whether to offer a video.
  /// </summary>
  private int numberOfLockedCostumes = 0;
  /// <summary>
  /// True while the first-time coin bonus screen is up or its coins are still landing; touch
  /// handling ignores everything except the bonus button meanwhile.
  /// </summary>
  private bool explanationActive = false;
  private Rect bonusButtonRect;
  private FContainer explanationScreen = null;


  public CostumeSelector()
  {
    screenWidth = Futile.screen.width;
    screenHeight = Futile.screen.height;
    halfWidth = screenWidth * 0.5f;

    sharedGamePlay = GamePlay.sharedGamePlay;

    // Price and hit tally are read once, so changes made elsewhere while the menu is open are not
    // seen here.
    costumeCost = sharedGamePlay.GetCCost();
    hTally = sharedGamePlay.AccessMoon().hitTally;

		// The random slot is offered only when fewer than totalCostumes costumes are locked; with
		// all 20 locked it stays hidden.
		if (sharedGamePlay.totalLockedCostumes < totalCostumes) {
      randomAvailable = true;
    }
    else {
      randomAvailable = false;
    }
	
    slideLowerLimit = -30;
    slideUpperLimit = 30;

    if (sharedGamePlay.randomCostumeOn == true)
    {
      currentCostume = GamePlay.costumeTypes.randomCostume;
    }
    else
    {
      currentCostume = sharedGamePlay.AccessMoon().costumeType;
    }

    // Shared config fading a target to alpha 1, reused for several labels during the reveal.
    fadeIn = new GoTweenConfig().floatProp("alpha", 1.0f, false);

    if (sharedGamePlay.needToGiveBonus == true)
    {
      explanationActive = true;
    }

    // Full-screen tint, 8 px larger than the screen so no edge shows; RevealMenuPt1 fades it to
    // 0.9.
    curtain = new FSprite(Futile.whiteElement);
    curtain.color = GamePlay.bgColor;
    curtain.alpha = 0.0f;
    curtain.width = screenWidth + 8;
    curtain.height = screenHeight + 8;
    AddChild(curtain);

    // Backdrop is 1.25 times the screen width and 260 tall, centred at y = 20; scaleY starts at 0
    // so the reveal can stretch it open.
    menuBGSize = new Vector2(screenWidth * 1.25f, 260);
    backdrop = new GUIPanel(menuBGSize, GamePlay.colRedTextBase, new Color(0.196f, 0.157f, 0.549f, 0.471f), false);
    backdrop.y = 20.0f;
    
    backdrop.scaleY = 0;
    AddChild(backdrop);

    costumesTitleBase = new FLabel("HeaderFontBase", "COSTUMES");
    costumesTitleBase.y = backdrop.y + (menuBGSize.y * 0.6f);
    costumesTitleBase.color = GamePlay.colRedTextBase;
    costumesTitleBase.alpha = 0.0f;

    costumesTitle = new FLabel("HeaderFontTop", "COSTUMES");
    costumesTitle.color = GamePlay.colRedTextTop;
    costumesTitle.shader = FShader.Additive;
    costumesTitle.alpha = 0.0f;
    // Title is a base label plus an additive top label raised by 3% of its text height for a
    // layered look.
    costumesTitle.y = costumesTitleBase.y + (costumesTitleBase.textRect.height * 0.03f);

    // Counter starts 150 px left of its final spot; RevealMenuPt2 slides it 150 to the right.
    coinSpr = new FSprite("moonyCoin");
    float cWidth = coinSpr.textureRect.width * 0.65f;
    coinSpr.x = cWidth - 150 - (screenWidth * 0.5f);
    coinSpr.y = (screenHeight * 0.5f) - cWidth;

    // This local holds the current balance for the counter text and the video check below.
    int origCTotal = sharedGamePlay.tStars;
    string coinText = origCTotal.ToString();

    coinTotalTop = new FLabel("SmallFontTop", coinText);
    coinTotalBase = new FLabel("SmallFontBase", coinText);

    coinTotalTop.scale = 1.25f;
    coinTotalBase.scale = 1.25f;


    coinTotalTop.color = GamePlay.colGoldTextTop;
    coinTotalBase.color = GamePlay.colGoldTextBase;
    coinTotalTop.shader = FShader.Additive;
    coinTotalTop.alpha = 0.75f;


    coinTotalBase.SetAnchor(0.0f, 0.35f);
    coinTotalTop.SetAnchor(coinTotalBase.GetAnchor()); 
    float coinFontShift = coinTotalTop.textRect.height * 0.04f;
    coinTotalTop.x = coinSpr.x + cWidth;
    coinTotalTop.y = coinSpr.y;
    coinTotalBase.x = coinTotalTop.x;
    coinTotalBase.y = coinTotalTop.y - coinFontShift;
  
    // With the backdrop at y = 20 and 260 tall, this is 20 - 130 = -110.
    selectorBottomY = backdrop.y - (menuBGSize.y * 0.5f);

    cLocked = sharedGamePlay.GetArray();

		cList = new CostumePreview[22];

		costRand = new CostumePreview (GamePlay.costumeTypes.randomCostume);
		cost0 = new CostumePreview (GamePlay.costumeTypes.noCostume);
		cost1 = new CostumePreview (GamePlay.costumeTypes.villain);
		cost2 = new CostumePreview (GamePlay.costumeTypes.cat);
		cost3 = new CostumePreview (GamePlay.costumeTypes.king);
		cost4 = new CostumePreview (GamePlay.costumeTypes.hilda);
		cost5 = new CostumePreview (GamePlay.costumeTypes.wolf);
		cost6 = new CostumePreview (GamePlay.costumeTypes.bat);
		cost7 = new CostumePreview (GamePlay.costumeTypes.cool);
		cost8 = new CostumePreview (GamePlay.costumeTypes.monster);
		cost9 = new CostumePreview (GamePlay.costumeTypes.onion);
		cost10 = new CostumePreview (GamePlay.costumeTypes.pirate);
		cost11 = new CostumePreview (GamePlay.costumeTypes.octopus);
		cost12 = new CostumePreview (GamePlay.costumeTypes.saturn);
		cost13 = new CostumePreview (GamePlay.costumeTypes.alien);
		cost14 = new CostumePreview (GamePlay.costumeTypes.daisy);
		cost15 = new CostumePreview (GamePlay.costumeTypes.wiggy);
		cost16 = new CostumePreview (GamePlay.costumeTypes.monkeyKing);
		cost17 = new CostumePreview (GamePlay.costumeTypes.koala);
		cost18 = new CostumePreview (GamePlay.costumeTypes.bee);
		cost19 = new CostumePreview (GamePlay.costumeTypes.partyMoon);
		cost20 = new CostumePreview (GamePlay.costumeTypes.cactus);

		// Horizontal spacing between neighbouring previews.
		float costLength = 110f;


		AddChild (costRand);
		AddChild (cost0);
		AddChild (cost1);
		AddChild (cost2);
		AddChild (cost3);
		AddChild (cost4);
		AddChild (cost5);
		AddChild (cost6);
		AddChild (cost7);
		AddChild (cost8);
		AddChild (cost9);
		AddChild (cost10);
		AddChild (cost11);
		AddChild (cost12);
		AddChild (cost13);
		AddChild (cost14);
		AddChild (cost15);
		AddChild (cost16);
		AddChild (cost17);
		AddChild (cost18);
		AddChild (cost19);
		AddChild (cost20);

		cList [0] = costRand;
		cList [1] = cost0;
		cList [2] = cost1;
		cList [3] = cost2;
		cList [4] = cost3;
		cList [5] = cost4;
		cList [6] = cost5;
		cList [7] = cost6;
		cList [8] = cost7;
		cList [9] = cost8;
		cList [10] = cost9;
		cList [11] = cost10;
		cList [12] = cost11;
		cList [13] = cost12;
		cList [14] = cost13;
		cList [15] = cost14;
		cList [16] = cost15;
		cList [17] = cost16;
		cList [18] = cost17;
		cList [19] = cost18;
		cList [20] = cost19;
		cList [21] = cost20;

		// Marks the random preview so SlideCostumesByXDist can keep it hidden when random is
		// unavailable.
		costRand.tag = -1;


    yPos = -26.0f;
    yOffset = 62f;

    // Rect(x, y, w, h) gives x from -50 to 50 and y from 62 - 50 - 26 = -14 to 86, around where
    // the centred preview sits.
    float moonBoxHalf = 50f;
    moonBoundingBox = new Rect(-moonBoxHalf, yOffset - moonBoxHalf + yPos, moonBoxHalf * 2, moonBoxHalf * 2);

		float startX;

    // Lays out the row so the current costume lands at x = 0: for costume 3, cost0 starts at -330
    // and cost3 at 0; for random, cost0 starts at 110 and costRand, placed one slot left of it, at
    // 0.
    if (currentCostume == GamePlay.costumeTypes.randomCostume)
    {
			startX = costLength;
    }
    else
    {
			startX = 0 - ((int)currentCostume * costLength);
    }

    // Only a log; the loop still walks every cLocked entry and reads cList[h + 1].
    if (totalCostumes + 1 < cLocked.Count)
    {
      Debug.Log("OI! DON'T FORGET TO CHANGE TOTALCOSTUMES");
    }

    // Sets each costume preview's position, size and shade; cList[h + 1] is the preview for
    // cLocked[h].
    for (int h = 0; h < cLocked.Count; h++)
    {
			CostumePreview cHolder = cList [h + 1];

      cHolder.x = startX;

      startX += costLength;

      // Side previews start at 0.7 scale; when random is current, no h matches, so every costume
      // preview takes this branch.
      if (h != (int)currentCostume)
      {
        cHolder.scale = 0.7f;

        int cState = cLocked[h];

        // Index 0 is "no costume" and is never drawn as locked; any other state 0 is drawn black
        // and counted toward the video check.
        if (h > 0 && cState == 0)
        {
          cHolder.brightness = 0;
          numberOfLockedCostumes++;
        }
        else
        {
          cHolder.brightness = 0.625f;

          // New costumes widen the leftmost/rightmost range the arrows point to; no costume never
          // shows the new indicator.
          if (cState == 2)
          {
            rightmostNewCostume = h;

            if (leftmostNewCostume == 0)
            {
              leftmostNewCostume = h;
            }

            if (h != 0)
            {
              cHolder.ActivateNewIndicator();
            }
          }
        }
      }
      else
      {
        // The starting preview is full size and bright and sorts above its neighbours.
        cHolder.brightness = 1.0f;
        cHolder.scale = 1.0f;
		cHolder.sortZ = 2.0f;
        shouldSortByZ = true;
      }

      cHolder.y = yPos + (yOffset * cHolder.scale);

      // Hidden until PopIn scales it in.
      cHolder.isVisible = false;
    }


    // The random preview is styled after the loop, one slot left of cost0.
    costRand.isVisible = false;

    if (currentCostume != GamePlay.costumeTypes.randomCostume)
    {
		costRand.scale = 0.7f;
		costRand.brightness = 0.625f;
    }
    else
    {
		costRand.scale = 1.0f;
		costRand.brightness = 1.0f;

		costRand.sortZ = 2.0f;
        shouldSortByZ = true;
    }

    costRand.x = cost0.x - costLength;
    costRand.y = yPos + (yOffset * costRand.scale);

    AddChild(coinTotalBase);

    costumeName = new FLabel("HeaderFontTop", "NO COSTUME");
    costumeName.scale = 0.75f;

    // Costume name sits at the top edge of the backdrop.
    costumeName.y = backdrop.y + (menuBGSize.y * 0.5f) - (costumeName.textRect.height * 0.5f);
    costumeName.alpha = 0;

    AddChild(costumeName);

    // Two blank lines so textRect gives a two-line height when computing unlockInfoYPos.
    unlockInfo = new FLabel("SmallFontTop", " \n ");

    unlockInfoYPos = backdrop.y - (menuBGSize.y * 0.5f) + (unlockInfo.textRect.height * 0.95f);
    unlockInfo.alpha = 0;

    AddChild(unlockInfo);
    AddChild(costumesTitleBase);

    AddChild(costumesTitle);
    AddChild(coinTotalTop);

    float coinSize = coinSpr.textureRect.width;

    unlockButtonUnlock = new Color(0.8f, 0.57f, 0.875f);
    unlockButtonGrey = new Color(0.5f, 0.5f, 0.6f);
    unlockButtonPlay = new Color(0.37f, 0.58f, 0.42f);

    unlockLabel = new FLabel("HeaderFontTop", "UNLOCK NOW");
    costumeCostLabel = new FLabel("HeaderFontTop", costumeCost.ToString());
    unlockButtonCoin = new FSprite(coinSpr.element);

    unlockLabel.scale = 0.75f;
    costumeCostLabel.scale = 0.75f;
    unlockButtonCoin.scale = 1;

    // buttonWidth cancels out below: the price label lands at half its own scaled width minus 12,
    // and the coin at minus half its width minus 16.
    float buttonWidth = costumeCostLabel.textRect.width * costumeCostLabel.scale  + (coinSize * unlockButtonCoin.scale);

    unlockLabel.anchorY = -0.1f;
    costumeCostLabel.anchorY = 0.8f;

    costumeCostLabel.x = buttonWidth * 0.5f * ( (costumeCostLabel.textRect.width * costumeCostLabel.scale) / buttonWidth) - 12;
    unlockButtonCoin.x = buttonWidth * -0.5f * ( (coinSize * unlockButtonCoin.scale) / buttonWidth ) - 16;
    unlockButtonCoin.y = coinSize * -0.45f;
    unlockLabel.shader = FShader.Additive;
    costumeCostLabel.shader = FShader.Additive;
    unlockLabel.alpha = 0.6f;
    costumeCostLabel.alpha = 0.6f;

    playSymbol = new FSprite("symbolPlay");

    // Button size comes from the "UNLOCK NOW" text so both button states fit.
    unlockButton = new GUIPanel(new Vector2(unlockLabel.textRect.width * 0.85f, unlockLabel.textRect.height * 1.65f), unlockButtonUnlock);
    unlockButton.y = unlockInfoYPos - (unlockButton.guiPanelSize.y * 1.15f);
    unlockButton.scale = 0.7f;
    unlockButton.AddChild(unlockLabel);
    unlockButton.AddChild(costumeCostLabel);
    unlockButton.AddChild(unlockButtonCoin);
    unlockButton.AddChild(playSymbol);

    AddChild(unlockButton);

    // Starts in the play state; DisplayInfoForCostume at the end switches to the price if the
    // starting costume is locked.
    SetButtonLocked(false);
    unlockButton.isVisible = false;
    unlockButtonRect = unlockButton.GetBoundingBox();

    vidButtonOn = false;
    // A video is offered only after the cooldown, when the balance can't buy every locked costume
    // (3 locked at 100 each needs fewer than 300 coins), and when an ad is ready; otherwise an ad
    // is requested for a later visit.
    if (Time.time - sharedGamePlay.lastVidTimestamp > vidCoolDown)
    {
      if (origCTotal < numberOfLockedCostumes * costumeCost)
      {
        AdManager tAdMan = sharedGamePlay.AccessAM();
        if (tAdMan != null)
        {
          if (tAdMan.IsRWVidReady())
          {
            vidButtonOn = true;
          }
          else
          {
            tAdMan.RequestRWVid();
          }
        }
      }
    }

    // The bonus screen reuses the watchVidButton field for its own button, so the video button is
    // not built then.
    if (explanationActive)
    {
      vidButtonOn = false;
    }

    if (vidButtonOn == true)
    {
      watchVidButton = new GUIPanel(unlockButton.guiPanelSize, new Color(0.41f, 0.71f, 0.85f));

      getCoinsLabel = new FLabel("HeaderFontTop", "+ " + rVal);
      getCoinsLabel.scale = 0.85f;

      getCoinsSprite = new FSprite(unlockButtonCoin.element);
      getCoinsSprite.scale = 1.5f;

      getCoinsLabel.x = coinSize * -0.22f;

      getCoinsLabel.alpha = 0.6f;
      getCoinsLabel.anchorY = 0.4f;
      getCoinsLabel.shader = FShader.Additive;

      getCoinsSprite.x = -coinSize * 2.25f;

      watchVidButton.AddChild(getCoinsLabel);
      watchVidButton.AddChild(getCoinsSprite);

      watchVidButton.y = unlockButton.y - (watchVidButton.guiPanelSize.y * 0.84f);
      watchVidButton.scale = unlockButton.scale;

      playMovieSpr = new FSprite("symbolPlayMovie");
      playMovieSpr.x = (watchVidButton.guiPanelSize.x * 0.5f) - (playMovieSpr.textureRect.width * 0.75f);
      watchVidButton.AddChild(playMovieSpr);

      watchVidButton.isVisible = false;

      AddChild(watchVidButton);

      vidButtonRect = watchVidButton.GetBoundingBox();

      // The target x is coinSpr.x + 150 because the counter coin still sits 150 px left of where
      // RevealMenuPt2 slides it; each coin calls CoinEnd when it arrives.
      coinApplied = new GoTweenConfig().vector2Prop("position", new Vector2(coinSpr.x + 150, coinSpr.y)).floatProp("scale", 0.75f).onComplete(c => CoinEnd()).setEaseType(GoEaseType.QuadIn);
      coinAppliedCoinTotalTop = new GoTweenConfig().floatProp("scale", 1.85f).floatProp("alpha", 1).setIterations(2, GoLoopType.PingPong);
      coinAppliedCoinTotalBase = new GoTweenConfig().floatProp("scale", 1.85f).setIterations(2, GoLoopType.PingPong);
    }
    else
    {
      // An empty rect so the video button hit test never matches.
      Vector2 nullRect = new Vector2(0, 0);
      vidButtonRect = new Rect(nullRect, nullRect);
    }

    // The right arrow is the left-arrow art flipped, placed two widths in from the right edge; the
    // left arrow mirrors its x.
    newArrowRight = new FSprite("leftTextArrow");
    newArrowRight.flipX = true;

		newArrowRight.x = halfWidth - newArrowRight.textureRect.width * 2;

    newArrowRight.y = selectorBottomY + (newArrowRight.textureRect.height * 1.25f);
    newArrowRight.anchorX = 1;
    Color arrowCol = new Color(0.686f, 0.686f, 1.0f);
    newArrowRight.color = arrowCol;
    newArrowRight.scale = 0.85f;
    newArrowRight.alpha = 0;

		newArrowLeft = new FSprite (newArrowRight.element);
		newArrowLeft.x = -newArrowRight.x;

    newArrowLeft.y = newArrowRight.y;
    newArrowLeft.anchorX = 1;
    newArrowLeft.color = arrowCol;
    newArrowLeft.scale = 0.85f;
    newArrowLeft.alpha = 0;


		AddChild (newArrowRight);
		AddChild (newArrowLeft);


    float arrowSpan = newArrowRight.textureRect.width * 0.75f;

		// The right arrow shows, and bobs by 0.75 of its width forever, only when the rightmost
		// new costume starts off-screen to the right.
		if (cList [rightmostNewCostume + 1].x > halfWidth)
		{
			newArrowRight.isVisible = true;
			Go.to (newArrowRight, 0.2f, new GoTweenConfig ().floatProp ("x", newArrowRight.x + arrowSpan).setIterations (-1, GoLoopType.PingPong));
		} else
		{
			newArrowRight.isVisible = false;
		}

		// The left arrow also needs a new costume to have been found, since 0 means none.
		if (leftmostNewCostume != 0 && cList [leftmostNewCostume + 1].x < -halfWidth)
		{
			newArrowLeft.isVisible = true;
			Go.to (newArrowLeft, 0.2f, new GoTweenConfig ().floatProp ("x", newArrowLeft.x - arrowSpan).setIterations (-1, GoLoopType.PingPong));
		} else
		{
			newArrowLeft.isVisible = false;
		}

    pSystem = null;
    sparks1 = null;

    // Reward coins fly in a container at sortZ 100, just under the counter coin at 101.
    coinHolder = new FContainer();
    coinHolder.sortZ = 100;

    coinSpr.sortZ = 101;

    AddChild(coinHolder);
    AddChild(coinSpr);

    // Fills in the name, unlock text and button for the starting costume.
    DisplayInfoForCostume(currentCostume);

    RevealMenuPt1();
  }

  /// <summary>
  /// Switches the button between its price state (purple when affordable, grey and dimmed when not)
  /// and its green play state; callers check playSymbol.isVisible to tell which state it is in.
  /// </summary>
  private void SetButtonLocked(bool locked)
  {
    if (locked)
    {
      playSymbol.isVisible = false;
      costumeCostLabel.isVisible = true;
      unlockLabel.isVisible = true;
      unlockButtonCoin.isVisible = true;

      if (sharedGamePlay.tStars >= costumeCost)
      {
        unlockLabel.alpha = 0.6f;
        costumeCostLabel.alpha = 0.6f;
        unlockButton.ChangeFillColor(unlockButtonUnlock);
        unlockButtonCoin.alpha = 1.0f;
      }
      else
      {
        unlockLabel.alpha = 0.35f;
        costumeCostLabel.alpha = 0.35f;
        unlockButtonCoin.alpha = 0.6f;
        unlockButton.ChangeFillColor(unlockButtonGrey);
      }
    }
    else
    {
      unlockLabel.isVisible = false;
      costumeCostLabel.isVisible = false;
      unlockButtonCoin.isVisible = false;
      playSymbol.isVisible = true;
      unlockButton.ChangeFillColor(unlockButtonPlay);
    }
  }

  /// <summary>
  /// Ignored while a video is running; otherwise applies the shown costume if usable, or closes
  /// without change.
  /// </summary>
  public void BackPressed()
  {
    if (startedVideo == true)
    {
      return;
    }

    if (validSelection == true)
    {
      RemoveMenu(false);
    }
    else
    {
      RemoveMenu(true);
    }
  }

  /// <summary>
  /// The 0.15 s wait before part two matches the backdrop's opening tween.
  /// </summary>
  private void RevealMenuPt1()
  {
    Go.to(curtain, 0.1f, new GoTweenConfig().floatProp("alpha", 0.9f));
    Go.to(backdrop, 0.15f, new GoTweenConfig().floatProp("scaleY", 1.0f));
    Futile.instance.StartDelayedCallback(RevealMenuPt2, 0.15f);
  }

  private void RevealMenuPt2()
  {
    Go.to(costumesTitle, 0.15f, new GoTweenConfig().floatProp("alpha", GamePlay.textTopOpac));
    Go.to(costumesTitleBase, 0.15f, fadeIn);

    // Relative move of +150, bringing the counter from its start spot to its final place.
    GoTweenConfig coinSlideIn = new GoTweenConfig().floatProp("x", 150, true);

    Go.to(coinSpr, 0.15f, coinSlideIn);
    Go.to(coinTotalTop, 0.15f, coinSlideIn);
    Go.to(coinTotalBase, 0.15f, coinSlideIn);

    // Opens the button from scaleY 0 back to its set scale; the video button shares that scale, so
    // the same config serves both.
    float targetSc = unlockButton.scaleY;
    unlockButton.scaleY = 0;
    unlockButton.isVisible = true;

    GoTweenConfig buttonOpen = new GoTweenConfig().floatProp("scaleY", targetSc);
    Go.to(unlockButton, 0.1f, buttonOpen);

    if (vidButtonOn == true)
    {
      watchVidButton.scaleY = 0;
      watchVidButton.isVisible = true;

      Go.to(watchVidButton, 0.1f, buttonOpen);
    }

    PopIn();
  }

  /// <summary>
  /// Scales each preview in from 0 with a 0.01 s stagger, skipping the random slot when
  /// unavailable; touch and the update loop start only after this, so nothing reacts during the
  /// reveal.
  /// </summary>
  private void PopIn()
  {
    float popTime = 0.1f;
    float popDelay = 0.0f;

    int aLen = cList.Length;
    int startInt;

    if (randomAvailable == true)
    {
      startInt = 0;
    }
    else
    {
      startInt = 1;
    }

	for (int i = startInt; i < aLen; i++)
	{
		CostumePreview cTarget = cList [i];

		float targetSc = cTarget.scale;
		cTarget.scale = 0;
		cTarget.isVisible = true;
		Go.to (cTarget, popTime, new GoTweenConfig ().setDelay (popDelay).floatProp ("scale", targetSc).onComplete (c => { cTarget.isVisible = true; }));

		popDelay += 0.01f;
	}

    Go.to(costumeName, 0.15f, fadeIn);
    Go.to(unlockInfo, 0.15f, fadeIn);

    if (newArrowRight.isVisible)
    {
      Go.to(newArrowRight, 0.15f, fadeIn);
    }
    if (newArrowLeft.isVisible)
    {
      Go.to(newArrowLeft, 0.15f, fadeIn);
    }

    if (explanationActive == true)
    {
      ShowCoinExplanation();
    }
    else
    {
      // With no bonus screen the rect is empty, so HandleSingleTouchBegan's bonus check can't
      // match.
      bonusButtonRect = new Rect(0, 0, 0, 0);
    }

    EnableSingleTouch ();
    ListenForUpdate (UpdateLoop);
  }

  /// <summary>
  /// Makes cType current and updates name, unlock text, validSelection and the button; ID above 0
  /// is a costume, -1 is random, and anything else is shown as no costume.
  /// </summary>
  private void DisplayInfoForCostume(GamePlay.costumeTypes cType)
  {
    currentInfoCostumeID = (int)cType;
    currentCostume = cType;

    FSoundManager.PlaySound("sfx/pop", 0.9f, 0.5f);
    // Stops any "UNLOCKED!" bounce and resets its y first, so repeated displays don't drift.
    Go.killAllTweensWithTarget(unlockInfo);
    unlockInfo.y = unlockInfoYPos;

    if (currentInfoCostumeID > 0)
    {
      int costumeState = cLocked[(int)cType];
      costumeName.text = GetNameForCostume(cType);

      // Locked: shows how to earn it and switches the button to the price, restoring the price
      // text if "NOT ENOUGH COINS!" was showing.
      if (costumeState == 0)
      {
        unlockInfo.scale = 0.8f;
        unlockInfo.text = GetUnlockInfoForCostume(cType);
        validSelection = false;

        if (playSymbol.isVisible)
        {
          SetButtonLocked(true);
        }

        if (resetUnlockButtonText == true)
        {
          unlockLabel.text = "UNLOCK NOW";
          costumeCostLabel.text = costumeCost.ToString();
          costumeCostLabel.x = unlockButtonCoin.textureRect.width * 0.5f;
          resetUnlockButtonText = false;
          unlockButtonCoin.isVisible = true;
        }
      }
      else
      {
        unlockInfo.scale = 1.0f;
        validSelection = true;

        if (playSymbol.isVisible == false)
        {
          SetButtonLocked(false);
        }

        // A state 2 costume is marked 1 on first display and gets a bouncing "UNLOCKED!"; later
        // displays show plain "UNLOCKED".
        if (costumeState == 2)
        {
          cLocked[(int)cType] = 1;
          unlockInfo.text = "UNLOCKED!";

          Go.to(unlockInfo, 0.2f, new GoTweenConfig().floatProp("y", unlockInfoYPos + 8).setIterations(-1, GoLoopType.PingPong));
        }
        else
        {
          unlockInfo.text = "UNLOCKED";
        }
      }
    }
    else if (currentInfoCostumeID == -1)
    {
      costumeName.text = "RANDOM";
      unlockInfo.text = " ";
      unlockInfo.scale = 1.0f;
      validSelection = true;

      if (playSymbol.isVisible == false)
      {
        SetButtonLocked(false);
      }
    }
    else
    {
      costumeName.text = "NO COSTUME";
      unlockInfo.text = " ";
      unlockInfo.scale = 1.0f;
      validSelection = true;

      if (playSymbol.isVisible == false)
      {
        SetButtonLocked(false);
      }
    }
  }

  /// <summary>
  /// Costumes without a case get an empty string.
  /// </summary>
  private string GetNameForCostume(GamePlay.costumeTypes costumeID)
  {
    string s;

    switch (costumeID)
    {
      case GamePlay.costumeTypes.randomCostume:
        s = "RANDOM";
        break;

      case GamePlay.costumeTypes.noCostume:
        s = "NO COSTUME";
        break;

      case GamePlay.costumeTypes.villain:
        s = "VILLAIN";
        break;

      case GamePlay.costumeTypes.cat:
        s = "CATMOON";
        break;

      case GamePlay.costumeTypes.king:
        s = "KING MOON";
        break;

      case GamePlay.costumeTypes.hilda:
        s = "MOONHILDA";
        break;

      case GamePlay.costumeTypes.wolf:
        s = "MOONWOLF";
        break;

      case GamePlay.costumeTypes.bat:
        s = "BATMOON";
        break;

      case GamePlay.costumeTypes.cool:
        s = "2 COOL 4 U";
        break;

      case GamePlay.costumeTypes.monster:
        s = "MOONSTER";
        break;

      case GamePlay.costumeTypes.onion:
        s = "I AM AN ONION";
        break;

      case GamePlay.costumeTypes.pirate:
        s = "REDBEARD";
        break;

      case GamePlay.costumeTypes.octopus:
        s = "OCTOPUS";
        break;

      case GamePlay.costumeTypes.saturn:
        s = "SATURN";
        break;

      case GamePlay.costumeTypes.alien:
        s = "ALIEN (NOT A FROG)";
        break;

      case GamePlay.costumeTypes.daisy:
        s = "DAISY";
        break;

      case GamePlay.costumeTypes.wiggy:
        s = "WIGGY MOON";
        break;

      case GamePlay.costumeTypes.monkeyKing:
        s = "MONKEY KING";
        break;

      case GamePlay.costumeTypes.koala:
        s = "KOALA";
        break;

      case GamePlay.costumeTypes.bee:
        s = "BUMBLEBEE";
        break;

      case GamePlay.costumeTypes.partyMoon:
        s = "PARTY MOON";
        break;

      case GamePlay.costumeTypes.cactus:
        s = "CACTUS";
        break;

      default:
        s = String.Empty;
        break;
    }

    return s;
  }

  /// <summary>
  /// Each costume has a hit threshold minus hTally and a score goal; with hTally 290, villain reads
  /// "HIT THE MOON 10 TIMES", and exactly one hit left switches to the singular wording. Costumes
  /// without a case get an empty string.
  /// </summary>
  private string GetUnlockInfoForCostume(GamePlay.costumeTypes costumeID)
  {
    int hitsLeft;
    int scoreNeeded;
    string s;

    switch (costumeID)
    {
      case GamePlay.costumeTypes.villain:
        hitsLeft = 300 - hTally;
        scoreNeeded = 150;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.cat:
        hitsLeft = 500 - hTally;
        scoreNeeded = 250;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.king:
        hitsLeft = 800 - hTally;
        scoreNeeded = 350;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.hilda:
        hitsLeft = 1000 - hTally;
        scoreNeeded = 450;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.wolf:
        hitsLeft = 1250 - hTally;
        scoreNeeded = 350;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nWITH VILLAIN COSTUME\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN CLASSIC MODE\nWITH VILLAIN COSTUME\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.bat:
        hitsLeft = 1500 - hTally;
        scoreNeeded = 450;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nWITH CATMOON COSTUME\nOR HIT THE MOON 1 MORE TIME";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN 60 SECOND CHALLENGE\nWITH CATMOON COSTUME\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.cool:
        hitsLeft = 1750 - hTally;
        scoreNeeded = 600;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH KING MOON COSTUME\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH KING MOON COSTUME\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      case GamePlay.costumeTypes.monster:
        hitsLeft = 2000 - hTally;
        scoreNeeded = 600;

        if (hitsLeft == 1)
        {
          s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH MOONHILDA COSTUME\nOR HIT THE MOON 1 MORE TIME!";
        }
        else
        {
          s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH MOONHILDA COSTUME\nOR HIT THE MOON " + hitsLeft + " TIMES";
        }
        break;

      // From onion on, only a score or win condition is given, with no hit count.
      case GamePlay.costumeTypes.onion:
        scoreNeeded = 650;
        s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH MOONWOLF COSTUME";
        break;

      case GamePlay.costumeTypes.pirate:
        scoreNeeded = 650;
        s = "SCORE " + scoreNeeded + " IN ANY MODE\nWITH BATMOON COSTUME";
        break;

      case GamePlay.costumeTypes.octopus:
        scoreNeeded = 500;
        s = "BEAT THE MOON IN 60 SECOND CHALLENGE\nAND SCORE AT LEAST " + scoreNeeded;
        break;

      case GamePlay.costumeTypes.saturn:
        scoreNeeded = 700;
        s = "BEAT THE MOON IN CLASSIC MODE\nAND SCORE AT LEAST " + scoreNeeded;
        break;

      case GamePlay.costumeTypes.alien:
        scoreNeeded = 600;
        s = "BEAT THE MOON IN 60 SECOND CHALLENGE\nAND SCORE AT LEAST " + scoreNeeded;
        break;

      case GamePlay.costumeTypes.daisy:
        scoreNeeded = 900;
        s = "BEAT THE MOON IN CLASSIC MODE\nAND SCORE AT LEAST " + scoreNeeded;
        break;

      default:
        s = String.Empty;
        break;
    }

    return s;
  }

  /// <summary>
  /// Touch stays off and RemoveMenu waits 0.25 s so the pulse and sound play before the menu
  /// closes.
  /// </summary>
  private void SelectionMade()
  {
    DisableSingleTouch();

    FSoundManager.PlaySound("sfx/pop", 0.75f, 1.5f);

    Futile.instance.StartDelayedCallback(SelectionMadePt2, 0.25f);
  }

  private void SelectionMadePt2()
  {
    RemoveMenu(false);
  }

  /// <summary>
  /// menuCancelled skips ChangeCostume; new indicators are cleared and looping tweens on the info
  /// label and arrows are killed before GamePlay removes the menu.
  /// </summary>
  private void RemoveMenu(bool menuCancelled)
  {
    int cLen = cList.Length;

    for (int i = 1; i < cLen; i++)
    {
      CostumePreview cTarget = cList[i];
      cTarget.DeactivateNewIndicator();
    }

    Go.killAllTweensWithTarget(unlockInfo);

    if (menuCancelled == false)
    {
      sharedGamePlay.ChangeCostume(currentCostume);
    }

    RemoveListenForUpdate();

    if (newArrowLeft.isVisible)
    {
      Go.killAllTweensWithTarget(newArrowLeft);
    }
    if (newArrowRight.isVisible)
    {
      Go.killAllTweensWithTarget(newArrowRight);
    }

    sharedGamePlay.RemoveCostumeMenu();
  }

  private void UpdateLoop()
  {
    if (decelerateActive)
    {
      Decelerate();
    }

    // Coins with scale exactly 1 are in the burst phase: each frame they move by the velocity
    // stored in data, which decays by 0.75, so a 40 px start drops below 0.05 after 24 decays.
    if (coinCollectActive == true)
    {
      var coinList = coinHolder.GetAllChildren();
      var mLen = coinList.Count;

      for (int h = 0; h < mLen; h++)
      {
        var coin = coinList[h];
        if (coin.scale == 1)
        {
          Vector2 cData = (Vector2)coin.data;

          coin.x += cData.x;
          coin.y += cData.y;

          cData.x *= 0.75f;
          cData.y *= 0.75f;

          if (Mathf.Abs(cData.x) < 0.05f && Mathf.Abs(cData.y) < 0.05f)
          {
            cData.x = 0;
            cData.y = 0;
            // Scale 0.99 marks the coin as settled so this branch skips it, and it tweens to the
            // counter in 0.5 to 1 s.
            coin.scale = 0.99f;

            if (numCoinsApplied < 0)
            {
              Futile.instance.StartDelayedCallback(PlaySwoosh, 0.3f);
              numCoinsApplied = 0;
            }
            Go.to(coin, RXRandom.Float(0.5f) + 0.5f, coinApplied);
          }

          coin.data = cData;
        }
      }
    }

    // Eases the counter back after CoinEnd bumps coinSpr, 0.1 per frame down to 1, keeping the
    // labels 0.25 larger than the coin.
    if (coinSpr.scale > 1)
    {
      coinTotalTop.scale = coinSpr.scale + 0.25f;
      coinTotalBase.scale = coinTotalTop.scale;
      coinSpr.scale = Mathf.Max(coinSpr.scale - 0.1f, 1f);
    }
  }

  private void PlaySwoosh()
  {
    FSoundManager.PlaySound("sfx/misc6", 0.6f, 1);
  }

  /// <summary>
  /// Called as each reward coin reaches the counter: bumps the coin up to a 1.3 cap (UpdateLoop
  /// eases it back) and advances the shown total by one.
  /// </summary>
  private void CoinEnd()
  {
    coinSpr.scale += 0.05f;
    if (coinSpr.scale > 1.3f)
    {
      coinSpr.scale = 1.3f;
    }

    origCTotal = origCTotal + 1;
    coinTotalTop.text = origCTotal.ToString();
    coinTotalBase.text = coinTotalTop.text;
    FSoundManager.PlaySound("sfx/cam", 0.35f, 1.15f);
    numCoinsApplied = numCoinsApplied + 1;

    // After rVal arrivals the burst ends, the coins are cleared and the counter pulses.
    if (numCoinsApplied >= rVal)
    {
      coinCollectActive = false;
      coinHolder.RemoveAllChildren();
      coinTotalTop.scale = 1.25f;
      coinTotalBase.scale = 1.25f;

      FSoundManager.PlaySound("sfx/cecho2", 0.75f, 1);

      Go.to(coinTotalTop, 0.1f, coinAppliedCoinTotalTop);
      Go.to(coinTotalBase, 0.1f, coinAppliedCoinTotalBase);

      // tStars already includes the reward, so this checks that the reward is what made the price
      // affordable: cost 100, 80 before and 40 added gives 120 now and 80 before.
      if (sharedGamePlay.tStars >= costumeCost && sharedGamePlay.tStars - rVal < costumeCost)
      {
        FSoundManager.PlaySound("sfx/notify2", 0.75f, 1);

        if (validSelection == false)
        {
          SetButtonLocked(true);
          // The "NOT ENOUGH COINS!" text that UnlockClicked left goes back to the price.
          if (resetUnlockButtonText == true)
          {
            unlockLabel.text = "UNLOCK NOW";
            costumeCostLabel.text = costumeCost.ToString();
            costumeCostLabel.x = unlockButtonCoin.textureRect.width * 0.5f;
            resetUnlockButtonText = false;
          }
          Go.to(unlockButton, 0.12f, new GoTweenConfig().floatProp("scale", 0.85f).setIterations(2, GoLoopType.PingPong));
        }
      }

      // The bonus is granted once; later rewards go back to 40 coins.
      if (explanationActive == true)
      {
        rVal = 40;
        explanationActive = false;
      }

      startedVideo = false;
      sharedGamePlay.UpdateCoinsOnGameOverScreen();

      ReenableTouch();
    }
  }

  /// <summary>
  /// Damps speed by 0.88 above twice minAutoSpeed and by 0.95 above it, then holds it at plus or
  /// minus minAutoSpeed (0 counts as positive) so the carousel keeps moving until a snap stops it.
  /// </summary>
  private void Decelerate()
  {
    if (Mathf.Abs(xVel) > minAutoSpeed * 2.0f)
    {
      xVel *= 0.88f;
    }
    else if (Mathf.Abs(xVel) > minAutoSpeed)
    {
      xVel *= 0.95f;
    }
    else
    {
      if (xVel < 0)
      {
        xVel = -minAutoSpeed;
      }
      if (xVel >= 0)
      {
        xVel = minAutoSpeed;
      }
    }

    SlideCostumesByXDist(xVel);
  }

  private void ReenableTouch()
  {
    EnableSingleTouch();
  }

  /// <summary>
  /// Moves every preview by xDist, clamped to ±60, and stops the row ends at slideLowerLimit
  /// (cost20) and slideUpperLimit (random or cost0); hitting an end sets a small opposite xVel so
  /// coasting turns back.
  /// </summary>
  private void SlideCostumesByXDist(float xDist)
  {
    int numCost = cList.Length;

    if (xDist > 60)
    {
      xDist = 60;
    }
    if (xDist < -60)
    {
      xDist = -60;
    }

    if (xDist < 0)
    {
      if (cost20.x + xDist < slideLowerLimit)
      {
        xDist = slideLowerLimit - cost20.x;
        xVel = 0.25f;
      }
    }
    else
    {
      float leftEndX;

      if (randomAvailable)
      {
        leftEndX = costRand.x;
      }
      else
      {
        leftEndX = cost0.x;
      }

      if (leftEndX + xDist > slideUpperLimit)
      {
        xDist = slideUpperLimit - leftEndX;
        xVel = -0.25f;
      }
    }
    float cX, absX;
    CostumePreview cPreview;
    float snapOffset = 0;

    for (int h = 0; h < numCost; h++)
    {
      cPreview = cList[h];
      var previewCostumeID = h - 1;
      cX = cPreview.x;

      // While coasting slowly (at most 12.5 at speed 5, 25 at speed 10), a preview that crosses 0
      // this step leaves its new x as snapOffset.
      if (isTouching == false && Mathf.Abs(xDist) <= minAutoSpeed * 2.5f)
      {
        if (cX >= 0 && cX + xDist <= 0)
        {
          snapOffset = cX + xDist;
        }
        else if (cX <= 0 && cX + xDist >= 0)
        {
          snapOffset = cX + xDist;
        }
      }
      cX += xDist;
      absX = Mathf.Abs(cX);
      // Scale falls linearly from 1 at the centre to 0.7 at 80 px and stays 0.7 beyond; 0.85 is
      // reached at 40 px.
      if (absX <= 80)
      {
        cPreview.scale = 1f - (absX * 0.00375f);
      }
      else
      {
        cPreview.scale = 0.7f;
      }

      // sortZ 5 marks the front preview; it drops back once it shrinks below 0.85, and any other
      // preview reaching 0.85 comes forward and becomes the displayed costume.
      if (cPreview.sortZ == 5)
      {
        if (cPreview.scale < 0.85f)
        {
          cPreview.sortZ = 1.0f;
          shouldSortByZ = true;
        }
      }
      else
      {
        if (cPreview.scale >= 0.85f && previewCostumeID != currentInfoCostumeID)
        {
          cPreview.sortZ = 5.0f;
          shouldSortByZ = true;
          DisplayInfoForCostume((GamePlay.costumeTypes)previewCostumeID);
        }
      }

      cPreview.x = cX;
      cPreview.y = yPos + (yOffset * cPreview.scale);

      // Previews are drawn only within 80 px past either screen edge.
      if (cPreview.x > (-80 - halfWidth) && cPreview.x < halfWidth + 80)
      {
        if (cPreview.isVisible == false)
        {
          cPreview.isVisible = true;
        }
      }
      else
      {
        if (cPreview.isVisible == true)
        {
          cPreview.isVisible = false;
        }
      }

      if (cPreview.tag == -1 && randomAvailable == false && cPreview.isVisible == true)
      {
        cPreview.isVisible = false;
      }

      // Locked previews keep brightness 0; others map scale to brightness, 1 to 1 and 0.7 to
      // 0.625, matching the constructor's values.
      if (cPreview.brightness != 0 && cPreview.isVisible == true)
      {
        cPreview.brightness = (cPreview.scale * 1.25f) - 0.25f;
      }
    }

    // The recursive slide moves by -snapOffset, so the crossing preview lands on 0. That inner
    // call records no new crossing because every preview is already settled, and deceleration
    // stops.
    if (Mathf.Abs(snapOffset) > 0.001f)
    {
      decelerateActive = false;
      SlideCostumesByXDist(-snapOffset);
    }

    // Each arrow hides for good once its new costume comes on screen.
    if (newArrowRight.isVisible && cList[rightmostNewCostume + 1].x < (screenWidth * 0.5f))
    {
      Go.killAllTweensWithTarget(newArrowRight);
      newArrowRight.isVisible = false;
    }
    if (newArrowLeft.isVisible && cList[leftmostNewCostume + 1].x > (screenWidth * -0.5f))
    {
      Go.killAllTweensWithTarget(newArrowLeft);
      newArrowLeft.isVisible = false;
    }
  }


  #region Touch Handling
  /// <summary>
  /// Always captures the touch; while the bonus screen is up only its button responds.
  /// </summary>
  public bool HandleSingleTouchBegan(FTouch touch)
  {
    if (explanationActive)
    {
      if (bonusButtonRect.Contains(touch.position))
      {
        DismissExplanation();
      }

      return true;
    }

    // While coasting, touches at or below the carousel are swallowed, so buttons can't be pressed
    // mid-slide.
    if (decelerateActive)
    {
      if (touch.position.y <= selectorBottomY)
      {
        return true;
      }
    }

    decelerateActive = false;
    minAutoSpeed = 5.0f;
    isTouching = true;
    // Starts lastTouchPos off-screen so a touch outside the carousel and buttons fails the later y
    // checks; x is the touch's, so a drag up into the carousel moves it from there.
    lastTouchPos.x = touch.position.x;
    lastTouchPos.y = -screenHeight;
    totalXMovement = 0;

    if (unlockButtonRect.Contains(touch.position))
    {
      unlockButton.ClickAnimWithSpeed(0.1f);
      totalXMovement = 0;
      lastTouchPos = touch.position;
      UnlockClicked();
    }
    else if(vidButtonOn && vidButtonRect.Contains(touch.position))
    {
      // Touch stays off while the video starts; the 0.2 s delay lets the click animation play
      // first.
      DisableSingleTouch();
      watchVidButton.ClickAnimWithSpeed(0.1f);
      totalXMovement = 0;
      lastTouchPos = touch.position;
      startedVideo = true;

      Futile.instance.StartDelayedCallback(WatchVidClicked, 0.2f);
    }
    else if (touch.position.y > selectorBottomY)
    {
      lastTouchPos = touch.position;
      totalXMovement = 0;
    }

    return true;
  }

  /// <summary>
  /// Horizontal moves above the carousel bottom slide it by the frame's delta; dragging below that
  /// edge ends the touch as a release.
  /// </summary>
  public void HandleSingleTouchMoved(FTouch touch)
  {
    if (explanationActive)
    {
      return;
    }

    if (touch.position.y > selectorBottomY)
    {
      xVel = touch.position.x - lastTouchPos.x;
      float moveDist = Mathf.Abs(xVel);
      totalXMovement += moveDist;
      lastTouchPos = touch.position;

      if (moveDist > 0.01f)
      {
        SlideCostumesByXDist(xVel);
      }
    }
    else
    {
      if (isTouching)
      {
        HandleSingleTouchEnded(touch);
      }
    }
  }


  /// <summary>
  /// A release with less than 6 px of total movement is a tap; any release whose lastTouchPos is
  /// above the backdrop bottom then sets up coasting.
  /// </summary>
  public void HandleSingleTouchEnded(FTouch touch)
  {

    if (explanationActive)
    {
      return;
    }

    if (decelerateActive && touch.position.y <= selectorBottomY)
    {
      return;
    }

    isTouching = false;

    if (totalXMovement < 6)
    {
      if (moonBoundingBox.Contains(lastTouchPos))
      {
        if (validSelection == true)
        {
          CostumePreview cTarget = cList[(int)currentCostume + 1];
          Go.to(cTarget, 0.1f, new GoTweenConfig().floatProp("scale", 0.8f).setIterations(2, GoLoopType.PingPong));
          SelectionMade();
        }
        else
        {
          // A locked costume can't be chosen: error sound, and re-centre it if the tap moved the
          // row.
          FSoundManager.PlaySound("sfx/misc3", 0.6f, 1);
          lastTouchPos = touch.position;
          if (totalXMovement > 0)
          {
            SlideCostumesByXDist(-cList[(int)currentCostume + 1].x);
          }
        }

        return;
      }
      else
      {
        // A tap on the row left of -60 (0.6 of the box width) sets xVel 25, moving the row right
        // to bring the left neighbour in; a tap right of 60 does the opposite.
        if (lastTouchPos.y < backdrop.y + (menuBGSize.y * 0.5f) && lastTouchPos.y > backdrop.y - (menuBGSize.y * 0.5f))
        {
          if (lastTouchPos.x < -moonBoundingBox.width * 0.6f)
          {
            xVel = 25;
          }
          else if (lastTouchPos.x > moonBoundingBox.width * 0.6f)
          {
            xVel = -25;
          }
        }
      }
    }

    if (lastTouchPos.y > backdrop.y - (menuBGSize.y * 0.5f))
    {
      // Fast releases coast at minimum speed 5; slow ones aim at the preview nearest x = 0 at
      // speed 10, the last closer match deciding direction.
      if (Mathf.Abs(xVel) > 5.0f)
      {
        minAutoSpeed = 5.0f;
      }
      else
      {
        float previewX, previewDist;
        float closestDist = 99999f;

        CostumePreview cPreview;
        int cLen = cList.Length;

        for (int h = 0; h < cLen; h++)
        {
          cPreview = cList[h];
          previewX = cPreview.x;
          previewDist = Mathf.Abs(previewX);
          if (previewDist < closestDist)
          {
            closestDist = previewDist;
            if (previewX < 0)
            {
              xVel = 10;
            }
            else
            {
              xVel = -10;
            }
          }
        }
        minAutoSpeed = 10f;
      }
      decelerateActive = true;
    }
  }

  public void HandleSingleTouchCanceled(FTouch touch)
  {
  }
  #endregion


  #region V4VC

  /// <summary>
  /// Turns the video button into a message, withdraws the offer, resumes music if it was paused,
  /// and re-enables touch after 0.5 s.
  /// </summary>
  private void FailedToPlayVid()
  {
    Futile.instance.StartDelayedCallback(ReenableTouch, 0.5f);
    startedVideo = false;

    getCoinsLabel.text = "CANNOT PLAY VIDEO\nPLEASE TRY LATER";
    getCoinsLabel.x = 0;
    getCoinsLabel.scale = 0.5f;
    getCoinsSprite.isVisible = false;
    playMovieSpr.isVisible = false;
    vidButtonOn = false;

    Go.to(watchVidButton, 0.1f, new GoTweenConfig().floatProp("scaleY", 0.85f).floatProp("scaleX", 1.15f).setIterations(2, GoLoopType.PingPong));

    if (wasMusicPlaying)
    {
      FSoundManager.UnPauseMusic1();
    }

    Debug.Log("CS: Was unable to play rewarded video.");
  }

  /// <summary>
  /// Runs 8 s after ShowRWVid; if VidPlaying was never called, the attempt counts as failed.
  /// </summary>
  private void CheckVideoStarted()
  {
    if (startedVideo == false)
    {
      return;
    }

    if (vidIsPlaying == false)
    {
      Debug.Log("CS: Rewarded video failed to play.");
      FailedToPlayVid();
    }
  }

  /// <summary>
  /// Music is paused only if it was playing, and wasMusicPlaying records that so every exit path
  /// can resume it.
  /// </summary>
  private void WatchVidClicked()
  {
    vidIsPlaying = false;
    vCompleted = false;

    AdManager tAdMan = sharedGamePlay.AccessAM();
    if (tAdMan != null)
    {
      if (tAdMan.ShowRWVid())
      {
        startedVideo = true;

        if(FSoundManager.IsMusic1Playing)
        {
          wasMusicPlaying = true;
          FSoundManager.PauseMusic1();
        }
        else
        {
          wasMusicPlaying = false;
        }

        Futile.instance.StartDelayedCallback(CheckVideoStarted, 8f);
      }
      else
      {
        startedVideo = false;
      }
    }
    else
    {
      startedVideo = false;
    }

    if (startedVideo == false)
    {
      FailedToPlayVid();
      return;
    }
  }

  /// <summary>
  /// Public so code outside this class can report playback start, completion and dismissal.
  /// </summary>
  public void VidPlaying()
  {
    vidIsPlaying = true;
  }

  public void VidFinished()
  {
    vCompleted = true;
    vidIsPlaying = false;
  }

  /// <summary>
  /// Cancels the 8 s check; the reward is given only if VidFinished ran before dismissal, and
  /// another video is requested either way.
  /// </summary>
  public void VidDismissed()
  {
    Futile.instance.StopDelayedCall(CheckVideoStarted);
    if (vCompleted)
    {
      Futile.instance.StartDelayedCallback(Yippee, 0.2f);
    }
    else
    {
      Futile.instance.StartDelayedCallback(BooHoo, 0.1f);
    }

    AdManager tAdMan = sharedGamePlay.AccessAM();
    if (tAdMan != null)
    {
      tAdMan.RequestRWVid();
    }
  }

  private void BooHoo()
  {
    startedVideo = false;
    vidIsPlaying = false;
    vidButtonOn = false;
    Go.to(watchVidButton, 0.1f, new GoTweenConfig().floatProp("scaleY", 0.0f).floatProp("scaleX", 0.5f));

    if (wasMusicPlaying)
    {
      FSoundManager.UnPauseMusic1();
    }

    ReenableTouch();
  }

  private void UnableToPlayVideo()
  {
    startedVideo = false;
    ReenableTouch();
  }

  /// <summary>
  /// Credits tStars at once while rVal coins burst from the button's height with random velocities
  /// of -40 to 40 on each axis; the counter then counts up from the old balance as coins land.
  /// </summary>
  private void Yippee()
  {

    if (wasMusicPlaying)
    {
      FSoundManager.UnPauseMusic1();
    }

    float watchVidHeight = watchVidButton.y;

    FSprite coin;
    FAtlasElement coinEle = coinSpr.element;

    for (int h = 0; h < rVal; h++)
    {
      coin = new FSprite(coinEle);
      coin.y = watchVidHeight;
      coin.data = new Vector2(RXRandom.Float(80) - 40.0f, RXRandom.Float(80) - 40);
      coinHolder.AddChild(coin);
    }

    FSoundManager.PlaySound("sfx/g3");

    FSoundManager.PlaySound("sfx/rocketHit2", 1.0f, 0.75f);
    origCTotal = sharedGamePlay.tStars;
    sharedGamePlay.tStars = sharedGamePlay.tStars + rVal;
    numCoinsApplied = -1;
    coinCollectActive = true;

    Go.killAllTweensWithTarget(watchVidButton);
    Go.to(watchVidButton, 0.2f, new GoTweenConfig().floatProp("scaleY", 0.0f).floatProp("scaleX", 0.5f));
    vidButtonOn = false;

    startedVideo = false;
    vidIsPlaying = false;

    // The bonus path skips ResetIntTime; only a watched video calls it.
    if (explanationActive == false)
    {
      sharedGamePlay.ResetIntTime();
    }
  }


	public void PlayV4VCAd(string zoneID, bool prePopup, bool postPopup){

	}
  #endregion

  /// <summary>
  /// Touch is off during the click on every path and comes back after 0.25 s.
  /// </summary>
  private void UnlockClicked()
  {
    DisableSingleTouch();

    if (validSelection == true)
    {
      SelectionMade();
    }
    else
    {
      if (sharedGamePlay.tStars >= costumeCost)
      {
        int selectedCostume = (int)currentCostume;

        // Marks the costume 2 before DisplayInfoForCostume, so the refresh treats it as newly
        // unlocked, shows the bouncing "UNLOCKED!", and stores it as 1.
        if (cLocked[selectedCostume] == 0)
        {
          var costumeHolder = cList[selectedCostume + 1];
          cLocked[selectedCostume] = 2;

          float cScale = costumeHolder.scale;
          float bChange;

          // The reveal brightness matches the preview's size: 0.625 for a shrunk side preview, 1
          // at full size.
          if (cScale < 1.0f)
          {
			bChange = 0.625f;
          }
          else
          {
			bChange = 1.0f;
          }


          costumeHolder.RevealCostume(0, bChange);
          DisplayInfoForCostume(currentCostume);
          SetButtonLocked(false);

          sharedGamePlay.UnlockCost(currentCostume);

          sharedGamePlay.tStars = sharedGamePlay.tStars - costumeCost;

          // The particle system and spark definition are built on first purchase and reused; each
          // unlock bursts 50 sparks at the preview's height.
          if (pSystem == null)
          {
            pSystem = new FParticleSystem(50);
            pSystem.sortZ = 3;
            AddChild(pSystem);
            HandleUpdateAndSort();
          }

          if (sparks1 == null)
          {
            sparks1 = new ReddishSparks("star1-4");
            sparks1.SetEndColor(1, 0.7f, 0.7f, 0.95f);
            sparks1.speed = 1000;
            sparks1.startScale = 1.25f * sharedGamePlay.hdScale;
            sparks1.endScale = 0.3f * sharedGamePlay.hdScale;
            sparks1.speedVar = 250;
            sparks1.lifetime = 0.4f;
            sparks1.lifeVar = 0.1f;
            sparks1.dampeningPercent = 12;
            sparks1.endRotation = 100;
          }

          sparks1.y = costumeHolder.y;

          for (int h = 0; h < 50; h++)
          {
            pSystem.AddParticle(sparks1);
          }

          string remainingC = sharedGamePlay.tStars.ToString();

          Go.to(coinTotalTop, 0.1f, new GoTweenConfig().floatProp("scale", 1.5f).floatProp("x", 10, true).setIterations(2, GoLoopType.PingPong));
          // The counter text switches to the new balance when the pulse ends.
          Go.to(coinTotalBase, 0.1f, new GoTweenConfig().floatProp("scale", 1.5f).floatProp("x", 10, true).onComplete(c => { coinTotalTop.text = remainingC; coinTotalBase.text = remainingC; }).setIterations(2, GoLoopType.PingPong));
          Go.to(coinSpr, 0.1f, new GoTweenConfig().floatProp("scale", 0.75f).setIterations(2, GoLoopType.PingPong));

          sharedGamePlay.UpdateCoinsOnGameOverScreen();
        }
      }
      else
      {
        // Not enough coins: the button shows a message until resetUnlockButtonText restores it.
        unlockLabel.text = "NOT ENOUGH";
        costumeCostLabel.text = "COINS!";
        resetUnlockButtonText = true;
        unlockButtonCoin.isVisible = false;
        costumeCostLabel.x = 0;
        FSoundManager.PlaySound("sfx/misc3", 0.6f, 1);
      }
    }

    Futile.instance.StartDelayedCallback(ReenableTouch, 0.25f);
  }

  /// <summary>
  /// Builds a modal overlay at sortZ 150 whose bonus button is stored in watchVidButton; the coin
  /// tween configs are made here because the constructor skips them when the bonus is pending, and
  /// rVal becomes 150 so Yippee grants 150 coins.
  /// </summary>
  private void ShowCoinExplanation()
  {
    explanationScreen = new FContainer();

    FSprite blocker = new FSprite(Futile.whiteElement);
    blocker.color = GamePlay.bgColor;
    blocker.alpha = 0.85f;
    blocker.width = screenWidth + 8;
    blocker.height = screenHeight + 8;
    explanationScreen.AddChild(blocker);

    GUIPanel backPanel = new GUIPanel(new Vector2(280, 240), GamePlay.colBlueTextBase, new Color(0.196f, 0.157f, 0.549f, 0.55f), false);
    explanationScreen.sortZ = 150;

    FLabel lOne = new FLabel("HeaderFontTop", "USE COINS TO UNLOCK COSTUMES");
    FLabel lTwo = new FLabel("HeaderFontTop", "SHOOT THE MOON TO EARN MORE!");
    FLabel lThree = new FLabel("HeaderFontTop", "BIGGER SCORES = MORE COINS");
    FLabel lFour = new FLabel("HeaderFontTop", "HERE ARE 150 COINS\nTO GET YOU STARTED!");

    lOne.scale = 0.45f;
    lTwo.scale = lOne.scale;
    lThree.scale = lOne.scale;
    lFour.scale = lOne.scale;


    float upperLimit = backPanel.guiPanelSize.y * 0.5f;
    float lFontHeight = lOne.textRect.height * 0.5f;
    FSprite lCoin = new FSprite(coinSpr.element);
    float lWidth = lCoin.textureRect.width;
    lCoin.x = lWidth * -1.6f;
    lCoin.scale = 1.5f;

    lOne.y = upperLimit - lFontHeight * 1.25f;
    lTwo.y = lOne.y - lFontHeight;
    lThree.y = lTwo.y - lFontHeight;
    lFour.y = lThree.y - lFontHeight * 2.5f;

    watchVidButton = new GUIPanel(unlockButton.guiPanelSize, unlockButtonUnlock);
    FLabel moreCoinsLabel = new FLabel("HeaderFontTop", "+ 150");

    moreCoinsLabel.shader = FShader.Additive;
    moreCoinsLabel.alpha = 0.7f;
    moreCoinsLabel.y = 5f;
    moreCoinsLabel.x = lWidth * 0.85f;

    watchVidButton.AddChild(moreCoinsLabel);


    watchVidButton.AddChild(lCoin);

    watchVidButton.y = -upperLimit + (lFontHeight * 2.3f);
    watchVidButton.scale = 0.7f;

    bonusButtonRect = watchVidButton.GetBoundingBox();

    backPanel.AddChild(watchVidButton);

    backPanel.AddChild(lOne);
    backPanel.AddChild(lTwo);
    backPanel.AddChild(lThree);
    backPanel.AddChild(lFour);

    explanationScreen.AddChild(backPanel);

    AddChild(explanationScreen);

    coinApplied = new GoTweenConfig().vector2Prop("position", new Vector2(coinSpr.x + 150, coinSpr.y)).floatProp("scale", 0.75f).onComplete(c => CoinEnd()).setEaseType(GoEaseType.QuadIn);
    coinAppliedCoinTotalTop = new GoTweenConfig().floatProp("scale", 1.85f).floatProp("alpha", 1).setIterations(2, GoLoopType.PingPong);
    coinAppliedCoinTotalBase = new GoTweenConfig().floatProp("scale", 1.85f).setIterations(2, GoLoopType.PingPong);

    rVal = 150;
  }

  /// <summary>
  /// Touch stays off until CoinEnd has landed every bonus coin; explanationActive stays true until
  /// then.
  /// </summary>
  private void DismissExplanation()
  {
    DisableSingleTouch();
    Yippee();
    RemoveChild(explanationScreen);
  }
}
