/*
 * Runs the game's title screen as one container with two pages side by side: the title page around
 * x = 0, and an options page laid out one screen width to the right, which comes into view when
 * the whole container is tweened left. All input arrives through HandleSingleTouchBegan, which
 * acts on whichever of titleActive, optionsActive or modeInfoActive is set. Slides and overlays
 * clear these flags first and set them again when their tweens complete, so touches made during a
 * transition match no branch. Game mode, sound, sign-in and costume state are read from and
 * written back to the shared GamePlay object. A black curtain covers the screen until FadeCurtain
 * completes, which marks the screen ready and enables touch.
 */
using System;

using UnityEngine;

public class TitleScreen : FContainer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	private Color cBlack = new Color(0,0,0);
    /// <summary>
    /// Captured at construction; every read of settings and the hand-off into play go through this
    /// shared instance.
    /// </summary>
    private GamePlay sharedGameplay = GamePlay.sharedGamePlay;
    /// <summary>
    /// Music toggle state while the options page is open. PlayMusic reads this rather than the
    /// saved setting, so switching music on plays it at once; ExitOptions later decides whether
    /// anything needs saving.
    /// </summary>
    private bool titleMusicOn;
    private MyButton optionsButton;
    private MyButton scoreButton;
    private MyButton costumeButton;
    private MyButton exitOptionsButton;
    private MyButton SFXButton;
    private MyButton musicButton;
    private MyButton helpButton;
    private MyButton achButton;
    private MyButton gPlayButton;
    private MyButton gPlayButton2;
    /// <summary>
    /// Which sign-in button is spinning while a sign-in runs: 0 for none, 1 for the title-page
    /// button, 2 for the options-page button. RestoreGPSymbol uses it to pick the symbol to reset,
    /// and both buttons ignore presses while it is non-zero.
    /// </summary>
    private int waitingOnGPSignIn = 0;
    private QuitMenu _quitMenu;
    private FLabel pressStart;
    private FLabel modeSelectText;
    private FLabel sfxLabel;
    private FLabel musicLabel;
    private FLabel gPlayLabel;
    private FLabel gPlayInfo;
    private Rect modeSelectArea;
    private Rect modeSelectArea2;
    private FSprite leftArrow;
    private FSprite rightArrow;
    private FSprite instructions;
    private FSprite curtain;
    private FSprite gPlayMenuBar;
    private FContainer gameModeContainer;
    private LetterRing titleLetters;
    private GoTween touchToStartFadeSeq;
    private bool titleActive = true;
    private bool optionsActive;
    private bool modeInfoActive;
    /// <summary>
    /// Set when a sign-in starts from the title page, so that a later success reveals the
    /// leaderboard and achievement buttons.
    /// </summary>
    private bool waitingToShowExtraGPButtons = false;
    private bool twClickable = false;
    /// <summary>
    /// Becomes true only when the curtain fade finishes, and false again when play is pressed.
    /// Sign-in callbacks, RestoreTouch and the quit menu all check it.
    /// </summary>
    private bool titleScreenReady;
    /// <summary>
    /// Horizontal step for the bottom row of buttons: 0.35 of a button sprite's width at menu
    /// scale. The row and the folding sign-in extras are positioned in multiples of it.
    /// </summary>
    private float bSpacing;
    /// <summary>
    /// currentPage holds the page a slide is heading to; SetActivePage turns it into the matching
    /// flag when the slide tween completes.
    /// </summary>
    private enum pageTypes {titlePage = 1, optionsPage, helpPage, scoresPage}
    private pageTypes currentPage;
    private Color offLabelColor;

    private Rect twClickZone;



    public TitleScreen()
    {
        titleScreenReady = false;
        currentPage = pageTypes.titlePage;
        waitingOnGPSignIn = 0;
        offLabelColor = new Color(0.5f,0.5f,0.75f);



        // The letter ring must exist before MakeMenus runs, because the touch-to-start label is
        // placed relative to the ring's position.
        titleLetters = new LetterRing();
        titleLetters.y = 50f;
        AddChild(titleLetters);

        MakeMenus();
        CreateOptionsPage();

        titleMusicOn = sharedGameplay.musicOn;

        // Added last so it draws over everything else. It is sized 6 units larger than the screen
        // in each direction so no edge shows, and it starts fully opaque until FadeCurtain runs.
        curtain = new FSprite(Futile.whiteElement);
        curtain.sortZ = 1f;
        curtain.color = cBlack;
        curtain.scaleX = (Futile.screen.width + 6f) / curtain.textureRect.width;
        curtain.scaleY = (Futile.screen.height + 6f) / curtain.textureRect.height;
        curtain.alpha = 1f;
        AddChild(curtain);

        PlayMusic();
    }

    /// <summary>
    /// Returns the screen to its starting state after a game. It undoes the zoom from
    /// PlayButtonPressed, re-syncs the sound buttons with the saved settings, restarts the pulse
    /// and the letter spin, and fades the curtain, which re-enables touch.
    /// </summary>
    public void ResetTitleScreen()
    {
        titleScreenReady = false;
        titleMusicOn = sharedGameplay.musicOn;
        SFXButton.SetButtonStatus(sharedGameplay.sfxON);
        musicButton.SetButtonStatus(titleMusicOn);
        scale = 1f;
        titleLetters.scale = 1f;
        curtain.isVisible = true;
        curtain.alpha = 1f;
        currentPage = pageTypes.titlePage;
        isVisible = true;

        //check if there are new costumes.
        if(sharedGameplay.CheckNewCostumeUnlocks(0,false)){
            costumeButton.ShowNewIndicatorWithColor(GamePlay.colButtonPurple);
        }

        // PlayButtonPressed removed the pulsing tween from Go, so it has to be added again for the
        // pulse to resume.
        Go.addTween(touchToStartFadeSeq);

        titleLetters.StartSpin();
        
        PlayMusic();
        FadeCurtain();
    }

    public void FadeCurtain()
    {
        // Touch stays off for the whole 0.4 s fade; only on completion is the screen marked ready
        // and touch enabled.
        Go.to(curtain, 0.4f, new GoTweenConfig().fAlpha(0f,false)
                             .onComplete(delegate(AbstractGoTween c){
                                            curtain.isVisible = false;
                                            titleScreenReady = true;
                                            EnableSingleTouch();
                                            }));
    }

    /// <summary>
    /// Builds the options page centred at x = screen width, so it is in view when the container
    /// sits one screen width to the left. Widgets are placed from top to bottom, each relative to
    /// the one above, starting from a header whose top meets the top edge of the screen.
    /// </summary>
    private void CreateOptionsPage()
    {
        float sH = Futile.screen.height;
        float hHeight = sH * 0.5f;
        float sW = Futile.screen.width;
        float xPos = sW;

        //Title
        FLabel optionsLabel = new FLabel("HeaderFontBase","OPTIONS");
        optionsLabel.SetPosition(xPos,hHeight - optionsLabel.textRect.height * 0.5f);
        optionsLabel.color = GamePlay.colBlueTextBase;

        // A second copy of the header, drawn with additive shading over the base label and raised
        // by 4% of its height, layers the two header fonts.
        FLabel optionsLabel2 = new FLabel("HeaderFontTop",optionsLabel.text);
        float optionsZOffset = optionsLabel2.textRect.height * 0.04f;
        optionsLabel2.SetPosition(xPos, optionsLabel.y + optionsZOffset);
        optionsLabel2.color = GamePlay.colBlueTextTop;
        optionsLabel2.shader = FShader.Additive;

        //Buttons
        SFXButton = new MyButton("symbolSFX",GamePlay.colButtonBlue,1f);
        // The SFX button's width sets all spacing on this page. The sound and music buttons sit
        // 1.1 widths either side of centre, and the sign-in button sits 1.7 widths below them.
        float bSize = SFXButton.AccessContainerSprite().width;
        SFXButton.SetPosition(xPos + bSize * 1.1f, optionsLabel2.y - bSize * 1.25f);
        sfxLabel = new FLabel("SmallFontTop","SOUND FX");
        sfxLabel.SetPosition(SFXButton.x, SFXButton.y - bSize * 0.75f);

        musicButton = new MyButton("symbolMusic",GamePlay.colButtonBlue,1f);
        musicButton.SetPosition(xPos - bSize * 1.1f, SFXButton.y);
        musicLabel = new FLabel("SmallFontTop","MUSIC");
        musicLabel.SetPosition(musicButton.x, sfxLabel.y);

        gPlayButton2 = new MyButton("symbolGooglePlay",GamePlay.colButtonBlue,1f);
        gPlayButton2.SetPosition(xPos,musicButton.y - bSize * 1.7f);
        gPlayLabel = new FLabel("SmallFontTop","GOOGLE PLAY");
        gPlayLabel.SetPosition(gPlayButton2.x, gPlayButton2.y - bSize * 0.75f);
        AddChild(gPlayButton2);

        // Reflects sign-in state at construction; SlideToOptions refreshes it each time the page
        // opens.
        gPlayButton2.SetButtonStatus(PlayKit.Authenticated);


        AddChild(SFXButton);
        SFXButton.SetButtonStatus(sharedGameplay.sfxON);
        AddChild(musicButton);
        musicButton.SetButtonStatus(sharedGameplay.musicOn);

        //info BG
        FSprite infoBGBar = new FSprite(Futile.whiteElement);
        infoBGBar.color = GamePlay.colButtonBlue;
        infoBGBar.alpha = 0.4f;
        AddChild(infoBGBar);

    

        //info Text
        FLabel credit1 = new FLabel("SmallFontTop","Code, Graphics, Music & Sound\nby Alex Rivera");
        // Credits hang from their top edge (anchorY 1), so each one can be placed a set distance
        // below the one before it.
        credit1.anchorY = 1f;
        credit1.SetPosition(xPos,gPlayButton2.y - 80);

        FLabel credit2 = new FLabel("SmallFontTop","Dedicated to Sam :)");
        credit2.anchorY = 1f;
        credit2.SetPosition(xPos,credit1.y - credit2.textRect.height * 2.5f);

        FLabel credit3 = new FLabel("SmallFontTop","Music based on\n 'In the Hall of the Mountain King'\n by Edvard Grieg");
        credit3.anchorY = 1f;
        credit3.SetPosition(xPos,credit2.y - credit2.textRect.height * 1.6f);
        credit3.scale = 0.75f;
        AddChild(credit3);


        float credit4PosY;
        FLabel credit4 = new FLabel("SmallFontTop","Thanks to Jordan Vale\n for the free font Titan One");
        credit4.anchorY = 1f;
        credit4.scale = 0.75f;
        credit4PosY = credit3.y - credit4.textRect.height * 1.3f;
        credit4.SetPosition(xPos,credit4PosY);


        // On short screens the last credit would fall within 50 units of the bottom edge. It is
        // then hidden and its y is pulled up inside the third credit, so the background bar
        // computed below shrinks to fit only the visible credits.
        if(credit4.y < sH * -0.5f + 50f){
            credit4PosY = credit3.y - credit3.textRect.height * 0.25f;
            credit4.y = credit4PosY;
            credit4.isVisible = false;
        }





        // Centres the bar near the midpoint between the first credit's top and the last credit's
        // lower bound, with 0.51 raising it slightly. For example, 100 and -60 give y = 40 × 0.51
        // = 20.4.
        infoBGBar.y = (credit1.y + (credit4PosY  - credit4.textRect.height * 0.8f)) * 0.51f;
        AddChild(credit4);



        // The bar is 10% wider than the first credit, but never wider than the screen minus 8
        // units; because it is centred on the page, that leaves 4 units on each side.
        infoBGBar.width = credit1.textRect.width * 1.1f;
        if(infoBGBar.width > sW - 8f){
            infoBGBar.width = sW - 8f;
        }
        // The bar spans from 0.35 text heights above the first credit's top to 0.75 text heights
        // below the last credit's anchor.
        infoBGBar.height = (credit1.y + credit1.textRect.height * 0.35f) - (credit4PosY - credit4.textRect.height * 0.75f);

        AddChild(credit2);
        AddChild(credit1);
        infoBGBar.x = sW;


        FLabel copyright = new FLabel("SmallFontTop","© 2014, 2015 Alex Rivera");
        copyright.scale = 0.7f;
        copyright.SetPosition(xPos,hHeight * -1f + copyright.textRect.height * 0.5f);
        AddChild(copyright);

        AddChild(sfxLabel);
        AddChild(musicLabel);
        AddChild(gPlayLabel);
        AddChild(optionsLabel);





        // Labels follow toggle state: white when on, offLabelColor when off. Later presses tween
        // between the same two colours.
        if(SFXButton.toggledOn){
            sfxLabel.color = Color.white;
        } else {
            sfxLabel.color = offLabelColor;
        }

        if(musicButton.toggledOn){
            musicLabel.color = Color.white;
        }else{
            musicLabel.color = offLabelColor;
        }

        if(gPlayButton2.toggledOn){
            gPlayLabel.color = Color.white;
            gPlayLabel.text = "YOU ARE SIGNED IN TO GOOGLE PLAY";
        } else{
            gPlayLabel.text = "NOT SIGNED IN TO GOOGLE PLAY";
            gPlayLabel.color = offLabelColor;
        }

        AddChild(optionsLabel2);
    
    }

    /// <summary>
    /// Lays out the title page: a bottom row of small buttons, hidden leaderboard and achievement
    /// buttons tucked behind the sign-in button, the pulsing touch-to-start label, and the
    /// game-mode selector with its arrows. Coordinates are centred on the screen, so x runs from
    /// -mid to mid.
    /// </summary>
    private void MakeMenus()
    {
        float sW = Futile.screen.width;
        float mid = sW * 0.5f;
        float midPoint = Futile.screen.height * 0.5f;

        //check if there are new costumes.
        bool newCostumes = sharedGameplay.CheckNewCostumeUnlocks(0,false);

        float bScale = 0.55f;

        //Buttons
        _quitMenu = null;
        exitOptionsButton = new MyButton("symbolBack",GamePlay.colButtonBlue,bScale);
        bSpacing = exitOptionsButton.AccessContainerSprite().width * 0.35f;
        // The row sits bSpacing above the bottom edge. Sign-in is at -2 bSpacing, help at 0,
        // costume at +2 bSpacing, and options bSpacing in from the right edge. The back button is
        // placed bSpacing past that edge, where it lies at the left of the options page.
        float rowY = bSpacing - midPoint;
        exitOptionsButton.SetPosition(mid + bSpacing,rowY);
        AddChild(exitOptionsButton);
        Color bColour = GamePlay.colButtonBlue;
        optionsButton = new MyButton("symbolOptions",bColour,bScale);
        optionsButton.SetPosition(mid - bSpacing,rowY);
        AddChild(optionsButton);
        helpButton = new MyButton("symbolHelp",GamePlay.colButtonPurple,bScale);
        helpButton.SetPosition(0f, rowY);
        AddChild(helpButton);

        costumeButton = new MyButton("symbolCostume",bColour,bScale);
        costumeButton.SetPosition((bSpacing * 2), rowY);
        AddChild(costumeButton);

        if(newCostumes){
            costumeButton.ShowNewIndicatorWithColor(GamePlay.colButtonPurple);
        }

        //Play services
        gPlayButton = new MyButton("symbolGooglePlay",bColour,bScale);
        gPlayButton.SetPosition((bSpacing * -2), rowY);

        gPlayMenuBar = new FSprite(Futile.whiteElement);
        // The bar is half as tall as the sign-in button.
        gPlayMenuBar.scaleY = gPlayButton.BoundingBox.height / gPlayMenuBar.textureRect.height * 0.5f;
        gPlayMenuBar.color = GamePlay.colBlueTextTop;


        // The score and achievement buttons start beside and on top of the sign-in button,
        // invisible and transparent. The touch code treats an alpha above 0.2 as meaning they are
        // shown.
        scoreButton = new MyButton("symbolPlayLB",GamePlay.colButtonBlue,bScale);
        scoreButton.x = gPlayButton.x - bSpacing;
        scoreButton.y = gPlayButton.y;


        achButton = new MyButton("symbolPlayAch",GamePlay.colButtonBlue,bScale);
        achButton.SetPosition(gPlayButton.GetPosition());

        //the little menu bar behind the gPlay buttons.
        gPlayMenuBar.scaleX = (gPlayButton.x - scoreButton.x) / gPlayMenuBar.textureRect.width;
        gPlayMenuBar.anchorX = 1f;
        gPlayMenuBar.x = gPlayButton.x;
        gPlayMenuBar.y = gPlayButton.y;
        gPlayMenuBar.alpha = 0f;


        AddChild(gPlayMenuBar);
        AddChild(scoreButton);
        AddChild(achButton);
        scoreButton.isVisible = false;
        achButton.isVisible = false;
        scoreButton.alpha = 0f;
        achButton.alpha = 0f;
        AddChild(gPlayButton);

        //Labels

        float btnGuide = helpButton.AccessContainerSprite().GetTextureRectRelativeToContainer().width;
        pressStart = new FLabel("HeaderFontTop","TOUCH TO START");
        pressStart.scale = 0.75f;
        modeSelectText = new FLabel("SmallFontTop","60 SECOND CHALLENGE");
        modeSelectText.alpha = 0.9f;
        modeSelectText.y = helpButton.GetPosition().y + btnGuide * 0.95f;
        // Places the label midway between the mode text and a point 2.15 help-button widths below
        // the letter ring.
        pressStart.y = (titleLetters.GetPosition().y - btnGuide * 2.15f + modeSelectText.y) * 0.5f;

        // Pulses alpha between 1 and 0.5, ping-pong, each leg lasting 1 s, with no iteration
        // limit. The same tween object is removed and re-added across games.
        touchToStartFadeSeq = new GoTween(pressStart, 1f, new GoTweenConfig().fAlpha(0.5f,false).setIterations(-1,GoLoopType.PingPong));

        Go.addTween(touchToStartFadeSeq);

        Rect modeTextRect = modeSelectText.textRect;
        // Touch area for changing mode: the screen width less 10 units on each side, from 1.65
        // text heights below the mode text's y to 0.9 above it. On a screen 480 wide, with text 20
        // high at y = -100, it covers x from -230 to 230 and y from -133 to -82.
        modeSelectArea = new Rect(10f - mid, modeSelectText.y - modeTextRect.height * 1.65f, sW - 20f, modeTextRect.height * 2.55f);

        // Shows the current mode's name; a mode not listed keeps the default text.
        switch(sharedGameplay.gameMode){
            case GamePlay.gameModes.classicMode:
                modeSelectText.text = "CLASSIC MODE";
                break;
            case GamePlay.gameModes.sixtySecChallenge:
                modeSelectText.text = "60 SECOND CHALLENGE";
                break;
            default:
                break;
        }


        //Arrows
        leftArrow = new FSprite("leftTextArrow");
        // The arrow sits 14 units left of the text's left edge and 3.2 units below its centre.
        // UpdateArrowPositions repeats this calculation when the text changes.
        leftArrow.SetPosition(modeSelectText.x - modeSelectText.textRect.width * 0.5f - 14f,modeSelectText.y - 3.2f);
        rightArrow = new FSprite("leftTextArrow");
        // The right arrow reuses the left arrow's image, flipped by a negative width and mirrored
        // about x = 0.
        rightArrow.width = -rightArrow.width;
        rightArrow.SetPosition(-leftArrow.x, leftArrow.y);

        // The arrows and mode text share a container so that ShowInstructions can move them
        // together.
        gameModeContainer = new FContainer();
        AddChild(gameModeContainer);
        gameModeContainer.AddChild(leftArrow);
        gameModeContainer.AddChild(rightArrow);
        gameModeContainer.AddChild(modeSelectText);

        AddChild(pressStart);
    }

    /// <summary>
    /// Touch comes back only while the title is still in use: not once the game is starting, and
    /// not under the costume menu, which gives it back when it closes.
    /// </summary>
    private void RestoreTouch(){
        if(titleScreenReady && !sharedGameplay.onCostumesScreen){
            EnableSingleTouch();
        }
    }

    /// <summary>
    /// Stops the spinner started by SignInToGP on whichever button waitingOnGPSignIn names,
    /// restores its symbol and clears the wait. Does nothing when no sign-in is pending.
    /// </summary>
    private void RestoreGPSymbol()
    {
        FSprite gPlaySymbol;
        if(waitingOnGPSignIn == 2){
            gPlaySymbol = gPlayButton2.AccessSymbol();
        } else if(waitingOnGPSignIn == 1){
            gPlaySymbol = gPlayButton.AccessSymbol();
        } else{
            return;
        }
        
        gPlaySymbol.SetElementByName("symbolGooglePlay");
        Go.killAllTweensWithTarget(gPlaySymbol);
        gPlaySymbol.rotation = 0f;
        waitingOnGPSignIn = 0;
    }

    /// <summary>
    /// Handles a sign-in result, but only while the title is ready. On the options page it switches
    /// the button and label to signed in. On the title page it reveals the extra buttons only if
    /// the sign-in was started there. In every case the spinner stops.
    /// </summary>
    public void GPSignInSuccess()
    {
        if(titleScreenReady){
            if(optionsActive){
                if(!gPlayButton2.toggledOn){
                    gPlayButton2.ButtonToggleWithSpeed(0.1f);
                    gPlayLabel.text = "YOU ARE SIGNED IN";
                    Go.to(gPlayLabel,0.1f,new GoTweenConfig().fLabelColor(Color.white,false));
                }
            } else if(waitingToShowExtraGPButtons){
                ShowLBAndAchButtons();
            }
            RestoreGPSymbol();
        }
    }

    /// <summary>
    /// Unfolds the extras leftward from the sign-in button: the score button ends 4 bSpacing to its
    /// left and achievements 2 bSpacing. With bSpacing 20 the bar grows from 20 to 80 units,
    /// matching the ×0.25 in HideLBAndAchButtons. Touch returns after 0.2 s, just after the 0.15 s
    /// tweens finish.
    /// </summary>
    private void ShowLBAndAchButtons()
    {
        //reveal the extra buttons for logon
        scoreButton.FadeButton(0.15f,true);
        achButton.FadeButton(0.15f,true);
        Go.to(scoreButton,0.15f,new GoTweenConfig().fPositionX(gPlayButton.x - bSpacing * 4f, false));
        Go.to(achButton,0.15f,new GoTweenConfig().fPositionX(gPlayButton.x - bSpacing * 2f, false));
        Go.to(gPlayMenuBar, 0.15f, new GoTweenConfig().fScaleX(gPlayMenuBar.scaleX * 4f,false)
                                                       .fAlpha(0.2f,false));
        Futile.instance.StartDelayedCallback(RestoreTouch,0.2f);
    }

    private void HideLBAndAchButtons()
    {
        //hide the extra buttons for logon
        scoreButton.FadeButton(0.15f,false);
        achButton.FadeButton(0.15f,false);
        Go.to(scoreButton,0.15f,new GoTweenConfig().fPositionX(gPlayButton.x - bSpacing, false));
        Go.to(achButton,0.15f,new GoTweenConfig().fPositionX(gPlayButton.x, false));
        Go.to(gPlayMenuBar, 0.15f, new GoTweenConfig().fScaleX(gPlayMenuBar.scaleX * 0.25f,false)
                                                       .fAlpha(0.0f,false));
        Futile.instance.StartDelayedCallback(RestoreTouch,0.2f);
    }





    /// <summary>
    /// Folds the extras if they are shown, drops the pending reveal and stops the spinner.
    /// </summary>
    public void GooglePlayLogonFailed()
    {
        if(titleScreenReady){
            if(scoreButton.alpha > 0.2f){
                HideLBAndAchButtons();
            }
            waitingToShowExtraGPButtons = false;
            RestoreGPSymbol();
        }
    }


    /// <summary>
    /// Runs 0.3 s after a sign-in press. Touch returns here even though the sign-in is still
    /// pending; the waitingOnGPSignIn checks stop a second sign-in from starting.
    /// </summary>
    private void GPSignInClicked(){
        SignInToGP();
        EnableSingleTouch();
    }

    /// <summary>
    /// Replaces the button's symbol with the options symbol and spins it endlessly, 720 degrees
    /// every 6 s, as a busy indicator, then calls PlayKit.Init. The button is chosen by
    /// optionsActive, which matches the waitingOnGPSignIn value the caller set.
    /// </summary>
    private void SignInToGP()
    {
        FSprite gPlaySymbol;
        if(optionsActive){
            gPlaySymbol = gPlayButton2.AccessSymbol();
        } else{
            gPlaySymbol = gPlayButton.AccessSymbol();
        }
        gPlaySymbol.SetElementByName("symbolOptions");
        Go.to(gPlaySymbol,6f,new GoTweenConfig().fRotation(720f,false)
                                                .setIterations(-1));
        PlayKit.Init(false);
    }

    /// <summary>
    /// Acts on a touch according to the active page flag, testing buttons in a fixed priority
    /// order. Most buttons disable touch and get it back through a delayed RestoreTouch or a tween
    /// completion. Always returns true, claiming every touch.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        float touchSpeed = 0.1f;
        Vector2 touchPos = touch.position;

        // Any title-page touch folds the extras if they are shown, unless the touch itself opens
        // them or starts the sign-in that will open them.
        bool foldExtraGPButtons = true;

        if(titleActive){
            // While a sign-in is pending, a press here fails this test and falls through to the
            // other tests below.
            if(gPlayButton.BoundingBox.Contains(touchPos) && waitingOnGPSignIn == 0){
                DisableSingleTouch();
                gPlayButton.ButtonClickWithSpeed(touchSpeed);

                if(!PlayKit.Authenticated){
                    foldExtraGPButtons = false;
                    waitingOnGPSignIn = 1;
                    Futile.instance.StartDelayedCallback(GPSignInClicked,0.3f);
                    waitingToShowExtraGPButtons = true;
                } else{
                    // When already signed in, this button toggles the extras: it opens them here,
                    // and foldExtraGPButtons closes them when they are already open.
                    if(scoreButton.alpha < 0.2f){
                        foldExtraGPButtons = false;
                        ShowLBAndAchButtons();
                    }

                }

            }else{
                if(scoreButton.alpha > 0.2f && scoreButton.BoundingBox.Contains(touchPos)){
                    DisableSingleTouch();
                    scoreButton.ButtonClickWithSpeed(touchSpeed);
                    Debug.Log("show leaderboard pressed!!!!");
                    PlayKit.ShowLeaderboard();
                    // Touch returns 0.3 s later (three times the click speed). foldExtraGPButtons
                    // stays true, so the extras fold after this press.
                    Futile.instance.StartDelayedCallback(RestoreTouch,touchSpeed * 3f);

                }else if(achButton.alpha > 0.2f && achButton.BoundingBox.Contains(touchPos)){
                    DisableSingleTouch();
                    achButton.ButtonClickWithSpeed(touchSpeed);
                    PlayKit.ShowAchievements();
                    Futile.instance.StartDelayedCallback(RestoreTouch,touchSpeed * 3f);
                }else if(optionsButton.BoundingBox.Contains(touchPos)){
                    // currentPage is set before the slide so that SetActivePage turns on
                    // optionsActive when the slide completes. titleActive is cleared now, so
                    // touches during the slide match no page.
                    currentPage = pageTypes.optionsPage;
                    titleActive = false;
                    modeInfoActive = false;
                    optionsButton.ButtonClickWithSpeed(touchSpeed);
                    SlideToOptions();
                    
                }else if(helpButton.BoundingBox.Contains(touchPos)){
                    Futile.gamePaused = false;
                    currentPage = pageTypes.helpPage;
                    titleActive = false;
                    optionsActive = false;
                    // Touch stays enabled, but modeInfoActive is set only when ShowInstructions'
                    // tween finishes, so until then no branch responds.
                    helpButton.ButtonClickWithSpeed(touchSpeed);

                    ShowInstructions();

                }else if(costumeButton.BoundingBox.Contains(touchPos)){
                    DisableSingleTouch();
                    costumeButton.ButtonClickWithSpeed(touchSpeed);

                    ShowCostumes();
                }else{
                    // Taps inside the mode area choose direction by side: x > 0 steps forward, x ≤
                    // 0 steps back.
                    if(modeSelectArea.Contains(touchPos)){
                        if(touchPos.x > 0){
                            ChangeGameModeNext(true);
                        } else {
                            ChangeGameModeNext(false);
                        }
                    }else if(touchPos.y > modeSelectText.y + modeSelectText.textRect.height * 0.25f){
                        DisableSingleTouch();
                        PlayButtonPressed();
                    }
                }
            }
            if(foldExtraGPButtons && scoreButton.alpha > 0.2f){
                HideLBAndAchButtons();
            }
        }else if(optionsActive){
            // Options widgets were placed one screen width to the right, so the touch is shifted
            // into their coordinates. With the page in view, a touch at x = 0 is tested at x =
            // screen width, the page centre.
            touchPos.x += Futile.screen.width;
            if(musicButton.BoundingBox.Contains(touchPos)){
                    musicButton.ButtonToggleWithSpeed(touchSpeed);
                    DisableSingleTouch();
                    Futile.instance.StartDelayedCallback(RestoreTouch,touchSpeed * 3f);
                    if(musicButton.toggledOn){
                        // Music restarts after 0.5 s, while switching it off stops it at once.
                        // Neither change is saved until ExitOptions.
                        Futile.instance.StartDelayedCallback(PlayMusic,0.5f);
                        titleMusicOn = true;
                        Go.to(musicLabel,touchSpeed,new GoTweenConfig().fLabelColor(Color.white,false));
                    }else{
                        FSoundManager.StopMusic1();
                        titleMusicOn = false;
                        Go.to(musicLabel,touchSpeed,new GoTweenConfig().fLabelColor(offLabelColor,false));
                    }
            }else if(SFXButton.BoundingBox.Contains(touchPos)){
                SFXButton.ButtonToggleWithSpeed(touchSpeed);
                DisableSingleTouch();
                Futile.instance.StartDelayedCallback(RestoreTouch,touchSpeed * 3f);
                if(SFXButton.toggledOn){
                    Go.to(sfxLabel,touchSpeed,new GoTweenConfig().fLabelColor(Color.white,false));
                }else{
                    Go.to(sfxLabel,touchSpeed,new GoTweenConfig().fLabelColor(offLabelColor,false));
                }
            }else if(gPlayButton2.BoundingBox.Contains(touchPos) && waitingOnGPSignIn == 0){
                // When signed in, a press calls PlayKit.SignOut and flips the button at once. When
                // not signed in, it starts sign-in through the same delayed GPSignInClicked path
                // as the title button, with 2 marking this button as the one to spin.
                if(gPlayButton2.toggledOn){
                    DisableSingleTouch();
                    Futile.instance.StartDelayedCallback(RestoreTouch,touchSpeed * 3f);
                    PlayKit.SignOut();
                    gPlayButton2.ButtonToggleWithSpeed(touchSpeed);
                    Go.to(gPlayLabel,touchSpeed,new GoTweenConfig().fLabelColor(offLabelColor,false));
                    gPlayLabel.text = "NOT SIGNED IN";
                }else{
                    DisableSingleTouch();
                    gPlayButton2.ButtonClickWithSpeed(touchSpeed);
                    waitingOnGPSignIn = 2;
                    Futile.instance.StartDelayedCallback(GPSignInClicked,0.3f);
                }
            }else if(twClickable && twClickZone.Contains(touchPos)){
                Application.OpenURL("http://twitter.com/examplestudio");
            }else if(exitOptionsButton.BoundingBox.Contains(touchPos)){
                exitOptionsButton.ButtonClickWithSpeed(touchSpeed);
                ExitOptions();
            }
        }else if(modeInfoActive){
            // While instructions are shown, only the help button (now showing OK) and the taller
            // modeSelectArea2 respond.
            if(helpButton.BoundingBox.Contains(touchPos)){
                helpButton.ButtonClickWithSpeed(touchSpeed);
                HideInstructions();
            }else if(modeSelectArea2.Contains(touchPos)){
                if(touchPos.x > 0){
                    ChangeGameModeNext(true);
                } else {
                    ChangeGameModeNext(false);
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Saves the sound settings only when either toggle differs from the value GamePlay holds, then
    /// slides back to the title.
    /// </summary>
    private void ExitOptions()
    {
        optionsActive = false;
        currentPage = pageTypes.titlePage;
        if(musicButton.toggledOn != sharedGameplay.musicOn || SFXButton.toggledOn != sharedGameplay.sfxON){
            sharedGameplay.ApplyAndSaveOptions(musicButton.toggledOn,SFXButton.toggledOn);
            
        }
        SlideToTitle();
    }

    /// <summary>
    /// Completion handler for both page slides: it turns currentPage into the matching page flag.
    /// scoresPage has no case, so it sets nothing.
    /// </summary>
    private void SetActivePage(AbstractGoTween tween)
    {
        switch(currentPage){
            case pageTypes.titlePage:
                titleActive = true;
                break;
            case pageTypes.optionsPage:
                optionsActive = true;
                break;
            case pageTypes.helpPage:
                modeInfoActive = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the title tune only when titleMusicOn is set. The constructor, ResetTitleScreen and
    /// the options toggle all go through here.
    /// </summary>
    private void PlayMusic()
    {
        if(titleMusicOn){
            FSoundManager.PlayMusic1("music/titleTune",1f,true,true);
        }
    }


    /// <summary>
    /// Steps the shared game mode forward (true) or back (false) and animates the change. Touch is
    /// off from the start until the new text has reappeared, about 0.2 s later. The text shrinks to
    /// 0.95 and fades out in 0.1 s, UpdateGameModeText swaps its content while it is invisible, and
    /// then it returns to full size at 0.9 alpha.
    /// </summary>
    private void ChangeGameModeNext(bool direction)
    {
        DisableSingleTouch();

        FSoundManager.PlaySound("sfx/pop",0.75f,1.5f);

        sharedGameplay.ChangeModeNext(direction);

        //button pulse
        float resetS = helpButton.scale;
        GoTween grow = new GoTween(helpButton,0.1f,new GoTweenConfig().fScale(resetS * 1.2f,false));
        GoTween reset = new GoTween(helpButton,0.1f,new GoTweenConfig().fScale(resetS,false));
        GoTweenChain btnPulse = new GoTweenChain().append(grow)
                                                  .append(reset);
        btnPulse.autoRemoveOnComplete = true;
        btnPulse.play();


        // The arrows, and the instructions when shown, fade out over the same 0.1 s as the text;
        // UpdateGameModeText fades them back in.
        float vanPeriod = 0.1f;
        Go.to(leftArrow,vanPeriod,new GoTweenConfig().fAlpha(0f,false));
        Go.to(rightArrow,vanPeriod,new GoTweenConfig().fAlpha(0f,false));
        if(modeInfoActive){
            Go.to(instructions,vanPeriod,new GoTweenConfig().fAlpha(0f,false));
        }

        GoTween origVanish = new GoTween(modeSelectText,vanPeriod,new GoTweenConfig().fScale(0.95f,false).fAlpha(0f,false)
                                                        .onComplete(UpdateGameModeText));
        GoTween newAppear = new GoTween(modeSelectText,vanPeriod,new GoTweenConfig().fScale(1f,false).fAlpha(0.9f,false));
        newAppear.setOnCompleteHandler(delegate(AbstractGoTween c){
            EnableSingleTouch();
        });

        GoTweenChain vanishReappear = new GoTweenChain().append(origVanish)
                                                        .append(newAppear);
        vanishReappear.autoRemoveOnComplete = true;
        vanishReappear.play();

    }

    /// <summary>
    /// Completion handler of the vanish tween. It writes the new mode's name, re-centres the arrows
    /// on the text's new width and, only when instructions are open, swaps in that mode's
    /// instruction image and fades it in.
    /// </summary>
    private void UpdateGameModeText(AbstractGoTween tw)
    {
        string sName = null;
        switch(sharedGameplay.gameMode){
            case GamePlay.gameModes.classicMode:
                modeSelectText.text = "CLASSIC MODE";
                UpdateArrowPositions();
                if(modeInfoActive){
                    sName = "classicMode";
                }
                break;
            case GamePlay.gameModes.sixtySecChallenge:
                modeSelectText.text = "60 SECOND CHALLENGE";
                UpdateArrowPositions();
                if(modeInfoActive){
                    sName = "challengeMode";
                }
                break;
            default:
                break;
        }

        if(sName != null){
            instructions.element = Futile.atlasManager.GetElementWithName(sName);
            Go.to(instructions,0.1f,new GoTweenConfig().fAlpha(1f,false));
        }
    }

    /// <summary>
    /// For example, text 200 units wide at x = 0 puts the left arrow at -114 and the right arrow at
    /// 114.
    /// </summary>
    private void UpdateArrowPositions()
    {
        leftArrow.x = modeSelectText.x - modeSelectText.textRect.width * 0.5f - 14f;

        rightArrow.x = -leftArrow.x;

        Go.to(leftArrow,0.1f,new GoTweenConfig().fAlpha(1f,false));
        Go.to(rightArrow,0.1f,new GoTweenConfig().fAlpha(1f,false));
    }

    /// <summary>
    /// Refreshes the options sign-in button from PlayKit.Authenticated, then moves the container
    /// one screen width left in 0.3 s while the shared background scrolls by the same amount over
    /// the same time.
    /// </summary>
    private void SlideToOptions()
    {
        if(PlayKit.Authenticated){
            gPlayButton2.SetButtonStatus(true);
            gPlayLabel.color = Futile.white;
            gPlayLabel.text = "YOU ARE SIGNED IN";
        } else {
            gPlayButton2.SetButtonStatus(false);
            gPlayLabel.color = offLabelColor;
            gPlayLabel.text = "NOT SIGNED IN";
        }
        Go.to(this, 0.3f, new GoTweenConfig().fPositionX((Futile.screen.width) * -1f,false)
                                             .onComplete(SetActivePage));
        sharedGameplay.ScrollBGSideways((Futile.screen.width) * -1f, 0.3f);
    }


    /// <summary>
    /// The reverse of SlideToOptions: the container returns to x = 0 and the background scrolls
    /// right by one screen width.
    /// </summary>
    private void SlideToTitle()
    {
        Go.to(this, 0.3f, new GoTweenConfig().fPositionX(0f,false)
                                             .onComplete(SetActivePage));
        sharedGameplay.ScrollBGSideways(Futile.screen.width, 0.3f);
    }


    /// <summary>
    /// Shows the rules image for the current mode above a dimmed screen. The sprite and the taller
    /// touch area modeSelectArea2 are created on the first call only; later calls just swap the
    /// element. A mode not listed falls back to the classic image.
    /// </summary>
    private void ShowInstructions()
    {
        string tName;
        switch(sharedGameplay.gameMode){
            case GamePlay.gameModes.classicMode:
                tName = "classicMode";
                break;
            case GamePlay.gameModes.sixtySecChallenge:
                tName = "challengeMode";
                break;
            default:
                tName = "classicMode";
                break;
        }

        if(instructions != null){
            instructions.element = Futile.atlasManager.GetElementWithName(tName);

        }else{
            instructions = new FSprite(tName);
            instructions.shader = FShader.Basic;
            instructions.anchorY = 1;
            instructions.sortZ = 1f;
            instructions.y = modeSelectText.y - modeSelectText.textRect.height;
            AddChild(instructions);

            // Keeps modeSelectArea's x and width, but starts just above the help button and is 270
            // units taller, so mode changes also work over the raised selector and the image.
            modeSelectArea2 = new Rect(modeSelectArea.x, helpButton.y + 50f - modeSelectText.textRect.height * 0.9f,
                                        modeSelectArea.width, modeSelectArea.height + 270f);
        }


        instructions.alpha = 0f;

        float aTime = 0.2f;


        // The target places the selector text 320 units above the help button and the image one
        // text height below it. The container moves by the gap, since its children keep their own
        // offsets.
        float hbY = helpButton.y + 320f;
        Go.to(instructions,aTime,new GoTweenConfig().fPositionY(hbY - modeSelectText.textRect.height, false)
                                                    .fAlpha(1f,false));
        float yDif = hbY - modeSelectText.y;
        Go.to(gameModeContainer,aTime,new GoTweenConfig().fPositionY(yDif,false).onComplete(delegate(AbstractGoTween c){
            helpButton.ChangeButtonSymbol("symbolOK");
            // modeInfoActive is set only here, once the move ends, so touches during the move are
            // ignored.
            modeInfoActive = true;
        } ));

        // The curtain is reused as a 0.9-alpha dim in the background colour. Giving the selector
        // and help button sortZ 2 keeps them above the curtain (sortZ 1) once z-sorting is on.
        curtain.color = GamePlay.bgColor;
        curtain.isVisible = true;
        Go.to(curtain,aTime,new GoTweenConfig().fAlpha(0.9f,false));


        gameModeContainer.sortZ = 2f;
        helpButton.sortZ = 2f;
        shouldSortByZ = true;
    }

    /// <summary>
    /// Reverses ShowInstructions: the image slides down and fades, the selector returns to y = 0
    /// and the curtain fades. modeInfoActive is cleared now, but titleActive waits for
    /// FinishedHidingInstructions, so no touch lands mid-animation.
    /// </summary>
    private void HideInstructions()
    {
        currentPage = pageTypes.titlePage;
        modeInfoActive = false;

        float aTime = 0.2f;
        float hbY = helpButton.y + helpButton.BoundingBox.height * 0.7f - modeSelectText.textRect.height;
        Go.to(instructions,aTime,new GoTweenConfig().fPositionY(hbY,false)
                                                    .fAlpha(0f,false));

        
        Go.to(gameModeContainer,aTime,new GoTweenConfig().fPositionY(0f,false).onComplete(FinishedHidingInstructions));

        Go.to(curtain,aTime,new GoTweenConfig().fAlpha(0f,false));
    }


    /// <summary>
    /// Restores the curtain to black for the next fade, drops the raised z-order and gives the help
    /// button its own symbol back.
    /// </summary>
    private void FinishedHidingInstructions(AbstractGoTween tw)
    {
        curtain.isVisible = false;
        curtain.color = cBlack;
        gameModeContainer.sortZ = 0f;
        helpButton.sortZ = 0f;
        shouldSortByZ = true;

        helpButton.ChangeButtonSymbol("symbolHelp");
        titleActive = true;
    }

    /// <summary>
    /// Clears the new-costume marker before handing over to the shared costume menu.
    /// </summary>
    private void ShowCostumes()
    {
        costumeButton.RemoveNewIndicator();

        sharedGameplay.ShowCostumeMenu();
    }

    /// <summary>
    /// Leaves the title for play. It clears pending sign-in state and marks the screen not ready,
    /// so callbacks and RestoreTouch stay idle. It stops the music and the pulse, then zooms the
    /// screen to 2x and the letters to 2.5x with a 120-degree turn. The hand-off to GamePlay runs
    /// at 0.45 s, before the 0.55 s zoom ends.
    /// </summary>
    private void PlayButtonPressed()
    {
        RestoreGPSymbol();
        waitingOnGPSignIn = 0;
        waitingToShowExtraGPButtons = false;
        titleScreenReady = false;





        FSoundManager.StopMusic1();
        sharedGameplay.WakeMoon();

        Go.removeTween(touchToStartFadeSeq);
        
        costumeButton.RemoveNewIndicator();

        Go.to(pressStart,0.25f,new GoTweenConfig().fAlpha(0f,false));
        Go.to(this,0.55f,new GoTweenConfig().fScale(2f,false));
        Go.to(titleLetters,0.55f,new GoTweenConfig().fScale(2.5f,false).fRotation(titleLetters.rotation - 120f,false));

        Futile.instance.StartDelayedCallback(HideTitleScreen,0.45f);
    }



    private void HideTitleScreen() {
        titleLetters.RemoveListenForUpdate();
        sharedGameplay.PreTitleToGameTrans();
    }



    /// <summary>
    /// Handles the back button in priority order: leave options, then close instructions, then the
    /// quit menu. A first press while the screen is ready slides the quit menu up to y = -120 and
    /// dims the screen. A later press quits only once the menu is within 2 units of that spot, so
    /// presses during the slide-in are ignored.
    /// </summary>
    public void BackPressed() // Android back
    {
        if(optionsActive){
            ExitOptions();
        }else if(modeInfoActive){
            HideInstructions();
        }else if(_quitMenu != null){
            if(_quitMenu.y > -122f){
                sharedGameplay.QuitApp();
            }
        }else if(titleScreenReady){
            _quitMenu = new QuitMenu();
            // The menu starts 160 units below the bottom edge of the screen.
            _quitMenu.y = Futile.screen.height * -0.5f - 160f;
            AddChild(_quitMenu);
            Go.to(_quitMenu,0.2f,new GoTweenConfig().fPositionY(-120,false)
                                                    .onComplete(delegate(AbstractGoTween c) {
                                                                            _quitMenu.ActivateMenu();
                                                                        }));
            curtain.color = GamePlay.bgColor;
            curtain.isVisible = true;
            Go.to(curtain,0.2f,new GoTweenConfig().fAlpha(0.9f,false));
            DisableSingleTouch();
        }
    }

    /// <summary>
    /// Slides the quit menu back below the screen and fades the dim; ClearQuitMenu removes the menu
    /// afterwards.
    /// </summary>
    public void RemoveQuitMenu()
    {
        Go.to(_quitMenu,0.2f,new GoTweenConfig().fPositionY(Futile.screen.height * -0.5f - 160f,false)
                                                    .onComplete(ClearQuitMenu));

        Go.to(curtain,0.2f,new GoTweenConfig().fAlpha(0,false));
    }

    /// <summary>
    /// The null check guards against clearing twice. Touch returns only once the menu has been
    /// removed.
    /// </summary>
    private void ClearQuitMenu(AbstractGoTween tw)
    {
        if(_quitMenu != null){
            RemoveChild(_quitMenu);
            _quitMenu = null;
            curtain.color = cBlack;
            EnableSingleTouch();
        }
    }






    /// <summary>
    /// Only touch-began is used; moved, ended and canceled touches are ignored.
    /// </summary>
    public void HandleSingleTouchMoved(FTouch touch) {}


    public void HandleSingleTouchEnded(FTouch touch) {}

    public void HandleSingleTouchCanceled(FTouch touch) {}
}
