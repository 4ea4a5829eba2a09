/*
 * Runs the moon enemy's final defeat sequence and several smaller face animations: hit, gloat,
 * weird-dream line, bee wings and the party whistle. EndFinalhitAnim shakes and squashes the moon
 * for a delay fitted to the song, then a chain of Futile delayed callbacks runs ExplodeMoonPt1
 * through ExplodeMoonPt4, each scheduling the next, until the final explosion hides the moon.
 * mouthSingFrameID and mouthSingFrameIndex are shared by the hit, whistle and weird-dream
 * animations, so each one resets them before it starts. WeirdDreamAnimLoop and UpdateBeeWings are
 * per-frame steps that do work only while the flags set by their start methods are on. Tween ids
 * taken from tweenAnims group related tweens under one number.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
    #region tweenAnims MoonEnum
	/// <summary>
	/// Values start at 1 and are cast to int to serve as GoKit tween ids, for example for the shake
	/// chains and for the bee-wing tweens that StopBeeWingAnim looks up.
	/// </summary>
	private enum tweenAnims
	{
		mouthAnimation = 1,
		leftSpawnAnimation,
		rightSpawnAnimation,
		angryShakeAnim,
		beeWingTween,
	}
	#endregion
	#region beatTypes MoonEnum
	private enum beatTypes
	{
		kickDrum = 1,
		hatOne,
		snareDrum,
		hatTwo,
		kickDrumRW,
		hatRW
	}
	#endregion
	#region spawnTypes MoonEnum
	private enum spawnTypes
	{
		craterSpawn,
		furSpawn,
		craterlessSpawn,
		hairSpawn
	}
	#endregion
	#region gloatMouths MoonEnum
	public enum gloatMouths
	{
		noGloat,
		trollGrinMouth,
		lipBiteMouth,
		hahaMouth,
		oohMouth,
		toungeOutMouth,
		satisfiedMouth,
		chompMouth,
	}
	#endregion
	#region mouthFrameLabels MoonEnum
	/// <summary>
	/// Members are indices into mouthSpriteFrames, counting up from 14, so smallerGrin is 19.
	/// </summary>
	private enum mouthFrameLabels
	{
		gritTeethMouth = 14,
		gritTeethMouth2,
		victoryMouth1,
		victoryMouth2,
		victoryMouth3,
		smallerGrin,
		altGrinMouth,
		bigGrinMouth,
		biteLipMouth1,
		biteLipMouth2,
		biteLipMouth3,
		laughMouth,
		oohMouth,
		oohMouthb,
		razzMouth,
	}
	#endregion

	/// <summary>
	/// Snaps the face into a hit pose over faceTime (0.1s), with the brows fading out twice as
	/// fast. When reachedFinalAngerLevel is 2 it uses the final-anger pose, plays hit7 and starts
	/// the ouch mouth animation. Any other level gets the normal single-hit pose, a return to scale
	/// 1 and hit particles. ExplodeMoonPt1 sets the level to 3 before calling this, so the
	/// explosion uses the single-hit pose.
	/// </summary>
	private void FinalHitAnim ()
	{
		canChangeExpression = false;
		StopFacialAnimation ();
		hitAnimActive = true;
		float faceTime = 0.1F;
		float eyesTime = 0.05F;
		float mouthX, mouthY, mouthScaleXVal, mouthScaleYVal, mouthRotVal, leftEyeX, leftEyeY, rightEyeX, rightEyeY, leftEyeScale, rightEyeScale, noseX, noseY;
		float leftBlushX, leftBlushY, leftBlushScaleY, rightBlushX, rightBlushY, rightBlushScaleY;
		float leftEyePupilPos_x, leftEyePupilPos_y, leftEyePupilScale, rightEyePupilPos_x, rightEyePupilPos_y, rightEyePupilScale;
		// The glasses values are the glasses holder's x, y,
		// rotation and scale. They start at the double-glasses defaults, and the glasses branches
		// overwrite them.
		float glassesX = myRadius * -0.1F;
		float glassesY = myRadius * 1.1F;
		float glassesRot = -10F;
		float glassesScale = 1F;
		// The upper hair layer is hidden for the hit pose whenever hair is on.
		if ((hairOn) && (hairHigherZ.alpha > 0)) {
			hairHigherZ.alpha = 0;
		}
		if (reachedFinalAngerLevel == 2) {
			leftEyeX = myRadius * -0.7F;
			leftEyeY = myRadius * 0.35F;
			rightEyeX = myRadius * 0.65F;
			rightEyeY = myRadius * 0.65F;
			leftEyeScale = 0.75F;
			rightEyeScale = 1.1F;
			mouthX = myRadius * 0.2F;
			mouthY = myRadius * -0.2F;
			mouthRotVal = -15F;
			mouthScaleXVal = 1.3F;
			mouthScaleYVal = 1F;
			noseX = myRadius * -0.1F;
			noseY = myRadius * 0.35F;
			leftBlushX = myRadius * -0.5F;
			leftBlushY = myRadius * -0.35F;
			leftBlushScaleY = 1.4F;
			rightBlushX = myRadius * 0.55F;
			rightBlushY = myRadius * -0.1F;
			rightBlushScaleY = 1.45F;
			leftEyePupilPos_x = eyeRadius * -0.65F;
			leftEyePupilPos_y = eyeRadius * 0.4F;
			leftEyePupilScale = 0.8F;
			rightEyePupilPos_x = eyeRadius * -0.5F;
			rightEyePupilPos_y = eyeRadius * 0.6F;
			rightEyePupilScale = 0.7F;
			if (glassesOn) {
				if (glassesAreSingle) {
					glassesX = rightEyeX + 6F;
					glassesY = rightEyeY + 10F;
					glassesScale = 1.1F;
					leftEyeX = myRadius * -0.9F;
					leftEyeY = myRadius * 0.12F;//don't ask
				}
				else {
					glassesX = myRadius * -0.1F;
					glassesY = myRadius * 1.1F;
					glassesRot = -10F;
					glassesScale = 1F;
				}
			}
			FSoundManager.PlayVocal("sfx/hit7", 1F, 1.2F);
			// Resetting the sing frame state with currentSingAnimType 1 and ouchAnimActive lets
			// the mouth run the ouch frames from the start.
			mouthSingFrameID = 0;
			mouthSingFrameIndex = 0;
			currentSingAnimType = 1;
			ouchAnimActive = true;
			shouldMouthAnimateNow = true;
			if(hatHolder.isVisible){
				HatBounce(0.1F, 28);
			}
			MoonBounce(18);
		}
		else { //use this for enemy's normal single hit anim
			leftEyeX = myRadius * -0.7F;
			leftEyeY = myRadius * 0.4F;
			rightEyeX = myRadius * 0.6F;
			rightEyeY = myRadius * -0.2F;
			leftEyeScale = 1.2F;
			rightEyeScale = 0.75F;
			mouthX = myRadius * -0.2F;
			mouthY = myRadius * -0.7F;
			mouthRotVal = 12F;
			mouthScaleXVal = 0.75F * mouthDefaultScale;
			mouthScaleYVal = 0.85F * mouthDefaultScale;
			noseX = myRadius * 0.1F;
			noseY = myRadius * 0.1F;
			leftBlushX = myRadius * -0.6F;
			leftBlushY = myRadius * -0.15F;
			leftBlushScaleY = 1.2F;
			rightBlushX = myRadius * 0.42F;
			rightBlushY = myRadius * -0.5F;
			rightBlushScaleY = 1F;
			leftEyePupilPos_x = eyeRadius * -0.55F;
			leftEyePupilPos_y = eyeRadius * 0.3F;
			leftEyePupilScale = 0.5F;
			rightEyePupilPos_x = eyeRadius * -0.2F;
			rightEyePupilPos_y = eyeRadius * -0.1F;
			rightEyePupilScale = 0.7F;
			if (glassesOn) {
				if (glassesAreSingle) {
					glassesX = rightEyeX + 6F;
					glassesY = rightEyeY + 10F;
					glassesScale = 1.1F;
					leftEyeX = myRadius * -0.9F;
					leftEyeY = myRadius * 0.02F;
					leftEyeScale = 1.1F;
					leftBlushX = myRadius * -0.5F;
					leftBlushY = myRadius * -0.35F;
					leftBlushScaleY = 1.1F;
				}
				else {
					glassesX = myRadius * 0.2F;
					glassesY = myRadius * 0.65F;
					glassesRot = 20F;
					glassesScale = 1F;
				}
			}
            // The alien costume lowers the blushes by 0.3 and the mouth by 0.25 of
            // faceHolderYOffset after the shared values are chosen.
            if (costumeType == GamePlay.costumeTypes.alien) {
                leftBlushY -= faceHolderYOffset * 0.3F;
                rightBlushY -= faceHolderYOffset * 0.3F;
                mouthY -= faceHolderYOffset * 0.25F;
            }
			if(hatHolder.isVisible){
				HatBounce(0.0666F, 38);
			}
			MoonBounce(18);
			Go.to(this, 0.05F, new GoTweenConfig().floatProp("scaleX", 1).floatProp("scaleY", 1));
			RunHitParticles();
		}

		if (noseDivider.isVisible) {
			AnimateNoseDivider (noseX, noseY, mouthX, mouthY, faceTime);
		}
		Go.to (leftEye, faceTime, new GoTweenConfig().floatProp("x", leftEyeX).floatProp("y", leftEyeY).floatProp("scale", leftEyeScale).setId(expressionTweenID));
		Go.to (leftEyeShadow, faceTime, new GoTweenConfig().floatProp("alpha", eyeShadowOpac * 0.75F).setId(expressionTweenID));
		Go.to (rightEye, faceTime, new GoTweenConfig().floatProp("x", rightEyeX).floatProp("y", rightEyeY).floatProp("scale", rightEyeScale).setId(expressionTweenID));
		Go.to (rightEyeShadow, faceTime, new GoTweenConfig().floatProp("alpha", eyeShadowOpac * 0.75F).setId(expressionTweenID));
		Go.to (mouthHolder, faceTime, new GoTweenConfig().floatProp("x", mouthX).floatProp("y", mouthY).floatProp("scaleX", mouthScaleXVal).floatProp("scaleY", mouthScaleYVal).floatProp("rotation", mouthRotVal).setId(expressionTweenID));
		Go.to (nose, faceTime, new GoTweenConfig().floatProp("x", noseX).floatProp("y", noseY).setId(expressionTweenID));
		// Each brow sits half an eye radius outside its eye and 1.6 eye radii above it, scaled by
		// that eye's scale. For example, leftEyeScale 1.2 puts the left brow 1.92 eye radii up, at
		// brow scale 0.6.
		Go.to (leftBrowHolder, faceTime, new GoTweenConfig().floatProp("x", leftEyeX - eyeRadius * 0.5F).floatProp("y", leftEyeY + eyeRadius * 1.6F * leftEyeScale).floatProp("rotation", -35).floatProp("scale", leftEyeScale * 0.5F).setId(expressionTweenID));
		Go.to (rightBrowHolder, faceTime, new GoTweenConfig().floatProp("x", rightEyeX + eyeRadius * 0.5F).floatProp("y", rightEyeY + eyeRadius * 1.6F * rightEyeScale).floatProp("rotation", 35).floatProp("scale", rightEyeScale * 0.5F).setId(expressionTweenID));
		Go.to (leftBrow, eyesTime, fadeToZero.setId(expressionTweenID));
		Go.to (rightBrow, eyesTime, fadeToZero.setId(expressionTweenID));
		// blushLevel is stored back, so every call multiplies it by blushStrength again before it
		// is used as the blush alpha.
		blushLevel *= blushStrength;
		Go.to (leftBlush, faceTime, new GoTweenConfig().floatProp("x", leftBlushX).floatProp("y", leftBlushY).floatProp("scaleY", leftBlushScaleY).floatProp("alpha", blushLevel));
		Go.to (rightBlush, faceTime, new GoTweenConfig().floatProp("x", rightBlushX).floatProp("y", rightBlushY).floatProp("scaleY", rightBlushScaleY).floatProp("alpha", blushLevel));
		Go.to (leftLidHolder, faceTime, new GoTweenConfig().floatProp("x", leftEyeX).floatProp("y", 0).floatProp("scaleX", 0.3F).floatProp("scaleY", 0.15F).setId(expressionTweenID));
		Go.to (rightLidHolder, faceTime, new GoTweenConfig().floatProp("x", rightEyeX).floatProp("y", myRadius * -0.5F).floatProp("scaleX", 0.44F).floatProp("scaleY", 0.22F).setId(expressionTweenID));
		Go.to (leftLid, faceTime, fadeToZero.setId(expressionTweenID));
		Go.to (rightLid, faceTime, fadeToZero.setId(expressionTweenID));

		if (moustacheOn) {
			AnimateMoustache (noseX, noseY, mouthX, mouthY, mouthRotVal, faceTime, true);
		}
		if (glassesOn && glassesHolder.isVisible) {
			Go.to (glassesHolder, faceTime, new GoTweenConfig().floatProp("x", glassesX).floatProp("y", glassesY).floatProp("rotation", glassesRot).floatProp("scaleX", glassesScale).floatProp("scaleY", glassesScale * 0.85F));
		}
		Go.to (leftPupil, faceTime, new GoTweenConfig().floatProp("x", leftEyePupilPos_x).floatProp("y", leftEyePupilPos_y).floatProp("scale", leftEyePupilScale));
		Go.to (rightPupil, faceTime, new GoTweenConfig().floatProp("x", rightEyePupilPos_x).floatProp("y", rightEyePupilPos_y).floatProp("scale", rightEyePupilScale));
	}

	/// <summary>
	/// Picks the time left before the explosion from where the music is in the current 32-beat
	/// part, then keeps the moon shaking, tinting and squashing for exactly that long.
	/// </summary>
	private void EndFinalhitAnim ()
	{
		float songDiff = singleBeatTiming * 32;//this is the time from the beats currently playing
		// Time remaining until prevSongPartStart plus 32 beats. Values below 30% of the part gain
		// half a part, and values above 80% lose half. With singleBeatTiming 0.5 the part is 16s,
		// so 3s becomes 11s and 14s becomes 6s.
		float pausedDelay = (prevSongPartStart + songDiff) - FSoundManager.Music1PosInSeconds;
		if (pausedDelay < songDiff * 0.3F) {
			pausedDelay += songDiff * 0.5F;
		}
		else if (pausedDelay > songDiff * 0.8F){
			pausedDelay -= songDiff * 0.5F;

		}
		NewExpression (9, false, true);
		if (costumeType != GamePlay.costumeTypes.alien) {
			TintMoon(new Color(1F, 0.55F, 0.627F), pausedDelay);
		}
		else {
			TintMoon(new Color(0.804F, 0.804F, 1F), pausedDelay);
		}
		float tweenTime = 0.1F;
		float tweenFrom = 0.25F * myRadius;
		float tweenTo = tweenFrom * 0.75F;
		float moveRight = x + tweenTo;
		float moveLeft = x - tweenTo;
		// The ping-pong legs fill the delay: 6s gives about (6 - 0.2) / 0.2 = 29, so 58 legs of
		// 0.1s plus the first and last legs span about 6s.
		int iterCount = ((int)((pausedDelay - 0.2F) / 0.2F));
		// The face shakes around its local zero by tweenFrom, while the moon below shakes by the
		// smaller tweenTo around its current x and returns to the x captured here.
		GoTween leftToRight1 = new GoTween(faceHolder, tweenTime, new GoTweenConfig().floatProp("x", 0 - tweenFrom));
		GoTween leftToRight2 = new GoTween(faceHolder, tweenTime, new GoTweenConfig().floatProp("x", tweenFrom).setIterations(iterCount * 2, GoLoopType.PingPong));
		GoTween leftToRight3 = new GoTween(faceHolder, tweenTime, new GoTweenConfig().floatProp("x", 0));
		GoTweenChain chainTwo = new GoTweenChain().append(leftToRight1).append(leftToRight2).append(leftToRight3).appendDelay(0.25F);
		chainTwo.autoRemoveOnComplete = true;
		chainTwo.id = (int)tweenAnims.angryShakeAnim;
		chainTwo.play();
		GoTween moveMoonLeft = new GoTween(this, tweenTime, new GoTweenConfig().floatProp("x", moveLeft));
		GoTween moveMoonRight = new GoTween(this, tweenTime, new GoTweenConfig().floatProp("x", moveRight).setIterations(iterCount * 2, GoLoopType.PingPong));
		GoTween moveMoonCenter = new GoTween(this, tweenTime, new GoTweenConfig().floatProp("x", x));
		GoTweenChain chainOne = new GoTweenChain().append(moveMoonLeft).append(moveMoonRight).append(moveMoonCenter);
		chainOne.autoRemoveOnComplete = true;
		chainOne.id = (int)tweenAnims.angryShakeAnim;
		chainOne.play();
		Go.to (this, pausedDelay, new GoTweenConfig ().floatProp ("scaleX", 1.3F).floatProp ("scaleY", 0.7F));
		// ExplodeMoonPt1 fires when the shake and squash, which share pausedDelay, run out.
		Futile.instance.StartDelayedCallback (ExplodeMoonPt1, pausedDelay);
		FSoundManager.PlayVocal ("sfx/finalAnger1", 1,1);
	}

	/// <summary>
	/// Steps in ExplodeMoonPt1 to Pt4 are spaced by fixed times plus beatanimDelay, and each step
	/// schedules only the next. This runs the final hit pose with level 3, stops the song update
	/// and bee wings, and starts the player's win sequence.
	/// </summary>
	private void ExplodeMoonPt1 ()
	{
		reachedFinalAngerLevel = 3;
		updateSongActive = false;
		FSoundManager.StopVocal();
		FSoundManager.PlayVocal ("sfx/shocked1", 1F, 1.3F);
		FinalHitAnim ();
        if (costumeType == GamePlay.costumeTypes.bee)
        {
		    StopBeeWingAnim();
        }
		Futile.instance.StartDelayedCallback (ExplodeMoonPt2, 0.2F + beatanimDelay);
		sharedGamePlay.AnimToSongBeat (5, 25, singleBeatTiming);
		sharedGamePlay.StartPlayerWinSeq ();
	}

	/// <summary>
	/// Sets a shocked stare, turns off the anger flames, takes a snapshot 0.2s later and schedules
	/// ExplodeMoonPt3 after 1.2s plus beatanimDelay.
	/// </summary>
	private void ExplodeMoonPt2 ()
	{
		sharedGamePlay.AnimToSongBeat (6, 25, singleBeatTiming);
		float tweenTime = 0.1F;
		float leftEyeX = myRadius * -0.65F;
		float leftEyeY = myRadius * 0.3F;
        if (costumeType == GamePlay.costumeTypes.pirate) {
            leftEyeY = myRadius * 0.1F;
        }
		float leftEyeS = 0.7F;
		float rightEyeX = myRadius * 0.9F;
		float rightEyeY = 0;
		float rightEyeS = 1.15F;
		Go.to (leftBrowHolder, tweenTime, new GoTweenConfig().floatProp("x", leftEyeX - eyeRadius * 0.5F).floatProp("y", leftEyeY + eyeRadius * 1.5F * leftEyeS).floatProp("rotation", -35).floatProp("scaleX", leftEyeS * 0.7F).floatProp("scaleY", leftEyeS * 0.7F));
		Go.to (rightBrowHolder, tweenTime, new GoTweenConfig().floatProp("x", rightEyeX + eyeRadius * 0.5F).floatProp("y", rightEyeY + eyeRadius * 1.5F * rightEyeS).floatProp("rotation", 35).floatProp("scaleX", rightEyeS * 0.7F).floatProp("scaleY", rightEyeS * 0.7F));
		Go.to (leftEye, tweenTime, new GoTweenConfig().floatProp("x", leftEyeX).floatProp("y", leftEyeY).floatProp("scale", leftEyeS));
		Go.to (rightEye, tweenTime, new GoTweenConfig().floatProp("x", rightEyeX).floatProp("y", rightEyeY).floatProp("scale", rightEyeS));
		Go.to(leftPupil, tweenTime, new GoTweenConfig().floatProp("x", eyeRadius * -0.56F).floatProp("y", eyeRadius * 0.25F).floatProp("scale", 0.6F));
		Go.to(rightPupil, tweenTime, new GoTweenConfig().floatProp("x", eyeRadius * -0.6F).floatProp("y", eyeRadius * 0.4F).floatProp("scale", 0.4F));
		if (glassesOn && glassesHolder.isVisible) {
			if (glassesAreSingle) {
				Go.to (glassesHolder, tweenTime, new GoTweenConfig ().floatProp ("x", rightEyeX + 6).floatProp ("y", rightEyeY + 10F).floatProp ("scaleX", 1.1F).floatProp ("scaleY", 1F).floatProp ("rotation", -5));
			}
			else {
				// Double glasses are placed from nose.x. Because this runs at least 0.2s after
				// FinalHitAnim when beatanimDelay is not negative, its 0.1s nose tween has already
				// settled.
				Go.to (glassesHolder, tweenTime, new GoTweenConfig ().floatProp ("x", nose.x + noseSize.x * 0.6F).floatProp ("y", myRadius * 0.75F).floatProp ("scaleX", 1.1F).floatProp ("scaleY", 1F).floatProp ("rotation", -5));
			}
		}

        if(!songON){
			FSoundManager.PlayVocal ("sfx/shocked2", 1F, 1.3F);
		}
		angerFlamesActive = false;
		Futile.instance.StartDelayedCallback (TakeSnapshotAndAllowSkip, 0.2F);
		Futile.instance.StartDelayedCallback (ExplodeMoonPt3, 1.2F + beatanimDelay);
	}

	private void TakeSnapshotAndAllowSkip(){
		SnapshotMoon ();
		sharedGamePlay.ShowSkipLabel ();
	}

	/// <summary>
	/// Starts another 1.3 by 0.7 squash and schedules the last step 0.3s plus beatanimDelay later.
	/// </summary>
	private void ExplodeMoonPt3 ()
	{
		sharedGamePlay.AnimToSongBeat (5, 25, singleBeatTiming);
		Go.to (this, 0.1F, new GoTweenConfig ().floatProp ("scaleX", 1.3F).floatProp ("scaleY", 0.7F));
		Futile.instance.StartDelayedCallback (ExplodeMoonPt4, 0.3F + beatanimDelay);
	}

	/// <summary>
	/// Stops the moon's updates, knocks off the hat, drops daisy petals, triggers the final
	/// explosion and hides the moon itself.
	/// </summary>
	private void ExplodeMoonPt4 ()
	{
		StopUpdates ();
		KnockOffHat (false);
		if(costumeType == GamePlay.costumeTypes.daisy){
			LosePetals(-1);
		}
		sharedGamePlay.AnimToSongBeat (6, 25, singleBeatTiming);
		sharedGamePlay.TriggerFinalExplosion ();
		isVisible = false;
	}

	#region other methods MoonClass

	public void InitHitAnim ()
	{
		// Chooses one of the sfx/hit1 to sfx/hit11 sounds at random.
		int whichHit = RXRandom.Int(11) + 1;
		FSoundManager.PlayVocal ("sfx/hit" + whichHit, 0.0001F, 1F);
		RunHitParticles();
		MoonBounce (12);
		MoonSquish (0.25F, 1.05F, 0.95F, 2);
		HitAnim();
		if(hatOn){
			HatBounce(0.066667F, 0);
		}
		// Scale is set back to 1 right after the squash tween is started.
		scaleX = 1;
		scaleY = 1;
	}

	public void InitGloatTween ()
	{
		gloatMouth = gloatMouths.trollGrinMouth;
		Go.to(this, 0.15F, new GoTweenConfig().floatProp("scaleX", 1.3F).floatProp("scaleY", 0.7F).setId(expressionTweenID));
		// The mouth is first set to 0.5 by 0.3 and then multiplied by mouthDefaultScale. For
		// example, 1.2 gives 0.6 by 0.36, showing frame 19 (smallerGrin).
		mouthHolder.scaleX = 0.5F;
		mouthHolder.scaleY = 0.3F;
		mouth.element = mouthSpriteFrames[(int)mouthFrameLabels.smallerGrin];
		FSoundManager.PlayVocal ("sfx/hee1", 0.0001F, 1.05F);
		mouthHolder.scaleX *= mouthDefaultScale;
		mouthHolder.scaleY *= mouthDefaultScale;
		NewExpression (5, true, false);
	}

	/// <summary>
	/// Removes the party whistle first so that the plain mouth can show the weird-dream frames.
	/// </summary>
	public void DeliverWeirdDreamLine ()
	{
		if (partyWhistleActive) {
			LosePartyWhistle ();
		}
		costumeChangedSinceGameOver = true;
		FSoundManager.PlayVocal("sfx/weirdDream", 1F, 1F);
		// The animation is scheduled when beatanimDelay is above 0.01; a smaller delay starts it at
		// once.
		if(beatanimDelay > 0.01F){
			Futile.instance.StartDelayedCallback(AnimateWeirdDreamLine, beatanimDelay);
		}else{
			AnimateWeirdDreamLine();
		}
	}

	/// <summary>
	/// Sets timeSinceLastAnimFrame to weirdDreamAnimSpeed minus 0.015, so WeirdDreamAnimLoop shows
	/// its first frame 0.015s after it starts. mouthSingFrameID 99 makes that first frame be
	/// applied unless its id is also 99.
	/// </summary>
	private void AnimateWeirdDreamLine ()
	{
		timeSinceLastAnimFrame = weirdDreamAnimSpeed - 0.015F;
		MoonBounce (10);
		MoonSquish (0.25F, 1.05F, 0.95F, 2);
		mouthSingFrameIndex = 0;
		mouthSingFrameID = 99;
		if (beardOn) {//this is a custom bounce function just for the beard
			// The beard chain bounces its scaleY twice, pauses 0.5s, bounces six more times and
			// finishes with two smaller bounces.
			GoTween t1 = new GoTween (beard, 0.117F, new GoTweenConfig ().floatProp ("scaleY", 1.1F).setIterations (2, GoLoopType.PingPong));
			GoTween t2 = new GoTween (beard, 0.1F, new GoTweenConfig ().floatProp ("scaleY", 1.07F).setIterations (6, GoLoopType.PingPong));
			GoTween t3 = new GoTween (beard, 0.11F, new GoTweenConfig ().floatProp ("scaleY", 1.04F).setIterations (2, GoLoopType.PingPong));
			GoTweenChain chain = new GoTweenChain ();
			chain.autoRemoveOnComplete = true;
			chain.append (t1).appendDelay (0.5F).append (t2).append (t3);
			chain.play ();
		}
		Futile.instance.StartDelayedCallback(CloseEyesWithAnim, 8);
		updateWeirdDreamLineActive = true;
	}

	/// <summary>
	/// Each frame adds deltaTime and subtracts one frame period when the period is reached, so the
	/// leftover time carries into the next frame. Sprites change only when the table's id changes.
	/// Eyes close at indices 5 and 8 and open at 6 and 9, giving two blinks. The loop turns itself
	/// off once the index passes the last table entry.
	/// </summary>
	private void WeirdDreamAnimLoop ()
	{
		timeSinceLastAnimFrame += Time.deltaTime;
		if (timeSinceLastAnimFrame >= weirdDreamAnimSpeed) {
			timeSinceLastAnimFrame -= weirdDreamAnimSpeed;
			int currentFrameID = weirdDreamFrameNumbers [mouthSingFrameIndex];
			if (currentFrameID != mouthSingFrameID) {
				mouthSingFrameID = currentFrameID;
				mouth.element = weirdDreamSpriteFrames [currentFrameID];
			}
			mouthSingFrameIndex += 1;
			if (mouthSingFrameIndex > weirdDreamFrameNumbers.Length - 1) {
				updateWeirdDreamLineActive = false;
			}
			else if (mouthSingFrameIndex == 5 || mouthSingFrameIndex == 8) {
				CloseEyes ();
			}
			else if (mouthSingFrameIndex == 6 || mouthSingFrameIndex == 9) {
				OpenEyes (false, false);
			}
		}
	}

	/// <summary>
	/// Destroys every running tween with the bee-wing id and then starts new tweens under that id
	/// to fold both wings. State 10 falls outside the 0 to 3 cycle in UpdateBeeWings.
	/// </summary>
	private void StopBeeWingAnim ()
	{
		if (costumeType != GamePlay.costumeTypes.bee) {
			return;
		}
		if (updateBeeWingsActive) {
			beeWingAnimState = 10;
			updateBeeWingsActive = false;
			List<AbstractGoTween> wingTweens = Go.tweensWithId ((int)tweenAnims.beeWingTween);
			if (wingTweens != null) {
				for (int i = 0, tween_count = wingTweens.Count; i < tween_count; i++) {
					wingTweens [i].destroy ();
				}
			}
			Go.to (leftMo, 0.1F, new GoTweenConfig ().floatProp ("rotation", -82).floatProp ("scaleX", 0.9F).floatProp ("scaleY", 0.5F).setId ((int)tweenAnims.beeWingTween));
			Go.to (rightMo, 0.1F, new GoTweenConfig ().floatProp ("rotation", -82).floatProp ("scaleX", 0.9F).floatProp ("scaleY", 0.5F).setId ((int)tweenAnims.beeWingTween));
			leftMo.SetElementByName ("beeWing");
			rightMo.SetElementByName ("beeWing");
		}
	}
	#endregion

	#region beeWing methods EnemyMoonClass


	private void StartBeeWingAnim ()
	{
		if (updateBeeWingsActive) {
			return;
		}
		// Both wings get the same random rotation. State 2 makes the next UpdateBeeWings show the
		// down frame first.
		float randRot = RXRandom.Float (-60F);
		Go.to (leftMo, 0.1F, new GoTweenConfig ().floatProp ("rotation", randRot).floatProp ("scaleX", 1).floatProp ("scaleY", 1).setId ((int)tweenAnims.beeWingTween));
		Go.to (rightMo, 0.1F, new GoTweenConfig ().floatProp ("rotation", randRot).floatProp ("scaleX", 1).floatProp ("scaleY", 1).setId ((int)tweenAnims.beeWingTween));
		beeWingAnimState = 2;
		updateBeeWingsActive = true;
	}

	/// <summary>
	/// Shows one frame per call in the order up, blur, down, blur. Case 3 sets -1, which the
	/// increment turns into 0, so starting from 2 the order is down, blur, up, blur, down.
	/// </summary>
	private void UpdateBeeWings ()
	{
		if (!updateBeeWingsActive) {
			return;
		}
		switch (beeWingAnimState) {
		case 0:
			leftMo.element = beeWingUpFrame;
			rightMo.element = beeWingUpFrame;
			break;
		case 1:
			leftMo.element = beeWingBlurFrame;
			rightMo.element = beeWingBlurFrame;
			break;
		case 2:
			leftMo.element = beeWingDownFrame;
			rightMo.element = beeWingDownFrame;
			break;
		case 3:
			leftMo.element = beeWingBlurFrame;
			rightMo.element = beeWingBlurFrame;
			beeWingAnimState = -1;
			break;
		default:
			break;
		}
		beeWingAnimState++;
	}

	#endregion
	#region party whistle bonus methods EnemyMoonClass
	private void TriggerPartyWhistleAnim ()
	{
		mouthSingFrameID = 0;
		mouthSingFrameIndex = 0;
		shouldMouthAnimateNow = true;
		ouchAnimActive = true;
		if (partyWhistleGloating) {
			TweenPartyWhistle (3);
		}
		else {
			TweenPartyWhistle (1);
		}
	}

	/// <summary>
	/// Picks the frame table for the note length and reads it at mouthSingFrameIndex. The value 99
	/// marks the end: it clears the mouth state and stops the ouch animation. Frames only move
	/// forward: mouthSingFrameID holds the zero-based index into partyWhistleFrames, and a table
	/// value at or below it keeps the current frame. With mouthSingFrameID 3, a value of 6 shows
	/// frames[5], while a value of 2 keeps frames[3].
	/// </summary>
	private void BlowPartyWhistle (int noteLength)
	{
		int frameToShow = 99;
		switch (noteLength) {
		case 0://single notes do the generic 'ouch' type mouth anim
			singingAnimSpeed = 1F/60F;
			frameToShow = whistleAnimHit [mouthSingFrameIndex];
			break;
		case 1:
			frameToShow = whistleAnimNoteLengthIs1 [mouthSingFrameIndex];
			break;
		case 2:
			frameToShow = whistleAnimNoteLengthIs2 [mouthSingFrameIndex];
			break;
		case 3:
			frameToShow = whistleAnimNoteLengthIs4 [mouthSingFrameIndex];
			break;
		default:
			return;
		}
		if (frameToShow == 99) {
			mouthSingFrameID = 0;
			shouldMouthAnimateNow = false;
			if (ouchAnimActive) {
				StopOuchAnim ();
			}
			return;
		}
		else {
			if (frameToShow != mouthSingFrameID + 1) {
				if(frameToShow < mouthSingFrameID + 1){
					frameToShow = mouthSingFrameID + 1;
				}
				mouthSingFrameID = frameToShow - 1;
				auxSpr1L.element = partyWhistleFrames [mouthSingFrameID];
			}
		}
	}

	private void LosePartyWhistle ()
	{
		partyWhistleActive = false;
        Go.killAllTweensWithTarget(auxSpr1L);
        mouthHolderChild.isVisible = false;
		mouth.isVisible = true;
		mouthDefaultScale = 1F;
		Vector2 explodeStrength = new Vector2 (7, 3);
		float whistleSpin = 20F;
		// The thrown whistle's scale and position combine the whistle sprite's transforms with
		// those of the two mouth holders above it, so it leaves from the spot where it was drawn.
		float whistleScale = (auxSpr1L.scaleX * mouthHolderChild.scaleX) * mouthHolder.scaleX;
			// During the win sequence the whistle is thrown harder sideways and slightly upward,
			// with a slower spin.
			if (sharedGamePlay.playerWinStarted) {
				whistleScale *= 2F;
				mouthHolder.scale = 0.4F;
				explodeStrength.x = 6;
				explodeStrength.y = -0.5F;
				whistleSpin = 8F;
			}
			Vector2 whistlePos = new Vector2 (x + mouthHolder.x + (auxSpr1L.x * mouthHolder.scaleX * mouthHolderChild.scaleX), y + mouthHolder.y + (auxSpr1L.y * mouthHolder.scaleY *mouthHolderChild.scaleY));
			sharedGamePlay.LoseHat (whistlePos, explodeStrength.x, explodeStrength.y, auxSpr1L.rotation, new Vector2 (0.17F, 0.62F), whistleScale, whistleScale, "pWhistle1", whistleSpin, 0.6f, 0, false, -90F, Futile.white, false, false);
		// Outside the win sequence the moon looks at the whistle after 0.35s, and music2 restarts
		// as the vocals track, set to music1's position so they play in sync.
		if (!sharedGamePlay.playerWinStarted) {
			Futile.instance.StartDelayedCallback (LookAtWhistle, 0.35F);
			FSoundManager.StopMusic2 ();
			FSoundManager.PlayMusic2 ("music/vocalsTrack", 0F, false, true);
			FSoundManager.Music2PosInSeconds = FSoundManager.Music1PosInSeconds;
		}
		auxSpr4R.isVisible = false;
		glasses.isVisible = true;
	}

	private void LookAtWhistle(){
		// The moon looks 90 units below dummyHatPos over 0.3s.
		Vector2 lookPos = sharedGamePlay.dummyHatPos;
		lookPos.y -= 90;
		LookAtPoint(lookPos.x, lookPos.y, 0.3F);
	}
	#endregion
}
