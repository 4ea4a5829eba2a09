/*
 * The partial EnemyMoon class resets the moon's face to its starting pose. InitFace first clears
 * animation state and calls SetVisibilityForCostumeParts. It then picks hi-res or normal sprite
 * elements along with a scale factor, and places craters, mouth, nose, eyes, brows, lids, pupils
 * and blush as fractions of myRadius. A switch on costumeType next adjusts the parts that belong
 * to each costume. Several cases read positions set by the common steps (nose.y, mouthHolder.y,
 * leftEye.y, the crater y), so those steps must run first. RemoveHiresMoonBase takes the large
 * base off the moon and shows the normal moonBase again.
 */
using UnityEngine;

public partial class EnemyMoon : EnemyBase {

	private void RemoveHiresMoonBase(){
		// The container check means the large base is removed and moonBase re-shown only while
		// largeMoonBase is attached; otherwise nothing changes.
		if(largeMoonBase.container!=null){ // -- RemoveHiresMoonBase() -- // // -- EnemyMoon -- // 
			RemoveChild( largeMoonBase );
			moonBase.isVisible = true;
		}
	}

	void InitFace() { ///// -- InitFace -- ///// EnemyMoon
		// Hit and ouch animations are cleared and the mouth shape is set back to 1, so a previous
		// run's state does not carry into the new face. The monster case later sets the shape to
		// 2.
		singingAnimSpeed = 0.0333333f;
		faceHolderYOffset = 0;
		hitAnimActive = ouchAnimActive = false;
		currentMouthShape = 1;

		// Visibility is settled before positioning, so the wiggy, daisy, onion, saturn and
		// partyMoon cases can override it further down; those overrides must stay after this call.
		SetVisibilityForCostumeParts();

		FAtlasManager atlM = Futile.atlasManager;
		float myScaleBonus;
		// Hi-res sprites are drawn at half scale so the face keeps the same size on screen. The
		// pupils below divide by this factor instead, which doubles them when hi-res is on: they sit
		// inside the eyeballs, which SwitchToHiresMoon draws at 0.5, so on screen they keep their size.
		if(hiresSpritesOn){
			myScaleBonus=0.5f;
			leftSpawnCrater.element = 	atlM.GetElementWithName("spawn1Hires");
			rightSpawnCrater.element = 	atlM.GetElementWithName("spawn1Hires");
			mouth.element = 			atlM.GetElementWithName("AL01_MF01Hires");
		}else{
			myScaleBonus=1f;
			leftSpawnCrater.element = 	atlM.GetElementWithName("spawn1");
			rightSpawnCrater.element = 	atlM.GetElementWithName("spawn1");
			// The normal mouth takes the first entry of mouthSpriteFrames rather than a named
			// atlas lookup, so that array must hold at least one frame.
			mouth.element = mouthSpriteFrames[0];
		}

		// Crater positions scale with myRadius and are slightly asymmetric. With a radius of 100
		// the left crater sits at (-55, 25) and the right at (54, 23), and the right one is tilted
		// 6 degrees and drawn at 95% of the left's scale.
		leftSpawnCrater.SetPosition( myRadius * -0.55f,	myRadius * 0.25f );
		rightSpawnCrater.SetPosition(myRadius * 0.54f,	myRadius * 0.23f );
		rightSpawnCrater.rotation = 6;
		leftSpawnCrater.scale = myScaleBonus;
		rightSpawnCrater.scale = 0.95f  *  myScaleBonus;
		leftSpawnCrater.isVisible = rightSpawnCrater.isVisible = true;
		mouthHolder.y = myRadius * -0.533f;
		mouthHolder.x = 0;
		// The mouth scale is 0.8 times the hi-res factor times mouthDefaultScale. With hi-res on
		// and mouthDefaultScale 1, that is 0.8 × 0.5 × 1 = 0.4. The partyMoon case later
		// overwrites mouthHolder.scale directly.
		mouthHolder.scaleX = 0.8f * myScaleBonus * mouthDefaultScale;
		mouthHolder.scaleY = 0.8f * myScaleBonus * mouthDefaultScale;
		mouthHolder.rotation = 0;
		// Only a sort depth of exactly 18 is pulled back to 16; any other value is left as it is.
		if(mouthHolder.sortZ==18)
			mouthHolder.sortZ = 16;
		mouth.color = initialMouthColor;
		nose.y = myRadius * -0.133f;
		nose.x = 0f;
		nose.scale = 1f * myScaleBonus;
		// The eye shadows get this default alpha right away, before the switch. Costume cases that
		// raise baseEyeShadowOpac change only that field, not the alpha applied here.
		baseEyeShadowOpac = 0.11765f;
		browsOn = false;
		leftBrow.SetAnchor(0.5f,0.5f);
		rightBrow.SetAnchor(0.5f,0.5f);
		eyeShadowOpac = baseEyeShadowOpac;
		leftEye.SetPosition(leftEyeOrigPos);
		leftEyeShadow.alpha = eyeShadowOpac;
		rightEye.SetPosition(rightEyeOrigPos);
		rightEyeShadow.alpha = eyeShadowOpac;

		// Eye scale follows the current eyesOpen state, so a moon reset while its eyes are closed
		// keeps them closed.
		if(eyesOpen){
			leftEye.scale = defaultOpenEyeScale;
			rightEye.scale = defaultOpenEyeScale;
		}else{
			leftEye.scale = defaultClosedEyeScale;
			rightEye.scale = defaultClosedEyeScale;
		}

		// The right brow mirrors the left by negating x. With radius 100 the holders sit at
		// (-42.7, 30) and (42.7, 30). Both brows start at alpha 0, which hides them, and only the
		// alien case makes them visible again.
		leftBrowHolder.SetPosition(myRadius * -0.427f,	myRadius * 0.3f);
		leftBrowHolder.scaleX = 0.7f;	leftBrowHolder.scaleY = 0.6f;
		leftBrowHolder.rotation = -12;
		leftBrow.alpha = 0;
		
		rightBrowHolder.SetPosition(-leftBrowHolder.x, leftBrowHolder.y);
		rightBrowHolder.scaleX = 0.7f;	rightBrowHolder.scaleY = 0.6f;
		rightBrowHolder.rotation = 12;
		rightBrow.alpha = 0;
		
		leftBrow.SetAnchor(0.5f,0.5f);
		rightBrow.SetAnchor(0.5f,0.5f);
		
		// Both lid animations restart from frame 0.
		leftLidFrame = rightLidFrame = 0;
		
		// The lids share one y, but their x offsets are not exact mirrors (-0.357 against 0.353 of
		// the radius). Alpha 0 hides both lids until something else shows them.
		leftLidHolder.SetPosition(myRadius * -0.357f,	myRadius * -0.32f);
		leftLidHolder.scaleX = 0.65f;	leftLidHolder.scaleY = 0.5f;
		leftLidHolder.rotation = -8;
		leftLid.alpha = 0;
		leftLid.scale = 1f;
		leftLid.y = lidSpriteDefaultY;
		
		rightLidHolder.SetPosition(myRadius * 0.353f,	leftLidHolder.y);
		rightLidHolder.scaleX = 0.65f;	rightLidHolder.scaleY = 0.5f;
		rightLidHolder.rotation = 8;
		rightLid.alpha = 0;
		rightLid.scale = 1f;
		rightLid.y = lidSpriteDefaultY;
		
		leftPupil.scale = defaultPupilScale / myScaleBonus;
		rightPupil.scale = defaultPupilScale / myScaleBonus;

		// Both pupils return to the eyeball centre, undoing any gaze offset from earlier play.
		leftPupil.SetPosition(eyeballCenter);
		rightPupil.SetPosition(eyeballCenter);
		
		// Blush starts fully transparent, and its anchor is set off-centre at 0.38 before
		// positioning.
		leftBlush.alpha = rightBlush.alpha = 0;

		leftBlush.SetAnchor(0.38f,0.5f);
		rightBlush.SetAnchor(0.38f,0.5f);
		
		leftBlush.scaleX = 1.1f;
		rightBlush.scaleX = 1.1f;
		leftBlush.scaleY = rightBlush.scaleY = 0.85f;
		
		// With radius 100 the blush sits at (-40, -47) and (40, -47).
		leftBlush.SetPosition(		myRadius*-0.4f,	myRadius*-0.47f );
		rightBlush.SetPosition(	-	leftBlush.x,	leftBlush.y );
		
		// The rest positions are captured only after SetPosition. The alien case moves the blush
		// and captures them again, so each capture must follow its move.
		lBlushOrigPos = leftBlush.GetPosition();
		rBlushOrigPos = rightBlush.GetPosition();

		// The moon node's own rotation, the moustache sprites and the hat parts are reset here so
		// that every costume case starts from an untilted state.
		rotation = 0;
		
		leftMo.rotation = 0;
		rightMo.rotation = 0;
		
		nose.anchorX = nose.anchorY = 0.5f;
		
		hatHolderChild.x = 0;
		moonHat.rotation = 0;
		moonHat.scale = 1;
		hatHolderChild.rotation = 0;

		// Costume types with no case here fall to default and keep only the common setup above.
		switch(costumeType){
			case GamePlay.costumeTypes.villain:
				baseEyeShadowOpac = 0.15686f;
				leftMo.anchorX = 0.93f;
				leftMo.anchorY = 0.6f;
				rightMo.anchorX = leftMo.anchorX;
				rightMo.anchorY = leftMo.anchorY;
				leftMoHolder.x = nose.x;
				// The moustache holder's y is 0.48 of the nose and mouth y values added together.
				// With radius 100 that is (-13.3 + -53.3) × 0.48 ≈ -32.0, just above their
				// midpoint of -33.3.
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.48f;
				rightMoHolder.x = nose.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				hatHolderChild.y = myRadius * 1.2f;
				// The hat gets a random tilt of roughly -5 to 5 degrees, so each spawn looks
				// slightly different.
				hatHolder.rotation = RXRandom.Float(10) - 5;
				break;
			case GamePlay.costumeTypes.cat:
				// The ear anchor is given in units of the ear sprite's height, and here it comes
				// out negative, so the pivot lies below the sprite. With radius 100 and a texture
				// 50 high it is -1.72, which places the pivot 86 units below the ear near the
				// moon's centre. The ear then swings around that point.
				leftEar.anchorY = myRadius * -0.86f / leftEar.textureRect.height;
				leftEar.anchorX = 0.5f;
				earDefaultRotation = 40;
				earRotationVar = 1;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				rightEar.anchorX = 0.5f;
				rightEar.anchorY = leftEar.anchorY;
				leftMo.anchorX = 0.93f;
				leftMo.anchorY = 0.6f;
				rightMo.anchorX = leftMo.anchorX;
				rightMo.anchorY = leftMo.anchorY;
				leftMoHolder.x = nose.x;
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.5f;
				rightMoHolder.x = leftMoHolder.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				nose.scale = 1;
				noseDivider.x = nose.x;
				noseDivider.y = nose.y;
				// The nose divider is stretched to span from the nose down toward the mouth, and a
				// longer divider is drawn fainter. With radius 100 the gap is 40; a texture 20
				// high gives scaleY = 40 / 28 ≈ 1.43 and alpha = 1 − 1.43 × 0.1176 ≈ 0.83.
				noseDivider.scaleY = (nose.y	- 	mouthHolder.y) / (noseDivider.textureRect.height * 1.4f);
				noseDivider.scaleX = 0.6f;
				noseDivider.alpha = 1f - noseDivider.scaleY * 0.098f*1.2f;
				noseDivider.simpleSkewX = 0 ;
				break;
			case GamePlay.costumeTypes.king:
				baseEyeShadowOpac = 0.15686f;

				leftMo.anchorX = 0.93f;	leftMo.anchorY = 0.6f;
				rightMo.anchorX = leftMo.anchorX;	rightMo.anchorY = leftMo.anchorY;
				leftMoHolder.x = nose.x;
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.48f;
				rightMoHolder.x = nose.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				hatHolderChild.y = myRadius * 1.14f;
				hatHolder.rotation = RXRandom.Float(10) - 5;
				beard.scaleX = 1;
				beard.scaleY = 1;
				beardHolder.rotation = 0;
				beardHolder.scaleY = 0.7f;
				beardHolder.scaleX = 1f;
				beardHolder.x = 0;
				// The beard is reset to full scale and its default colour, then its holder is
				// squashed to 0.7 in height just below the mouth line.
				beardHolder.y = myRadius * -0.475f;
				beard.color = beardDefaultColor;
				break;
			case GamePlay.costumeTypes.hilda:
				baseEyeShadowOpac = 0.15686f;
				hatHolderChild.y = myRadius * 1.2f;
				hatHolder.rotation = RXRandom.Float(10) - 5;
				leftMo.rotation = 0;
				rightMo.rotation = 0;
				// These moustache anchors and holders sit at the sides of the face, near (±0.79 of
				// the radius, 0.43 of the radius), instead of under the nose as in the other
				// cases.
				leftMo.anchorX = 1f;
				leftMo.anchorY = 0.95f;
				rightMo.anchorX = leftMo.anchorX;
				rightMo.anchorY = leftMo.anchorY;
				leftMoHolder.x = myRadius * -0.79f;
				leftMoHolder.y = myRadius * 0.43f;
				rightMoHolder.x = myRadius * 0.78f;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				break;
			case GamePlay.costumeTypes.bat:
				leftEar.anchorY = myRadius * -0.86f / leftEar.textureRect.height;
				leftEar.anchorX = 0.5f;
				earDefaultRotation = 30;
				earRotationVar = 1f;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				rightEar.anchorX = 0.5f;
				rightEar.anchorY = leftEar.anchorY;
				leftMo.anchorX = 0.87f;
				leftMo.anchorY = 0.5f;
				rightMo.anchorX = leftMo.anchorX;
				rightMo.anchorY = leftMo.anchorY;
				// The bat's moustache sprites are offset by fractions of their own texture size,
				// so the offset follows whatever element they currently hold.
				leftMo.x = leftMo.textureRect.width * -0.20f;
				leftMo.y = leftMo.textureRect.height * 0.3f;
				rightMo.x = leftMo.x;
				rightMo.y = leftMo.y;
				leftMo.rotation = 0;
				rightMo.rotation = 0;
				leftMoHolder.x = nose.x;
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.5f;
				rightMoHolder.x = leftMoHolder.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				baseEyeShadowOpac = 0.19608f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				leftBrow.anchorY = 0.4f;
				rightBrow.anchorY = 0.4f;
				nose.scale = 1;

				break;
			case GamePlay.costumeTypes.wolf:
				leftEar.anchorY = myRadius * -0.86f / leftEar.textureRect.height;
				leftEar.anchorX = 0.5f;
				earDefaultRotation = 30;
				earRotationVar = 1;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				rightEar.anchorX = 0.5f;
				rightEar.anchorY = leftEar.anchorY;
				leftBrow.anchorY = 0.4f;
				rightBrow.anchorY = 0.4f;
				nose.scale = 1;
				baseEyeShadowOpac = 0.19608f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				noseDivider.x = nose.x;
				noseDivider.y = nose.y;
				noseDivider.scaleY = (nose.y	- 	mouthHolder.y) / (noseDivider.textureRect.height * 1.4f);
				noseDivider.scaleX = 0.6f;
				noseDivider.alpha = 1f - noseDivider.scaleY*0.098f*1.2f;
				noseDivider.simpleSkewX = 0 ;
				break;
			case GamePlay.costumeTypes.monster:
				leftEar.anchorY = myRadius * -0.78f / leftEar.textureRect.height;
				leftEar.anchorX = 0.5f;
				earDefaultRotation = 36 ;
				leftEar.rotation = -earDefaultRotation;
				earRotationVar = 0.75f;
				rightEar.anchorX = 0.5f;
				rightEar.anchorY = leftEar.anchorY;
				rightEar.rotation = earDefaultRotation;
				leftBrow.anchorY = 0.4f;
				rightBrow.anchorY = 0.4f;
				baseEyeShadowOpac = 0.15686f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				nose.scale = 1;
				// The monster uses mouth shape 2 instead of the default 1 set at the top.
				currentMouthShape = 2;
				break;
			case GamePlay.costumeTypes.cool:
				baseEyeShadowOpac = 0.15686f;
				glassesHolder.rotation = 0;
				glassesHolder.scale = 1;
				glassesLArm.scaleX = 0.52f;	glassesLArm.scaleY = 1.0f;
				glassesRArm.scaleX = 0.52f;	glassesRArm.scaleY = 1.0f;
				glassesLArm.rotation = -3.8f;
				glassesRArm.rotation = 3.8f;
				glassesHolder.x = nose.x;
				// The glasses sit at 0.47 of the nose y and the eye y added together, which relies
				// on leftEye having been returned to its rest position above. The glasses then
				// copy the holder's position, scale and rotation.
				glassesHolder.y = (nose.y + leftEye.y) * 0.47f;
				glasses.SetPosition(glassesHolder.GetPosition());
				glasses.scale = glassesHolder.scale;
				glasses.rotation = glassesHolder.rotation;
				break;
			case GamePlay.costumeTypes.onion:
				leftSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				rightSpawnCrater.element = leftSpawnCrater.element;
				sproutCenter.scaleY = sproutYScale;
				sproutLeft.scaleY = sproutYScale;
				sproutRight.scaleY = sproutYScale;
				// This is an exact float comparison: only a sprout scale of exactly 0.25 forces
				// all three sprouts visible. Any other value takes zSproutsVisibility.
				if(sproutYScale == 0.25f){
					sproutCenter.isVisible = sproutLeft.isVisible = sproutRight.isVisible = true;
				}else{
					sproutCenter.isVisible = zSproutsVisibility;
					sproutLeft.isVisible = zSproutsVisibility;
					sproutRight.isVisible = zSproutsVisibility;
				}
				nose.scale = 1;
				break;
			case GamePlay.costumeTypes.pirate:
				baseEyeShadowOpac = 0.15686f;
				leftMo.anchorX = 0.93f;	leftMo.anchorY = 0.8f;
				rightMo.anchorX = leftMo.anchorX;	rightMo.anchorY = leftMo.anchorY;
				leftMoHolder.x = nose.x;
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.48f;
				rightMoHolder.x = nose.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 0;
				rightMoHolder.rotation = 0;
				hatHolderChild.y = myRadius * 1.05f;
				hatHolder.rotation = RXRandom.Float(10) - 5;
				beard.scaleX = 1;
				beard.scaleY = 1;
				beardHolder.rotation = 0;
				beardHolder.scaleY = 0.7f;
				beardHolder.scaleX = 1f;
				beardHolder.x = 0;
				beardHolder.y = myRadius * -0.475f;
				beard.color = beardDefaultColor;
				glassesHolder.rotation = 0;
				glassesHolder.scale = 1;
				// The pirate's glasses are lopsided, with unequal arm lengths and angles, and are
				// centred one unit above the right eye.
				glassesLArm.scaleX = 0.97f;	glassesLArm.scaleY = 1.0f;
				glassesRArm.scaleX = 0.3f;	glassesRArm.scaleY = 1.0f;
				glassesLArm.rotation = 22.1f;
				glassesRArm.rotation = -27f;
				glassesHolder.x = rightEye.x;
				glassesHolder.y = rightEye.y+1;
				glasses.SetPosition(glassesHolder.GetPosition());
				glasses.scale = glassesHolder.scale;
				glasses.rotation = glassesHolder.rotation;
				break;
			case GamePlay.costumeTypes.octopus:
				hatHolderChild.y = myRadius * 1.10f;
				hatHolder.rotation = RXRandom.Float(10) - 5;
				// The six auxiliary sprites return to their stored rest rotations, and their
				// vertical scale is reset to 1.
				auxSpr1L.rotation = auxSpr1LRot;
				auxSpr1R.rotation = auxSpr1RRot;
				auxSpr2L.rotation = auxSpr2LRot;
				auxSpr2R.rotation = auxSpr2RRot;
				auxSpr3L.rotation = auxSpr3LRot;
				auxSpr3R.rotation = auxSpr3RRot;
				auxSpr1L.scaleY = auxSpr2L.scaleY = auxSpr3L.scaleY = 1;
				auxSpr1R.scaleY = auxSpr2R.scaleY = auxSpr3R.scaleY = 1;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				break;
			case GamePlay.costumeTypes.saturn:
				// The face is raised 10 units. The ring sprites are reset to full height and no
				// rotation, the hoop's distance and cooldown state are zeroed, and ring updating
				// is switched on.
				faceHolderYOffset = 10;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				hulaHoopTargetYScale = 0.75f;
				hulaHoopTargetYScaleRate = 0.55f;
				planetRingFront.alpha = 0.98f;
				planetRingBack.alpha  = 0.9f;
				planetRingFront.scaleY = 1;
				planetRingBack.scaleY = 1;
				ringHolder.scaleY = 1;
				planetRingFront.rotation = 0;
				planetRingBack.rotation = 0;
				ringHolder.rotation = 0;
				planetRingFront.isVisible = planetRingBack.isVisible = true;
				nose.scale = 1;
				hulaHoopCoolDown = false;
				hulaHoopDist = 0;
				hulaHoopMaxDist = 0;
				hulaHoopAngleReduction = 0;
				updatePlanetRingActive = true;
				break;
			case GamePlay.costumeTypes.alien:
				faceHolderYOffset = 30;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				glassesLArm.rotation = -90;	glassesRArm.rotation = 90;
				glassesLArm.scaleX = 0.25f;	glassesRArm.scaleX = glassesLArm.scaleX;
				blushStrength = 0.5f;
				baseEyeShadowOpac = 0.1f;
				leftBrowHolder.SetPosition(myRadius * -0.427f,	myRadius * 0.2f);
				// The brow holders get zero height while their sprites are made opaque. Their
				// width comes from leftEye.scaleY, so it depends on the open or closed eye scale
				// chosen above.
				leftBrowHolder.scaleX = leftEye.scaleY * 0.4f;	leftBrowHolder.scaleY = 0;
				leftBrowHolder.rotation = -12;
				leftBrow.alpha = 1;
				
				rightBrowHolder.SetPosition(-leftBrowHolder.x, leftBrowHolder.y);
				rightBrowHolder.scaleX = leftBrowHolder.scaleX;	rightBrowHolder.scaleY = 0;
				rightBrowHolder.rotation = 12;
				rightBrow.alpha = 1;
				glassesLArm.isVisible = glassesRArm.isVisible = true;
				// The blush is moved lower than the common position, and its rest positions are
				// recorded again so later blush movement uses the new spot.
				leftBlush.SetPosition(myRadius*-0.4f,	myRadius*-0.55f);
				rightBlush.SetPosition(-	leftBlush.x,	leftBlush.y );
				lBlushOrigPos = leftBlush.GetPosition();
				rBlushOrigPos = rightBlush.GetPosition();
				updateEyeStalksActive = true;
				// The stalk update runs once right away, after the flag is set, so the stalks
				// match the new face without waiting for the next update.
				UpdateEyeStalks();
				break;
			case GamePlay.costumeTypes.daisy:
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				nose.scale = 1;
				hatHolder.isVisible = true;
				// petalArray is rebuilt only when it holds fewer than totalPetals sprites. It
				// collects the direct children of hatHolder whose type is exactly FSprite, so
				// subclasses are skipped. The loop below needs at least totalPetals such entries.
				if(petalArray.Count<totalPetals){ //too small, refresh array
					petalArray.Clear();
					int maxCount = hatHolder.GetChildCount();
						for(int u=0;	u<maxCount;	u++){
							if(hatHolder.GetChildAt( u ).GetType()==typeof(FSprite)){
								petalArray.Add( (FSprite)hatHolder.GetChildAt( u ) );
							}
						}
				}
				
				FSprite petalSpr;
				float tempAngle = 0;
				float petalAngleRad;
				float tempRadius = myRadius * 0.82f;
				float colorReductionScale;
				// Petals are spread evenly around the circle; with 12 petals they are 30 degrees
				// apart, each jittered by up to ±2.5 degrees.
				float angleBtwnPetals = 360f / totalPetals;
				for(int i=0;i<totalPetals;i++){
					petalSpr = petalArray[i];
					petalSpr.rotation = tempAngle + RXRandom.Float(5) - 2.5f;
					petalSpr.scaleY = 1 + RXRandom.Float(0.1f) - 0.05f;
					// The rotation is negated and turned into radians so
					// that each petal's position follows the angle it is drawn at.
					petalAngleRad = Mathf.Deg2Rad * -petalSpr.rotation;
					petalSpr.x = tempRadius*Mathf.Cos(petalAngleRad);
					petalSpr.y = tempRadius*Mathf.Sin(petalAngleRad);
					
					// The colour reduction grows as a petal sits lower. A top petal (y equal to
					// tempRadius) gets 0. With radius 100, tempRadius is 82, so a bottom petal
					// gets 164 × 0.0049 ≈ 0.80. The first two ChangeColor arguments then fall to
					// about 0.2 while the third stays 1.
					colorReductionScale = (tempRadius - petalSpr.y)*0.0049f;
					petalSpr.ChangeColor(	1-colorReductionScale,	1-colorReductionScale,	1	);
					
					tempAngle	+=	angleBtwnPetals;
					// Petals with a sort depth below 2 get a width of 0.80 to 0.85, and the rest
					// get 0.85 to 0.90.
					if(petalSpr.sortZ<2){
						petalSpr.scaleX = 0.85f - RXRandom.Float(0.05f);
					}else{
						petalSpr.scaleX = 0.85f + RXRandom.Float(0.05f);
					}
					// Petals are flipped at random, roughly half of them, so the ring does not
					// look uniform.
					if(RXRandom.Int(2)==1){
						petalSpr.flipY = !petalSpr.flipY;
					}
					if(!petalSpr.isVisible){
						petalSpr.isVisible = true;
					}
				}
				break;
			case GamePlay.costumeTypes.wiggy:
				// The wiggy case hides the moon hat and aligns beardHolderChild with the hat
				// height. The later -= on the crater y is applied to the position set at the top:
				// with radius 100, the left crater moves from 25 down to 25 − 97 = -72.
				moonHat.isVisible = false;
				glassesHolder.isVisible = hatHolder.isVisible = true;
				hatHolderChild.y = myRadius * 0.88f;
				beardHolderChild.y = hatHolderChild.y;
				hatHolder.rotation = 0;
				beardHolder.rotation = 0;
				beardHolder.isVisible = true;	moustacheOn = wingsOn = false;
				leftSpawnCrater.element = 	rightSpawnCrater.element = 	atlM.GetElementWithName("spawnHair1");
				auxSpr1L.rotation = -46f;	auxSpr1R.rotation = -auxSpr1L.rotation;
				auxSpr2L.rotation = -45f;	auxSpr2R.rotation = -auxSpr2L.rotation;
				auxSpr3L.rotation = -58f;	auxSpr3R.rotation = -auxSpr3L.rotation;
				auxSpr4L.scaleX = 1;		auxSpr4L.scaleY = 1.4f;
				leftSpawnCrater.y -= myRadius-3f;	rightSpawnCrater.y -= myRadius-3f;
				leftMoHolder.isVisible = rightMoHolder.isVisible = true;
				break;
			case GamePlay.costumeTypes.monkeyKing:
				leftEar.anchorY = myRadius * -0.875f / leftEar.textureRect.height;
				leftEar.anchorX = 0.5f;
				hatHolder.isVisible = moonHat.isVisible = true;
				rightEar.anchorX = 0.5f;
				rightEar.anchorY = leftEar.anchorY;
				// The ear angle is 85 degrees, and its swing variation is halved to 0.5.
				earDefaultRotation = 80+5;
				earRotationVar = 0.5f;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				leftBrow.anchorY = 0.4f;
				rightBrow.anchorY = 0.4f;
				baseEyeShadowOpac = 0.1176f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				nose.scale = 1;
				moonHat.scale = 1;
				moonHat.rotation = 0;
				moonHat.y = 0;	moonHat.x = 0;
				hatHolderChild.y = myRadius * 0.5f;
				hatHolder.rotation = 0;
				break;
			case GamePlay.costumeTypes.koala:
				// The ears reuse whatever earDefaultRotation already holds, because this case does
				// not set it.
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				nose.scale = 1;
				nose.anchorY = 0.4f;
				leftSpawnCrater.element = 	rightSpawnCrater.element =  atlM.GetElementWithName("spawnFur1");
				break;
			case GamePlay.costumeTypes.bee:
				beeWingAnimState = 10;//neutral
				leftEar.SetPosition(0,myRadius * -0.42f);
				leftEar.anchorX = 0.5f;
				leftEar.anchorY = myRadius * -0.84f / leftEar.textureRect.height;
				// The right ear copies the left's anchor and position, and differs only in
				// rotation sign.
				rightEar.SetAnchor(leftEar.GetAnchor());
				rightEar.SetPosition(leftEar.GetPosition());
				earDefaultRotation = 18;
				earRotationVar = 0.7f;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				// The moustache sprites are given a wing element, and their holders are angled ±62
				// degrees.
				leftMo.element = atlM.GetElementWithName("beeWing");
				rightMo.element = atlM.GetElementWithName("beeWing");
				leftMo.anchorX = 1;
				leftMo.anchorY = 0.5f;
				rightMo.anchorX = 1;
				rightMo.anchorY = 0.5f;
				leftMo.x = leftMo.textureRect.width * -1.10f;
				leftMo.y = leftMo.textureRect.height * 0.2f;
				rightMo.x = leftMo.x;
				rightMo.y = leftMo.y;
				leftMo.scaleX = 0.9f;
				rightMo.scaleX = 0.9f;
				leftMo.scaleY = 0.5f;
				rightMo.scaleY = 0.5f;
				leftMo.rotation = -80;
				rightMo.rotation = -80;
				leftMoHolder.x = nose.x;
				leftMoHolder.y = (nose.y + mouthHolder.y) * 0.5f;
				rightMoHolder.x = leftMoHolder.x;
				rightMoHolder.y = leftMoHolder.y;
				leftMoHolder.scale = 1;
				rightMoHolder.scale = 1;
				leftMoHolder.rotation = 62;
				rightMoHolder.rotation = -62;
				baseEyeShadowOpac = 0.19608f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				faceHolderYOffset = 14;
				// The bee's auxiliary sprites are offset from their stored rest rotations by 20,
				// 15 and 10 degrees, inward on the left and outward on the right.
				auxSpr1L.rotation = auxSpr1LRot - 20;
				auxSpr2L.rotation = auxSpr2LRot - 15;
				auxSpr3L.rotation = auxSpr3LRot - 10;
				auxSpr1R.rotation = auxSpr1RRot + 20;
				auxSpr2R.rotation = auxSpr2RRot + 15;
				auxSpr3R.rotation = auxSpr3RRot + 10;
				break;
			case GamePlay.costumeTypes.partyMoon:
				partyWhistleGloating = false;

				mouthHolderChild.scale = 1;
				mouth.isVisible = false;
				// mouthDefaultScale is changed only after it was already used for the mouth scale
				// above, so this run sets mouthHolder.scale to 0.6 directly. The whistle sprite
				// gets the inverse scale, 1 / 0.6 ≈ 1.67, and its position is taken from
				// auxSpr4L's texture size.
				whistleMouthOrigScale = mouthHolderChild.scale;
				mouthDefaultScale = 0.6f;
				mouthHolder.scale = mouthDefaultScale;

				partyWhistleActive = true;
				mouthHolderChild.isVisible = true;
				mouthHolderChild.x = 0;
				mouthHolderChild.y = 0;
				whistleMouthOrigPos = mouthHolderChild.GetPosition();
				auxSpr1L.SetElementByName("pWhistle1");
				auxSpr1L.x = auxSpr4L.textureRect.width * 0.1f;
				auxSpr1L.y = auxSpr4L.textureRect.height * 0.02f;
				auxSpr1L.scale = 1 / mouthHolder.scale;
				whistleOrigScale = auxSpr1L.scale;
				auxSpr1L.rotation = -2;
				
				hatHolderChild.rotation = 0;
				hatHolderChild.y = myRadius * 1.35f;
				hatHolder.rotation = RXRandom.Float(10) - 5;
				
				glassesHolder.rotation = 0;
				glassesHolder.scale = 1;
				glasses.rotation = 0;
				glasses.scale = 1;
				glassesLArm.scaleY = 1.0f;	glassesRArm.scaleX = 10.52f;
				glassesLArm.rotation = -89;
				glassesLArm.scaleX = 10.41f;
				glassesRArm.rotation = -glassesLArm.rotation;
				glassesRArm.scaleX = glassesLArm.scaleX;
				glassesHolder.x = nose.x;
				glassesHolder.y = (nose.y + leftEye.y) * 0.53f;
				glassesHolder.isVisible = glassesLArm.isVisible = glassesRArm.isVisible = true;
				glasses.SetPosition(glassesHolder.GetPosition());
				glasses.isVisible = false;
				
				auxSpr4R.isVisible = true;
				// The confetti-like sprites get random rotations in 40-degree windows: auxSpr2L
				// between -115 and -75, auxSpr2R between 80 and 120, auxSpr3L between -80 and -40,
				// and auxSpr3R between 20 and 60.
				auxSpr2L.rotation = -80-35+RXRandom.Float(40);
				auxSpr2R.rotation = 80+RXRandom.Float(40);
				auxSpr3L.rotation = -80+RXRandom.Float(40);
				auxSpr3R.rotation = 20+RXRandom.Float(40);
				break;
			case GamePlay.costumeTypes.cactus:
				hatHolderChild.y = myRadius * 0.96f;
				// The cactus hat tilts more than the others, roughly ±8 degrees. The faint
				// auxSpr4L is placed at the same height as the hat.
				hatHolder.rotation = RXRandom.Float(16) - 8f;
				leftSpawnCrater.element = 	rightSpawnCrater.element = atlM.GetElementWithName("spawnFur1");
				auxSpr4R.y 		=	myRadius * -0.77f;
				faceHolderYOffset = 9;
				leftEar.rotation = -earDefaultRotation;
				rightEar.rotation = earDefaultRotation;
				auxSpr4L.scale = 1.2f;
				auxSpr4L.alpha = 0.085f;
				auxSpr4L.y = hatHolderChild.y;
				break;
			default: break;
		}

		// This is recorded after the switch so it captures each costume's hat height. Cases that
		// do not set hatHolderChild.y record whatever value it already held.
		hatHolderChildDefY = hatHolderChild.y;

		// The face is shifted up by the offset reset to 0 at the top; saturn, alien, bee and
		// cactus raise it by 10, 30, 14 and 9.
		faceholderNormalPos.y = faceHolderYOffset;
		faceHolder.SetPosition(faceholderNormalPos);
		shouldSortByZ = true;
		faceHolder.shouldSortByZ = true;
		// The glasses update flag is only ever switched on here, never cleared.
		if(glassesOn){
			updateGlassesActive = true;
		}
	}

}
