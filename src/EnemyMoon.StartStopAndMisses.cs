/*
 * Drives the moon enemy's reactions and its start, stop and game-over flow. Near misses swing the
 * wig hair, TiltHat tilts whichever hat the costume wears, and OpenEyes resets or animates the
 * face. Each animation is a GoTweenChain or Go.to tween that removes itself when it finishes and
 * starts playing at once. StartMoon sets the per-costume update flags and starts the song at level
 * 1. StopMoon clears every update flag through StopUpdates, and ResumeSong restarts the song at
 * the part for the current songLevel. A player miss runs PlayerMissReaction, then
 * EndPlayerMissReactionPt1 after a 0.6 s delayed callback, then either Pt2 or the game-over path.
 * The game-over path sets calmingDownActive and the values that CalmingDown later eases the moon
 * back toward.
 */
using UnityEngine;

public partial class EnemyMoon : EnemyBase {
    
/// <summary>
/// Only the wiggy costume reacts. The sign of missDist picks the side: a negative value swings the
/// left hair sprites and a positive value swings the right ones. No swing runs when the computed
/// tilt has the wrong sign for that side.
/// </summary>
public override void NearMissWithXDist(float missDist)
{		
	if(costumeType == GamePlay.costumeTypes.wiggy)
	{		
		float tiltAmount, totalTilt, totalTilt2;
		// Rising enemies (enemyVel.y > 0) get a slower 0.2 s swing-out instead of 0.1 s. The swing
		// back always takes 0.25 s.
		float hatWiggleOutTime = 0.1f;
		if(enemyVel.y > 0)
		{
			hatWiggleOutTime = 0.2f;
		}
				
		GoTweenChain chainSwing1 = new GoTweenChain();
		chainSwing1.autoRemoveOnComplete = true;
		GoTweenChain chainSwing2 = new GoTweenChain();
		chainSwing2.autoRemoveOnComplete = true;		
		
		if(missDist < 0)
		{					
			totalTilt = auxSpr1L.rotation;
			totalTilt2 = 50 + auxSpr1L.rotation;		
			// Example: missDist -10, rotation 0, enemyVel.y 100 gives totalTilt2 50 and tiltAmount
			// 40 - 10 + 50 - 3.5 = 76.5, so the hair swings out by 76.5 degrees.
			tiltAmount = 40 + missDist + totalTilt2 - enemyVel.y * 0.035f;
			// A non-positive tilt returns before anything plays, and justDidHairFlip is left
			// unchanged.
			if(tiltAmount <= 0){
				return;
			}		

			float originalRot = auxSpr1L.rotation;
			// The return target is the rotation captured at call time, so a swing that starts
			// while an earlier one is mid-way settles back to that mid-way angle.
			chainSwing1.append(new GoTween(auxSpr1L, hatWiggleOutTime, new GoTweenConfig().fRotation(originalRot + tiltAmount, false))).append(new GoTween(auxSpr1L, 0.25f, new GoTweenConfig().fRotation(originalRot, false)));
				
			float originalRotb = auxSpr2L.rotation;
			// The second sprite moves a quarter as far with the same timing, so both sprites
			// finish together.
			chainSwing2.append( new GoTween(auxSpr2L, hatWiggleOutTime, new GoTweenConfig().fRotation( originalRotb + tiltAmount * 0.25f, false ) ) ).append( new GoTween( auxSpr2L, 0.25f, new GoTweenConfig().fRotation( originalRotb, false ) ) );	
		}
		else{
		
			totalTilt = auxSpr1R.rotation;
			totalTilt2 = -50 + auxSpr1R.rotation;		
			// This is the mirror of the left case. Example: missDist 10, rotation 0, enemyVel.y
			// 100 gives -40 + 10 - 50 + 3.5 = -76.5.
			tiltAmount = -40 + missDist + totalTilt2 + enemyVel.y * 0.035f;
			if(tiltAmount >= 0){
				return;
			}
		
			float originalRot = auxSpr1R.rotation;
			chainSwing1.append(new GoTween(auxSpr1R, hatWiggleOutTime, new GoTweenConfig().fRotation(originalRot + tiltAmount, false))).append(new GoTween(auxSpr1R, 0.25f, new GoTweenConfig().fRotation(originalRot, false)));
				
			float originalRotb = auxSpr2R.rotation;
			chainSwing2.append( new GoTween(auxSpr2R, hatWiggleOutTime, new GoTweenConfig().fRotation( originalRotb + tiltAmount * 0.25f, false ) ) ).append( new GoTween( auxSpr2R, 0.25f, new GoTweenConfig().fRotation( originalRotb, false ) ) );	
		}
				
		chainSwing1.play();
		chainSwing2.play();
		
		// This flag is set only when both swing chains actually started.
		justDidHairFlip = true;
	}
		
}

/// <summary>
/// Self-repeating ring animation: the rotation chain calls HulaHoop again on completion, so the
/// loop ends only through the early return in the cool-down branch. Each call starts two chains,
/// and only one of them starts the method again, so one cycle runs at a time.
/// </summary>
private void HulaHoop()
{	
	float animSpeed = 0.2f;
	float ringScaleYDest = hulaHoopTargetYScale;
	float ringScaleYDest2 = ringScaleYDest;
	float ringScaleYDest3 = ringScaleYDest;
	// While the ring's scaleY is off target, each cycle moves it three steps toward the target,
	// one step per scale segment. Example: scaleY 0.5, target 1, rate 0.5 gives 0.75, 0.875,
	// 0.9375.
	if(ringHolder.scaleY != hulaHoopTargetYScale)
	{		
		ringScaleYDest = ringHolder.scaleY + (hulaHoopTargetYScale - ringHolder.scaleY) * hulaHoopTargetYScaleRate;	
		ringScaleYDest2 = ringScaleYDest + (hulaHoopTargetYScale - ringScaleYDest) * hulaHoopTargetYScaleRate;	
		ringScaleYDest3 = ringScaleYDest2 + (hulaHoopTargetYScale - ringScaleYDest2) * hulaHoopTargetYScaleRate;	
	}
		
	
	float ringRot = planetRingBack.rotation * hulaHoopAngleReduction;
	
	if(hulaHoopCoolDown == false)
	{		
		// Growth is multiplicative, so hulaHoopDist must start above zero for the cap to be
		// reached. Once the cap is reached, cool-down turns on and the distance is clamped to the
		// maximum.
		hulaHoopDist *= 1.75f;		
		if(hulaHoopDist >= hulaHoopMaxDist)
		{			
			hulaHoopCoolDown = true;
			hulaHoopDist = hulaHoopMaxDist;
		}		
	}
	else
	{		
		// Cool-down shrinks the swing by 35% per cycle. Returning here starts no new chains, which
		// ends the loop. Example: from a distance of 10 it takes nine cycles to fall to 0.25 or
		// below.
		hulaHoopDist *= 0.65f;
		if(hulaHoopDist <= 0.25f)
		{			
			return;
		}
	}
	
	
		
	float ringWidth = planetRingFront.textureRect.width;
	
	// Each value is the sine of half an angle multiplied by the ring texture width. The next lines
	// divide the width back out, so only sin(half angle) times the constant remains.
	float ringScaleY1 = Mathf.Sin(Mathf.Deg2Rad * ((ringHolder.rotation + ringRot) * 0.5f)) * ringWidth;
	float ringScaleY2 = Mathf.Sin(Mathf.Deg2Rad * ((ringRot + ringRot * hulaHoopAngleReduction) * 0.5f)) * ringWidth;
	ringScaleY1 = (ringScaleY1 / ringWidth) * 3.86585f;
	ringScaleY2 = (ringScaleY2 / ringWidth) * 3.86585f;
	
	GoTweenChain chainHulaHoopL = new GoTweenChain();
	chainHulaHoopL.autoRemoveOnComplete = true;
	// The ring swings to -ringRot at -hulaHoopDist, then to ringRot * hulaHoopAngleReduction at
	// +hulaHoopDist, taking animSpeed for each leg. Only this chain's completion handler re-enters
	// HulaHoop.
	chainHulaHoopL.append(new GoTween( ringHolder, animSpeed, new GoTweenConfig().fRotation(-ringRot, false).fPositionX(-hulaHoopDist, false).setEaseType(GoEaseType.SineInOut))).append(new GoTween (ringHolder, animSpeed, new GoTweenConfig().fRotation(ringRot * hulaHoopAngleReduction, false).fPositionX(hulaHoopDist, false).setEaseType(GoEaseType.SineInOut))).setOnCompleteHandler((c) => {
    		HulaHoop();	
		});
	
	GoTweenChain chainHulaHoopR = new GoTweenChain();
	chainHulaHoopR.autoRemoveOnComplete = true;
	// The scale chain's segments total 2 x animSpeed, matching the rotation chain's two animSpeed
	// segments, so both chains finish together and the rotation chain's handler starts the next
	// cycle for both.
	chainHulaHoopR.append( new GoTween(ringHolder, animSpeed * 0.5f, new GoTweenConfig().fScaleY( -ringScaleY1 + ringScaleYDest, false ).setEaseType( GoEaseType.SineInOut ) ) )
						.append(new GoTween(ringHolder, animSpeed, new GoTweenConfig().fScaleY( ringScaleY2 + ringScaleYDest2, false ).setEaseType( GoEaseType.SineInOut ) ) )
						.append(new GoTween(ringHolder, animSpeed * 0.5f, new GoTweenConfig().fScaleY( ringScaleYDest3, false ).setEaseType( GoEaseType.SineInOut ) ) );
	
	chainHulaHoopL.play();
	chainHulaHoopR.play();
}

/// <summary>
/// Shakes both hair sprites sideways and returns them to the x positions they had when the call was
/// made. Both sprites move the same way rather than mirrored.
/// </summary>
private void WigShake(float animSpeed, float shakeDist, int shakeNum)
{	
	shakeNum *= 2; //to ping pong half the anim, 2 because mirrored
	float auxPosXOrigL = auxSpr1L.x;
	float auxPosYOrigL = auxSpr1L.y;
	float auxPosXOrigR = auxSpr1R.x;		
	float offsetDist = shakeDist * 0.5f;
	
	GoTweenChain chainHatHolderL = new GoTweenChain();
	chainHatHolderL.autoRemoveOnComplete = true;	
	GoTweenConfig configHatHolderL;
	
	configHatHolderL = new GoTweenConfig().fPositionX( auxPosXOrigL + offsetDist, false ).setIterations( shakeNum, GoLoopType.PingPong );	
	// Example: shakeDist 8 moves the sprite to orig - 2 first. It then ping-pongs between there
	// and orig + 4 for shakeNum legs, and finally returns to orig.
	chainHatHolderL.append(new GoTween (auxSpr1L, animSpeed, new GoTweenConfig().fPositionX( auxPosXOrigL - offsetDist * 0.5f, false ) ) ).append( new GoTween(auxSpr1L, animSpeed, configHatHolderL ) ).append( new GoTween(auxSpr1L, animSpeed, new GoTweenConfig().fPositionX( auxPosXOrigL, false ) ) );	
	
	
	GoTweenChain chainHatHolderR = new GoTweenChain();
	chainHatHolderR.autoRemoveOnComplete = true;	
	GoTweenConfig configHatHolderR;
	
	configHatHolderR = new GoTweenConfig().fPositionX( auxPosXOrigR + offsetDist, false ).setIterations( shakeNum, GoLoopType.PingPong );	
	chainHatHolderR.append(new GoTween (auxSpr1R, animSpeed, new GoTweenConfig().fPositionX( auxPosXOrigR - offsetDist * 0.5f, false ) ) ).append( new GoTween(auxSpr1R, animSpeed, configHatHolderR ) ).append( new GoTween(auxSpr1R, animSpeed, new GoTweenConfig().fPositionX( auxPosXOrigR, false ) ) );	
	
	chainHatHolderL.play();
	chainHatHolderR.play();
}

/// <summary>
/// Wiggy hair gets a simple side swing and the method returns. Every other costume tilts
/// hatHolderChild according to the hat's current angle, and cactus and partyMoon then add extra
/// sprite tweens.
/// </summary>
private void TiltHat()
{	
	if(costumeType == GamePlay.costumeTypes.wiggy){
		
		float totalTilt;
		GoTweenChain chainSwing = new GoTweenChain();
		chainSwing.autoRemoveOnComplete = true;
			
		// spawnSide 1 swings the left hair and any other value swings the right hair. The hair
		// settles at 65% of the swing instead of returning to where it started.
		if(spawnSide == 1){
			
			totalTilt = auxSpr1L.rotation;
			// Example: hatHolder.rotation 10 gives -20 + 5.5 = -14.5 degrees, and the hair settles
			// at the original rotation minus 9.425.
			float tiltAmnt = -20 + hatHolder.rotation * 0.55f;
			
			float originalRot = auxSpr1L.rotation;
			chainSwing.append(new GoTween (auxSpr1L, 0.85f, new GoTweenConfig().fRotation(originalRot + tiltAmnt, false))).append(new GoTween(auxSpr1L, 0.1f, new GoTweenConfig().fRotation(originalRot + tiltAmnt * 0.65f, false)));
		}
		else{
			
			totalTilt = auxSpr1R.rotation;
			float tiltAmnt = 20 - hatHolder.rotation * 0.55f;
			

			float originalRot = auxSpr1R.rotation;
			chainSwing.append(new GoTween(auxSpr1R, 0.85f, new GoTweenConfig().fRotation(originalRot + tiltAmnt, false))).append(new GoTween (auxSpr1R, 0.1f, new GoTweenConfig().fRotation(originalRot + tiltAmnt * 0.65f, false)));
		
		}		
		chainSwing.play();
		return;
		
	}
	
	// The hat angle is read before the child's rotation is zeroed, and the chains below rotate the
	// child back to 0.
	float hatRot = hatHolder.rotation;			//degrees	
	hatHolderChild.rotation = 0f;
	float tiltDist;	
	
	// tiltDist is the hat angle, per costume, beyond which no tilt is added. Costumes not listed
	// use 7.
	if(costumeType == GamePlay.costumeTypes.pirate){
		tiltDist = 18;
	}
	else if(costumeType == GamePlay.costumeTypes.hilda){
		tiltDist = 9;
	}	
	else if(costumeType == GamePlay.costumeTypes.octopus){
		tiltDist = 6;
	}
	else if(costumeType == GamePlay.costumeTypes.partyMoon){
		tiltDist = 10;
	}
	else if(costumeType == GamePlay.costumeTypes.cactus){
		tiltDist = 3;
	}	
	else {
		tiltDist = 7;
	}
	
	
	
	// tiltAmount stays 0 when neither side branch runs, so the cactus and partyMoon tweens below
	// then aim at rotation 0 or at the sprites' current rotations.
	float tiltAmount = 0;
	
	// Example for pirate (tiltDist 18) with hatRot 10: hatRot becomes -8 and tiltAmount becomes
	// -15.2. The child rotates to +15.2 and moves +4.56 in x and +3.344 in y, then returns to its
	// captured position and rotation 0 in 0.1 s.
	if(spawnSide == 1 && hatRot < tiltDist - 0.1f){
	
		hatRot -= tiltDist;
		tiltAmount = hatRot * 1.15f - 6;
		float incrementPos = tiltAmount * 0.22f;
		float incrementPosX = tiltAmount * 0.3f;		
		
		// Cactus uses much smaller position offsets and 85% of the tilt.
		if(costumeType == GamePlay.costumeTypes.cactus){		
			incrementPos = tiltAmount * 0.02f;		
			incrementPosX = tiltAmount * 0.025f;
			tiltAmount *= 0.85f;
		}		
		else if(costumeType == GamePlay.costumeTypes.partyMoon){			
			incrementPos = tiltAmount * 0.3f;		
		}
		
		Vector2 hatholderPos = hatHolderChild.GetPosition();
		GoTweenConfig configHatHolder1 = new GoTweenConfig().fRotation( -tiltAmount, false ).fPositionX( hatholderPos.x - incrementPosX, false ).fPositionY( hatholderPos.y - incrementPos, false );
		GoTweenConfig configHatHolder2 = new GoTweenConfig().fRotation( 0f, false ).fPositionX( hatholderPos.x, false ).fPositionY( hatholderPos.y, false );
		
		GoTweenChain chainHat1 = new GoTweenChain().append(new GoTween (hatHolderChild, 0.85f, configHatHolder1)).append(new GoTween(hatHolderChild, 0.1f, configHatHolder2));
		chainHat1.autoRemoveOnComplete = true;
		
		chainHat1.play();		
	}
	else if(spawnSide == 0 && hatRot > -tiltDist + 0.1f){
		
		hatRot += tiltDist;
		// This is the mirror formula, and here the y offset is added rather than subtracted.
		// Example: hatRot 0 with tiltDist 7 gives (7 - 2) * 1.15 + 6 = 11.75.
		tiltAmount = (hatRot - 2) * 1.15f + 6;
		float incrementPos = tiltAmount * 0.22f;
		float incrementPosX = tiltAmount * 0.3f;		
		
		if(costumeType == GamePlay.costumeTypes.cactus){		
			incrementPos = tiltAmount * 0.02f;		
			incrementPosX = tiltAmount * 0.025f;
			tiltAmount *= 0.85f;
		}
		
		Vector2 hatholderPos = hatHolderChild.GetPosition();
		GoTweenConfig configHatHolder1 = new GoTweenConfig().fRotation( -tiltAmount, false ).fPositionX( hatholderPos.x - incrementPosX, false ).fPositionY( hatholderPos.y + incrementPos, false );
		GoTweenConfig configHatHolder2 = new GoTweenConfig().fRotation( 0f, false ).fPositionX( hatholderPos.x, false ).fPositionY( hatholderPos.y, false );
		
		GoTweenChain chainHat1 = new GoTweenChain().append(new GoTween (hatHolderChild, 0.85f, configHatHolder1)).append(new GoTween(hatHolderChild, 0.1f, configHatHolder2));
		chainHat1.autoRemoveOnComplete = true;
		
		chainHat1.play();				
	}
	
	
	// Flipping the sign for spawnSide 0 makes the two cactus sprites lean the same way on screen
	// from either side. They rotate in opposite directions by 1.4 times the tilt and then return
	// to an absolute 0.
	if(costumeType == GamePlay.costumeTypes.cactus){		
		
		if(spawnSide == 0)
			tiltAmount = -tiltAmount;
		
		tiltAmount *= 1.4f;
		
		GoTweenChain chainHat1 = new GoTweenChain();
		chainHat1.autoRemoveOnComplete = true;
		
		GoTweenChain chainHat2 = new GoTweenChain();
		chainHat2.autoRemoveOnComplete = true;
		
		chainHat1.append(new GoTween (auxSpr1L, 0.85f, new GoTweenConfig().fRotation( -tiltAmount, false ) ) ).append(new GoTween(auxSpr1L, 0.1f, new GoTweenConfig().fRotation( 0f, false ) ) );
		chainHat2.append(new GoTween (auxSpr1R, 0.85f, new GoTweenConfig().fRotation( tiltAmount, false ) ) ).append(new GoTween(auxSpr1R, 0.1f, new GoTweenConfig().fRotation( 0f, false ) ) );
		
		chainHat1.play();
		chainHat2.play();
	}
	
	// At half the tilt, all four party sprites turn the same way. They return to the rotations
	// they had when their tweens were built.
	if(costumeType == GamePlay.costumeTypes.partyMoon){				
		
		tiltAmount *= 0.5f;
		
		GoTweenChain chainHat1 = new GoTweenChain();
		chainHat1.autoRemoveOnComplete = true;
		
		GoTweenChain chainHat2 = new GoTweenChain();
		chainHat2.autoRemoveOnComplete = true;
		
		GoTweenChain chainHat3 = new GoTweenChain();
		chainHat3.autoRemoveOnComplete = true;
		
		GoTweenChain chainHat4 = new GoTweenChain();
		chainHat4.autoRemoveOnComplete = true;

		chainHat1.append( new GoTween( auxSpr2L, 0.85f, new GoTweenConfig().fRotation( auxSpr2L.rotation + tiltAmount, false ) ) ).append( new GoTween( auxSpr2L, 0.1f, new GoTweenConfig().fRotation( auxSpr2L.rotation, false ) ) );
		chainHat2.append( new GoTween( auxSpr3L, 0.85f, new GoTweenConfig().fRotation( auxSpr3L.rotation + tiltAmount, false ) ) ).append( new GoTween( auxSpr3L, 0.1f, new GoTweenConfig().fRotation( auxSpr3L.rotation, false ) ) );
		chainHat3.append( new GoTween( auxSpr2R, 0.85f, new GoTweenConfig().fRotation( auxSpr2R.rotation + tiltAmount, false ) ) ).append( new GoTween( auxSpr2R, 0.1f, new GoTweenConfig().fRotation( auxSpr2R.rotation, false ) ) );
		chainHat4.append( new GoTween( auxSpr3R, 0.85f, new GoTweenConfig().fRotation( auxSpr3R.rotation + tiltAmount, false ) ) ).append( new GoTween( auxSpr3R, 0.1f, new GoTweenConfig().fRotation( auxSpr3R.rotation, false ) ) );
		
		chainHat1.play();
		chainHat2.play();
		chainHat3.play();
		chainHat4.play();
	}	
		
}

/// <summary>
/// Emits six particles over a half circle. With a 30 degree gap and a 195 degree start, the base
/// angles are 195, 225, 255, 285, 315 and 345, each jittered by up to 12 degrees.
/// </summary>
public void RunHitParticles()
{
	int numParticlesInExplosion = 6;	
	float emitAngleGap = 180f / numParticlesInExplosion;	
	float emitAngle = 180 + 15;
	
	// The emitter is moved to the moon only at final anger level; otherwise it keeps its last
	// position.
	if(reachedFinalAngerLevel > 0)
	{		
		hitParticle.x = x;
		hitParticle.y = y;
	}
	
	for(int i = 0; i < numParticlesInExplosion; i++)
	{		
		hitParticle.emitAngle = emitAngle + emitAngleGap * i + 12 * RXRandom.Float_Minus1_1();		
		hitParticles.AddParticle(hitParticle);
	}			
}

/// <summary>
/// Resets the eyes to the open state first. With showAnim, it then pops the eyes and animates the
/// costume pieces; without it, it snaps those pieces straight to their open positions.
/// </summary>
public void OpenEyes(bool showAnim, bool showHitParticles)
{	
	if(showHitParticles)
	{
		RunHitParticles();
	}	
	
	eyesOpen = true;
	// Hires eyeballs are drawn at half scale so they match the size of the normal sprite at scale
	// 1.
	if (hiresSpritesOn == true){
		leftEyeball.element = Futile.atlasManager.GetElementWithName("eyeballHires");
		rightEyeball.element = Futile.atlasManager.GetElementWithName("eyeballHires");		
		leftEyeball.scale = 0.5f;
		rightEyeball.scale = 0.5f;
	}
	else {		
		leftEyeball.element = Futile.atlasManager.GetElementWithName("eyeball");
		rightEyeball.element = Futile.atlasManager.GetElementWithName("eyeball");		
		leftEyeball.scale = 1f;
		rightEyeball.scale = 1f;
	}	
			leftEyeball.color = eyeballColor;
		rightEyeball.color = eyeballColor;
	leftPupil.isVisible = true;
	rightPupil.isVisible = true;
	leftEyeShadow.alpha = baseEyeShadowOpac;
	rightEyeShadow.alpha = baseEyeShadowOpac;
	// The eye scale is set before the pop animation, so the pop always starts from
	// defaultOpenEyeScale.
	leftEye.scale = defaultOpenEyeScale;
	rightEye.scale = defaultOpenEyeScale;
	
	if (showAnim) {		
			
		MoonBounce(28.0f);
		
		float openEyeScale = defaultOpenEyeScale;
		
		// Each eye grows to 120% in 0.1 s and returns in 0.16 s.
		GoTweenChain chainLeftEye = new GoTweenChain().append(new GoTween (leftEye, 0.1f, new GoTweenConfig().fScale(openEyeScale * 1.2f, false))).append(new GoTween (leftEye, 0.16f, new GoTweenConfig().fScale(openEyeScale, false)));
		chainLeftEye.autoRemoveOnComplete = true;
			
		GoTweenChain chainRightEye = new GoTweenChain().append(new GoTween (rightEye, 0.1f, new GoTweenConfig().fScale(openEyeScale * 1.2f, false))).append(new GoTween (rightEye, 0.16f, new GoTweenConfig().fScale(openEyeScale, false)));
		chainRightEye.autoRemoveOnComplete = true;
			
		chainLeftEye.play();
		chainRightEye.play();
		
		
		float wigAnimLen = 0.075f;
						
		if (costumeBrowsOn) {
		
			// The right brow gets the same target height and the negated left rotation. This
			// mirrors the brows only when the right brow's rotation is already the negative of the
			// left's.
			float browHolderLDestY = leftBrowHolder.y + myRadius * 0.1f;		
			float browHolderLDestRot = leftBrowHolder.rotation + 4;		
			Go.to( leftBrowHolder, wigAnimLen, new GoTweenConfig().fPositionY( browHolderLDestY, false ).fRotation( browHolderLDestRot, false ) );
			Go.to( rightBrowHolder, wigAnimLen, new GoTweenConfig().fPositionY( browHolderLDestY, false ).fRotation( -browHolderLDestRot, false ) );		
		}
		
		if (glassesOn) {		
			if(costumeType == GamePlay.costumeTypes.pirate){    		
				// The glasses' target is computed from glassesHolder.y before the holder itself is
				// raised by the same amount.
				Go.to(glasses, wigAnimLen, new GoTweenConfig().fPositionY( glassesHolder.y + 2, false ));
				Go.to(glassesLArm, wigAnimLen, new GoTweenConfig().fRotation(glassesLArm.rotation - 3, false ));
				Go.to(glassesRArm, wigAnimLen, new GoTweenConfig().fRotation(glassesRArm.rotation + 12, false ));			
				glassesHolder.y += 2;			
			}
			else{				
				Go.to(glasses, wigAnimLen, new GoTweenConfig().fPositionY( glassesHolder.y + myRadius * 0.1f, false ));
				Go.to(glassesLArm, wigAnimLen, new GoTweenConfig().fRotation(glassesLArm.rotation - 30, false ));
				Go.to(glassesRArm, wigAnimLen, new GoTweenConfig().fRotation(glassesRArm.rotation + 30, false ));							
				glassesHolder.y += myRadius * 0.1f;
			}

		}
		
		if (moustacheOn) {		
		
			Go.to( leftMoHolder, 0.1f, new GoTweenConfig().fRotation( -8, false ) );
			Go.to( rightMoHolder, 0.1f, new GoTweenConfig().fRotation( 8, false ) );
		}
		
		if(costumeType == GamePlay.costumeTypes.bee){						
			
			// The delayed callback stops the wing animation after the same 0.15 s that the aux
			// sprites take to rotate back to their stored rotations.
			StartBeeWingAnim(); //will end in 0.15 seconds
			Futile.instance.StartDelayedCallback( StopBeeWingAnim, 0.15f );
			
			Go.to( auxSpr1L, 0.15f, new GoTweenConfig().fRotation( auxSpr1LRot, false ) );
			Go.to( auxSpr2L, 0.15f, new GoTweenConfig().fRotation( auxSpr2LRot, false ) );
			Go.to( auxSpr3L, 0.15f, new GoTweenConfig().fRotation( auxSpr3LRot, false ) );			
						
			Go.to( auxSpr1R, 0.15f, new GoTweenConfig().fRotation( auxSpr1RRot, false ) );
			Go.to( auxSpr2R, 0.15f, new GoTweenConfig().fRotation( auxSpr2RRot, false ) );
			Go.to( auxSpr3R, 0.15f, new GoTweenConfig().fRotation( auxSpr3RRot, false ) );
			
		}
		
		MoonSquish(0.25f, 1.1f, 0.9f, 2);
		
		if(partyWhistleActive == true){		
			partyWhistleGloating = false;
			TriggerPartyWhistleAnim();
			FSoundManager.PlayVocal("sfx/hit1W", 1f, 1f);				
		}
		else{		
			FSoundManager.PlayVocal("sfx/hmph1", 1f, 1.1f);
		}
		
	}
	else {	   	
		// The snap branch sets fixed values: brows at 0.4 of the radius and hidden, and moustache
		// halves at -8 and 8 degrees.
		if (costumeBrowsOn) {        	
			leftBrowHolder.y = myRadius * 0.4f;
			leftBrowHolder.rotation = -8;
			leftBrow.alpha = 0;
			rightBrowHolder.y = myRadius * 0.4f;
			rightBrowHolder.rotation = 8;
			rightBrow.alpha = 0;
		}
		if (glassesOn) {			
			if(costumeType == GamePlay.costumeTypes.pirate){    		
				glassesHolder.y = rightEye.y + 3;
			}
			else{			
				glassesHolder.y = (nose.y + leftEye.y) * 0.53f + myRadius * 0.1f;
			}		
		}
		if (moustacheOn) {
			leftMoHolder.rotation = -8;
			rightMoHolder.rotation = 8;
		}
	}
	
}



/// <summary>
/// Stops the moon by clearing its timers, the song and particles, then resetting the eyes without
/// animation. The hair is reset only when its container exists.
/// </summary>
public void StopMoon()
{	
	delayActive = false;
	songPaused = true;
	vocalsPaused = true;
	spawnAnimActive = false;
	StopUpdates();	
	KillSong();
	hitParticles.KillAllParticles();
    	
	ResetEyesWithAnim(false);	
	if(coolhairs.container != null)
	{
		coolhairs.ResetHair();
	}
		
}

/// <summary>
/// Clears every per-frame update flag that StartMoon and LevelUp can set.
/// </summary>
void StopUpdates()
{	
	spawnAnimActive = false;
	updateGlassesActive = false;
	updateEyeStalksActive = false;
	updatePlanetRingActive = false;
	updateMovementActive = false;
	updateSongActive = false;
	updateWeirdDreamLineActive = false;
	updateBeeWingsActive = false;
}

/// <summary>
/// LevelUp runs first to set velocity, allow shooting and start movement. The costume-specific
/// updates and the song state are set up after it.
/// </summary>
public void StartMoon()
{	
	costumeChangedSinceGameOver = false;
	delayActive = false;
	
	LevelUp();
		
	if(glassesOn == true)
	{
		updateGlassesActive = true;
	}
	
	if(costumeType == GamePlay.costumeTypes.alien)
	{
		updateEyeStalksActive = true;
	}
	
	if(costumeType == GamePlay.costumeTypes.saturn)
	{
		updatePlanetRingActive = true;
	}
	
	if(costumeType == GamePlay.costumeTypes.daisy)
	{		
		zHatKnockedOff = false;
		// petalVisibilities must hold at least totalPetals entries.
		for(int i = 0; i < totalPetals; i++)
		{
			petalVisibilities[i] = true;
		}
	}
	
	
	songPaused = false;
	vocalsPaused = false;
	
	// Both tracks are rewound to 0 before playing. The vocal track is the party whistle song when
	// the whistle is active.
	if(songON == true)
	{
		canMouthSing = true;
		FSoundManager.Music1PosInSeconds = 0;
		FSoundManager.Music2PosInSeconds = 0;
		musicVol = 1;
		FSoundManager.PlayMusic1("music/musicTrackc", musicVol, false, true);	
		if(partyWhistleActive == false)
		{
			FSoundManager.PlayMusic2("music/vocalsTrack", vocalVol, false, true);
		}
		else
		{
			FSoundManager.PlayMusic2("music/partyWhistleSong", vocalVol, false, true);
		}
	}
	else
	{	
		// With the song off, the music track still starts, but at volume 0, and the mouth cannot
		// sing.
		canMouthSing = false;
		musicVol = 0;
		FSoundManager.PlayMusic1("music/musicTrackc", musicVol, false, true);	
	}
	
	musicPitch = 1;		
	
	songLevel = 1;
	prevSongLevel = songLevel;
	
	angerLevel = 1;
	beatCount = 0;
	// Level 1 spans from 0 to songPartTimes[1], split into 32 beats. Example: a part ending at 16
	// s gives 0.5 s per beat.
	nextSongPartStart = songPartTimes[songLevel];
	prevSongPartStart = 0;
	
	singleBeatTiming = (nextSongPartStart - prevSongPartStart) / 32;
	
	if(songLevel > 1)
	{
		FSoundManager.Music1PosInSeconds = prevSongPartStart;
		FSoundManager.Music2PosInSeconds = prevSongPartStart;
	}
	
	// beatanimBacklog and songAnimTypeBacklog are filled in step, so entries at the same index
	// belong together.
	nextBeatanimStart = Time.time + beatanimDelay;
	beatanimBacklog.Add(nextBeatanimStart);
	songAnimTypeBacklog.Add(1);
	
	timeSinceLastBeat = 0;
	updateSongActive = true;
}

/// <summary>
/// Restarts the song at the start of the part for the current songLevel. songLevel must be at least
/// 1 and within songPartTimes.
/// </summary>
void ResumeSong()
{	
	beatCount = 0;
	beatType = beatTypes.kickDrum;
	
	// From level 19 on, only the music track is unpaused and the final anger level is set. The
	// vocals stay paused.
	if(songLevel >= 19)
	{
		SetFinalAngerLevel();
		FSoundManager.UnPauseMusic1();
		songPaused = false;
		return;
	}
	
	prevSongLevel = songLevel;
	// The part runs from songPartTimes[songLevel - 1] to songPartTimes[songLevel], and both tracks
	// seek to its start.
	nextSongPartStart = songPartTimes[songLevel];
	
	prevSongPartStart = songPartTimes[songLevel -1];
	singleBeatTiming = (nextSongPartStart - prevSongPartStart) / 32;
	FSoundManager.Music1PosInSeconds = prevSongPartStart;
	FSoundManager.Music2PosInSeconds = prevSongPartStart;	
	FSoundManager.UnPauseMusic1();
	FSoundManager.UnPauseMusic2();
	
	songPaused = false;
	vocalsPaused = false;
	
	timeSinceLastBeat = 0;

	// Old queued beat animations are dropped so that only the freshly scheduled first beat
	// remains.
	if(beatanimBacklog.Count > 0)
	{
		beatanimBacklog.Clear();
		songAnimTypeBacklog.Clear();
	}
	
	nextBeatanimStart = Time.time + beatanimDelay;
	beatanimBacklog.Add(nextBeatanimStart);
	songAnimTypeBacklog.Add(1);
	
	// The mouth may sing again only if no hit or ouch animation is still playing.
	if(hitAnimActive == false && ouchAnimActive == false)
	{
		canMouthSing = true;
	}
	
	updateSongActive = true;
}

void LevelUp()
{
	CalcVelXY();
	
	if(reachedFinalAngerLevel == 0)
	{
		canSing = true;
		
		// Above anger 5 the moon is tinted toward red. Example: anger 15 gives an offset of 10 and
		// the color (1, 0.912, 0.951).
		if(angerLevel > 5){			
			int angerLevelOffset = angerLevel - 5;			
			TintMoon(new Color(1, 1 - angerLevelOffset * 0.008824f, 1 - angerLevelOffset * 0.0049f), 1);
		}
	}
	
	sharedGamePlay.SetCanShoot(true);	
	updateMovementActive = true;
	
	if(costumeType == GamePlay.costumeTypes.bee)
	{
		StartBeeWingAnim();
	}
}

/// <summary>
/// Plays a gloat when the player misses, then schedules the end of the reaction.
/// </summary>
public void PlayerMissReaction(bool gameOver)
{		
	// Misses are ignored at final anger level unless the game is over.
	if(gameOver == false && reachedFinalAngerLevel != 0)
	{
		return;
	}
	
	// Misses are also ignored late in level 18 and above, past beat 24.
	if(gameOver == false && songLevel >= 18 && beatCount > 24)
	{
		return;
	}
			
	canChangeExpression = false;
	isGameOver = gameOver;
	KillVocals();
		
	gloatMouth = (gloatMouths)(RXRandom.Int(5) + 1);	
	if(gloatMouth == lastGloatMouth)
	{		
		// A repeat of the last mouth is re-rolled by adding an offset and wrapping values above 5.
		// Example: last 4, roll 4, offset 3 gives 7, which wraps to 2.
		gloatMouth += (RXRandom.Int(4) + 1);
		if((int)gloatMouth > 5)
		{
			gloatMouth -= 5;
		}
	}
	
	lastGloatMouth = gloatMouth;
	
	// Leaving the final anger level clears it, turns the flames off and forces a troll grin or a
	// haha.
	if(reachedFinalAngerLevel != 0)
	{		
		reachedFinalAngerLevel = 0;
		angerFlamesActive = false;
		if(RXRandom.Int(2) == 1){
			gloatMouth = gloatMouths.trollGrinMouth;
		}
		else {
			gloatMouth = gloatMouths.hahaMouth;
		}
	}
	
	// The party whistle path returns before the mouth switch, so mouthHolder's scale and frame are
	// left unchanged. It still schedules the same 0.6 s end callback.
	if(partyWhistleActive == true)
	{		
		ResetEyesWithAnim(true);		
		gloatMouth = gloatMouths.trollGrinMouth;
		NewExpression(9, true, false);		
		Futile.instance.StartDelayedCallback( EndPlayerMissReactionPt1, 0.6f );
		
		
		partyWhistleGloating = true;
		TriggerPartyWhistleAnim();		
		int randNum = RXRandom.Int(2) + 1;
 		FSoundManager.PlayVocal("sfx/gloatPWhistle" + randNum, 0.75f, RXRandom.Float(0.3f) + 1f);
		return;
		
	}
		
	mouthFrameLabels toMouthFrame = mouthFrameLabels.smallerGrin;	
	switch(gloatMouth)
	{
		case gloatMouths.trollGrinMouth:			
			
			mouthHolder.scaleX = 0.5f;
			mouthHolder.scaleY = 0.3f;
			if(angerLevel < 5){
				toMouthFrame = mouthFrameLabels.smallerGrin;
				FSoundManager.PlayVocal("sfx/hee1", 1.0f, 1.05f);
			}
			else if(angerLevel < 10){	
				switch(RXRandom.Int(2))
				{
					case 0:				
						toMouthFrame = mouthFrameLabels.smallerGrin;
						break;
					case 1:
						toMouthFrame = mouthFrameLabels.altGrinMouth;		
						break;
				}	
				
				int randNum = RXRandom.Int(2) + 1;
 				FSoundManager.PlayVocal("sfx/hee" + randNum, 1f, 1.1f);
			}
			else {
				switch(RXRandom.Int(2))
				{
					case 0:				
						toMouthFrame = mouthFrameLabels.bigGrinMouth;
						break;
					case 1:
						toMouthFrame = mouthFrameLabels.altGrinMouth;		
						break;
				}				
				int randNum = RXRandom.Int(2) + 1;
 				FSoundManager.PlayVocal("sfx/hee" + randNum, 1f, 1.15f);
			}
			break;
		case gloatMouths.lipBiteMouth:
			mouthHolder.scaleX = 0.5f;
			mouthHolder.scaleY = 0.3f;
			// Enum arithmetic picks either biteLipMouth2 or the label right after it.
			toMouthFrame = mouthFrameLabels.biteLipMouth2 + RXRandom.Int(2);			
			FSoundManager.PlayVocal("sfx/pffft1", 0.7f, 1.1f);
			break;
		case gloatMouths.hahaMouth:
			mouthHolder.scaleX = 0.5f;
			mouthHolder.scaleY = 0.5f;
			toMouthFrame = (mouthFrameLabels.laughMouth);			
			FSoundManager.PlayVocal("sfx/haha1", 1f, 1.2f);
			break;
		case gloatMouths.oohMouth:
			mouthHolder.scaleX = 0.5f;
			mouthHolder.scaleY = 0.3f;
			// For these costumes the mouth is re-sorted to z 18 and colored like the moon base.
			// EndPlayerMissReactionPt2 undoes this when it finds sortZ at 18.
			if(costumeType == GamePlay.costumeTypes.villain || costumeType == GamePlay.costumeTypes.king || costumeType == GamePlay.costumeTypes.pirate)
			{
				mouthHolder.sortZ = 18;
				faceHolder.shouldSortByZ = true;
				mouth.color = moonBase.color;				
				toMouthFrame = mouthFrameLabels.oohMouth;
			}
			else
			{
				toMouthFrame = mouthFrameLabels.oohMouthb;
			}
			break;	
		case gloatMouths.toungeOutMouth:
			mouthHolder.scaleX = 0.5f;
			mouthHolder.scaleY = 0.3f;
			toMouthFrame = mouthFrameLabels.razzMouth;	
			int razzNum = RXRandom.Int(2) + 1;
			FSoundManager.PlayVocal("sfx/razz" + razzNum, 0.8f, 1.1f);
			break;	
	}
	
	// mouthSpriteFrames must be ordered to match mouthFrameLabels.
	mouth.element = mouthSpriteFrames[(int)toMouthFrame];
	
	// The scales set in the switch are multiplied by the default scale here, so they act as
	// fractions of the default size.
	mouthHolder.scaleX *= mouthDefaultScale;
	mouthHolder.scaleY *= mouthDefaultScale;
			
	NewExpression(9, true, false);	
	Futile.instance.StartDelayedCallback( EndPlayerMissReactionPt1, 0.6f );
}

/// <summary>
/// Ends the gloat started by PlayerMissReaction. A game over is passed on to GameOverReaction;
/// otherwise control goes to EndPlayerMissReactionPt2. Without the party whistle, both paths first
/// squeeze the mouth for 0.1 s.
/// </summary>
void EndPlayerMissReactionPt1()
{
	gloatMouth = gloatMouths.noGloat;
	
	if(isGameOver == true)
	{
		SnapshotMoon();
		
		// Example: enemyVel (30, 40) with totalVelocity 50 gives calm speeds of 0.3 and 0.4.
		// totalVelocity must be nonzero.
		float multiplier = 0.5f / totalVelocity;
		gameOverVelX = Mathf.Abs(enemyVel.x * multiplier);
		gameOverVelY = Mathf.Abs(enemyVel.y * multiplier);
		
		TintMoon(colWhite, 15);
		calmDownTimeCount = 0;
		calmingDownActive = true;		
		delay = false;
		
		if(partyWhistleActive == false)
		{
			Go.to(mouthHolder, 0.1f, new GoTweenConfig().fScaleX(0.7f * mouthDefaultScale, false).fScaleY(0.5f * mouthDefaultScale, false).onComplete((c) => {
				GameOverReaction();	
			}));
		}
		else
		{
			GameOverReaction();	
		}
				
	}
	else if(partyWhistleActive == false)
	{	
		Go.to(mouthHolder, 0.1f, new GoTweenConfig().fScaleX(0.7f * mouthDefaultScale, false).fScaleY(0.5f * mouthDefaultScale, false).onComplete((c) => {
				EndPlayerMissReactionPt2();	
			}));
	}
	else
	{
		EndPlayerMissReactionPt2();
	}	
}

/// <summary>
/// Restores the mouth's z-order and color if the ooh gloat changed them, then shows mouth frame 7.
/// </summary>
void EndPlayerMissReactionPt2()
{	
	if(mouthHolder.sortZ == 18)
	{
		mouthHolder.sortZ = 16;
		faceHolder.shouldSortByZ = true;
		mouth.color = initialMouthColor;
	}
	
	
	mouth.element = mouthSpriteFrames[7];
	
	if(hitAnimActive == false)
	{		
		NewExpression(9, false, false);
		canSing = true;
	}	
}

/// <summary>
/// Eases the moon down after a game over, adding Time.deltaTime on each call.
/// </summary>
void CalmingDown()
{	
	calmDownTimeCount += Time.deltaTime;
	
	// During the first phase, velocity shrinks by 1.5% per call until it falls below the game-over
	// targets, and the blush fades to a floor of 0. If calming is still going after 100 s, damping
	// stops and only the final wait remains.
	if(calmDownTimeCount < 100)
	{
		bool stillCalming = false;
		if(Mathf.Abs(enemyVel.x) > gameOverVelX)
		{
			enemyVel.x *= 0.985f;
			// stillCalming is true while something is still changing.
			stillCalming = true;
		}
		if(Mathf.Abs(enemyVel.y) > gameOverVelY)
		{
			enemyVel.y *= 0.985f;
			stillCalming = true;
		}
		
		if(blushLevel != 0)
		{
			blushLevel -= 0.00098f;
			if(blushLevel > 0)
			{
				stillCalming = true;
			}
			else
			{
				blushLevel = 0;
			}
			leftBlush.alpha = blushLevel;
			rightBlush.alpha = blushLevel;
		}
		
		// The random threshold is re-rolled on every call. Jumping the counter to 150 moves
		// straight to the second phase.
		if(stillCalming == false && calmDownTimeCount > 8 + RXRandom.Int(6))
		{
			angerLevel = 1;
			NewExpression(12, true, false);
			calmDownTimeCount = 150;
		}
	}
	else if(calmDownTimeCount > 158 + RXRandom.Int(6))
	{				
		// Because the counter jumped to 150, the eyes close roughly 8 to 13 seconds after anger
		// resets. Without the whistle, a 0.1 s mouth tween plays first.
		calmingDownActive = false;		
			
		if(partyWhistleActive == false)
		{		
			Go.to(mouthHolder, 0.1f, new GoTweenConfig().fScaleX(0.6f * mouthDefaultScale, false).fScaleY(0.5f * mouthDefaultScale, false).setId(expressionTweenID).onComplete((c) => {
				CloseEyesWithAnim();
			}));
		}		
		else
		{
			CloseEyesWithAnim();
		}
	}
}

}
