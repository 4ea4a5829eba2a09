/*
 * Drives the moon enemy's face visuals: resetting the eyes, tinting every colourable part, keeping
 * the costume pieces glued to the face, and tweening the expression parts (glasses, nose divider,
 * ears, moustache, beard). Most work is done through Go tweens, and every expression tween is
 * tagged with expressionTweenID so the whole set shares one id. Per-frame helpers (TintingMoon,
 * UpdatePlanetRing, UpdateEyeStalks, UpdateGlassesArms) copy the current holder or tween state
 * onto the visible sprites. The tint state fields (currentRed/Green/Blue, the deltas, targetColor,
 * tintingMoonActive) are written by TintMoon and consumed by TintingMoon, so TintMoon must run
 * first. Which sprites get coloured or moved depends on costumeType and flags such as earsOn,
 * tintableWings and beardOn.
 */
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
    /// <summary>
    /// Puts the eyes back to rest and clears eyesActive. With anim, brows and lids are only tweened
    /// when they are not already at rest, so no tweens are started on parts that are already in
    /// place; the lid check reads only leftLid but tweens both lids. Without anim, everything snaps
    /// at once.
    /// </summary>
    public void ResetEyesWithAnim(bool anim)
	{
		eyesActive = false;
		pupilShiftCounter = 1;
		
		if(anim)
		{
			if(browsHolder.y != 0.0f)
				Go.to(browsHolder, 0.1f, zeroYPos);
			if(leftLid.scaleY != 1.0f)
			{
				Go.to(leftLid, 0.1f, scaleYToOne);
				Go.to(rightLid, 0.1f, scaleYToOne);
			}
			Go.to(leftPupil, 0.1f, moveToZeroZero);
			Go.to(rightPupil, 0.1f, moveToZeroZero);
		}
		else
		{
			ResetBrowHolderAndLids();
			leftPupil.SetPosition(eyeballCenter);
			rightPupil.SetPosition(eyeballCenter);
		}
	}
	
	/// <summary>
	/// Multiplies two colours channel by channel. Alpha is dropped, so the result has the default
	/// alpha of 1. Example: (0.8,0.6,1) × (0.5,1,0.5) gives (0.4,0.6,0.5).
	/// </summary>
	Color ColorMultiply(Color origColor, Color multiColor)
	{
		return new Color(origColor.r * multiColor.r, origColor.g * multiColor.g, origColor.b * multiColor.b);
	}
	
	/// <summary>
	/// Starts a tint toward tColor over duration seconds, or applies it at once when duration is 0.
	/// Clearing tintingMoonActive first abandons any fade in progress; the flag is set again only
	/// for a timed fade. The glow is multiplied by the tint rather than replaced, which keeps its
	/// own baseColor hue.
	/// </summary>
	void TintMoon(Color tColor, float duration)
	{
		tintingMoonActive = false;
		targetColor = tColor;

        if(duration == 0.0f)
        {
            moonBase.color = tColor;
            leftBrow.color = tColor;
            rightBrow.color = tColor;
			leftLid.color = tColor;
			rightLid.color = tColor;
			leftSpawnCrater.color = tColor;
			rightSpawnCrater.color = tColor;
            moonGlow.color = ColorMultiply(moonGlow.baseColor, tColor);
            if(costumeType != GamePlay.costumeTypes.monster)
				nose.color = tColor;
			if(earsOn)
			{
				leftEar.color = tColor;
				rightEar.color = tColor;
			}
			if(tintableWings)
			{
				leftMo.color = tColor;
                rightMo.color = tColor;
			}
            if(costumeType == GamePlay.costumeTypes.bee)
                auxSpr4L.color = tColor;
			if(costumeType == GamePlay.costumeTypes.octopus || costumeType == GamePlay.costumeTypes.bee)
			{
                auxSpr1L.color = tColor;
                auxSpr1R.color = tColor;
                auxSpr2L.color = tColor;
                auxSpr2R.color = tColor;
                auxSpr3L.color = tColor;
                auxSpr3R.color = tColor;
            }			
			else if(costumeType == GamePlay.costumeTypes.alien)
			{
				glassesLArm.color = tColor;
				glassesRArm.color = tColor;
			}
			else if(costumeType == GamePlay.costumeTypes.saturn)
			{
				leftCostumeBrow.color = targetColor;
                rightCostumeBrow.color = targetColor;
			}
			return;
        }
			
		// Rates are taken from moonBase's current colour and measured per second. Example: red 1.0
		// toward 0.5 over 0.5 s gives redDelta = -1, so red drops about 0.017 per frame at 60 fps.
		currentRed = moonBase.color.r;
		currentGreen = moonBase.color.g;
		currentBlue = moonBase.color.b;

		redDelta = (tColor.r - currentRed) / duration;
        greenDelta = (tColor.g - currentGreen) / duration;
        blueDelta = (tColor.b - currentBlue) / duration;
		
		tintingMoonActive = true;
    }
	
	/// <summary>
	/// Advances the fade started by TintMoon by Time.deltaTime on each call and paints the same
	/// colour onto the same parts, with the same costume rules, as the instant path.
	/// </summary>
	void TintingMoon()
	{
        float timeDelta = Time.deltaTime;
		
		currentRed += redDelta * timeDelta;
		currentGreen += greenDelta * timeDelta;
		currentBlue += blueDelta * timeDelta;
		
        Color newColor = new Color(currentRed, currentGreen, currentBlue);
		
		// The fade ends as soon as blue, or failing that green, reaches or passes its target in
		// the direction of travel. At that point the colour snaps to exactly targetColor and the
		// flag clears. Example: blueDelta -1 with currentBlue 0.49 against a target of 0.5 ends
		// the fade.
		if(blueDelta >= 0.0f && currentBlue >= targetColor.b || blueDelta < 0.0f && currentBlue <= targetColor.b)
		{
			newColor = targetColor;
			tintingMoonActive = false;
		}
		else if(greenDelta >= 0.0f && currentGreen >= targetColor.g || greenDelta < 0.0f && currentGreen <= targetColor.g)
		{
			newColor = targetColor;
			tintingMoonActive = false;
		}

        moonBase.color = newColor;
        leftBrow.color = newColor;
        rightBrow.color = newColor;
		leftLid.color = newColor;
		rightLid.color = newColor;
		leftSpawnCrater.color = newColor;
		rightSpawnCrater.color = newColor;
        moonGlow.color = ColorMultiply(moonGlow.baseColor, newColor);
        if(costumeType != GamePlay.costumeTypes.monster)
			nose.color = newColor;
        if(earsOn)
		{
			leftEar.color = newColor;
			rightEar.color = newColor;
		}
		if(tintableWings)
		{
			leftMo.color = newColor;
            rightMo.color = newColor;
		}
        if(costumeType == GamePlay.costumeTypes.bee)
            auxSpr4L.color = newColor;
		if(costumeType == GamePlay.costumeTypes.octopus || costumeType == GamePlay.costumeTypes.bee)
		{
            auxSpr1L.color = newColor;
            auxSpr1R.color = newColor;
            auxSpr2L.color = newColor;
            auxSpr2R.color = newColor;
            auxSpr3L.color = newColor;
            auxSpr3R.color = newColor;
		}
		else if(costumeType == GamePlay.costumeTypes.alien)
		{
			glassesLArm.color = newColor;
			glassesRArm.color = newColor;
		}
		else if(costumeType == GamePlay.costumeTypes.saturn)
		{
			leftCostumeBrow.color = newColor;
            rightCostumeBrow.color = newColor;
		}
    }
	
	/// <summary>
	/// Copies ringHolder's position, rotation and Y scale onto the front ring, then copies the
	/// front ring onto the back ring, so both halves share one transform. Nothing is written when
	/// none of x, y, rotation or scaleY differ.
	/// </summary>
	void UpdatePlanetRing()
	{
		if(planetRingFront.x != ringHolder.x || planetRingFront.y != ringHolder.y)
		{
			planetRingFront.x = ringHolder.x;
			planetRingFront.y = ringHolder.y;
			planetRingFront.rotation = ringHolder.rotation;
			planetRingFront.scaleY = ringHolder.scaleY;
			
			planetRingBack.x = planetRingFront.x;
			planetRingBack.y = planetRingFront.y;
			planetRingBack.rotation = planetRingFront.rotation;
			planetRingBack.scaleY = planetRingFront.scaleY;
		}
		else if(planetRingFront.rotation != ringHolder.rotation)
		{
			planetRingFront.x = ringHolder.x;
			planetRingFront.y = ringHolder.y;
			planetRingFront.rotation = ringHolder.rotation;
			planetRingFront.scaleY = ringHolder.scaleY;
			
			planetRingBack.x = planetRingFront.x;
			planetRingBack.y = planetRingFront.y;
			planetRingBack.rotation = planetRingFront.rotation;
			planetRingBack.scaleY = planetRingFront.scaleY;
		}
		else if(planetRingFront.scaleY != ringHolder.scaleY)
		{
			planetRingFront.x = ringHolder.x;
			planetRingFront.y = ringHolder.y;
			planetRingFront.rotation = ringHolder.rotation;
			planetRingFront.scaleY = ringHolder.scaleY;			
			
			planetRingBack.x = planetRingFront.x;
			planetRingBack.y = planetRingFront.y;
			planetRingBack.rotation = planetRingFront.rotation;
			planetRingBack.scaleY = planetRingFront.scaleY;
		}
	}
	
	/// <summary>
	/// Points each glasses arm from its base toward its eye and stretches it to reach. Eye
	/// positions are face-local, so they are mapped through faceHolder's scale and offset first.
	/// </summary>
	void UpdateEyeStalks()
	{
		Vector2	lDiff = new Vector2(leftEye.x * faceHolder.scale + faceHolder.x - glassesLArm.x, leftEye.y * faceHolder.scale + faceHolder.y - glassesLArm.y);
		float lTheta;
		// Atan cannot take x = 0, so a purely vertical difference gets ±90°. The sign is inverted
		// to match the negated Atan below.
		if(lDiff.x == 0.0f)
		{
			if(lDiff.y > 0.0f)
				lTheta = -90.0f;
			else
				lTheta = 90.0f;
		}
		else
			lTheta = Mathf.Rad2Deg * -Mathf.Atan(lDiff.y / lDiff.x);
		// Atan only covers -90° to 90°. Subtracting 180° when the target is to the left turns the
		// arm to face that side; the right arm applies this for the opposite sign of x.
		if(lDiff.x < 0.0f)
			lTheta -= 180.0f;
		// Length is measured against 80% of the texture width. Example: width 20 gives 16, so a
		// distance of 32 yields scaleX 2.
		float	lArmMTexSize = glassesLArm.textureRect.width * 0.8f;
		glassesLArm.scaleX = Mathf.Sqrt(lDiff.x * lDiff.x + lDiff.y * lDiff.y) / lArmMTexSize;
		glassesLArm.rotation = lTheta;
		
		Vector2	rDiff = new Vector2(rightEye.x * faceHolder.scale + faceHolder.x - glassesRArm.x, rightEye.y * faceHolder.scale + faceHolder.y - glassesRArm.y);
		float rTheta;
		if(rDiff.x == 0.0f)
		{
			if(rDiff.y > 0.0f)
				rTheta = -90.0f;
			else
				rTheta = 90.0f;
		}
		else
			rTheta = Mathf.Rad2Deg * -Mathf.Atan(rDiff.y / rDiff.x);
		if(rDiff.x > 0.0f)
			rTheta -= 180.0f;
		glassesRArm.scaleX = Mathf.Sqrt(rDiff.x * rDiff.x + rDiff.y * rDiff.y) / lArmMTexSize;
		glassesRArm.rotation = rTheta;
	}

	/// <summary>
	/// Places the glasses sprite by combining glassesHolder with faceHolder: offsets add, scales
	/// multiply, and rotation comes from the holder alone. It then aims and stretches each arm at
	/// its hinge. Because it reads the current glassesHolder values, which AnimateGlasses tweens,
	/// the arms track the glasses only as often as this method runs.
	/// </summary>
	void UpdateGlassesArms()
	{
		glasses.x = glassesHolder.x + faceHolder.x;
		glasses.y = glassesHolder.y + faceHolder.y;
		glasses.rotation = glassesHolder.rotation;
		glasses.scaleX = glassesHolder.scaleX * faceHolder.scaleX;
		glasses.scaleY = glassesHolder.scaleY * faceHolder.scaleY;
		
		// -Mathf.Deg2Rad turns degrees into radians, with the sign flipped to match the sprite
		// rotation.
		float rotInRad = glassesHolder.rotation * -Mathf.Deg2Rad;
		float cosTheta = Mathf.Cos(rotInRad);
		float sinTheta = Mathf.Sin(rotInRad);
		
		// The hinge offset is scaled with the glasses, rotated by the standard 2D rotation matrix,
		// and then moved to the glasses position, which gives the hinge's on-screen point.
		float leftXJoint = glassesLJointXOffset * glasses.scaleX;
		float leftYJoint = glassesLJointYOffset * glasses.scaleY;
		
		float leftHoleX = leftXJoint * cosTheta - leftYJoint * sinTheta + glasses.x;
		float leftHoleY = leftXJoint * sinTheta + leftYJoint * cosTheta + glasses.y;
		
		float lArmTheta;
		Vector2 lArmDiff = new Vector2(leftHoleX - glassesLArm.x, leftHoleY - glassesLArm.y);
		if(lArmDiff.x == 0.0f)
		{
			if(lArmDiff.y > 0.0f)
				lArmTheta = -90.0f;
			else
				lArmTheta = 90.0f;
		}
		else
			lArmTheta = Mathf.Atan(lArmDiff.y / lArmDiff.x) * -Mathf.Rad2Deg;
		if(lArmDiff.x < 0.0f)
			lArmTheta -= 180.0f;
		glassesLArm.rotation = lArmTheta;
		
		float lArmSize = lArmDiff.magnitude;
		// Here the arm is stretched against the full texture width, so the arm ends exactly at the
		// hinge.
		glassesLArm.scaleX = lArmSize / glassesLArm.textureRect.width;
		
		float rightXJoint = glassesRJointXOffset * glasses.scaleX;
		float rightYJoint = glassesRJointYOffset * glasses.scaleY;
		
		float rightHoleX = rightXJoint * cosTheta - rightYJoint * sinTheta + glasses.x;
		float rightHoleY = rightXJoint * sinTheta + rightYJoint * cosTheta + glasses.y;
		
		float rArmTheta;
		Vector2 rArmDiff = new Vector2(rightHoleX - glassesRArm.x, rightHoleY - glassesRArm.y);
		if(rArmDiff.x == 0.0f)
		{
			if(rArmDiff.y > 0.0f)
				rArmTheta = -90.0f;
			else
				rArmTheta = 90.0f;
		}
		else
			rArmTheta = Mathf.Atan(rArmDiff.y / rArmDiff.x) * -Mathf.Rad2Deg;
		if(rArmDiff.x > 0.0f)
			rArmTheta -= 180.0f;
		glassesRArm.rotation = rArmTheta;
		
		float rArmSize = rArmDiff.magnitude;
		glassesRArm.scaleX = rArmSize / glassesRArm.textureRect.width;
	}
	
    /// <summary>
    /// Appends the given enemy to EnemyGraveyard without further checks.
    /// </summary>
    public void AddEnemyToGraveyard(EnemyRed enemy)
	{
		EnemyGraveyard.Add(enemy);
	}
	
	/// <summary>
	/// Tweens glassesHolder to sit over the eyes. Inputs are shifted by myRadius so heights compare
	/// as positive values, and the result is shifted back before tweening. Example: myRadius 50,
	/// both eyes at y 10 and nose at y -5 become 60 and 45; the resting moveY is (60+45)×0.6 = 63,
	/// which becomes 13 after the shift back.
	/// </summary>
	void AnimateGlasses(float nosePosX, float nosePosY, float lEyePosX, float lEyePosY, float rEyePosX, float rEyePosY, float animSpeed, bool isHitAnim)
	{
		GoTweenConfig	config;
		
		// Rotation is half the slope angle between the eyes, negated. Equal eye X values would
		// make this a division by zero.
		float	rotAngle = Mathf.Rad2Deg * Mathf.Atan((lEyePosY - rEyePosY) / (lEyePosX - rEyePosX));
		float	rot = rotAngle * -0.5f;
		float	moveY, moveX;
		float	scaleX = 1.0f;

		float	glassesFinalHeight = myRadius * 1.9f;
		
		nosePosX += myRadius;
		nosePosY += myRadius;
		lEyePosX += myRadius;
		lEyePosY += myRadius;
		rEyePosX += myRadius;
		rEyePosY += myRadius;
		
		if(glassesAreSingle)
		{
			// Single glasses take their rotation from how far the right eye sits above the right
			// arm sprite, clamped so it is never negative.
			rot = rEyePosY - glassesRArm.y - myRadius;
			if(rot < 0.0f)
				rot = 0.0f;
		}
		else
		{
			// The width spans from the left edge of the left eye to the right edge of the right
			// eye. The glasses only ever widen to fit and never shrink below texture size.
			float glassesWidth = rEyePosX + eyeRadius - (lEyePosX - eyeRadius);
			if(glassesWidth > glasses.textureRect.width)
				scaleX = glassesWidth / glasses.textureRect.width;
		}
		
		float scaleYAmount = scaleX;
		
		if(glassesAreSingle)
		{
			if(isHitAnim)
			{
				moveY = rEyePosY * 1.3f;
				moveX = rEyePosX * 1.1f;
			}
			else
			{
				moveY = rEyePosY + 3.0f;
				moveX = rEyePosX;
			}
		}
		else
		{
			if(isHitAnim)
			{
				// On a hit the glasses jump to a random 35%–110% of the summed eye heights, capped
				// at 1.9 radii. Above 1.8 radii they are squashed: at 1.9 radii the Y scale
				// becomes scaleX × 0.9.
				moveY = (lEyePosY + rEyePosY) * (RXRandom.Float() * 0.75f + 0.35f);
				if(moveY > glassesFinalHeight)
					moveY = glassesFinalHeight;
				
				if(moveY > myRadius * 1.8f)
					scaleYAmount = scaleX * (1.0f + (1.8f - moveY / myRadius));
			}
			else if(isSpawnAnimRunning != 0)
			{
				moveY = nosePosY;
				scaleYAmount = 0.9f;
			}
			else
				moveY = ((lEyePosY + rEyePosY) * 0.5f + nosePosY) * 0.6f;
			
			// The glasses are never placed below the nose.
			if(moveY < nosePosY)
				moveY = nosePosY;
			
			moveX = nosePosX;
		}
		
		moveY -= myRadius;
		moveX -= myRadius;
		
		config = new GoTweenConfig().fPositionX(moveX, false).fPositionY(moveY, false).fScaleX(scaleX, false).fScaleY(scaleYAmount, false).fRotation(rot, false).setId(expressionTweenID);
        Go.to(glassesHolder, animSpeed, config);
    }
	
	/// <summary>
	/// Each of the six aux sprites stretches vertically by a random extra amount of up to 0.4. The
	/// stretch plays with two PingPong iterations, so each sprite returns to its starting scale
	/// after two 0.1 s legs.
	/// </summary>
	void TentaclesHitAnim()
	{
		float animTime = 0.1f;
		
		Go.to(auxSpr1L, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
        Go.to(auxSpr1R, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
        Go.to(auxSpr2L, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
        Go.to(auxSpr2R, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
        Go.to(auxSpr3L, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
        Go.to(auxSpr3R, animTime, new GoTweenConfig().fScaleY(1.0f + RXRandom.Float(0.4f), false).setIterations(2, GoLoopType.PingPong));
	}
	
	/// <summary>
	/// Three independent two-step chains play at once. Each sprout tilts randomly and grows to 1.1×
	/// the scale read at call time, then returns to rotation 0 at 1.05× that scale. Left tilts use
	/// RXRandom.Float(-10), right ones RXRandom.Float(10), and the centre one is shifted by -5.
	/// autoRemoveOnComplete releases each chain when it ends.
	/// </summary>
	void SproutsHitAnim()
	{
		float	origScaleLeft = sproutLeft.scaleY;
		float	origScaleRight = sproutRight.scaleY;
		float	origScaleCenter = sproutCenter.scaleY;
		
		float	rotLeft = RXRandom.Float(-10);
		float	rotRight = RXRandom.Float(10);			
		float	rotCenter = RXRandom.Float(10) - 5.0f;
		
		GoTween kInLeft = new GoTween(sproutLeft, 0.1f, new GoTweenConfig().fRotation(rotLeft, false).fScaleY(origScaleLeft * 1.1f, false));
		GoTween kOutLeft = new GoTween(sproutLeft, 0.1f, new GoTweenConfig().fRotation(0.0f, false).fScaleY(origScaleLeft * 1.05f, false));
		
		GoTween kInCenter = new GoTween(sproutCenter, 0.1f, new GoTweenConfig().fRotation(rotCenter, false).fScaleY(origScaleCenter * 1.1f, false));
		GoTween kOutCenter = new GoTween(sproutCenter, 0.1f, new GoTweenConfig().fRotation(0.0f, false).fScaleY(origScaleCenter * 1.05f, false));
		
		GoTween kInRight = new GoTween(sproutRight, 0.1f, new GoTweenConfig().fRotation(rotRight, false).fScaleY(origScaleRight * 1.1f, false));
		GoTween kOutRight = new GoTween(sproutRight, 0.1f, new GoTweenConfig().fRotation(0.0f, false).fScaleY(origScaleRight * 1.05f, false));

		GoTweenChain kChainLeft = new GoTweenChain();
		kChainLeft.append(kInLeft);
        kChainLeft.append(kOutLeft);
        kChainLeft.autoRemoveOnComplete = true;

		GoTweenChain kChainRight = new GoTweenChain();
        kChainRight.append(kInRight);
        kChainRight.append(kOutRight);
        kChainRight.autoRemoveOnComplete = true;

		GoTweenChain kChainCenter = new GoTweenChain();
        kChainCenter.append(kInCenter);
        kChainCenter.append(kOutCenter);
        kChainCenter.autoRemoveOnComplete = true;

        kChainLeft.play();
        kChainCenter.play();
        kChainRight.play();
	}
	
	/// <summary>
	/// Stretches the nose divider from just under the nose down to the mouth, centres it between
	/// them horizontally and skews it by their X offset so it slants. It fades as it lengthens.
	/// Example: nose y 20, nose height 8, mouth y -10 and texture height 10 give scaleY (12+10)/11
	/// = 2 and alpha 1 - 0.39 = 0.61.
	/// </summary>
	void AnimateNoseDivider(float nosePosX, float nosePosY, float mouthPosX, float mouthPosY, float animSpeed)
	{
		float xDist = nosePosX - mouthPosX;
		float hNoseSize = noseSize.y * 0.5f;
		float scaleY = ((nosePosY - noseSize.y) - mouthPosY) / (noseDivider.textureRect.height * 1.1f);
		float divAlpha = 1.0f - scaleY * 0.195f;
		
        GoTweenConfig config = new GoTweenConfig().fScaleY(scaleY, false).fPositionX(nosePosX - xDist * 0.5f, false).fPositionY(nosePosY - hNoseSize, false).fAlpha(divAlpha, false).fSimpleSkewX(xDist, false).setId(expressionTweenID);
        Go.to(noseDivider, animSpeed, config);
	}
	
	/// <summary>
	/// Ears rotate symmetrically about earDefaultRotation, with left angles negated, and random
	/// integer steps are scaled by earRotationVar. Example for spawn with a default of 30, a var of
	/// 1 and a roll of 4: left -30 + (-17) = -47, right 30 + 17 = 47. On a hit the left ear exactly
	/// mirrors the right. In gloat without brows the base tilt is 10 steps smaller.
	/// </summary>
	void AnimateEars(float animSpeed, bool isSpawnAnim, bool isHitAnim, bool isGloatAnim)
	{
		float leftTheta, rightTheta;
		
		if(isSpawnAnim)
		{
			leftTheta = -earDefaultRotation + (-21.0f + RXRandom.Int(10)) * earRotationVar;
			rightTheta = earDefaultRotation + (21.0f - RXRandom.Int(10)) * earRotationVar;
		}
		else if(isHitAnim)
		{
			rightTheta = earDefaultRotation + (-13.0f + RXRandom.Int(15)) * earRotationVar;
			leftTheta = -rightTheta;
		}
		else if(isGloatAnim)
		{
			float	tRot;
			
			if(browsOn)
				tRot = earDefaultRotation;
			else
				tRot = earDefaultRotation - 10.0f * earRotationVar;
			
			rightTheta = tRot + RXRandom.Int(15) * earRotationVar;
			leftTheta = -tRot - RXRandom.Int(15) * earRotationVar;
		}
		else
		{
			rightTheta = earDefaultRotation + RXRandom.Int(15) * earRotationVar;
			leftTheta = -earDefaultRotation - RXRandom.Int(15) * earRotationVar;
		}
		
		Go.to(leftEar, animSpeed, new GoTweenConfig().fRotation(leftTheta, false).setId(expressionTweenID));
		Go.to(rightEar, animSpeed, new GoTweenConfig().fRotation(rightTheta, false).setId(expressionTweenID));
	}
	
    void AnimateMoustache(float nosePosX, float nosePosY, float mouthPosX, float mouthPosY, float mouthRotation, float animSpeed, bool isHitAnim)
	{
		float leftTheta, rightTheta;
		float dashOffset = 0.0f;
		
		// Both moustache halves start tilted by the mouth's horizontal offset from the nose, then
		// splay apart by the nose-to-mouth gap less 10. Example: nose (0,10) and mouth (4,-20)
		// give -4, then left -24 and right 16.
		leftTheta = -(mouthPosX - nosePosX);
		rightTheta = leftTheta;
		
		if(costumeType == GamePlay.costumeTypes.cat)
		{
			// For cat gloat mouths the halves are pushed apart horizontally by dashOffset, with
			// wider grins spreading further.
			if(gloatMouth == gloatMouths.trollGrinMouth)
				dashOffset = 6.0f;
			else if(gloatMouth == gloatMouths.lipBiteMouth || gloatMouth == gloatMouths.satisfiedMouth)
				dashOffset = 4.0f;
			else if(gloatMouth == gloatMouths.hahaMouth)
				dashOffset = 2.0f;
		}
		
		float	extraDist = nosePosY - mouthPosY;
		leftTheta = leftTheta - extraDist + 10.0f;
		rightTheta = rightTheta + extraDist - 10.0f;
		
		float	tempNosePosY = nosePosY - noseSize.y * 0.55f;
		
		// Vertical placement is a little under the average of the point just below the nose and
		// the top of the mouth, capped so the moustache never rises above tempNosePosY.
		float moveY = (tempNosePosY + (mouthPosY + mouth.textureRect.height * 0.5f)) * 0.475f;
		
		if(moveY > tempNosePosY)
			moveY = tempNosePosY;
		
		float moveX = nosePosX + (mouthPosX - nosePosX) * 0.5f;
		
		float leftScaleAmount = 1.0f, rightScaleAmount = 1.0f;
		
		if(isHitAnim)
		{
			float	hitScaleRange;
			
			switch(costumeType)
			{
				case GamePlay.costumeTypes.bat:
					// After reaching the final anger level a bat's moustache gets no hit stretch.
					if(reachedFinalAngerLevel != 0)
						hitScaleRange = 0.0f;
					else
						hitScaleRange = 0.3f;
					break;
				case GamePlay.costumeTypes.hilda:
					hitScaleRange = 0.6f;
					break;
				default:
					hitScaleRange = 0.5f;
					break;
			}
			
			leftScaleAmount += RXRandom.Float() * hitScaleRange;
			rightScaleAmount += RXRandom.Float() * hitScaleRange;
		}
		
		// The hilda costume tweens only rotation and scale, leaving the moustache holders where
		// they are.
		if(costumeType != GamePlay.costumeTypes.hilda)
		{
			Go.to(leftMoHolder, animSpeed, new GoTweenConfig().fPositionX(moveX - dashOffset, false).fPositionY(moveY, false).fRotation(leftTheta, false).fScaleX(leftScaleAmount, false).setId(expressionTweenID));
			Go.to(rightMoHolder, animSpeed, new GoTweenConfig().fPositionX(moveX + dashOffset, false).fPositionY(moveY, false).fRotation(rightTheta, false).fScaleX(rightScaleAmount, false).setId(expressionTweenID));
		}
		else
		{
			Go.to(leftMoHolder, animSpeed, new GoTweenConfig().fRotation(leftTheta, false).fScaleX(leftScaleAmount, false).setId(expressionTweenID));
			Go.to(rightMoHolder, animSpeed, new GoTweenConfig().fRotation(rightTheta, false).fScaleX(rightScaleAmount, false).setId(expressionTweenID));
		}
		
		if(beardOn)
		{
			// The beard height is worked out in the same radius-shifted space as the glasses,
			// scaled per mouth shape and then shifted back. The oohMouth changes to mouthPosX and
			// mouthRotation come after the moustache tweens, so they move only the beard.
			float beardPosY = mouthPosY + myRadius;
			
			switch(gloatMouth)
			{
				case gloatMouths.trollGrinMouth:
					beardPosY *= 0.84f;
					break;
				case gloatMouths.lipBiteMouth:
					beardPosY *= 0.95f;
					break;
				case gloatMouths.hahaMouth:
					beardPosY *= 0.82f;
					break;
				case gloatMouths.oohMouth:
					beardPosY *= 0.85f;
					mouthPosX -= 2.0f;
					mouthRotation += 2.0f;
					break;
				case gloatMouths.toungeOutMouth:
					beardPosY *= 0.87f;
					break;
				case gloatMouths.satisfiedMouth:
					beardPosY *= 0.95f;
					break;
				default:
					beardPosY = beardPosY * 0.8f + 5.65f;
					break;
			}
			
			// The beard height is floored at 9. Its Y scale grows with height: 0.57 at 9 and 1.25
			// at 60.
			if(beardPosY < 9f)
				beardPosY = 9f;
			
			float beardScaleY = 0.45f + beardPosY * 0.01333f;
			Go.to(beardHolder, animSpeed, new GoTweenConfig().fPositionX(mouthPosX, false).fPositionY(beardPosY - myRadius, false).fScaleY(beardScaleY, false).fRotation(mouthRotation, false).setId(expressionTweenID));
			
			// The beard is lightened from beardDarkestColor in proportion to its height, with blue
			// at 60%. Adding zero alpha leaves the darkest colour's alpha unchanged.
			float beardMultX = beardPosY * 0.004f;
			Color rgbTint = beardDarkestColor + new Color(beardMultX, beardMultX, beardMultX * 0.6f, 0.0f);
			Go.to(beard, animSpeed, new GoTweenConfig().fSpriteColor(rgbTint, false));
		}
    }
}
