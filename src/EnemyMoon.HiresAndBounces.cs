/*
 * Resets the moon enemy's per-round state, switches its face sprites between high- and
 * low-resolution atlas elements, and builds the GoKit tween animations for the moon's bounces and
 * its costume pieces. InitMoonVariables writes default values over shared EnemyBase fields, calls
 * InitFace, and then places the moon. SwitchToHiresMoon and SwitchToLoresMoon mirror each other,
 * and the hiresSpritesOn flag makes a repeated call to either one do nothing. Each animation
 * builds GoTweenChains that remove themselves when complete and plays them at once. HatBounce
 * sends costume-specific extras on to the tinsel, wig and cactus animations.
 */
using System.IO.IsolatedStorage;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
	#region COSTUME
	// Costume var inits
	public void InitMoonVariables(){
		
		// Overwite EnemyBase values
		sproutYScale = 0.25f;
		// Clears the in-progress animation flags and empties both animation backlogs, so nothing
		// queued earlier is still played after the reset.
		delayActive = false;
		ouchAnimActive = false;
		beatanimBacklog.Clear();
		songAnimTypeBacklog.Clear();
		currentSingAnimType = 1;
		timeSinceLastAnimFrame = 0.0f;
		mouthSingFrameID = 1;
		mouthSingFrameIndex = 0;
		currentMouthShape = 1;
		calmingDownActive = false;
		spawnAnimActive = false;
		tintingMoonActive = false;
		updateGlassesActive = false;
		updateEyeStalksActive = false;
		updatePlanetRingActive = false;
		// Both hit particle positions go back to the origin.
		hitParticle.x = 0.0f;
		hitParticle.y = 0.0f;
		hitParticles.x = 0.0f;
		hitParticles.y = 0.0f;
		angryFlames.speed = 50.0f;
		angerFlamesActive = false;
		// Copies the shared gameplay sound offset as it is at this moment; a later change to
		// soundDelayOffset is not picked up here.
		beatanimDelay = sharedGamePlay.soundDelayOffset;
		blushLevel = 0.0f;
		// angerLevel scales the randomness in HatBounce and WigAnimation; at 1, the wig's angry
		// range is 20.4 degrees and the Saturn ring tilts between 10 and 12 degrees.
		angerLevel = 1;
		isMoon = true;
		hitAnimActive = false;
		reachedFinalAngerLevel = 0;
		lastHitSound = 0;
		lastLastHitSound = 0;
		browsHolder.SetPosition(0.0f,0.0f);
		faceHolder.SetPosition(0.0f,0.0f);
		isSpawnAnimRunning = 0;
		musicVol = 1.0f;
		musicPitch = 1.0f;
		vocalVol = 0.3f;
		gloatMouth = gloatMouths.noGloat;
		lastGloatMouth = gloatMouths.noGloat;
		bottomLidsOn = false;
		// Resets the moon tint to white, passing 0.0f as the second argument to TintMoon.
		TintMoon(Futile.white, 0.0f);
		initialMouthColor = colWhite;
		mouth.color = colWhite;
		// RXRandom.Int(2) yields 0 or 1, picking one of two spawn sides at random.
		spawnSide = RXRandom.Int(2);
		totalVelocity = 1.9f;
		pupilShiftCounter = 1;
		lookingAtPoint = false;
		eyesActive = false;
		songLevel = 1;
		rewindSongCounter = 0;
		canSing = true;
		canMouthSing = true;
		shouldMouthAnimateNow = false;
		canChangeExpression = false;
		delay = false;
		beatType = beatTypes.kickDrum;
		countUpToAngrySpawn = 0;
		timeSinceLastBeat = 0.0f;
		timeSinceLastSongChunk = 0.0f;
		isGameOver = false;

		// Face
		InitFace();

		// Always last line:
		isVisible = true;
		// The start position is x 0, y 50 in the parent's coordinates.
		x = 0.0f;
		y = 50.0f;
	}

	/// <summary>
	/// Swaps the face sprites to hires atlas elements and sets their scales to match;
	/// SwitchToLoresMoon undoes each change.
	/// </summary>
	public void SwitchToHiresMoon()
	{
		// The guard makes repeat calls no-ops, so the large base is not added twice and the scales
		// are not reapplied.
		if ( hiresSpritesOn ){ return; }
		
		// Only the "moon" base type gets the large base. It is added as a child only when it has
		// no container, and SwitchToLoresMoon removes it again.
		if ( moonBaseType == "moon") {
			if(largeMoonBase.container == null)
			{
				AddChild (largeMoonBase);
				largeMoonBase.scale = 0.5f;
			}
			moonBase.isVisible = false;
		}
		
		FAtlasManager fam = Futile.atlasManager;
		
		// With the party whistle active, the mouth keeps the lores frame at default scale.
		// Otherwise it gets the hires frame at 0.4 times default, where lores uses 0.8.
		if(!partyWhistleActive)
		{
			mouth.element = fam.GetElementWithName("AL01_MF01Hires");
			mouthHolder.scale = 0.4f*mouthDefaultScale;
		}else{
			mouth.element = fam.GetElementWithName("AL01_MF01");
			mouthHolder.scale = mouthDefaultScale;
		}
		
		// The nose scale is reset first, so the costume cases that leave the nose element alone
		// show it at scale 1.
		nose.scale = 1.0f;
		
		// The listed costumes keep their current nose. Only the default case swaps in the hires
		// nose at 0.5, and only when noseOn is set.
		switch ( costumeType )
		{
			case GamePlay.costumeTypes.cat:
				break;
			case GamePlay.costumeTypes.bat:
				break;
			case GamePlay.costumeTypes.wolf:
				break;
			case GamePlay.costumeTypes.monster:
				break;
			case GamePlay.costumeTypes.onion:
				break;
			case GamePlay.costumeTypes.saturn:
				break;
			case GamePlay.costumeTypes.daisy:
				break;
			case GamePlay.costumeTypes.monkeyKing:
				break;
			case GamePlay.costumeTypes.koala:
				break;
			default:
				if (noseOn){
					nose.element = fam.GetElementWithName("moonNoseHires");
					nose.scale = 0.5f;
				}
				break;
		}
		
		leftEyeball.element = fam.GetElementWithName("eyeballHires");
		leftEyeball.scale = 0.5f;
		// Both eyeballs share one atlas element; only the scales are set per eye.
		rightEyeball.element = leftEyeball.element;
		rightEyeball.scale = 0.5f;
		
		// Pupils are doubled relative to defaultPupilScale; lores restores defaultPupilScale.
		leftPupil.scale = defaultPupilScale * 2.0f;
		rightPupil.scale = leftPupil.scale;
		
		// Pupils are placed at eyeballCenter as it stands; SwitchToLoresMoon resets that field to
		// the origin.
		leftPupil.SetPosition(eyeballCenter);
		rightPupil.SetPosition(eyeballCenter);
		
		// Fur and craterless spawns both use spawnFur1 and hair uses spawnHair1, the same names as
		// in lores, so only the default crater gets a hires variant.
		switch (spawnType) {
			case spawnTypes.furSpawn:
				leftSpawnCrater.element = fam.GetElementWithName("spawnFur1");
				rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			case spawnTypes.craterlessSpawn:
				leftSpawnCrater.element = fam.GetElementWithName("spawnFur1");
				rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			case spawnTypes.hairSpawn:
				leftSpawnCrater.element = fam.GetElementWithName("spawnHair1");
				rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			default:
				leftSpawnCrater.element = fam.GetElementWithName("spawn1Hires");
				rightSpawnCrater.element = leftSpawnCrater.element;
				break;

		}
		// The right crater is drawn at 95 percent of the left one (0.475 against 0.5), the same
		// ratio as the lores 0.95 against 1.0.
		leftSpawnCrater.scale = 0.5f;
		rightSpawnCrater.scale = 0.475f;
		
		// Setting the flag last marks the switch as done. shouldSortByZ is turned on here and is
		// not turned off by the lores switch.
		hiresSpritesOn = true;
		shouldSortByZ = true;
	}

	/// <summary>
	/// Reverts the face to lores elements at scale 1. It does nothing unless the hires sprites are
	/// on.
	/// </summary>
	public void SwitchToLoresMoon()
	{
		if ( !hiresSpritesOn ){return;}
		
		// A non-null container means the large base was added by the hires switch, so only then is
		// it removed.
		if(largeMoonBase.container != null)
		{
			RemoveChild(largeMoonBase); // If Large Moon
		}
		moonBase.isVisible = true;
		
		FAtlasManager fam = Futile.atlasManager;
		
		// Under the party whistle, the mouth element is left as is and only its holder scale is
		// restored.
		if(!partyWhistleActive)
		{
			mouth.element = mouthSpriteFrames[0];
			mouthHolder.scale = 0.8f*mouthDefaultScale;
		}else{
			mouthHolder.scale = mouthDefaultScale;
		}
		
		// The cat costume always gets catNose, whatever noseOn says. Other costumes get a blank
		// sprite when noseOn is false, else the element named from the base type, e.g. "moon"
		// gives "moonNose".
		if( costumeType == GamePlay.costumeTypes.cat)
		{
			nose.element = fam.GetElementWithName("catNose");
		}
		else if(!noseOn)
		{
			nose.element = blankSprite;
		}
		else
		{
			nose.element = fam.GetElementWithName(moonBaseType + "Nose");
		}
		nose.scale = 1.0f;
		
		leftEyeball.element = fam.GetElementWithName("eyeball");
		leftEyeball.scale = 1.0f;
		rightEyeball.element = leftEyeball.element;
		rightEyeball.scale = 1.0f;
		
		leftPupil.scale = defaultPupilScale;
		rightPupil.scale = defaultPupilScale;
		
		// eyeballCenter is a shared field. It is overwritten to the origin here, and a later
		// SwitchToHiresMoon positions the pupils with whatever value it holds then.
		eyeballCenter = new Vector2(0.0f, 0.0f);
		leftPupil.SetPosition(eyeballCenter);
		rightPupil.SetPosition(eyeballCenter);

		// Same element choice as in the hires switch, except that the default crater uses
		// "spawn1".
		switch (spawnType) {
			case spawnTypes.furSpawn:
			leftSpawnCrater.element = fam.GetElementWithName("spawnFur1");
			rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			case spawnTypes.craterlessSpawn:
			leftSpawnCrater.element = fam.GetElementWithName("spawnFur1");
			rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			case spawnTypes.hairSpawn:
			leftSpawnCrater.element = fam.GetElementWithName("spawnHair1");
			rightSpawnCrater.element = leftSpawnCrater.element;
				break;
			default:
			leftSpawnCrater.element = fam.GetElementWithName("spawn1");
			rightSpawnCrater.element = leftSpawnCrater.element;
				break;
		}
		leftSpawnCrater.scale = 1.0f;
		rightSpawnCrater.scale = 0.95f;

		hiresSpritesOn = false;
	}


	/// <summary>
	/// Closes both eyes; the eyesOpen flag is cleared through CloseLeftEye.
	/// </summary>
	public void CloseEyes()
	{
		CloseLeftEye();
		CloseRightEye();
	}

	/// <summary>
	/// Shows the closed-eye element named from the base type, e.g. "moonEyeClosed", and hides the
	/// pupil. It forces the eyeball scale to 1 even when hires sprites are on.
	/// </summary>
	private void CloseLeftEye()
	{
		leftEyeball.element = Futile.atlasManager.GetElementWithName( moonBaseType + "EyeClosed");
		leftEyeball.color = colWhite;
		leftPupil.isVisible = false;
		leftEyeball.scale = 1.0f;
		leftEye.scale = defaultClosedEyeScale;

		// Only the alien costume keeps the eye shadow visible, at its base opacity, with the eye
		// closed.
		if(costumeType == GamePlay.costumeTypes.alien)
		{
			leftEyeShadow.alpha = baseEyeShadowOpac;
		}
		else
		{
			leftEyeShadow.alpha = 0.0f;
		}

		// eyesOpen is cleared here and not in CloseRightEye.
		eyesOpen = false;
	}
	
	/// <summary>
	/// Mirrors CloseLeftEye for the right eye, but leaves eyesOpen untouched.
	/// </summary>
	private void CloseRightEye()
	{
		rightEyeball.element = Futile.atlasManager.GetElementWithName( moonBaseType + "EyeClosed");
		rightEyeball.color = colWhite;
		rightPupil.isVisible = false;
		rightEyeball.scale = 1.0f;
		rightEye.scale = defaultClosedEyeScale;
		
		if(costumeType == GamePlay.costumeTypes.alien)
		{
			rightEyeShadow.alpha = baseEyeShadowOpac;
		}
		else
		{
			rightEyeShadow.alpha = 0.0f;
		}
	}

	/// <summary>
	/// Hops up by hopDist in about 1/15 s, then back in about 2/15 s, 0.2 s in all. y is captured
	/// when the call is made. For example, at y 50 with hopDist 20 it tweens to 70 and back to 50;
	/// if it is called mid-hop, the return target is the raised y.
	/// </summary>
	public void MoonBounce ( float hopDist )
	{				
		GoTween hopUp = new GoTween(this, 0.066666f, new GoTweenConfig().fPositionY(y + hopDist, false) );
		GoTween hopDown = new GoTween(this, 0.133334f, new GoTweenConfig().fPositionY(y, false) );
		
		GoTweenChain hopChain = new GoTweenChain ().append(hopUp).append(hopDown);
		hopChain.autoRemoveOnComplete = true;
		hopChain.play ();


		// The cactus costume moves auxSpr4R the opposite way, down by 0.6 times hopDist, capped at
		// 10. A hopDist of 12 gives 7.2, and 25 gives 15, which is capped to 10.
		if(costumeType == GamePlay.costumeTypes.cactus){
			float cactusHopDist = hopDist*0.6f;
			if(cactusHopDist > 10.0f ){cactusHopDist = 10.0f;}
			GoTween hopUp2 = new GoTween(auxSpr4R, 0.066666f, new GoTweenConfig().fPositionY(auxSpr4R.y - cactusHopDist, false) );
			GoTween hopDown2 = new GoTween(auxSpr4R, 0.133334f, new GoTweenConfig().fPositionY(auxSpr4R.y, false) );
			
			GoTweenChain hopChain2 = new GoTweenChain ().append(hopUp2).append(hopDown2);
			hopChain2.autoRemoveOnComplete = true;
			hopChain2.play ();
		}
	}


	/// <summary>
	/// Squishes over 35 percent of animSpeed to the current scale times xSquish and ySquish, then
	/// settles over the other 65 percent to endScale on both axes. For example, with animSpeed 0.2
	/// at scale 1, xSquish 1.2 and ySquish 0.8, it reaches (1.2, 0.8) in 0.07 s and endScale 0.13 s
	/// later.
	/// </summary>
	public void MoonSquish ( float animSpeed, float xSquish, float ySquish, float endScale)
	{
		GoTween squish = new GoTween(this, animSpeed*0.35f, new GoTweenConfig().fScaleX(xSquish*scaleX, false).fScaleY(ySquish*scaleY, false) );
		GoTween unSquish  = new GoTween(this, animSpeed*0.65f, new GoTweenConfig().fScaleX( endScale, false).fScaleY( endScale, false) );

		GoTweenChain squishChain = new GoTweenChain ().append(squish).append(unSquish);

		squishChain.autoRemoveOnComplete = true;
		squishChain.play (); 
	}



	/// <summary>
	/// A bounceHeight of 0 means a random hop height. The Saturn costume animates only its ring and
	/// returns early, so it never reaches the hat code.
	/// </summary>
	private void HatBounce ( float animSpeed, int bounceHeight )
	{
		// Saturn RING
		if ( costumeType == GamePlay.costumeTypes.saturn)
		{
			// The ring is animated only while its front sprite is visible.
			if(planetRingFront.isVisible)
			{
				// Earlier ring tweens are killed, so the new rotation, scale and hop do not
				// compete with leftover ones.
				Go.killAllTweensWithTarget(ringHolder);
				
				// The tilt magnitude lies between 10 and 10 plus twice angerLevel, with a random
				// sign. A single flip keeps the ring within ±55 degrees: at rotation 50, a tilt of
				// +12 becomes -12, giving 38.
				float ringTilt = RXRandom.Float(angerLevel*2.0f) + 10.0f;
				if (RXRandom.Int(2) == 1) { ringTilt = -ringTilt; }

				// if rotation would go past 55 or -55 turn the other way
				if ( ringHolder.rotation + ringTilt > 55.0f) 	{ ringTilt = -ringTilt; }
				else if ( ringHolder.rotation + ringTilt < -55.0f)	{ ringTilt = -ringTilt; }

				int ringHopHeight;
				// The random hop is 20 to 29 plus angerLevel/2 in integer division, so angerLevel
				// 5 adds 2.
				if ( bounceHeight == 0){ ringHopHeight = RXRandom.Int(10) + 20 + angerLevel/2; }
				else{ ringHopHeight = bounceHeight; }

				// The Y scale magnitude lies between 0.25 and 1.65. A negative sign flips the ring
				// vertically.
				float ringScaleY = RXRandom.Float(1.4f) + 0.25f;
				if (RXRandom.Int(2) == 1) { ringScaleY = -ringScaleY; }

				GoTweenChain ringChain = new GoTweenChain();
				ringChain.autoRemoveOnComplete = true;
				// The ring rises over 1.5 times animSpeed and falls over 3 times, while the tilt
				// and scale run over 2 times.
				ringChain.append( new GoTween(ringHolder, animSpeed * 1.5f, new GoTweenConfig().fPositionY(ringHopHeight, false) )  );
				ringChain.append( new GoTween(ringHolder, animSpeed * 3.0f, new GoTweenConfig().fPositionY( 0.0f, false) )  );
				
				Go.to(ringHolder, animSpeed * 2.0f, new GoTweenConfig().fRotation(ringHolder.rotation + ringTilt, false).fScaleY(ringScaleY, false) );
				ringChain.play();

			}


			return;
		}

		// Main Hat
		if( !hatHolder.isVisible ){return;}

		// The default hat hop is 22 to 36.
		int hatHopHeight;
		if ( bounceHeight == 0){ hatHopHeight = RXRandom.Int(15) + 22; }
		else{ hatHopHeight = bounceHeight; }

		// Wobble Direction
		int hatWobble = RXRandom.Int(12) - 6;
		// The wobble lies between -6 and 5. If it would carry the truncated hat rotation past ±20,
		// its sign is flipped.
		int hatWobbleCompare = (int)hatHolder.rotation + hatWobble;
		if ( hatWobbleCompare < -20 || hatWobbleCompare > 20 )
		{
			hatWobble =  hatWobble * -1;
		}
		// The child spin tween targets an absolute ±360, so the rotation is zeroed first to get
		// one full turn.
		hatHolderChild.rotation = 0.0f; // Incase of Bug

		GoTweenChain hatChain = new GoTweenChain();
		hatChain.autoRemoveOnComplete = true;

		// Spin Direction or Spin
		float hatSpinRot;
		// The spin direction follows the wobble sign; a zero wobble spins at -360.
		if ( hatWobble > 0 ){ hatSpinRot = 360.0f; }
		else{ hatSpinRot = -360.0f; }

		float bounceDownTime = animSpeed * 2.0f;


		// Hops over 33 get a spin and 10 extra height; with random heights that means 34 to 36.
		// Wiggy never spins. Pirate adds another 10, for 20 in all, and falls more slowly, over
		// 3.5 times animSpeed.
		if ( hatHopHeight > 33 && costumeType != GamePlay.costumeTypes.wiggy)
		{
			float bounceDownTime2 = animSpeed * 3.0f;
			hatHopHeight += 10;

			if (costumeType == GamePlay.costumeTypes.pirate)
			{
				hatHopHeight += 10;
				bounceDownTime2 = animSpeed * 3.5f;
			}

			GoTweenConfig hatOpts = new GoTweenConfig().fRotation( hatSpinRot, false );
			GoTweenChain spinChain = new GoTweenChain();
			spinChain.autoRemoveOnComplete = true;
			// The spin starts one animSpeed after the hop and lasts 4 times animSpeed.
			spinChain.appendDelay(animSpeed);
			spinChain.append(new GoTween(hatHolderChild, animSpeed * 4.0f, hatOpts) );

			// The hat rises with SineOut above its default child Y and falls back with SineIn.
			hatChain.append(new GoTween(hatHolderChild, animSpeed * 2.0f,
			                            new GoTweenConfig().fPositionY(hatHopHeight + hatHolderChildDefY, false).setEaseType(GoEaseType.SineOut)));

			hatChain.append(new GoTween(hatHolderChild, bounceDownTime2,
			                            new GoTweenConfig().fPositionY(hatHolderChildDefY, false).setEaseType(GoEaseType.SineIn)));
			spinChain.play();

		}
		else // Decorations
		{
			// Zeroing the spin here makes a cactus on a small hop take the little-bounce branch of
			// CactusFlowerAnimation. A large hop passes ±360, whose sign picks the swing
			// direction.
			hatSpinRot = 0; // don't want to spin
			
			float bounceDownDec = bounceDownTime;

			// Wiggy adds 12 to the hop and falls over 2.65 times animSpeed. The beard child uses
			// the hat's default Y and rotates to the same target as the hat holder.
			if (costumeType == GamePlay.costumeTypes.wiggy)
			{
				// Hair that has hat on it
				hatHopHeight += 12;
				bounceDownDec = animSpeed * 2.65f;

				GoTweenChain beardChain = new GoTweenChain();
				beardChain.autoRemoveOnComplete = true;
				
				beardChain.append(new GoTween(beardHolderChild, bounceDownTime, new GoTweenConfig().fPositionY(hatHopHeight + hatHolderChildDefY, false).setEaseType(GoEaseType.SineOut) )  );
				beardChain.append(new GoTween(beardHolderChild, bounceDownDec, new GoTweenConfig().fPositionY( hatHolderChildDefY, false).setEaseType(GoEaseType.SineIn)));
				beardChain.play();

				Go.to( beardHolder, animSpeed * 4.0f, new GoTweenConfig().fRotation(hatHolder.rotation + hatWobble, false) );
			}
			
			hatChain.append(new GoTween(hatHolderChild, bounceDownTime,
			                            new GoTweenConfig().fPositionY(hatHopHeight + hatHolderChildDefY, false).setEaseType(GoEaseType.SineOut)));
			hatChain.append(new GoTween(hatHolderChild, bounceDownDec,
			                            new GoTweenConfig().fPositionY(hatHolderChildDefY, false).setEaseType(GoEaseType.SineIn)));
		}

		// For spinning hats, the spin chain was started above and this hop chain starts now.
		hatChain.play();

		// The hat holder's rotation accumulates the wobble on each bounce; the ±20 flip check
		// above bounds it.
		Go.to( hatHolder, animSpeed * 4.0f, new GoTweenConfig().fRotation(hatHolder.rotation + hatWobble, false) );
		
		// The costume extras below are timed from the plain 2 times animSpeed bounce time.
		if ( costumeType == GamePlay.costumeTypes.partyMoon){
			PartyHatTinselAnim( bounceDownTime );
		}


		if ( costumeType == GamePlay.costumeTypes.wiggy){
			WigAnimation( animSpeed );
		}

		
		if ( costumeType == GamePlay.costumeTypes.cactus){
			CactusFlowerAnimation ( bounceDownTime, hatSpinRot );
		}

	}


	/// <summary>
	/// flowerSpin selects the motion. With 0, the leaves swing symmetrically in three equal steps.
	/// With a positive value, the right leaf swings with two steps before returning; with a
	/// negative value, the left leaf does. Each chain ends back at rotation 0, with the flowers
	/// also at scale 1.
	/// </summary>
	private void CactusFlowerAnimation ( float aSpeed, float flowerSpin )
	{
		float cactusRotRange = 40.0f;
		float flowerRotRange = 15.0f;
		GoTweenChain rotL = new GoTweenChain(); rotL.autoRemoveOnComplete = true;
		GoTweenChain rotR = new GoTweenChain(); rotR.autoRemoveOnComplete = true;
		GoTweenChain rot2L = new GoTweenChain(); rot2L.autoRemoveOnComplete = true;
		GoTweenChain rot2R = new GoTweenChain(); rot2R.autoRemoveOnComplete = true;
		GoTweenChain scaleC = new GoTweenChain(); scaleC.autoRemoveOnComplete = true;

		GoTweenConfig rotDefault = new GoTweenConfig().fRotation(0, false); 
		GoTweenConfig rot2Default = new GoTweenConfig().fRotation(0, false).fScaleX(1,false).fScaleY(1,false); 

		// Each step lasts aSpeed, so every chain here runs 3 times aSpeed.
		if ( flowerSpin == 0.0f){ // just a little bounce up

			rotL.append(new GoTween(auxSpr1L, aSpeed, new GoTweenConfig().fRotation(-cactusRotRange, false) )); // in from the side a bit
			rotL.append(new GoTween(auxSpr1L, aSpeed, new GoTweenConfig().fRotation(cactusRotRange, false) )) ;
			rotL.append(new GoTween(auxSpr1L, aSpeed, rotDefault)); // slowly now back to default

			rotR.append(new GoTween(auxSpr1R, aSpeed, new GoTweenConfig().fRotation(cactusRotRange, false) )); // in from the side a bit
			rotR.append(new GoTween(auxSpr1R, aSpeed, new GoTweenConfig().fRotation(-cactusRotRange, false) )) ;
			rotR.append(new GoTween(auxSpr1R, aSpeed, rotDefault)); // slowly now back to default

			
			rot2L.append(new GoTween(auxSpr2L, aSpeed, new GoTweenConfig().fRotation(-flowerRotRange, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2L.append(new GoTween(auxSpr2L, aSpeed, new GoTweenConfig().fRotation(flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2L.append(new GoTween(auxSpr2L, aSpeed, rot2Default)); 
			
			rot2R.append(new GoTween(auxSpr2R, aSpeed, new GoTweenConfig().fRotation(flowerRotRange, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2R.append(new GoTween(auxSpr2R, aSpeed, new GoTweenConfig().fRotation(-flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2R.append(new GoTween(auxSpr2R, aSpeed, rot2Default)); // slowly now back to default
			
	
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(0.75f,false).fScaleY(1.5f,false) )); // in from the side a bit
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(1.0f,false).fScaleY(0.2f,false) ));
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleY(1.0f,false) )); 
		}
		else if ( flowerSpin > 0.0f)
		{
			float rotSmallLeaf1 = aSpeed*0.7f;
			float rotSmallLeaf2 = aSpeed*0.3f;
			float rotBigLeaf1 = aSpeed*1.5f;
			float rotBigLeaf2 = aSpeed*1.6f;
			
			rotL.append(new GoTween(auxSpr1L, rotSmallLeaf1, new GoTweenConfig().fRotation(-cactusRotRange*0.7f, false) )); // in from the side a bit
			rotL.append(new GoTween(auxSpr1L, rotSmallLeaf2, new GoTweenConfig().fRotation(-cactusRotRange, false) ));
			rotL.append(new GoTween(auxSpr1L, rotBigLeaf1, new GoTweenConfig().fRotation(cactusRotRange*1.5f, false) )) ;
			rotL.append(new GoTween(auxSpr1L, aSpeed, rotDefault)); // slowly now back to default

			rotR.append(new GoTween(auxSpr1R, rotSmallLeaf1, new GoTweenConfig().fRotation(cactusRotRange*0.7f, false) )); // in from the side a bit
			rotR.append(new GoTween(auxSpr1R, rotBigLeaf2, new GoTweenConfig().fRotation(-cactusRotRange*2.0f, false) )) ;
			rotR.append(new GoTween(auxSpr1R, rotSmallLeaf1, rotDefault)); // slowly now back to default

			rot2L.append(new GoTween(auxSpr2L, rotSmallLeaf1, new GoTweenConfig().fRotation(-flowerRotRange*0.7f, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2L.append(new GoTween(auxSpr2L, rotSmallLeaf2, new GoTweenConfig().fRotation(-flowerRotRange, false) ));
			rot2L.append(new GoTween(auxSpr2L, rotBigLeaf1, new GoTweenConfig().fRotation(flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2L.append(new GoTween(auxSpr2L, aSpeed, rot2Default)); // slowly now back to default
			
			rot2R.append(new GoTween(auxSpr2R, rotSmallLeaf1, new GoTweenConfig().fRotation(flowerRotRange*0.7f, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2R.append(new GoTween(auxSpr2R, rotBigLeaf2, new GoTweenConfig().fRotation(-flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2R.append(new GoTween(auxSpr2R, rotSmallLeaf1, rot2Default)); // slowly now back to default
			
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(0.75f,false).fScaleY(1.5f,false) )); // in from the side a bit
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(1.0f,false).fScaleY(0.2f,false) ));
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleY(1.0f,false) )); 
		}
		else // spin
		{
			float rotSmallLeaf1 = aSpeed*0.7f;
			float rotSmallLeaf2 = aSpeed*0.3f;
			float rotBigLeaf1 = aSpeed*1.5f;
			float rotBigLeaf2 = aSpeed*1.6f;
			
			rotR.append(new GoTween(auxSpr1R, rotSmallLeaf1, new GoTweenConfig().fRotation(cactusRotRange*0.7f, false) )); // in from the side a bit
			rotR.append(new GoTween(auxSpr1R, rotSmallLeaf2, new GoTweenConfig().fRotation(cactusRotRange, false) ));
			rotR.append(new GoTween(auxSpr1R, rotBigLeaf1, new GoTweenConfig().fRotation(-cactusRotRange*1.5f, false) )) ;
			rotR.append(new GoTween(auxSpr1R, aSpeed, rotDefault)); // slowly now back to default
			
			rotL.append(new GoTween(auxSpr1L, rotSmallLeaf1, new GoTweenConfig().fRotation(-cactusRotRange*0.7f, false) )); // in from the side a bit
			rotL.append(new GoTween(auxSpr1L, rotBigLeaf2, new GoTweenConfig().fRotation(cactusRotRange*2.0f, false) )) ;
			rotL.append(new GoTween(auxSpr1L, rotSmallLeaf1, rotDefault)); // slowly now back to default
			
			rot2R.append(new GoTween(auxSpr2R, rotSmallLeaf1, new GoTweenConfig().fRotation(flowerRotRange*0.7f, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2R.append(new GoTween(auxSpr2R, rotSmallLeaf2, new GoTweenConfig().fRotation(flowerRotRange, false) ));
			rot2R.append(new GoTween(auxSpr2R, rotBigLeaf1, new GoTweenConfig().fRotation(-flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2R.append(new GoTween(auxSpr2R, aSpeed, rot2Default)); // slowly now back to default
			
			rot2L.append(new GoTween(auxSpr2L, rotSmallLeaf1, new GoTweenConfig().fRotation(-flowerRotRange*0.7f, false).fScaleX(0.8f,false).fScaleY(1.5f,false) )); // in from the side a bit
			rot2L.append(new GoTween(auxSpr2L, rotBigLeaf2, new GoTweenConfig().fRotation(flowerRotRange*2.0f, false).fScaleX(1.4f,false).fScaleY(0.25f,false) )) ;
			rot2L.append(new GoTween(auxSpr2L, rotSmallLeaf1, rot2Default)); // slowly now back to default
			
			// The centre squash is the same in all three branches: tall, then flat, then back to Y
			// scale 1.
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(0.75f,false).fScaleY(1.5f,false) )); // in from the side a bit
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleX(1.0f,false).fScaleY(0.2f,false) ));
			scaleC.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fScaleY(1.0f,false) ));
		}
		
		
		// A two-iteration ping-pong tweens auxSpr4L to scale 0.75 and alpha 0.04 and back, over 2
		// times aSpeed.
		Go.to(auxSpr4L, aSpeed, new GoTweenConfig().fScale(0.75f, false).fAlpha(0.04f, false).setIterations(2,GoLoopType.PingPong));
		
		// All chains start in the same frame, so the parts move together.
		rotL.play();
		rotR.play();
		rot2L.play();
		rot2R.play();
		scaleC.play();

	}


	/// <summary>
	/// Swings four tinsel sprites in, over and back to a freshly randomised rest angle; each step
	/// lasts speed. Each swing offset lies between 30 and 50. For example, with combo1 40 and a
	/// left rest angle of -100, auxSpr2L goes to its current rotation minus 40, then to 20, then to
	/// -100.
	/// </summary>
	private void PartyHatTinselAnim ( float speed )
	{
		float comboDef = 30.0f;
		float comboRange = 20.0f;
		float combo1 = comboDef + RXRandom.Float(comboRange);
		float combo2 = comboDef + RXRandom.Float(comboRange);
		float combo3 = comboDef + RXRandom.Float(comboRange);
		float combo4 = comboDef + RXRandom.Float(comboRange);
		
		// The rest ranges are -115 to -75, 80 to 120, -80 to -40 and 20 to 60. They are re-rolled
		// on each call, so the final pose varies between bounces.
		float restRotLeft = -115.0f + RXRandom.Float(40.0f);
		float restRotRight = 80.0f + RXRandom.Float(40.0f);
		float restRotLeft2 = -80.0f + RXRandom.Float(40.0f);
		float restRotRight2 = 20.0f + RXRandom.Float(40.0f);
		
		GoTweenChain rotL= new GoTweenChain(); rotL.autoRemoveOnComplete=true;
		GoTweenChain rotL2= new GoTweenChain(); rotL2.autoRemoveOnComplete=true;
		GoTweenChain rotR= new GoTweenChain(); rotR.autoRemoveOnComplete=true;
		GoTweenChain rotR2= new GoTweenChain(); rotR2.autoRemoveOnComplete=true;
		
		rotL.append(new GoTween(auxSpr2L, speed, new GoTweenConfig().fRotation(auxSpr2L.rotation - combo1, false) )); // in
		rotL.append(new GoTween(auxSpr2L, speed, new GoTweenConfig().fRotation(restRotLeft + (combo1 * 3.0f), false) )); // over
		rotL.append(new GoTween(auxSpr2L, speed, new GoTweenConfig().fRotation(restRotLeft, false) )); // back
		
		rotL2.append(new GoTween(auxSpr3L, speed, new GoTweenConfig().fRotation(auxSpr3L.rotation - combo2, false) )); // in
		rotL2.append(new GoTween(auxSpr3L, speed, new GoTweenConfig().fRotation(restRotLeft2 + (combo2 * 3.0f), false) )); // over
		rotL2.append(new GoTween(auxSpr3L, speed, new GoTweenConfig().fRotation(restRotLeft2, false) )); // back
		
		rotR.append(new GoTween(auxSpr2R, speed, new GoTweenConfig().fRotation(auxSpr2R.rotation + combo3, false) )); // in
		rotR.append(new GoTween(auxSpr2R, speed, new GoTweenConfig().fRotation(restRotRight - (combo3 * 3.0f), false) )); // over
		rotR.append(new GoTween(auxSpr2R, speed, new GoTweenConfig().fRotation(restRotRight, false) )); // back
		
		rotR2.append(new GoTween(auxSpr3R, speed, new GoTweenConfig().fRotation(auxSpr3R.rotation + combo4, false) )); // in
		rotR2.append(new GoTween(auxSpr3R, speed, new GoTweenConfig().fRotation(restRotRight2 - (combo4 * 3.0f), false) )); // over
		rotR2.append(new GoTween(auxSpr3R, speed, new GoTweenConfig().fRotation(restRotRight2, false) )); // back
		
		rotL.play();
		rotL2.play();
		rotR.play();
		rotR2.play();
	}

	/// <summary>
	/// Flaps the wig's hair and beard sprites and recoils auxSpr4L. Every chain runs aSpeed, then
	/// 3, 2 and 2 times aSpeed, 8 times aSpeed in all.
	/// </summary>
	private void WigAnimation ( float aSpeed )
	{
		// Kill all tweens in case of Fast Anim
		if(justDidHairFlip)
		{
			// After a hair flip, tweens on the four hair and beard sprites are killed, so the new
			// chains do not fight them. The big beard sprites and auxSpr4L are not killed.
			Go.killAllTweensWithTarget(auxSpr1L);
			Go.killAllTweensWithTarget(auxSpr2L);
			Go.killAllTweensWithTarget(auxSpr1R);
			Go.killAllTweensWithTarget(auxSpr2R);
		}
		justDidHairFlip = false;

		float rotRangeHair = 46.0f;
		float rotRangeBeard = 45.0f;


		// The big beard rotations are captured now and returned to at the end of their chains, so
		// their rest pose is kept.
		float bigBeardRot1 = auxSpr3L.rotation;
		float bigBeardRot2 = auxSpr3R.rotation;

		float rotSpeedOut = aSpeed*2.0f;
		float rotSpeedIn = aSpeed*3.0f; 

		// With angerLevel 1, angryWigRot is 20.4, half 10.2 and quarter 5.1. randRot1 then lies
		// between 35.8 and 56.2 as the final hair rest angle.
		float angryWigRot = angerLevel*0.4f + 20.0f;
		float halfAngryWigRot = angryWigRot*0.5f;
		float quarterAngryWigRot = angryWigRot*0.25f;
		float randRot1 = (rotRangeHair) + ( RXRandom.Float(angryWigRot) - halfAngryWigRot);

		GoTweenChain rotL1= new GoTweenChain(); rotL1.autoRemoveOnComplete=true;
		GoTweenChain rotR1= new GoTweenChain(); rotR1.autoRemoveOnComplete=true;
		GoTweenChain rot2L= new GoTweenChain(); rot2L.autoRemoveOnComplete=true;
		GoTweenChain rot2R= new GoTweenChain(); rot2R.autoRemoveOnComplete=true;
		GoTweenChain rot3L= new GoTweenChain(); rot3L.autoRemoveOnComplete=true;
		GoTweenChain rot3R= new GoTweenChain(); rot3R.autoRemoveOnComplete=true;
		GoTweenChain scale4= new GoTweenChain(); scale4.autoRemoveOnComplete=true;

		rotL1.append(new GoTween(auxSpr1L, aSpeed, new GoTweenConfig().fRotation( -rotRangeHair - 30.0f - RXRandom.Float(angryWigRot), false) )); // out
		rotL1.append(new GoTween(auxSpr1L, rotSpeedIn, new GoTweenConfig().fRotation( -rotRangeHair + 40.0f + RXRandom.Float(angryWigRot), false) )); // in
		rotL1.append(new GoTween(auxSpr1L, rotSpeedOut, new GoTweenConfig().fRotation( -randRot1 - 10.0f - RXRandom.Float(angryWigRot), false) )); // out
		rotL1.append(new GoTween(auxSpr1L, rotSpeedOut, new GoTweenConfig().fRotation( -randRot1, false) ));
		
		// The rest angle is re-rolled for each side, so the left and right hair settle
		// independently.
		randRot1 = (rotRangeHair) + ( RXRandom.Float(angryWigRot) - halfAngryWigRot);
		rotR1.append(new GoTween(auxSpr1R, aSpeed, new GoTweenConfig().fRotation( rotRangeHair + 30.0f + RXRandom.Float(angryWigRot), false) )); // out
		rotR1.append(new GoTween(auxSpr1R, rotSpeedIn, new GoTweenConfig().fRotation( rotRangeHair - 40.0f - RXRandom.Float(angryWigRot), false) )); // in
		rotR1.append(new GoTween(auxSpr1R, rotSpeedOut, new GoTweenConfig().fRotation( randRot1 + 10.0f + RXRandom.Float(angryWigRot), false) )); // out
		rotR1.append(new GoTween(auxSpr1R, rotSpeedOut, new GoTweenConfig().fRotation( randRot1, false) ));

		// The beard rest angles use the half range around rotRangeHair, e.g. 40.9 to 51.1 at
		// angerLevel 1.
		randRot1 = (rotRangeHair) + ( RXRandom.Float(halfAngryWigRot) - quarterAngryWigRot);
		rot2L.append(new GoTween(auxSpr2L, aSpeed, new GoTweenConfig().fRotation( -rotRangeBeard - 12.0f - RXRandom.Float(halfAngryWigRot), false) )); // out
		rot2L.append(new GoTween(auxSpr2L, rotSpeedIn, new GoTweenConfig().fRotation( -rotRangeBeard + 60.0f + RXRandom.Float(angryWigRot), false) )); // in
		rot2L.append(new GoTween(auxSpr2L, rotSpeedOut, new GoTweenConfig().fRotation( -randRot1 - 9.0f - RXRandom.Float(halfAngryWigRot), false) )); // out
		rot2L.append(new GoTween(auxSpr2L, rotSpeedOut, new GoTweenConfig().fRotation( -randRot1, false) ));

		randRot1 = (rotRangeHair) + ( RXRandom.Float(halfAngryWigRot) - quarterAngryWigRot);
		rot2R.append(new GoTween(auxSpr2R, aSpeed, new GoTweenConfig().fRotation( rotRangeBeard + 12.0f + RXRandom.Float(halfAngryWigRot), false) )); // out
		rot2R.append(new GoTween(auxSpr2R, rotSpeedIn, new GoTweenConfig().fRotation( rotRangeBeard - 60.0f - RXRandom.Float(angryWigRot), false) )); // in
		rot2R.append(new GoTween(auxSpr2R, rotSpeedOut, new GoTweenConfig().fRotation( randRot1 + 9.0f + RXRandom.Float(halfAngryWigRot), false) )); // out
		rot2R.append(new GoTween(auxSpr2R, rotSpeedOut, new GoTweenConfig().fRotation( randRot1, false) ));


		// The big beard sprites use fixed offsets from their captured angles: -21, +74, -16, then
		// back. The right side mirrors these.
		rot3L.append(new GoTween(auxSpr3L, aSpeed, new GoTweenConfig().fRotation(  bigBeardRot1 - 21.0f, false) )); // out
		rot3L.append(new GoTween(auxSpr3L, rotSpeedIn, new GoTweenConfig().fRotation( bigBeardRot1 + 74.0f, false) )); // in
		rot3L.append(new GoTween(auxSpr3L, rotSpeedOut, new GoTweenConfig().fRotation( bigBeardRot1 - 16.0f, false) )); // out
		rot3L.append(new GoTween(auxSpr3L, rotSpeedOut, new GoTweenConfig().fRotation( bigBeardRot1, false) ));
		
		rot3R.append(new GoTween(auxSpr3R, aSpeed, new GoTweenConfig().fRotation( bigBeardRot2 + 21.0f, false) )); // out
		rot3R.append(new GoTween(auxSpr3R, rotSpeedIn, new GoTweenConfig().fRotation( bigBeardRot2 - 74.0f, false) )); // in
		rot3R.append(new GoTween(auxSpr3R, rotSpeedOut, new GoTweenConfig().fRotation(  bigBeardRot2 + 16.0f, false) )); // out
		rot3R.append(new GoTween(auxSpr3R, rotSpeedOut, new GoTweenConfig().fRotation( bigBeardRot2, false) ));
		
		// Little recoil for all
		scale4.append(new GoTween(auxSpr4L, aSpeed, new GoTweenConfig().fScaleX(0.8f, false).fScaleY(1.75f, false) )); // out
		// The recoil ends at X scale 1.0 and Y scale 1.45.
		scale4.append(new GoTween(auxSpr4L, rotSpeedIn, new GoTweenConfig().fScaleX(1.7f, false).fScaleY(0.45f, false) )); // in
		scale4.append(new GoTween(auxSpr4L, rotSpeedOut, new GoTweenConfig().fScaleX(0.85f, false).fScaleY(1.6f, false) )); // in
		scale4.append(new GoTween(auxSpr4L, rotSpeedOut, new GoTweenConfig().fScaleX(1.0f, false).fScaleY(1.45f, false) )); // in

		// All seven chains start together in the same frame.
		rotL1.play();
		rotR1.play();
		rot2L.play();
		rot2R.play();
		rot3L.play();
		rot3R.play();
		scale4.play();
	}
	
	
	#endregion
}
