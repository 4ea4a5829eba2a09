/*
 * Builds, re-arranges and restores the moon enemy's sprite tree. AdditionalInit resets the moon's
 * state, works out the ten scoring lines from the vertical limits, loads the atlas frames, and
 * only then calls AddSprites, because the mouth sprite is made from mouthSpriteFrames[0]. After
 * that it calls InitFace and registers UpdateMoon. The Put/Take helpers move the moustache and ear
 * holders between faceHolder and the moon's own container. Their flags make a second call to
 * either direction do nothing. SetVisibilityForCostumeParts turns the costume flags into sprite
 * visibility, and ReleaseSnapshot puts the moon back the way it was before a score-share pose.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class EnemyMoon:EnemyBase {
	
	/// <summary>
	/// Undoes the score-share pose: it closes the eyes, switches back to origCostume and moves back
	/// to preScoreSharePos. It then hides again the parts lost during play. These hides come after
	/// ChangeCostume so they are the last visibility values set here.
	/// </summary>
	public void ReleaseSnapshot(){
		CloseEyes();
		ChangeCostume(origCostume);
		SetPosition(preScoreSharePos);
		// Lost parts are hidden again only while the costume is still zCostume and has not changed
		// since game over. For saturn, both halves of the planet ring go along with the hat.
		if(costumeType==zCostume && !costumeChangedSinceGameOver){
			if(zHatKnockedOff){
				hatHolder.isVisible= false;
				if(zCostume==GamePlay.costumeTypes.saturn){
					planetRingFront.isVisible= false;
					planetRingBack.isVisible= false;
				}
			}
			if(zGlassesknockedOff){
				glasses.isVisible= false;
				glassesHolder.isVisible= false;
			}
		}
		// Each daisy petal takes its saved visibility. Slots that were never changed stay true, as
		// AdditionalInit set them.
		if(origCostume==GamePlay.costumeTypes.daisy && !costumeChangedSinceGameOver){
			for(int i=0; i<totalPetals; i++){
				petalArray[i].isVisible= petalVisibilities[i];
			}
		}
		// With the party whistle off, the plain mouth comes back. The holder scale is 0.4 with
		// hi-res sprites and 0.8 otherwise.
		if(costumeType==GamePlay.costumeTypes.partyMoon && !zPartyWhistleOn){
			mouthHolderChild.isVisible= false;
			mouth.isVisible= true;
			if(hiresSpritesOn){
				mouthHolder.scale= 0.4f;
			}else{
				mouthHolder.scale= 0.8f;
			}
		}	
	}
	
	protected override void AdditionalInit(){
		EnemyGraveyard= new List<EnemyRed>();
		beatanimBacklog= new List<float>();
		songAnimTypeBacklog= new List<int>();
		costumeType= GamePlay.costumeTypes.noCostume;
		hiresSpritesOn= false;
		moonBaseType= "moon";	
		mouthDefaultScale= 1f;
		largeMoonBase= null;
		
		pointToLookAt= new Vector2(0f, 0f);
		
		changingExpression= false;
		
		spawnPoint= new Vector2(0f, 0f);
		spawnAnim= new FAtlasElement[28];
		
		// The petal count is fixed at 22, and petalVisibilities is sized to match with every entry
		// starting visible.
		totalPetals= 22;
		petalVisibilities= new bool[totalPetals];
		for(int i=0; i<totalPetals; i++){
			petalVisibilities[i]= true;
		}
		
		// Divides the usable height (the span between the limits less one diameter) into 32.5
		// units: the nine bands below add up to 1+1.5+...+5 = 27 units, and the 10-point band above
		// the top line takes the remaining 5.5, so it ends one radius below upperLimit, about where
		// the moon's centre turns back.
		scoreCalcFactor= (upperLimit -lowerLimit-myRadius*2f)/32.5f;
		
		// bottomLine is the lowest position the moon's centre can have, one radius above
		// lowerLimit. Every scoring line is offset from it.
		float bottomLine= lowerLimit+myRadius;
		float bandWidth= 0.5f;
		scoringLines[0]= 0f;
		// Each band is half a unit wider than the one below it. With scoreCalcFactor 10, the lines
		// sit at 0, 10, 25, 45 and so on, up to 270 for line 9, before the bottom offset is added.
		for(int i=1; i<10; i++){
			bandWidth+=0.5f;
			scoringLines[i]= scoreCalcFactor*bandWidth + scoringLines[i-1];
		}
		for(int i=0; i<10; i++){
			scoringLines[i]+= bottomLine;
		}
		
		tenPointLineY= scoringLines[9] + myRadius;
		
		defaultOpenEyeScale= 0.8f;
		defaultClosedEyeScale= 0.9f;
		// Screen size and the music and sound settings are read from the shared GamePlay once,
		// here.
		sharedGamePlay= GamePlay.sharedGamePlay;
		sWidth= sharedGamePlay.screenWidth;
		sHeight= sharedGamePlay.screenHeight;
		songON= sharedGamePlay.musicOn;
		sfxON= sharedGamePlay.sfxON;
		spawnCraterHidden= false;
		
		FAtlasManager fA= Futile.atlasManager;
		blankSprite= fA.GetElementWithName("generalBlankSprite");
		
		// The frames are laid out as follows. Slots 0 to 6 hold AL01_MF01 to MF07, slots 7 to 13
		// hold the AL02 set, and slots 14 to 28 hold the named expression mouths.
		mouthSpriteFrames= new FAtlasElement[29];
		string headFileName;
		for(int i=0; i<7; i++){
			headFileName= "AL01_MF0"+(i+1);
			mouthSpriteFrames[i]= fA.GetElementWithName(headFileName);
			
			headFileName= "AL02_MF0"+(i+1);
			mouthSpriteFrames[i+7]= fA.GetElementWithName(headFileName);
		}
		mouthSpriteFrames[14]= fA.GetElementWithName("gritTeethMouth");
		mouthSpriteFrames[15]= fA.GetElementWithName("gritTeethMouth2");
		mouthSpriteFrames[16]= fA.GetElementWithName("victoryMouth1");
		mouthSpriteFrames[17]= fA.GetElementWithName("victoryMouth2");
		mouthSpriteFrames[18]= fA.GetElementWithName("victoryMouth3");
		mouthSpriteFrames[19]= fA.GetElementWithName("smallerGrin");
		mouthSpriteFrames[20]= fA.GetElementWithName("altGrinMouth");
		mouthSpriteFrames[21]= fA.GetElementWithName("bigGrinMouth");
		mouthSpriteFrames[22]= fA.GetElementWithName("biteLipMouth1");
		mouthSpriteFrames[23]= fA.GetElementWithName("biteLipMouth2");
		mouthSpriteFrames[24]= fA.GetElementWithName("biteLipMouth3");
		mouthSpriteFrames[25]= fA.GetElementWithName("laughMouth");
		mouthSpriteFrames[26]= fA.GetElementWithName("oohMouth");
		mouthSpriteFrames[27]= fA.GetElementWithName("oohMouthb");
		mouthSpriteFrames[28]= fA.GetElementWithName("razzMouth");
		
		weirdDreamSpriteFrames= new FAtlasElement[10];
		weirdDreamSpriteFrames[0]= fA.GetElementWithName("AL01_MF01Hires");
		weirdDreamSpriteFrames[1]= fA.GetElementWithName("w1");
		weirdDreamSpriteFrames[2]= fA.GetElementWithName("w2");
		weirdDreamSpriteFrames[3]= fA.GetElementWithName("or1");
		weirdDreamSpriteFrames[4]= fA.GetElementWithName("ar1");
		weirdDreamSpriteFrames[5]= fA.GetElementWithName("ah1");
		weirdDreamSpriteFrames[6]= fA.GetElementWithName("t1");
		weirdDreamSpriteFrames[7]= fA.GetElementWithName("e1");
		weirdDreamSpriteFrames[8]= fA.GetElementWithName("re1");
		weirdDreamSpriteFrames[9]= fA.GetElementWithName("e2");
	
		// Each pass fills one frame of each lid set. moonLid0 to 2 go to slots 0 to 2, batLid to
		// slots 3 to 5, and onionLid to slots 6 to 8.
		lidFrames= new FAtlasElement[10];
		for(int i=0; i<3; i++){
			lidFrames[i]= fA.GetElementWithName("moonLid"+i);
			lidFrames[i+3]= fA.GetElementWithName("batLid"+i);
			lidFrames[i+6]= fA.GetElementWithName("onionLid"+i);
		}
		
		// The loop index is offset by one, so the names run pWhistle1 to pWhistle5.
		partyWhistleFrames= new FAtlasElement[5];
		for(int i=0; i<5; i++){
			partyWhistleFrames[i]= fA.GetElementWithName("pWhistle"+(i+1));
		}
		beeWingDownFrame= fA.GetElementWithName("beeWingDown");
		beeWingUpFrame=fA.GetElementWithName("beeWingUp");
		beeWingBlurFrame=fA.GetElementWithName("beeWingBlurred");
		
		// The order matters. The frames above and defaultClosedEyeScale must exist before
		// AddSprites reads them, and UpdateMoon is registered only once the sprites are in place.
		AddSprites();
		
		InitFace();
		
		ListenForUpdate(UpdateMoon);
		
	}
	
	/// <summary>
	/// Creates every sprite, container, particle system and tween config used by the moon. sortZ
	/// values order siblings within the same parent. On the moon's own container this runs from
	/// glow 0 and base 2 up through ears 5, craters 6, hat 7, face 8 and glasses 12.
	/// </summary>
	void AddSprites(){
		sproutLeft= null;
		sproutCenter= null;
		sproutRight= null;
		
		largeMoonBase= new FSprite("moonBaseHires");
		largeMoonBase.sortZ= 3;
		
		eyeballCenter= new Vector2(0f,0f);
		
		defaultPupilScale= 0.7f;
		eyeballColor= colWhite;
		
		// The glow is drawn additively at twice its size and 60% alpha, on the lowest sortZ so it
		// sits behind the base.
		moonGlow= new FSprite("newMoonGlow");
		moonGlow.scale= 2f;
		moonGlow.alpha= 0.6f;
		moonGlow.shader= FShader.AdditiveColor;
		moonGlow.sortZ= 0;
		AddChild(moonGlow);
		
		moonBase= new FSprite("moonBase");
		moonBase.sortZ= 2;
		AddChild(moonBase);
		
		leftSpawnCrater= new FSprite("spawn1");
		leftSpawnCrater.sortZ= 6;
		AddChild(leftSpawnCrater);
		// Both craters use the same texture; the right one is mirrored with flipX.
		rightSpawnCrater= new FSprite("spawn1");
		rightSpawnCrater.flipX= true;
		rightSpawnCrater.sortZ= 6;
		AddChild(rightSpawnCrater);
		
		hatHolder= new FContainer();
		hatHolderChild= new FContainer();
		hatHolder.sortZ= 7;
		AddChild(hatHolder);
		hatHolder.AddChild(hatHolderChild);
		
		moonHat= new FSprite("vHat");
		hatHolderChild.AddChild(moonHat);
		
		faceHolder= new FContainer();
		faceHolder.sortZ= 8;
		AddChild(faceHolder);
		
		mouthHolder= new FContainer();
		mouthHolder.sortZ= 16;
		faceHolder.AddChild(mouthHolder);
		mouth= new FSprite(mouthSpriteFrames[0]);
		mouthHolder.AddChild(mouth);
		
		browsHolder= new FContainer();
		leftLidHolder= new FContainer();
		rightLidHolder= new FContainer();
		faceHolder.AddChild(browsHolder);
		faceHolder.AddChild(leftLidHolder);
		
		faceHolder.AddChild(rightLidHolder);
		
		browsHolder.sortZ= 10;
		leftLidHolder.sortZ= 10;
		rightLidHolder.sortZ= 10;
		nose= new FSprite("moonNose");
		noseSize= new Vector2(nose.width, nose.height);
		faceHolder.AddChild(nose);
		nose.sortZ= 2;
		
		// Both eyes use the leftEyeShadow texture. The right container is flipped, so everything
		// inside it mirrors.
		leftEye= new FContainer();
		rightEye= new FContainer();
		leftEyeShadow= new FSprite("leftEyeShadow");
		rightEyeShadow= new FSprite("leftEyeShadow");
		rightEye.flipX= true;
		leftEye.AddChild(leftEyeShadow);
		rightEye.AddChild(rightEyeShadow);
		
		faceHolder.AddChild(leftEye);
		faceHolder.AddChild(rightEye);
		leftEye.sortZ= 4;
		rightEye.sortZ= 4;
		// The left eye sits at (-0.4r, -0.067r) and the right eye mirrors x. With myRadius 60 that
		// gives (-24, -4.02) and (24, -4.02). Both start points are stored.
		leftEye.SetPosition(myRadius*-0.4f, myRadius*-0.067f);
		leftEyeOrigPos= leftEye.GetPosition();
		rightEye.SetPosition(-1* leftEye.x, leftEye.y);
		rightEyeOrigPos= rightEye.GetPosition();
		
		leftEyeball= new FContainerSprite("eyeball");
		// The eyeball is raised by 11.5% of the shadow texture's height, and the right eyeball
		// copies this offset.
		leftEyeball.y= 0.115f* leftEyeShadow.textureRect.height;
		leftEye.AddChild(leftEyeball);
		eyeballCenter= new Vector2(0,0);
		
		rightEyeball= new FContainerSprite("eyeball");
		rightEyeball.y= leftEyeball.y;
		rightEye.AddChild(rightEyeball);
		
		// eyeRadius is half the eyeball texture width, and pupilRangeLimit below is half of that.
		// For a 40-wide eyeball these are 20 and 10.
		eyeRadius= leftEyeball.AccessContainerSprite().textureRect.width* 0.5f;
		
		leftPupil= new FSprite("pupilHires");
		leftEyeball.AddChild(leftPupil);
		rightPupil= new FSprite("pupilHires");
		rightEyeball.AddChild(rightPupil);
		
		leftBrowHolder= new FContainer();
		leftBrow= new FSprite("leftBrow3");
		leftBrowHolder.AddChild(leftBrow);
		browsHolder.AddChild(leftBrowHolder);
		rightBrow= new FSprite("leftBrow3");
		rightBrowHolder= new FContainer();
		rightBrowHolder.AddChild(rightBrow);
		browsHolder.AddChild(rightBrowHolder);
		
		// The costume brows share each brow holder with the normal brow. Flipping rightBrowHolder
		// mirrors both of its sprites.
		leftCostumeBrow= new FSprite("vBrow");
		leftBrowHolder.AddChild(leftCostumeBrow);
		rightCostumeBrow= new FSprite("vBrow");
		rightBrowHolder.AddChild(rightCostumeBrow);
		rightBrowHolder.flipX= true;
		
		// Inside faceHolder the moustache holders sit at 17 (right, mirrored) and 19 (left), both
		// above the mouth at 16. The flag is set to true because they start there, and the
		// Put/Take helpers depend on it.
		rightMoHolder= new FContainer(); 
		rightMoHolder.sortZ= 17;
		rightMoHolder.flipX= true;
		faceHolder.AddChild(rightMoHolder);
		leftMoHolder= new FContainer();
		leftMoHolder.sortZ= 19;
		faceHolder.AddChild(leftMoHolder);
		moIsChildOfFaceHolder= true;
		leftMo= new FSprite("vMo");
		leftMoHolder.AddChild(leftMo);
		rightMo= new FSprite("vMo");
		rightMoHolder.AddChild(rightMo);
		
		// The ears start on the moon's own container at sortZ 5. earsAreChildOfFaceHolder has to
		// read false while they are here, or TakeEarsOutOfFaceHolder will do nothing.
		leftEar= new FSprite("newCatEar");
		leftEar.sortZ= 5;
		leftEar.SetPosition(0,0);
		AddChild(leftEar);
		rightEar= new FSprite("newCatEar");
		rightEar.sortZ= 5;
		rightEar.flipX= true;
		rightEar.SetPosition(0,0);
		AddChild(rightEar);
		
		noseDivider= new FSprite("noseLine");
		noseDivider.sortZ= 0;
		noseDivider.anchorY= 1f;
		faceHolder.AddChild(noseDivider);
		
		beardHolder= new FContainer();
		beardHolder.sortZ= 15;
		beardHolderChild= new FContainer();
		beardHolder.AddChild(beardHolderChild);
		beard= new FSprite("kingBeard");
		beardHolderChild.AddChild(beard);
		faceHolder.AddChild(beardHolder);
		
		// The glasses and their arms go on the moon's own container rather than glassesHolder. An
		// arm anchorX of -0.01 puts each arm's pivot just past its left edge.
		glassesHolder= new FContainer();
		glasses= new FSprite("coolGlassesGood");
		glasses.sortZ= 12;
		AddChild(glasses);
		glassesLArm= new FSprite ("coolGlassesArm");
		glassesRArm= new FSprite ("coolGlassesArm");
		glassesLArm.anchorX= -0.01f;
		glassesRArm.anchorX= -0.01f;
		glassesRArm.flipX= true;
		AddChild (glassesLArm);
		AddChild (glassesRArm);
		
		faceHolder.AddChild(glassesHolder);
		glassesHolder.sortZ= 10;
		
		// Two copies of the same hair sit at sortZ 4 and 9. The higher one starts fully
		// transparent.
		hairLowerZ= new FSprite("hildaHair");
		hairLowerZ.sortZ= 4;
		AddChild(hairLowerZ);
		hairHigherZ= new FSprite("hildaHair");
		hairHigherZ.sortZ= 9;
		hairHigherZ.alpha= 0;
		AddChild(hairHigherZ);
		coolhairs= new CoolHair();
		coolhairs.sortZ= 4;
		coolhairs.y= myRadius* 0.625f;
		
		// An anchorY of -0.35 puts the lid's pivot below the sprite. The right lid copies this
		// anchor and is mirrored.
		leftLid= new FSprite("moonLid0");
		leftLid.anchorY=-0.35f;
		lidSpriteDefaultY= leftLid.height* -0.9f;
		leftLidHolder.AddChild(leftLid);
		
		rightLid= new FSprite("moonLid0");
		rightLid.anchorY= leftLid.anchorY;
		rightLid.flipX= true;
		rightLidHolder.AddChild(rightLid);
		
		leftBlush= new FSprite("blush");
		leftBlush.sortZ= 15;
		faceHolder.AddChild(leftBlush);
		rightBlush= new FSprite("blush");
		rightBlush.flipX= true;
		rightBlush.sortZ= 15;
		faceHolder.AddChild(rightBlush);
		
		// The particle sizes scale with hdScale; at hdScale 2 they start at 1.6 and end at 1.0.
		// The system holds at most 30 particles.
		hitParticle= new FParticleDefinition("expLine2-2");
		float hdFactor= sharedGamePlay.hdScale;
		hitParticle.startScale= 0.8f* hdFactor;
		hitParticle.endScale= 0.5f* hdFactor;
		hitParticle.startColor= new Color(1f,1f,1f, 0.75f);
		hitParticle.endColor= new Color(0.75f,0.8f,1f, 0f);
		hitParticle.emitAngleVar= 0f;
		hitParticle.emitAngle= 15f;
		hitParticle.speed= 600f;
		hitParticle.speedVar= 30f;
		hitParticle.lifetime= 0.3f;
		hitParticle.lifeVar= 0.05f;
		hitParticle.dampeningPercent= 15f;
		hitParticle.orientToStartAngle= true;
		
		hitParticles= new FParticleSystem(30);
		hitParticles.y= 8f;
		hitParticles.shader= FShader.Additive;
		hitParticles.sortZ= 0;
		AddChild(hitParticles);
		
		angryFlames= new AngerFlames();
		
		pupilRangeLimit= eyeRadius* 0.5f;
		
		// These tween configs are built once and reused. The expression ones all carry
		// expressionTweenID, so they share one id.
		moveToZeroZero= new GoTweenConfig()
			.fPositionX(0, false)
			.fPositionY(0, false);
			
		scaleYToOne= new GoTweenConfig()
			.fScaleY(1.0f, false);
		
		zeroYPos= new GoTweenConfig()
			.fPositionY(0, false);
		
		fadeToZero= new GoTweenConfig()
			.fAlpha(0, false)
			.setId(expressionTweenID);
		fadeHairIn= new GoTweenConfig()
			.fAlpha(1, false)
			.setId(expressionTweenID);
			
		fadeHairOut= new GoTweenConfig()
			.fAlpha(0, false)
			.setId(expressionTweenID);
		
		// Closing an eye goes in three steps. It squashes to 0.8 by 0.2, overshoots to 1.1 by 0.6,
		// then settles at defaultClosedEyeScale, which is read at this point.
		closeEyeScalePt1= new GoTweenConfig()
			.fScaleX(0.8f, false)
			.fScaleY(0.2f, false)
			.setId(expressionTweenID);
			
		closeEyeScalePt2= new GoTweenConfig()
			.fScaleX(1.1f, false)
			.fScaleY(0.6f, false)
			.setId(expressionTweenID);
			
		closeEyeScalePt3= new GoTweenConfig()
			.fScaleX(defaultClosedEyeScale, false)
			.fScaleY(defaultClosedEyeScale, false)
			.setId(expressionTweenID);
		
	}
	
	/// <summary>
	/// The moustache holders also stay visible for wings and the bee costume, not only for a
	/// moustache. For saturn, the hat settings above are overridden to hidden.
	/// </summary>
	void SetVisibilityForCostumeParts(){
		leftEar.isVisible= earsOn;
		rightEar.isVisible= earsOn;
		
		leftCostumeBrow.isVisible= costumeBrowsOn;
		rightCostumeBrow.isVisible= costumeBrowsOn;
		
		hairLowerZ.isVisible= hairOn;
		hairHigherZ.isVisible= hairOn;
		hairHigherZ.alpha= 0;
		
		if(wingsOn || moustacheOn || costumeType== GamePlay.costumeTypes.bee){
			leftMoHolder.isVisible= true;
			rightMoHolder.isVisible= true;
		}else{
			leftMoHolder.isVisible= false;
			rightMoHolder.isVisible= false;
		}
		
		noseDivider.isVisible= noseDividerOn;
		
		glassesHolder.isVisible= glassesOn;
		glasses.isVisible= glassesOn;
		glassesLArm.isVisible= glassesOn;
		glassesRArm.isVisible= glassesOn;
		
		hatHolder.isVisible= hatOn;	
		moonHat.isVisible= hatOn;
		if(costumeType== GamePlay.costumeTypes.saturn){
			hatHolder.isVisible= false;
			moonHat.isVisible= false;
		}
		
		beardHolder.isVisible= beardOn;
		beard.isVisible= beardOn;
	}
	
	/// <summary>
	/// The flag guard makes repeat calls do nothing. The restored sortZ values of 19 and 17 match
	/// the ones AddSprites sets.
	/// </summary>
	void PutMoInFaceHolder(){
		if(moIsChildOfFaceHolder){
			return;
		}
		
		RemoveChild(leftMoHolder);
		RemoveChild(rightMoHolder);
		leftMoHolder.sortZ= 19;
		rightMoHolder.sortZ= 17;
		faceHolder.AddChild(leftMoHolder);
		faceHolder.AddChild(rightMoHolder);
		
		moIsChildOfFaceHolder= true;
	}
	
	/// <summary>
	/// Moves the moustache holders onto the moon's own container. For bee they go to sortZ 3, just
	/// above moonBase at 2; otherwise they go to 1, between the glow at 0 and moonBase.
	/// </summary>
	void TakeMoOutOfFaceHolder(){
		if(!moIsChildOfFaceHolder){
			return;
		}
		
		faceHolder.RemoveChild(leftMoHolder);
		faceHolder.RemoveChild(rightMoHolder);
		AddChild(leftMoHolder);
		AddChild(rightMoHolder);
		
		if(costumeType== GamePlay.costumeTypes.bee){
			leftMoHolder.sortZ= 3;
			rightMoHolder.sortZ= 3;
		}else{
			leftMoHolder.sortZ= 1;
			rightMoHolder.sortZ= 1;
		}

		moIsChildOfFaceHolder= false;
	}
	
	/// <summary>
	/// Inside faceHolder the ears drop to sortZ 1, below the nose at 2 and the eyes at 4.
	/// </summary>
	void PutEarsInFaceHolder(){
		if(earsAreChildOfFaceHolder){
			return;
		}
		
		RemoveChild(leftEar);
		RemoveChild(rightEar);
		
		faceHolder.AddChild(leftEar);
		faceHolder.AddChild(rightEar);
		leftEar.sortZ= 1;
		rightEar.sortZ= 1;
		earsAreChildOfFaceHolder= true;
	}
	
	/// <summary>
	/// Returns the ears to the moon's own container at sortZ 5, above moonBase and below the hat at
	/// 7.
	/// </summary>
	void TakeEarsOutOfFaceHolder(){
		if(!earsAreChildOfFaceHolder){
			return;
		}
		
		faceHolder.RemoveChild(leftEar);
		faceHolder.RemoveChild(rightEar);
		AddChild(leftEar);
		AddChild(rightEar);
		leftEar.sortZ= 5;
		rightEar.sortZ= 5;
		
		earsAreChildOfFaceHolder= false;
	}
	
	/// <summary>
	/// Each aux sprite that exists is detached and then nulled, so calling this again does nothing
	/// more.
	/// </summary>
	void RemoveAuxSprs(){
		if(auxSpr1L!=null){
			auxSpr1L.RemoveFromContainer();
			auxSpr1L= null;
		}
		if(auxSpr1R!=null){
			auxSpr1R.RemoveFromContainer();
			auxSpr1R= null;
		}
		
		if(auxSpr2L!=null){
			auxSpr2L.RemoveFromContainer();
			auxSpr2L= null;
		}
		if(auxSpr2R!=null){
			auxSpr2R.RemoveFromContainer();
			auxSpr2R= null;
		}
		
		if(auxSpr3L!=null){
			auxSpr3L.RemoveFromContainer();
			auxSpr3L= null;
		}
		if(auxSpr3R!=null){
			auxSpr3R.RemoveFromContainer();
			auxSpr3R= null;
		}
		
		if(auxSpr4L!=null){
			auxSpr4L.RemoveFromContainer();
			auxSpr4L= null;
		}
		if(auxSpr4R!=null){
			auxSpr4R.RemoveFromContainer();
			auxSpr4R= null;
		}
		
		// mouthHolderChild is detached only if it still has a container, but it is nulled in
		// either case.
		if(mouthHolderChild!=null){
			if(mouthHolderChild.container!=null){
				mouthHolderChild.RemoveFromContainer();
			}
			mouthHolderChild= null;
		}
	}
	
}
