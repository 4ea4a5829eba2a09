/*
 * Animates a floating score label after a perfect shot. Two stacked FLabels, an opaque base and an
 * additive top set slightly above it, fade in, bounce, hold and then squash away. A hand-rolled
 * linear tween in UpdateLoop drives them, while Go is used only for the particle ring. ShowPoints
 * sets up the values and starts the main step sequence. Each BeginNextTweenSeq call works out
 * per-second change rates toward targets; UpdateLoop applies them every frame, snaps to the
 * targets when the step's duration is up and then moves to the next step. TriggerX4Bonus and
 * TriggerExtraBonus run a second, parallel step sequence on the X4 labels, whose scale-down step
 * hands control back to the main sequence so it can redraw the new total.
 */
using UnityEngine;

public class PointsLabel : FContainer
{
	/// <summary>
	/// Current step of the main label animation; UpdateLoop increments it, so the declaration order
	/// of seqName is the playback order.
	/// </summary>
	private PointsLabel.seqName sequencePart;
	/// <summary>
	/// Current step of the X4 or +50 label animation, advanced the same way through x4SeqName.
	/// </summary>
	private PointsLabel.x4SeqName x4SequencePart;
	/// <summary>
	/// Resting alpha for the additive top layers; fade-ins and settle steps return the top label to
	/// this value rather than to 1.
	/// </summary>
	private float textTopDefOpac = GamePlay.textTopOpac;
	/// <summary>
	/// Set by TriggerExtraBonus after it rewrites the shared X4 labels as a silver "+50 ", so the
	/// next TriggerX4Bonus first restores the gold "X4" text and colors.
	/// </summary>
	private bool resetX4Label;
	
	/// <summary>
	/// Vertical gap that keeps the base label just below the top label, 4% of the font's text-rect
	/// height; every move of the top label reapplies it to the base.
	/// </summary>
	private float baseOffset;
	private FLabel pointsLabelBase;
	private FLabel pointsLabelTop;
	private FLabel x4LabelBase;
	private FLabel x4LabelTop;
	
	// POINT & X4 PARTICLE STUFF
	private float hdScale;
	
	private TopPanel topPanelInstance;
	private PlayerRocket rocketInstance;
	/// <summary>
	/// Particle batch owned by GamePlay; EmitX4Particles adds its starbursts here rather than to
	/// this container's own system.
	/// </summary>
	private FParticleSystem sharedAdditivePSystem;
	
	/// <summary>
	/// Child system used only for the perfect-shot star ring; it can be tweened toward the top
	/// panel's x2 symbol, so each emission first resets its scale and position.
	/// </summary>
	private FParticleSystem perfectShotParticlesSystem;
	private FParticleDefinition perfectShotParticles;
	/// <summary>
	/// Stars per ring, set by SetParticlesToTenPtStyle: 10 for the 10-point style, 12 otherwise.
	/// </summary>
	private int totalParticles = 10;
	private FParticleDefinition x4BonusParticles;
	
	/// <summary>
	/// Fever mode sampled in ShowPoints; it doubles the points and selects the red palette and the
	/// 20/80 thresholds instead of 10/40.
	/// </summary>
	private bool isFever;
	/// <summary>
	/// Running total shown by the label: the shot value, doubled in fever, then multiplied by 4 or
	/// raised by 50 by the bonus triggers.
	/// </summary>
	private int points;
	/// <summary>
	/// Working colors for a tint step: copied from the labels when the step starts, moved toward
	/// targetColor and targetColorTop each frame, then assigned back to the labels.
	/// </summary>
	private Color transitionalColor = new Color(0f, 0f, 0f);
	private Color transitionalColorTop = new Color(0f, 0f, 0f);
	private Color targetColor;
	private Color targetColorTop;
	
	
	// Movement animation
	private bool isMoving, isScaling, isTinting, isFading;
	private bool x4isScaling, x4isFading;
	
	private float targetYPos, targetScaleX, targetScaleY, x4targetScaleX, x4targetScaleY;
	private float topTargetOp, baseTargetOp;
	private float x4topTargetOp, x4baseTargetOp;
	private float tweenDuration, x4TweenDuration;
	
	/// <summary>
	/// Change rates are in units per second, worked out as (target - current) / duration, so adding
	/// rate*deltaTime each frame reaches the target as the duration ends.
	/// </summary>
	private float scaleXChangeRate, scaleYChangeRate;
	private float numTopOpChangeRate, numBaseOpChangeRate;
	private float posYChangeRate;
	private float redChangeRate, greenChangeRate, blueChangeRate;
	private float redDeltaTop, greenDeltaTop, blueDeltaTop;
	private float x4scaleXChangeRate, x4scaleYChangeRate, x4topOpChangeRate, x4baseOpChangeRate, x4posYChangeRate;
	
	/// <summary>
	/// Go tween that flies the star ring to 10 above the top panel's x2 symbol and shrinks it to a
	/// quarter, with ExpoIn easing.
	/// </summary>
	private GoTweenConfig pMovement;
	/// <summary>
	/// Seconds spent in the current main step; compared with tweenDuration to choose between
	/// interpolating and snapping.
	/// </summary>
	private float deltaTotal;
	private float x4deltaTotal;
	/// <summary>
	/// Gates UpdateLoop entirely, so the X4 tween also stops advancing while it is false.
	/// </summary>
	private bool updateActive;
	/// <summary>
	/// True while the X4 label sequence runs; cleared when x4SequencePart passes x4Exiting or when
	/// a new ShowPoints starts.
	/// </summary>
	private bool x4Active;
	
	/// <summary>
	/// Position of the X4 label's top layer, recorded by ShowPoints for other code to aim at.
	/// </summary>
	public Vector2 x4ZapTarget { get; private set; }
	
	/// <summary>
	/// While true, the main sequence stops advancing once it reaches labelWaiting or postX4Waiting;
	/// while false, each step is followed by the next.
	/// </summary>
	public bool pauseSequence { get; set; }
	
	
	/// <summary>
	/// Set when the X4 label reaches its scale-down step and by ResetPointsLabel; cleared when
	/// TriggerX4Bonus starts.
	/// </summary>
	public bool x4AnimFinished { get; private set; }
	
	
	/// <summary>
	/// Builds the container hidden, adding children in the order particle system, base points
	/// label, base X4 label, top points label, top X4 label, so the additive tops draw over the
	/// bases. It reads hdScale and the top panel, rocket and shared particle batch from
	/// GamePlay.sharedGamePlay, so that instance must exist first.
	/// </summary>
	public PointsLabel ()
	{
		this.isVisible = false;
		this.x4AnimFinished = false;
		
		updateActive = false;
		
		float screenWidth = Futile.screen.width;
		
		perfectShotParticlesSystem = new FParticleSystem(12);
		perfectShotParticlesSystem.shader = FShader.Additive;
		this.AddChild(perfectShotParticlesSystem);
		
		pointsLabelBase = new FLabel("HeaderFontBase", "10");
		this.AddChild(pointsLabelBase);
		pointsLabelBase.x = screenWidth;
		
		baseOffset = pointsLabelBase.textRect.height*0.04f;
		
		x4LabelBase = new FLabel("HeaderFontBase", "X4");
		x4LabelBase.isVisible = false;
		this.AddChild(x4LabelBase);
		
		
		pointsLabelTop = new FLabel("HeaderFontTop", "10");
		pointsLabelTop.shader = FShader.Additive;
		this.AddChild(pointsLabelTop);
		
		pointsLabelTop.x = screenWidth;
		
		
		x4LabelTop = new FLabel("HeaderFontTop", "X4");
		x4LabelTop.isVisible = false;
		x4LabelTop.shader = FShader.Additive;
		this.AddChild(x4LabelTop);
		
		resetX4Label = false;
		
		x4LabelBase.color = GamePlay.colGoldTextBase;
		x4LabelTop.color = GamePlay.colGoldTextTop;
		
		x4LabelTop.alpha = textTopDefOpac;
		x4LabelTop.scale = 0.75f;
		x4LabelBase.scale = 0.75f;
		
		
		GamePlay instanceGP = GamePlay.sharedGamePlay;
		hdScale = instanceGP.hdScale;
		
		topPanelInstance = instanceGP.AccessTopPanel();
		rocketInstance = instanceGP.AccessRocket();
		sharedAdditivePSystem = instanceGP.AccessAdditiveParticleBatch();
		
		// init particles
		perfectShotParticles = new BonusStars("star1-4");
		perfectShotParticles.startScale = 0.75f*hdScale;
		perfectShotParticles.accelY = -350f;
		// Starts with the 12-star, short-lived style; the emit method switches styles as needed.
		SetParticlesToTenPtStyle(false);
		
		perfectShotParticlesSystem.x = screenWidth;
		perfectShotParticlesSystem.AddParticle(perfectShotParticles);
		
		x4BonusParticles = new SparkyStarburst();
		
		pMovement = new GoTweenConfig().fPositionX(topPanelInstance.x2SymbolPos.x, false).fPositionY(topPanelInstance.x2SymbolPos.y+10, false).fScale(0.25f, false);
		pMovement.easeType = GoEaseType.ExpoIn;
		
		// UpdateLoop runs every frame from now on but returns at once until a sequence sets
		// updateActive.
		ListenForUpdate(UpdateLoop);
	}
	
	/// <summary>
	/// Switches the shared star definition between two styles; the emitter checks lifetime == 0.95
	/// to tell which style is current. Only the 10-point branch sets speed, so the other branch
	/// keeps whatever speed was last set.
	/// </summary>
	private void SetParticlesToTenPtStyle(bool tenPtStyle) {
		if (tenPtStyle) {
			totalParticles = 10;
			perfectShotParticles.lifetime = 0.95f; 
			perfectShotParticles.lifeVar = 0;
			perfectShotParticles.speed = 320f; // generic speed to match life/var of the 1sec pts style
		}
		else {
			totalParticles = 12;
			perfectShotParticles.lifetime = 0.5f;
			perfectShotParticles.lifeVar = 0.05f;
		}
	}
	
	
	// Called after a perfect shot or GS perfect shot completes
	public void ShowPoints(int ptsValue, float posX, float posY)
	{
		// Restarts from scratch even if a previous label is still animating. The update is
		// stopped, the X4 sequence is cancelled and its labels hidden, and pauseSequence is set so
		// the new label will hold at labelWaiting.
		if (updateActive)
		{
			updateActive = false;
		}
		
		pauseSequence = true;
		x4Active = false;
		
		if (x4LabelTop.isVisible) {
			x4LabelTop.isVisible = false;
			x4LabelBase.isVisible = false;
		}
		
		isFever = rocketInstance.feverMode;
		
		// Fever doubles the value: a 10-point shot becomes 20, which is the value later steps test
		// for in fever.
		if (isFever)
			points = ptsValue*2;
		else
			points = ptsValue;
		
		pointsLabelTop.alpha = 0;
		pointsLabelBase.alpha = 0;
		
		// top has greater Y pos to maintain proper height & appearance
		// added 25 to base Y to move it down a bit
		pointsLabelTop.y = posY - 25;
		pointsLabelBase.y = pointsLabelTop.y - baseOffset;
		
		x4LabelTop.x = posX;
		// The X4 label sits 96 below the given point, under the points label.
		x4LabelTop.y = posY - 96;
		x4LabelBase.x = posX;
		x4LabelBase.y = x4LabelTop.y - baseOffset;
		
		x4ZapTarget = x4LabelTop.GetPosition();
		
		sequencePart = seqName.labelEntering;
		
		// Single digits get a leading space and are shifted 3 left; the base then copies text and
		// x from the top so the two layers stay aligned.
		if (points < 10) {
			pointsLabelTop.text = " "+points;
			pointsLabelTop.x = posX-3;
		}
		else {
			pointsLabelTop.text = points+"";
			pointsLabelTop.x = posX;
		}
		
		
		pointsLabelBase.text = pointsLabelTop.text;
		pointsLabelBase.x = pointsLabelTop.x;
		
		this.isVisible = true;
		
		// Starts labelEntering, which turns updateActive back on.
		BeginNextTweenSeq ();
	}
	
	// Erratic Core triggers 'X4' bonus
	public void TriggerX4Bonus()
	{
		// Works on the total set by ShowPoints, multiplying it by 4 (10 becomes 40; 20 in fever
		// becomes 80), and grows the X4 label in from 0.4 scale and zero alpha. The points label
		// keeps showing the old number until the X4 scale-down step moves the main sequence to
		// preX4Change.
		x4AnimFinished = false;
		
		if (resetX4Label) {
			x4LabelBase.text = "X4";
			x4LabelTop.text = x4LabelBase.text;
			Debug.Log ("label = "+x4LabelTop.text);
			x4LabelBase.color = GamePlay.colGoldTextBase;
			x4LabelTop.color = GamePlay.colGoldTextTop;
		}
		
		points *= 4;
		
		x4SequencePart = x4SeqName.x4ScaleUp;
		x4LabelTop.alpha = 0;
		x4LabelBase.alpha = 0;
		x4LabelTop.isVisible = true;
		x4LabelBase.isVisible = true;
		x4LabelTop.scale = 0.4f;
		x4LabelBase.scale = 0.4f;
		
		FSoundManager.PlaySound("sfx/misc5", 0.65f, 1.0f);
		
		BeginNextX4TweenSeq();
	}
	
	/// <summary>
	/// Runs the same X4 label animation as TriggerX4Bonus but adds 50 and shows a silver "+50 ".
	/// Resetting deltaTotal restarts the timer of the main label's current step. Setting
	/// pauseSequence keeps the label holding until the X4 scale-down step hands over to
	/// preX4Change.
	/// </summary>
	public void TriggerExtraBonus() {
		pauseSequence = true;
		points += 50;
		
		x4SequencePart = x4SeqName.x4ScaleUp;
		
		resetX4Label = true;
		
		x4LabelTop.text = "+50 ";
		x4LabelBase.text = x4LabelTop.text;
		
		x4LabelBase.color = GamePlay.colSilverTextBase;
		x4LabelTop.color = GamePlay.colSilverTextTop;
		
		x4LabelTop.alpha = 0;
		x4LabelBase.alpha = 0;
		
		x4LabelTop.isVisible = true;
		x4LabelBase.isVisible = true;
		x4LabelTop.scale = 0.4f;
		x4LabelBase.scale = 0.4f;
		
		deltaTotal = 0;
		
		FSoundManager.PlaySound("sfx/bonus1", 0.4f, 1.0f);
		
		BeginNextX4TweenSeq();
	}
	
	/// <summary>
	/// Sets up the step named by x4SequencePart. UpdateLoop snaps to the x4 targets, increments the
	/// step and calls back here. The steps run: pop up, settle (which also starts the points-label
	/// redraw), wait, shrink out; then the default case ends the X4 sequence.
	/// </summary>
	private void BeginNextX4TweenSeq()
	{
		x4deltaTotal = 0;
		
		switch (x4SequencePart) {
		case x4SeqName.x4ScaleUp:
			x4topTargetOp = 1;
			x4baseTargetOp = 1;
			x4targetScaleX = 1.8f;
			x4targetScaleY = 1.8f;
			
			x4TweenDuration = 0.083333f;
			// Growing from the 0.4 starting scale to 1.8 over 1/12 s gives a rate of (1.8 - 0.4) *
			// 12 = 16.8 scale units per second, while alpha rises from 0 at 12 per second.
			float changeRateExpanded = 1/x4TweenDuration;
			
			x4topOpChangeRate = x4topTargetOp*changeRateExpanded;
			x4baseOpChangeRate = x4baseTargetOp*changeRateExpanded;
			x4scaleXChangeRate = (x4targetScaleX - x4LabelTop.scaleX)*changeRateExpanded;
			x4scaleYChangeRate = x4scaleXChangeRate;
			
			x4isFading = true;
			x4isScaling = true;
			
			x4deltaTotal = 0;
			
			x4Active = true;
			break;
		case x4SeqName.x4ScaleDown:
			x4topTargetOp = textTopDefOpac;
			x4targetScaleX = 0.8f;
			x4targetScaleY = 0.8f;
			
			x4TweenDuration = 0.13333f;
			changeRateExpanded = 1/x4TweenDuration;
			
			x4topOpChangeRate = (x4topTargetOp - x4LabelTop.alpha)*changeRateExpanded;
			// The base keeps the alpha of 1 it reached in the scale-up step, because
			// x4baseTargetOp is not changed here.
			x4baseOpChangeRate = 0;
			x4scaleXChangeRate = (x4targetScaleX - x4LabelTop.scaleX)*changeRateExpanded;
			x4scaleYChangeRate = x4scaleXChangeRate;
			
			x4isFading = true;
			x4isScaling = true;
			
			x4deltaTotal = 0;
			
			// Hands over to the main sequence: the points label squashes in preX4Change and is
			// redrawn with the new total in postX4Change while the X4 label shrinks to 0.8.
			sequencePart = seqName.preX4Change;
			x4AnimFinished = true;
			BeginNextTweenSeq();
		
			break;
		case x4SeqName.x4Waiting:
			// A pure hold: the previous snap cleared the scaling and fading flags, so UpdateLoop
			// only counts time.
			x4TweenDuration = 0.33333f;
			x4deltaTotal = 0;
			break;
		case x4SeqName.x4Exiting:
			x4targetScaleX = 1.5f;
			x4targetScaleY = 0.0f;
			x4topTargetOp = 0;
			x4baseTargetOp = 0;
			
			x4TweenDuration = 0.16666f;
			changeRateExpanded = 1/x4TweenDuration;
			
			// Both layers fade from their current alpha to 0 while the label flattens to zero
			// height and widens to 1.5.
			x4topOpChangeRate = -x4LabelTop.alpha*changeRateExpanded;
			x4baseOpChangeRate = -x4LabelBase.alpha*changeRateExpanded;
			x4scaleXChangeRate = (x4targetScaleX - x4LabelTop.scaleX)*changeRateExpanded;
			x4scaleYChangeRate = (x4targetScaleY - x4LabelTop.scaleY)*changeRateExpanded;
			
			x4isFading = true;
			x4isScaling = true;
			
			x4deltaTotal = 0;
			break;
		default:
			// x4Finished has no case of its own, so it lands here and stops the X4 tween.
			x4Active = false;
			break;
		}
	}
	
	/// <summary>
	/// Sets up the main step named by sequencePart: stores targets and per-second rates and turns
	/// on the isMoving, isScaling, isFading and isTinting flags the step needs, leaving the
	/// per-frame work to UpdateLoop. The plain order is entering, bounce up, bounce down, waiting,
	/// exiting, finished. The X4 path enters at preX4Change and runs through postX4Waiting before
	/// wrapping to labelExiting.
	/// </summary>
	private void BeginNextTweenSeq()
	{
		switch (sequencePart) {
		case seqName.labelEntering:
			if (updateActive)
			{
				updateActive = false;
			}
			isMoving = true;
			isScaling = true;
			isFading = true;
			isTinting = false;
			
			// Enters by sliding 35 down over 1/6 s, a rate of -35 * 6 = -210 per second, while
			// widening from half width; the height is set at once, so scaleYChangeRate is 0.
			targetYPos = pointsLabelTop.y - 35;
			pointsLabelTop.scaleX = 0.5f;
			pointsLabelBase.scaleX = 0.5f;
			if (isFever) {
				
				pointsLabelBase.color = GamePlay.colRedTextBase;
				pointsLabelTop.color = GamePlay.colRedTextTop;
				// Only a full perfect value (10, or 20 in fever) shows at full size; lower values
				// settle at 0.8.
				if (points == 20) {
					targetScaleY = 1f;
					targetScaleX = 1f;
				}
				else {
					targetScaleY = 0.8f;
					targetScaleX = 0.8f;
				}
				
			}
			else {
				
				pointsLabelBase.color = GamePlay.colBlueTextBase;
				pointsLabelTop.color = GamePlay.colBlueTextTop;
				if (points == 10) {
					targetScaleY = 1f;
					targetScaleX = 1f;
				}
				else {
					targetScaleY = 0.8f;
					targetScaleX = 0.8f;
				}
				
			}
			pointsLabelTop.scaleY = targetScaleY;
			pointsLabelBase.scaleY = pointsLabelTop.scaleY;
			
			tweenDuration = 0.16666f;
			
			float changeRateExpanded = 1/tweenDuration;
			
			posYChangeRate = (targetYPos - pointsLabelTop.y)*changeRateExpanded;
			
			topTargetOp = textTopDefOpac;
			baseTargetOp = 1f;
			
			numTopOpChangeRate = topTargetOp*changeRateExpanded;
			numBaseOpChangeRate = baseTargetOp*changeRateExpanded;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = 0;
			
			deltaTotal = 0;
			
			updateActive = true;
			
			break;
		case seqName.labelBounceUp:
			targetYPos = pointsLabelTop.y + 6;
			bool tintTran;
			
			// Tints start from the labels' current colors.
			transitionalColor.r = pointsLabelBase.color.r;
			transitionalColor.g = pointsLabelBase.color.g;
			transitionalColor.b = pointsLabelBase.color.b;
			transitionalColorTop = pointsLabelTop.color;
			
			tweenDuration = 0.1f;
			
			changeRateExpanded = 1/tweenDuration;
			
			tintTran = false;
			
			// A full perfect value flashes: it stretches, brings the top layer to full alpha,
			// tints toward silver and plays a sound. Lower values only bounce 6 up with a smaller
			// stretch.
			if (isFever) {
				if (points == 20) {
					EmitPerfectShotParticlesWithPoints(20);
					
					targetScaleX = 1.5f;
					targetScaleY = 1.2f;
					topTargetOp = 1f;
					
					targetColor = GamePlay.colSilverTextBase;
					targetColorTop = GamePlay.colSilverTextTop;
					tintTran = true;
					
					FSoundManager.PlaySound("sfx/misc21", 0.45f, 1.0f);
				}
				else {
					targetScaleX = 1.2f;
					targetScaleY = 1.0f;
					topTargetOp = 0.824f;
				}
				
			}
			else {
				
				if (points == 10) {
					// In classic mode the 10-point star ring also flies to the top panel's x2
					// symbol over 0.73 s.
					if (GamePlay.sharedGamePlay.gameMode == GamePlay.gameModes.classicMode) {
						EmitPerfectShotParticlesWithPoints(10);
						Go.to(this.perfectShotParticlesSystem, 0.73f, pMovement);
					}
					
					targetScaleX = 1.2f;
					targetScaleY = 1.0f;
					topTargetOp = 1.0f;
					
					targetColor = GamePlay.colSilverTextBase;
					targetColorTop = GamePlay.colSilverTextTop;
					tintTran = true;
					
					FSoundManager.PlaySound("sfx/misc20", 0.45f, 1.0f);
				}
				else {
					targetScaleX = 0.9f;
					targetScaleY = 0.7f;
					topTargetOp = 0.588f;
				}
				
			}
			
			posYChangeRate = (targetYPos - pointsLabelTop.y)*changeRateExpanded;
			
			
			numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
			numBaseOpChangeRate = 0;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (targetScaleY - pointsLabelTop.scaleY)*changeRateExpanded;
			
			deltaTotal = 0;
			
			// Tint rates are only computed for the flashing case; otherwise isTinting stays false,
			// as the previous snap left it.
			if (tintTran) {
				redChangeRate = (targetColor.r - transitionalColor.r)*changeRateExpanded;
				greenChangeRate = (targetColor.g - transitionalColor.g)*changeRateExpanded;
				blueChangeRate = (targetColor.b - transitionalColor.b)*changeRateExpanded;
				
				redDeltaTop = (targetColorTop.r - transitionalColorTop.r)*changeRateExpanded;
				greenDeltaTop = (targetColorTop.g - transitionalColorTop.g)*changeRateExpanded;
				blueDeltaTop = (targetColorTop.b - transitionalColorTop.b)*changeRateExpanded;
				
				isTinting = true;
			}
			
			isMoving = true;
			isScaling = true;
			isFading = true;
			
			break;
		case seqName.labelBounceDown:
			// Drops back 6 to the entering height; full values tint from silver to gold and return
			// to their normal size.
			targetYPos = pointsLabelTop.y - 6;
			
			transitionalColor.r = pointsLabelBase.color.r;
			transitionalColor.g = pointsLabelBase.color.g;
			transitionalColor.b = pointsLabelBase.color.b;
			transitionalColorTop = pointsLabelTop.color;
			
			tweenDuration = 0.1f;
			
			changeRateExpanded = 1/tweenDuration;
			
			tintTran = false;
			
			if (isFever) {
				if (points == 20) {
					targetScaleX = 1f;
					targetScaleY = 1f;
					
					targetColor = GamePlay.colGoldTextBase;
					targetColorTop = GamePlay.colGoldTextTop;
					tintTran = true;
				}
				else {
					targetScaleX = 0.8f;
					targetScaleY = 0.8f;
				}
				
			}
			else {
				if (points == 10) {
					targetScaleX = 1f;
					targetScaleY = 1f;
					
					targetColor = GamePlay.colGoldTextBase;
					targetColorTop = GamePlay.colGoldTextTop;
					tintTran = true;
				}
				else {
					targetScaleX = 0.8f;
					targetScaleY = 0.8f;
				}
				
			}
			
			topTargetOp = textTopDefOpac;
			
			posYChangeRate = (targetYPos - pointsLabelTop.y)*changeRateExpanded;
			
			numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
			numBaseOpChangeRate = 0;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (targetScaleY - pointsLabelTop.scaleY)*changeRateExpanded;
			
			deltaTotal = 0;
			
			if (tintTran) {
				redChangeRate = (targetColor.r - transitionalColor.r)*changeRateExpanded;
				greenChangeRate = (targetColor.g - transitionalColor.g)*changeRateExpanded;
				blueChangeRate = (targetColor.b - transitionalColor.b)*changeRateExpanded;
				
				redDeltaTop = (targetColorTop.r - transitionalColorTop.r)*changeRateExpanded;
				greenDeltaTop = (targetColorTop.g - transitionalColorTop.g)*changeRateExpanded;
				blueDeltaTop = (targetColorTop.b - transitionalColorTop.b)*changeRateExpanded;
				
				isTinting = true;
			}
			
			isMoving = true;
			isScaling = true;
			isFading = true;
			
			break;
		case seqName.labelWaiting:
			
			// Hold step: nothing animates; with pauseSequence set, UpdateLoop stays here, and
			// otherwise it moves on after 0.25 s.
			tweenDuration = 0.25f;
			
			deltaTotal = 0;
			
			break;
		case seqName.labelExiting:
			
			tweenDuration = 0.133333f;
			
			changeRateExpanded = 1f/tweenDuration;
			
			// Exits by widening to 1.75 times the current width while the height and both alphas
			// fall to 0 over about 0.13 s.
			targetScaleX = pointsLabelTop.scaleX*1.75f;
			targetScaleY = 0f;
			topTargetOp = 0;
			baseTargetOp = 0;
			
			numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
			numBaseOpChangeRate = (baseTargetOp - pointsLabelBase.alpha)*changeRateExpanded;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (targetScaleY - pointsLabelTop.scaleY)*changeRateExpanded;
			
			deltaTotal = 0;
			
			isFading = true;
			isScaling = true;
			
			break;
		case seqName.labelFinished:
			
			// Ends the main sequence; stopping the update also freezes any X4 tween still running.
			if (updateActive)
			{
				updateActive = false;
			}
			this.isVisible = false;
			
			break;
		case seqName.preX4Change:
			// Squashes the old number almost flat: the height rate aims at 0 and the snap lands on
			// 0.05. It then clears pauseSequence so the sequence runs on through the redraw steps.
			tweenDuration = 0.06666f;
			
			changeRateExpanded = 1/tweenDuration;
			
			targetScaleX = pointsLabelTop.scaleX*1.25f;
			targetScaleY = 0.05f;
			
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (- pointsLabelTop.scaleY)*changeRateExpanded;
			
			deltaTotal = 0;
			
			isScaling = true;
			
			pauseSequence = false;
			
			break;
		case seqName.postX4Change:
			
			// The label now shows the new total; totals of two or more digits are recentred on the
			// X4 label's x, while single digits keep their padded position.
			if (points > 9) {
				pointsLabelTop.text = points + "";
				pointsLabelBase.text = pointsLabelTop.text;
				
				pointsLabelTop.x = x4LabelTop.x;
				pointsLabelBase.x = pointsLabelTop.x;
			}
			else {
				pointsLabelTop.text = " "+points;
				pointsLabelBase.text = pointsLabelTop.text;
			}
			
			tweenDuration = 0.06666f;
			
			changeRateExpanded = 1/tweenDuration;
			
			if (isFever) {
				if (points >= 80) {
					targetScaleX = 2.2f;
					targetScaleY = 1.3f;
					topTargetOp = 255f;
					
					pointsLabelBase.color = GamePlay.colSilverTextBase;
					pointsLabelTop.color = GamePlay.colSilverTextTop;
					
				}
				else {
					
					// Other fever totals grow with their size: 60 adds 0.45, giving a target of
					// 2.05 by 1.225.
					float scaleAddAmt = points*0.0075f;
					
					targetScaleX = 1.6f+scaleAddAmt;
					targetScaleY = 1f+scaleAddAmt*0.5f;
					topTargetOp = 170;
					
					pointsLabelBase.color = GamePlay.colGoldTextBase;
					pointsLabelTop.color = GamePlay.colGoldTextTop;
					
				}
			}
			else {
				if (points == 40) {
					targetScaleX = 1.8f;
					targetScaleY = 1.2f;
					topTargetOp = 250f;
					
					pointsLabelBase.color = GamePlay.colGoldTextBase;
					pointsLabelTop.color = GamePlay.colGoldTextTop;
					
				}
				else {
					
					// A non-fever total of 60 adds 0.3, giving a target of 1.7 by 1.15.
					float scaleAddAmt = points*0.005f;
					
					targetScaleX = 1.4f+scaleAddAmt;
					targetScaleY = 1f+scaleAddAmt*0.5f;
					topTargetOp = 150;
					
					pointsLabelBase.color = GamePlay.colGoldTextBase;
					pointsLabelTop.color = GamePlay.colGoldTextTop;
					
				}
			}
			
			numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
			numBaseOpChangeRate = 0;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (targetScaleY - pointsLabelTop.scaleY)*changeRateExpanded;
			
			deltaTotal = 0;
			
			isScaling = true;
			isFading = true;
			
			break;
		case seqName.postX4Change2:
			
			tweenDuration = 0.1f;
			
			changeRateExpanded = 1f/tweenDuration;
			
			// Settle sizes: fever 80 eases to 1.2 over a slower 0.25 s and plain 40 to 1.1; other
			// totals go to their resting size of 1 in fever or 0.8 otherwise.
			if (isFever) {
				if (points == 80) {
					tweenDuration = 0.25f;
					changeRateExpanded = 1/tweenDuration;
					
					targetScaleX = 1.2f;
					targetScaleY = 1.2f;
				}
				else {
					targetScaleX = 1f;
					targetScaleY = 1f;
				}
				
			}
			else {
				if (points == 40) {
					targetScaleX = 1.1f;
					targetScaleY = 1.1f;
				}
				else {
					targetScaleX = 0.8f;
					targetScaleY = 0.8f;
				}
				
			}
			
			topTargetOp = textTopDefOpac;
			
			numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
			numBaseOpChangeRate = 0;
			scaleXChangeRate = (targetScaleX - pointsLabelTop.scaleX)*changeRateExpanded;
			scaleYChangeRate = (targetScaleY - pointsLabelTop.scaleY)*changeRateExpanded;
			
			// Starbursts fire as the redrawn total settles.
			EmitX4Particles();
			
			deltaTotal = 0;
			
			isScaling = true;
			isFading = true;
			
			break;
		case seqName.postX4Waiting:
			
			// Hold after the redraw. Totals of 80 and 40 get longer minimum holds, and 40 also
			// tints toward gold; other totals keep the previous step's duration. deltaTotal keeps
			// counting while paused, so once pauseSequence is cleared and the time has passed, the
			// next frame goes on to labelExiting.
			if (points == 80) {
				tweenDuration = 0.85f;
			}
			else if (points == 40) {
				tweenDuration = 0.35f;
				changeRateExpanded = 1/tweenDuration;
				
				transitionalColor.r = pointsLabelBase.color.r;
				transitionalColor.g = pointsLabelBase.color.g;
				transitionalColor.b = pointsLabelBase.color.b;
				transitionalColorTop = pointsLabelTop.color;
				
				targetColor = GamePlay.colGoldTextBase;
				targetColorTop = GamePlay.colGoldTextTop;
				
				redChangeRate = (targetColor.r - transitionalColor.r)*changeRateExpanded;
				greenChangeRate = (targetColor.g - transitionalColor.g)*changeRateExpanded;
				blueChangeRate = (targetColor.b - transitionalColor.b)*changeRateExpanded;
				
				redDeltaTop = (targetColorTop.r - transitionalColorTop.r)*changeRateExpanded;
				greenDeltaTop = (targetColorTop.g - transitionalColorTop.g)*changeRateExpanded;
				blueDeltaTop = (targetColorTop.b - transitionalColorTop.b)*changeRateExpanded;
				
				numTopOpChangeRate = (topTargetOp - pointsLabelTop.alpha)*changeRateExpanded;
				numBaseOpChangeRate = 0;
				
				isTinting = true;
			}
			
			pauseSequence = true;
			
			deltaTotal = 0;
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Emits two mirrored starburst fans into the shared batch, one 18 left of the points label
	/// aimed left and one 18 right aimed right, each particle jittered up to 5 sideways. Count and
	/// size grow with the total: 40 gives (int)5 + 4 = 9 per side at 0.9 times hdScale, and 80
	/// gives 14 per side at 1.2. The one definition is moved before each AddParticle.
	/// </summary>
	private void EmitX4Particles()
	{
		x4BonusParticles.emitAngle = 180;
		x4BonusParticles.endRotation = -180;
		x4BonusParticles.y = pointsLabelTop.y;
		
		int numParticles = (int)(points*0.125f)+4;
		
		x4BonusParticles.startScale = (points*0.0075f+0.6f)*hdScale;
		
		float xPos = pointsLabelTop.x-18;
		
		for (int i = 0; i < numParticles; i++) {
			
			x4BonusParticles.x = xPos + RXRandom.Float_Minus1_1()*5f;
			this.sharedAdditivePSystem.AddParticle(x4BonusParticles);
			
		}
		
		x4BonusParticles.emitAngle = 0;
		x4BonusParticles.endRotation = 180;
		
		xPos = pointsLabelTop.x+18;
		
		for (int i = 0; i < numParticles; i++) {
			
			x4BonusParticles.x = xPos + RXRandom.Float_Minus1_1()*5f;
			this.sharedAdditivePSystem.AddParticle(x4BonusParticles);
			
		}
	}
	
	/// <summary>
	/// Fires a ring of stars from the points label at an angle step of 360 / totalParticles: 36
	/// degrees for the 10-star style, 30 for the 12-star style. A pValue of 20 picks the 12-star
	/// short-lived style; any other value picks the 10-star one.
	/// </summary>
	private void EmitPerfectShotParticlesWithPoints(int pValue)
	{
		float currentAngle = 0f;
		// Undoes the shrink left by an earlier pMovement tween before moving the system onto the
		// label.
		if (perfectShotParticlesSystem.scale != 1.0f) {
			perfectShotParticlesSystem.scale = 1.0f;
		}
		perfectShotParticlesSystem.x = pointsLabelTop.x;
		perfectShotParticlesSystem.y = pointsLabelTop.y;
		
		if (pValue == 20) {
			if (perfectShotParticles.lifetime == 0.95f) {
				SetParticlesToTenPtStyle(false);
			}
		}
		else {
			if (perfectShotParticles.lifetime != 0.95f) {
				SetParticlesToTenPtStyle(true);
			}
		}
		
		float angleUnit = 360f/totalParticles;
		
		for (int i = 0; i < totalParticles; i++)
		{
			perfectShotParticles.emitAngle = currentAngle;
			perfectShotParticlesSystem.AddParticle(perfectShotParticles);
			currentAngle += angleUnit;
		}
	}
	
	/// <summary>
	/// Per-frame driver for both sequences. For the main step it adds rate*deltaTime to each
	/// flagged property until deltaTotal reaches tweenDuration. It then snaps every flagged
	/// property to its target, clears the flags and decides whether to advance. The X4 step is
	/// handled the same way with its own timer, after the main step.
	/// </summary>
	private void UpdateLoop()
	{
		if (!updateActive)
		{
			return;
		}
		
		float deltaTime = UnityEngine.Time.deltaTime;
		deltaTotal += deltaTime;
		
		if (deltaTotal < tweenDuration)
		{
			if (isMoving)
			{
				// The base follows the top at baseOffset below instead of using its own rate.
				pointsLabelTop.y = pointsLabelTop.y + posYChangeRate*deltaTime;
				pointsLabelBase.y = pointsLabelTop.y - baseOffset;
			}
			if (isScaling)
			{
				// Zero rates are skipped, so a step can animate one axis or one layer only.
				if (scaleYChangeRate != 0)
				{
					pointsLabelTop.scaleY = pointsLabelTop.scaleY + scaleYChangeRate*deltaTime;
					pointsLabelBase.scaleY = pointsLabelTop.scaleY;
				}
				if (scaleXChangeRate != 0)
				{
					pointsLabelTop.scaleX = pointsLabelTop.scaleX + scaleXChangeRate*deltaTime;
					pointsLabelBase.scaleX = pointsLabelTop.scaleX;
				}
			}
			if (isFading)
			{
				if (numTopOpChangeRate != 0)
				{
					pointsLabelTop.alpha = pointsLabelTop.alpha + numTopOpChangeRate*deltaTime;
				}
				if (numBaseOpChangeRate != 0)
				{
					pointsLabelBase.alpha = pointsLabelBase.alpha + numBaseOpChangeRate*deltaTime;
				}
			}
			if (isTinting)
			{
				transitionalColor.r += redChangeRate*deltaTime;
				transitionalColor.g += greenChangeRate*deltaTime;
				transitionalColor.b += blueChangeRate*deltaTime;
				
				transitionalColorTop.r += redDeltaTop*deltaTime;
				transitionalColorTop.g += greenDeltaTop*deltaTime;
				transitionalColorTop.b += blueDeltaTop*deltaTime;
				
				pointsLabelBase.color = transitionalColor;
				pointsLabelTop.color = transitionalColorTop;
			}
		}
		else
		{
			//cleanup
			if (isMoving)
			{
				// Snapping removes the overshoot or shortfall left by frame-sized steps.
				pointsLabelTop.y = targetYPos;
				pointsLabelBase.y = pointsLabelTop.y - baseOffset;
				isMoving = false;
			}
			if (isScaling)
			{
				pointsLabelTop.scaleX = targetScaleX;
				pointsLabelTop.scaleY = targetScaleY;
				pointsLabelBase.scaleX = targetScaleX;
				pointsLabelBase.scaleY = targetScaleY;
				
				isScaling = false;
			}
			if (isFading)
			{
				// Both layers snap even when one had a zero rate, so baseTargetOp must hold the
				// base's intended alpha: 1 from labelEntering until labelExiting sets 0.
				pointsLabelTop.alpha = topTargetOp;
				pointsLabelBase.alpha = baseTargetOp;
				isFading = false;
			}
			if (isTinting)
			{
				pointsLabelBase.color = targetColor;
				pointsLabelTop.color = targetColorTop;
				isTinting = false;
			}
			if (!pauseSequence)
			{
				// Passing postX4Waiting wraps to labelExiting, so the X4 path ends the same way as
				// the plain one.
				sequencePart++;
				if (sequencePart > seqName.postX4Waiting) {
					sequencePart = seqName.labelExiting;
				}
				BeginNextTweenSeq();
			}
			else
			{
				// pause only if it is not actively animating
				if (sequencePart < seqName.labelWaiting)
				{
					// The entrance steps chain even while paused; from labelWaiting on, the snap
					// above repeats each frame and nothing advances until pauseSequence is
					// cleared.
					sequencePart++;
					BeginNextTweenSeq();
				}
			}
		}
		
		// The X4 tween comes after the updateActive check, so it only advances while the main
		// sequence is active.
		if (x4Active) {
			x4deltaTotal += deltaTime;
			if (x4deltaTotal < x4TweenDuration) {
				if (x4isScaling) {
					if (x4scaleYChangeRate != 0) {
						x4LabelTop.scaleY += x4scaleYChangeRate*deltaTime;
						x4LabelBase.scaleY = x4LabelTop.scaleY;
					}
					if (x4scaleXChangeRate != 0) {
						x4LabelTop.scaleX += x4scaleXChangeRate*deltaTime;
						x4LabelBase.scaleX = x4LabelTop.scaleX;
					}
				}
				if (x4isFading) {
					if (x4topOpChangeRate != 0) {
						x4LabelTop.alpha += x4topOpChangeRate*deltaTime;
					}
					if (x4baseOpChangeRate != 0) {
						x4LabelBase.alpha += x4baseOpChangeRate*deltaTime;
					}
				}
			}
			else
			{
				//cleanup
				if (x4isScaling) {
					x4LabelTop.scaleX = x4targetScaleX;
					x4LabelTop.scaleY = x4targetScaleY;
					x4LabelBase.scaleX = x4targetScaleX;
					x4LabelBase.scaleY = x4targetScaleY;
					x4isScaling = false;
				}
				if (x4isFading) {
					x4LabelTop.alpha = x4topTargetOp;
					x4LabelBase.alpha = x4baseTargetOp;
					x4isFading = false;
				}
				
				// Each X4 step advances as soon as its time is up; x4Finished reaches the default
				// case and stops the X4 tween.
				x4SequencePart++;
				BeginNextX4TweenSeq();
			}
		}
	}
	
	// to call if player taps during the point increments
	public void ResetPointsLabel()
	{
		// Stops and hides the label at once and sets x4AnimFinished, so it reads as done even if
		// no X4 bonus ran. The step variables are left as they are; the next ShowPoints sets them
		// again.
		if (updateActive)
		{
			updateActive = false;
		}
		this.isVisible = false;
		this.x4AnimFinished = true;
	}
	
	/// <summary>
	/// Playback order of the main sequence; UpdateLoop increments and compares these values, so
	/// reordering them changes the animation.
	/// </summary>
	private enum seqName
	{
		labelEntering,
		labelBounceUp,
		labelBounceDown,
		labelWaiting,
		labelExiting,
		labelFinished,
		preX4Change,
		postX4Change,
		postX4Change2,
		postX4Waiting
	}
	
	/// <summary>
	/// X4 label steps in playback order; x4Finished has no case and ends the sequence.
	/// </summary>
	private enum x4SeqName
	{
		x4ScaleUp,
		x4ScaleDown,
		x4Waiting,
		x4Exiting,
		x4Finished
	}
}
