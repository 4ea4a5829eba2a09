/*
 * Builds the preview sprite of a moon in one costume as a Futile container, lets callers dim or
 * brighten it, and animates its reveal. The constructor stores the costume type and runs
 * AddSprites. AddSprites has two switches: the first picks the atlas elements for the body, eyes
 * and nose, and the second adds that costume's extra parts. Eyes, nose, mouth, brows, moustache
 * and beard go into a nested face container, so one scale or offset moves them together. The
 * brightness setter reads each sprite's baseColor and writes a scaled color, and RevealCostume
 * sets it partway through a scale bounce.
 */
using System.Collections.Generic;
using UnityEngine;

public class CostumePreview : FContainer
{
	
	/// <summary>
	/// Base length unit for the whole layout. Most positions are fractions of it, so 0.4f gives an
	/// eye x of 15 and -0.533f gives a mouth y of about -19.99.
	/// </summary>
	protected float myRadius = 37.5f;
	/// <summary>
	/// Grey level given to the king and pirate beards. It is copied into the beard's baseColor so
	/// the brightness setter scales from this grey rather than from white.
	/// </summary>
	protected float beardDefaultBrightness;

	/// <summary>
	/// Chosen once in the constructor. Both switches in AddSprites and the early exits for
	/// randomCostume in the brightness setter and the indicator methods all branch on it.
	/// </summary>
	GamePlay.costumeTypes thisCostume;
	
	FSprite moonBase;
	FSprite mouth;
	FSprite nose;
	FSprite leftEye, rightEye;
	FSprite beard;
	FSprite leftMo, rightMo, leftWing, rightWing;
	FSprite moonHat;
	
	/// <summary>
	/// Holds the face features so costumes can shrink, enlarge or shift the whole face in one step.
	/// The brightness setter walks it separately, because it is an FContainer and is skipped by the
	/// check for an exact FSprite type.
	/// </summary>
	FContainer faceHolder;
	
	FSprite leftSpawnCrater, rightSpawnCrater, leftEar, rightEar;
	FSprite hair, noseDivider;
	
	FSprite leftBrow, rightBrow;
	
	/// <summary>
	/// Highlight drawn behind the moon (sortZ -10). Its tag of 99 keeps the brightness setter from
	/// recoloring it, because ActivateNewIndicator sets its color and alpha itself.
	/// </summary>
	FSprite newIndicator;
	
	/// <summary>
	/// Last value given to brightness. ActivateNewIndicator also reads it to derive the indicator's
	/// alpha.
	/// </summary>
	float _brightness;
	
	public CostumePreview(GamePlay.costumeTypes cType)
	{
		thisCostume = cType;
		// All sprites are built here, so every field a costume uses is set before any other member
		// can run.
		AddSprites();
	}
	
	public float brightness
	{
		get
		{
			return _brightness;
		}
		// Recolors by multiplying each sprite's baseColor channels by the new value, so repeated
		// calls never compound. For example, a baseColor of (0.9, 0.824, 1.0) at brightness 0.5
		// becomes (0.45, 0.412, 0.5).
		set
		{
			_brightness = value;
			// The random preview has only the question-mark sprite and no faceHolder, so it is set
			// to a plain grey and the method stops before the face loop would touch the null
			// container.
			if(thisCostume == GamePlay.costumeTypes.randomCostume)
			{
				moonBase.color = new Color(_brightness,_brightness,_brightness);
				return;
			}
			
			Color col;
			
			List<FNode> myKids = GetAllChildren();
			FSprite thisSprite;
			int numKids = myKids.Count;
			for(int a = 0; a<numKids; a++)
			{
				// The exact type comparison skips faceHolder and any FSprite subclass, so such
				// nodes are left uncolored by this loop.
				if(myKids[a].GetType() == typeof(FSprite))
				{
					thisSprite = (FSprite)myKids[a];
					// Tag 99 marks newIndicator, whose color is managed by ActivateNewIndicator.
					if(thisSprite.tag != 99)
					{
						col = new Color(thisSprite.baseColor.r * _brightness,thisSprite.baseColor.g * _brightness,thisSprite.baseColor.b * _brightness);
						thisSprite.color = col;
					}
				}
			}

			// faceHolder is a nested container, so its sprites are not part of the first list.
			// Without this second pass the eyes, nose, mouth, eyepatch and brows would keep their
			// old color.
			List<FNode> myKidsFace = faceHolder.GetAllChildren();
			int numKidsFace = myKidsFace.Count;
			for(int a = 0; a<numKidsFace; a++)
			{
				if(myKidsFace[a].GetType() == typeof(FSprite))
				{
					thisSprite = (FSprite)myKidsFace[a];
					col = new Color(thisSprite.baseColor.r * _brightness,thisSprite.baseColor.g * _brightness,thisSprite.baseColor.b * _brightness);
					thisSprite.color = col;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Builds the sprites for thisCostume. It chooses the base art, lays out the shared face, adds
	/// the costume extras, then attaches everything and sorts by sortZ. Parts kept in fields are
	/// attached after the second switch through null checks. Parts held only in locals are attached
	/// inside their case.
	/// </summary>
	protected void AddSprites()
	{
	
		if(thisCostume == GamePlay.costumeTypes.randomCostume)
		{
			// The random choice shows only a question-mark sprite. newIndicator, faceHolder and
			// all face sprites stay null, which is why other members return early for this
			// costume.
			moonBase = new FSprite("qMark2");
			AddChild(moonBase);
			tag = -1;
			return;
		}
		
		leftSpawnCrater = null;
		rightSpawnCrater = null;
		
		FAtlasElement moonBaseEl;
		FAtlasElement eyeEl;
		FAtlasElement noseEl;
		
		FAtlasManager fam = Futile.atlasManager;
	
		// Created before the costume switch so it exists for every costume except the random one.
		newIndicator = new FSprite("buttonFlareBigger");
		newIndicator.tag = 99;
		newIndicator.color = GamePlay.colBlueTextBase;
		newIndicator.isVisible = false;
		newIndicator.sortZ = -10;
		AddChild(newIndicator);
		
		// Chooses the body, closed-eye and nose atlas elements. Octopus, alien, bee and cactus use
		// a blank nose element, so the nose sprite is still created but shows the blank art. Only
		// cat and the default branch create spawn craters.
		switch(thisCostume)
		{
			case GamePlay.costumeTypes.cat:
				noseEl = fam.GetElementWithName("catNose");
				moonBaseEl = fam.GetElementWithName("moonBase");
				eyeEl = fam.GetElementWithName("moonEyeClosed");
				leftSpawnCrater = new FSprite("spawn1");
				// The right crater reuses the left one's atlas element and is mirrored with flipX.
				// Most paired parts below use the same pattern.
				rightSpawnCrater = new FSprite(leftSpawnCrater.element);
				rightSpawnCrater.flipX = true;
			break;
			
			case GamePlay.costumeTypes.wolf:
				moonBaseEl = fam.GetElementWithName("wolfBase");
				eyeEl = fam.GetElementWithName("wolfEyeClosed");
				noseEl = fam.GetElementWithName("wolfNose");
			break;
			
			case GamePlay.costumeTypes.bat:
				moonBaseEl = fam.GetElementWithName("batBase");
				eyeEl = fam.GetElementWithName("batEyeClosed");
				noseEl = fam.GetElementWithName("batNose");
			break;
			
			case GamePlay.costumeTypes.monster:
				moonBaseEl = fam.GetElementWithName("monsterbase");
				eyeEl = fam.GetElementWithName("monsterEyeClosed");
				noseEl = fam.GetElementWithName("monsterNose");
			break;
			
			case GamePlay.costumeTypes.onion:
				moonBaseEl = fam.GetElementWithName("onionBase");
				eyeEl = fam.GetElementWithName("onionEyeClosed");
				noseEl = fam.GetElementWithName("onionNose");
			break;
			
			case GamePlay.costumeTypes.octopus:
				moonBaseEl = fam.GetElementWithName("octopusBase");
				eyeEl = fam.GetElementWithName("octoEyeClosed");
				noseEl = fam.GetElementWithName("generalBlankSprite");
			break;
			
			case GamePlay.costumeTypes.saturn:
				moonBaseEl = fam.GetElementWithName("saturnBase");
				eyeEl = fam.GetElementWithName("saturnEyeClosed");
				noseEl = fam.GetElementWithName("saturnNose");
			break;
			
			case GamePlay.costumeTypes.alien:
				moonBaseEl = fam.GetElementWithName("alienBase");
				eyeEl = fam.GetElementWithName("alienEyeClosed");
				noseEl = fam.GetElementWithName("generalBlankSprite");
			break;
			
			case GamePlay.costumeTypes.daisy:
				moonBaseEl = fam.GetElementWithName("daisyBase");
				eyeEl = fam.GetElementWithName("daisyEyeClosed");
				noseEl = fam.GetElementWithName("daisyNose");
			break;
			
			case GamePlay.costumeTypes.monkeyKing:
				moonBaseEl = fam.GetElementWithName("moonkeyBase");
				eyeEl = fam.GetElementWithName("moonkeyEyeClosed");
				noseEl = fam.GetElementWithName("moonkeyNose");
			break;
			
			case GamePlay.costumeTypes.koala:
				moonBaseEl = fam.GetElementWithName("koalaBase");
				eyeEl = fam.GetElementWithName("koalaEyeClosed");
				noseEl = fam.GetElementWithName("koalaNose");
			break;
			
			case GamePlay.costumeTypes.bee:
				moonBaseEl = fam.GetElementWithName("beeBase");
				eyeEl = fam.GetElementWithName("beeEyeClosed");
				noseEl = fam.GetElementWithName("generalBlankSprite");
			break;
			
			case GamePlay.costumeTypes.cactus:
				moonBaseEl = fam.GetElementWithName("cactusBase");
				eyeEl = fam.GetElementWithName("cactusEyeClosed");
				noseEl = fam.GetElementWithName("generalBlankSprite");
			break;
			
			
			// Covers every costume not listed above, such as noCostume, villain, king, hilda and
			// pirate. They keep the plain moon body, eyes and nose, plus the craters.
			default:
				moonBaseEl = fam.GetElementWithName("moonBase");
				eyeEl = fam.GetElementWithName("moonEyeClosed");
				noseEl = fam.GetElementWithName("moonNose");
				//spawn craters
				leftSpawnCrater = new FSprite("spawn1");
				rightSpawnCrater = new FSprite(leftSpawnCrater.element);
				rightSpawnCrater.flipX = true;
			break;
		}
		
		moonBase = new FSprite(moonBaseEl);
		
		faceHolder = new FContainer();
		
		mouth = new FSprite("AL01_MF01");
		nose = new FSprite(noseEl);
		leftEye = new FSprite(eyeEl);
		rightEye = new FSprite(eyeEl);
		rightEye.flipX = true;
		
		// Per-costume multiplier for the mouth scale. It is applied as 0.85 * mouthScaleFactor after the
		// switch, so monster's 1.4 gives a mouth scale of 1.19.
		float mouthScaleFactor = 1f;
		
		//positions for all sprites with a central, common x
		mouth.y = myRadius * -0.533f;
		// With myRadius 37.5 the nose sits at about -4.99 and the mouth at about -19.99.
		// Moustache, nose-line and glasses heights below are derived from these two values.
		nose.y = myRadius * -0.133f;
		
		// These start as null so the attach code after the second switch adds only the parts this
		// costume created. noseDivider is not reset here.
		leftEar = null;
		rightEar = null;
		leftBrow = null;
		rightBrow = null;
		leftWing = null;
		rightWing = null;
		leftMo = null;
		rightMo = null;
		
		moonHat = null;
		beard = null;
		hair = null;
			
		leftEye.scale = 0.9f;
		rightEye.scale = leftEye.scale;
		// Eyes sit at x = ±15 and y = 1.875. The right eye is mirrored by flipX, and the left
		// eye's x is the negation of the right eye's.
		rightEye.x = myRadius * 0.4f;
		leftEye.x = -rightEye.x;
		leftEye.y = myRadius * 0.05f;
		rightEye.y = leftEye.y;
		
		// Adds per-costume extras. Parts stored in fields are attached later. Local sprites such
		// as wings, legs, petals and rings are added here, to this container or to faceHolder.
		switch(thisCostume)
		{
			case GamePlay.costumeTypes.noCostume:
			break;
			
			case GamePlay.costumeTypes.villain:
				//mo, brow, hat
				leftMo = new FSprite("vMo");
				rightMo = new FSprite(leftMo.element);
				rightMo.flipX = true;
				
				leftMo.anchorX = 0.93f;
				rightMo.anchorX = leftMo.anchorX;
				
				// Places the moustache just under halfway between nose and mouth: (-4.99 + -19.99)
				// * 0.48 gives about -11.99.
				leftMo.y = (nose.y + mouth.y) * 0.48f;
				rightMo.y = leftMo.y;

				leftBrow = new FSprite("vBrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
				
				leftBrow.x = myRadius * -0.38f;
				rightBrow.y = myRadius * 0.3f;
				leftBrow.y = rightBrow.y;
				
				rightBrow.scaleX = 0.65f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				rightBrow.x = -leftBrow.x;
				
				moonHat = new FSprite("vHat");
				// A negative anchorY puts the pivot below the texture's bottom edge. The hat
				// therefore sits 28.125 units above the moon's centre and tilts around that centre
				// when rotated.
				moonHat.anchorY = (myRadius * -0.75f)/moonHat.textureRect.height;
				moonHat.scale = 0.9f;
				// A random tilt of up to five degrees either way, given that RXRandom.Float()
				// returns a value from 0 to 1.
				moonHat.rotation = ((RXRandom.Float() * 10.0f) - 5.0f);
				
			break;
			
			case GamePlay.costumeTypes.cat:
				leftEar = new FSprite("newCatEar");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				noseDivider = new FSprite("noseLine");
				
				//mo
				leftMo = new FSprite("catWhiskers3");
				rightMo = new FSprite(leftMo.element);
				rightMo.flipX = true;
				
				// The ear pivots 32.25 units below its texture, so the ±40 degree rotations swing
				// the ears around the moon's centre to opposite sides of the top.
				leftEar.anchorY = (myRadius * -0.86f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -40f;
				rightEar.rotation = 40f;
				
				rightMo.anchorX = 0.93f;
				leftMo.anchorX = rightMo.anchorX;
				
				rightMo.anchorY = 0.6f;
				leftMo.anchorY = rightMo.anchorY;
				
				rightMo.y = (nose.y + mouth.y) * 0.5f;
				leftMo.y = rightMo.y;
				
				// With anchorY 1 the line hangs down from the nose. scaleY stretches it over the
				// 15-unit nose-to-mouth gap divided by 1.4 times its texture height.
				noseDivider.anchorY = 1f;
				noseDivider.y = nose.y;
				noseDivider.scaleX = 0.6f;
				noseDivider.scaleY = ((nose.y - mouth.y)/(noseDivider.textureRect.height * 1.4f));
				// The alpha falls as the stretch grows, so a longer line is drawn fainter.
				noseDivider.alpha = (1.0f - (noseDivider.scaleY * 0.117647f));
			break;
			
			case GamePlay.costumeTypes.king:
				leftMo = new FSprite("kingMoc");
				rightMo = new FSprite(leftMo.element);
				rightMo.flipX = true;
				
				rightMo.anchorX = 0.93f;
				leftMo.anchorX = rightMo.anchorX;
				
				leftMo.y = (nose.y + mouth.y) * 0.52f;
				rightMo.y = leftMo.y;

				leftBrow = new FSprite("kingBrowb");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
				
				leftBrow.x = myRadius * -0.38f;
				rightBrow.y = myRadius * 0.3f;
				leftBrow.y = rightBrow.y;
				
				rightBrow.scaleX = 0.65f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				rightBrow.x = -leftBrow.x;
				
				moonHat = new FSprite("kingCrown");
				moonHat.anchorY = (myRadius * -0.75f)/moonHat.textureRect.height;
				moonHat.rotation = ((RXRandom.Float() * 10.0f) - 5.0f);
				
				
				//beard
				
				beard = new FSprite("kingBeard");
				beard.anchorY = 1f;
				beardDefaultBrightness = 0.9f;
				beard.scaleY = 0.7f;
				beard.y = myRadius * -0.5f;
				beard.color = new Color(beardDefaultBrightness,beardDefaultBrightness,beardDefaultBrightness);
				beard.baseColor = beard.color;
				
			break;
			
			
			case GamePlay.costumeTypes.hilda:
				hair = new FSprite("hildaHair");
				hair.y = myRadius * 0.65f;
				
				moonHat = new FSprite("hildaHat");
				moonHat.anchorX = 0.51f;
				moonHat.anchorY = (myRadius * -0.73f)/moonHat.textureRect.height;
				moonHat.rotation = ((RXRandom.Float() * 10.0f) - 5.0f);
				
				leftBrow = new FSprite("hildaBrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
				
				leftBrow.x = myRadius * -0.38f;
				rightBrow.x = -leftBrow.x;
				rightBrow.y = myRadius * 0.3f;
				leftBrow.y = rightBrow.y;
				
				rightBrow.scaleX = 0.65f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				
				leftWing = new FSprite("hildaBraid");
				rightWing = new FSprite(leftWing.element);
				rightWing.flipX = true;
				
				leftWing.anchorY = 0.3f;
				rightWing.anchorY = leftWing.anchorY;
				
				rightWing.anchorX = 0.83f;
				leftWing.anchorX = rightWing.anchorX;
			
				// With anchorX 0.83 and x at ±myRadius, the braids hang from the moon's sides.
				// They are added here because they are not attached through the later wing null
				// checks.
				leftWing.x = -myRadius;
				rightWing.x = myRadius;
				
				AddChild(leftWing);
				AddChild(rightWing);
				
			break;
			
			case GamePlay.costumeTypes.bat:
				leftEar = new FSprite("batEar");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.86f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -30f;
				rightEar.rotation = 30f;
				
				leftWing = new FSprite("batWing");
				rightWing = new FSprite(leftWing.element);
				rightWing.flipX = true;
				
				rightWing.anchorX = 0.68f;
				leftWing.anchorX = rightWing.anchorX;
				
				rightWing.anchorY = 0.4f;
				leftWing.anchorY = rightWing.anchorY;
				
				leftWing.x = -myRadius;
				rightWing.x = myRadius;
				
				// The bat wings are attached immediately, like hilda's braids. The later attach
				// code has no step for leftWing.
				AddChild(leftWing);
				AddChild(rightWing);
				
			break;
			
			case GamePlay.costumeTypes.wolf:
				leftEar = new FSprite("wolfEar");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.86f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -30f;
				rightEar.rotation = 30f;
				
				noseDivider = new FSprite("wolfLine");
				noseDivider.anchorY = 1f;
				noseDivider.y = nose.y;
				noseDivider.scaleX = 0.6f;
				noseDivider.scaleY = ((nose.y - mouth.y)/(noseDivider.textureRect.height * 1.4f));
				noseDivider.alpha = (1.0f - (noseDivider.scaleY * 0.117647f));
			break;
			
			case GamePlay.costumeTypes.cool:
				hair = new FSprite("coolHairSprited");
				hair.x = myRadius * 0.045f;
				hair.y = myRadius * 0.61f;
			break;
			
			case GamePlay.costumeTypes.monster:
				leftEar = new FSprite("monsterHorn");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				// The horns use a smaller pivot offset than ears (0.78 radius), so they sit
				// slightly lower on the dome.
				leftEar.anchorY = (myRadius * -0.78f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -35f;
				rightEar.rotation = 35f;
				
				leftBrow = new FSprite("monsterbrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
			
				leftBrow.x = myRadius * -0.39f;
				rightBrow.x = -leftBrow.x;
				rightBrow.y = myRadius * 0.3f;
				leftBrow.y = rightBrow.y;
			
				rightBrow.scaleX = 0.845f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.78f;
				leftBrow.scaleY = rightBrow.scaleY;
			
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
			
				// Shrinks the whole face to 75%, while mouthScaleFactor 1.4 enlarges the mouth inside it.
				faceHolder.scale = 0.75f;
				mouthScaleFactor = 1.4f;
			break;
			
			
			case GamePlay.costumeTypes.onion:
				// The sprouts are locals, so they are added here. With anchorY 0 their bottoms
				// rest at y = 39.375, just above the 37.5 rim.
				FSprite sproutLeft = new FSprite("sproutLeft");
				FSprite sproutCenter = new FSprite("sproutCenter");
				FSprite sproutRight = new FSprite("sproutRight");
				
				sproutLeft.anchorY = 0f;
				sproutCenter.anchorY = 0f;
				sproutRight.anchorY = 0f;
				
				sproutCenter.SetPosition(myRadius * -0.07f,myRadius * 1.05f);
				sproutLeft.SetPosition(myRadius * -0.27f,myRadius * 1.05f);
				sproutRight.SetPosition(myRadius * 0.22f,myRadius * 1.05f);
				
				sproutCenter.scaleY = 0.25f;
				sproutLeft.scaleY = 0.25f;
				sproutRight.scaleY = 0.25f;
				
				AddChild(sproutCenter);
				AddChild(sproutLeft);
				AddChild(sproutRight);
				
			break;
			
			
			case GamePlay.costumeTypes.pirate:
				moonHat = new FSprite("pirateHat");
				// The hat is given the Basic shader.
				moonHat.shader = FShader.Basic;
				moonHat.anchorY = (myRadius * -0.45f)/moonHat.textureRect.height;
				moonHat.rotation = ((RXRandom.Float() * 10.0f) - 5.0f);
				
				//mo
				leftMo = new FSprite("pirateMo");
				rightMo = new FSprite(leftMo.element);
				rightMo.flipX = true;
				
				leftMo.anchorX = 0.93f;
				rightMo.anchorX = leftMo.anchorX;
				
				leftMo.anchorY = 0.68f;
				rightMo.anchorY = leftMo.anchorY;
				
				leftMo.y = (nose.y + mouth.y) * 0.52f;
				rightMo.y = leftMo.y;

				
				//brows
				leftBrow = new FSprite("pirateBrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
				
				leftBrow.x = myRadius * -0.44f;
				rightBrow.y = myRadius * 0.32f;
				leftBrow.y = rightBrow.y;
				
				rightBrow.scaleX = 0.65f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				rightBrow.x = -leftBrow.x;
				
				
				
				//beard
				
				beard = new FSprite("pirateBeard");
				beard.anchorY = 1f;
				beardDefaultBrightness = 0.92f;
				beard.scaleY = 0.7f;
				beard.y = myRadius * -0.5f;
				beard.color = new Color(beardDefaultBrightness,beardDefaultBrightness,beardDefaultBrightness);
				// Copied into baseColor so the brightness setter keeps the grey tint.
				beard.baseColor = beard.color;
				
				
				//eyepatch
				
				FSprite strapLeftImg = new FSprite("eyepatchLeftStrap");
				strapLeftImg.anchorX = 0f;
				
				// The straps go into faceHolder, so they follow the face's scale and offset. sortZ
				// 8 keeps them under the patch at 10.
				strapLeftImg.x = myRadius * -0.84f;
				strapLeftImg.y = myRadius * 0.55f;
				strapLeftImg.rotation = 21.1f;
				strapLeftImg.scaleX = 0.95f;
				strapLeftImg.sortZ = 8f;
				faceHolder.AddChild(strapLeftImg);
				
				FSprite strapRightImg = new FSprite("eyepatchLeftStrap");
				strapRightImg.anchorX = 0f;
				strapRightImg.flipX = true;
				strapRightImg.x = myRadius * 0.965f;
				strapRightImg.y = myRadius * 0.1f;
				strapRightImg.rotation = 4.5f;
				strapRightImg.scaleX = 0.3147f;
				strapRightImg.sortZ = 8f;
				faceHolder.AddChild(strapRightImg);
				
				FSprite patchImg = new FSprite("eyepatch");
				patchImg.anchorY = 0.62f;
				// The patch is centred on the right eye, at (15, 1.875), and covers it because of
				// its higher sortZ.
				patchImg.SetPosition(rightEye.GetPosition());
				patchImg.sortZ = 10f;
				faceHolder.AddChild(patchImg);
				
			break;	
			
			case GamePlay.costumeTypes.octopus:
				moonHat = new FSprite("sailorHat");
				moonHat.anchorY = (myRadius * -0.8f)/moonHat.textureRect.height;
				moonHat.rotation = ((RXRandom.Float() * 10.0f) - 5.0f);
				
				FSprite l1a = new FSprite("octoLeg1");
				FSprite l2a = new FSprite("octoLeg2");
				FSprite l3a = new FSprite("octoLeg3");
				
				FSprite l1b = new FSprite("octoLeg1");
				FSprite l2b = new FSprite("octoLeg2");
				FSprite l3b = new FSprite("octoLeg3");
				
				l1b.flipX = true;
				l2b.flipX = true;
				l3b.flipX = true;
				
				l1a.anchorY = 0.88f;
				l1b.anchorY = l1a.anchorY;
				l1a.anchorX = 0.67f;
				l1b.anchorX = l1a.anchorX;
				
				l2a.anchorY = 0.85f;
				l2b.anchorY = l2a.anchorY;
				l2a.anchorX = 0.63f;
				l2b.anchorX = l2a.anchorX;
				
				l3a.anchorY = 0.92f;
				l3b.anchorY = l3a.anchorY;
				l3a.anchorX = 0.66f;
				l3b.anchorX = l3a.anchorX;
				
				
				l1a.rotation = 8f;
				l1b.rotation = -8f;
				
				l2a.rotation = 23f;
				l2b.rotation = -23f;

				l3a.rotation = 13f;
				l3b.rotation = -13f;
				
				l1a.x = myRadius * -0.22f;
				l1a.y = myRadius * -0.72f;
				l1b.x = -l1a.x;
				l1b.y = l1a.y;
				
				l2a.x = myRadius * -0.38f;
				l2a.y = myRadius * -0.57f;
				l2b.x = -l2a.x;
				l2b.y = l2a.y;
				
				l3a.x = myRadius * -0.4f;
				l3a.y = myRadius * -0.54f;
				l3b.x = -l3a.x;
				l3b.y = l3a.y;
				
				// The legs are added from back pair to front pair, l3 then l2 then l1, with no
				// sortZ set. Drawing order follows this insertion order.
				AddChild(l3a);
				AddChild(l3b);
				
				AddChild(l2a);
				AddChild(l2b);
				
				AddChild(l1a);
				AddChild(l1b);
				
			break;
			
			
			case GamePlay.costumeTypes.saturn:
				FSprite ringsAImg = new FSprite("saturnRingsA");
				FSprite ringsBImg = new FSprite("saturnRingsB");
				
				ringsAImg.alpha = 0.9f;
				ringsBImg.alpha = ringsAImg.alpha;

				// Ring B (sortZ 0) is meant to sit behind the face and ring A (sortZ 5) in front,
				// so the body looks encircled once the container is sorted.
				ringsBImg.sortZ = 0f;
				ringsAImg.sortZ = 5f;
				

				AddChild(ringsBImg);
				AddChild(ringsAImg);
				
				leftBrow = new FSprite("saturnBrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;
				
				leftBrow.x = myRadius * -0.38f;
				rightBrow.y = myRadius * 0.33f;
				leftBrow.y = rightBrow.y;
				
				rightBrow.scaleX = 0.75f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				rightBrow.x = -leftBrow.x;

				// The face is raised 10 units and shrunk to 75%. Its mouth ends at 0.85 * 1.1 =
				// 0.935 inside that smaller face.
				faceHolder.y = 10f;
				faceHolder.scale = 0.75f;
				mouthScaleFactor = 1.1f;
			break;
			
			case GamePlay.costumeTypes.alien:
				FSprite shadowLeft = new FSprite("leftEyeShadow");
				FSprite shadowRight = new FSprite(shadowLeft.element);
				
				shadowLeft.alpha = 0.1f;
				shadowRight.alpha = 0.1f;
				
				shadowRight.flipX = true;
				
				shadowLeft.sortZ = -1f;
				shadowRight.sortZ = -1f;
				
				shadowLeft.x = leftEye.x;
				// Each shadow sits a tenth of the eye texture's height below its eye. sortZ -1
				// keeps it behind the eyes within faceHolder.
				shadowLeft.y = leftEye.y - 0.1f * leftEye.textureRect.height;
				
				shadowRight.x = -shadowLeft.x;
				shadowRight.y = shadowLeft.y;
				
				shadowLeft.scale = 0.9f;
				shadowRight.scale = 0.9f;
				
				faceHolder.AddChild(shadowLeft);
				faceHolder.AddChild(shadowRight);
				

				// Alien enlarges the face to 110% and lifts it 30 units, the largest face offset
				// of any costume.
				faceHolder.scale = 1.1f;
				faceHolder.y = 30f;
			break;
			
			case GamePlay.costumeTypes.daisy:
				faceHolder.scale = 0.7f;

				int petalCount = 22;
				
				float rotPos = 0f;
				FSprite petal;
				int zPos;
				float petalDist = myRadius * 0.82f;
				float rotR;
				// 22 petals spaced 360/22 ≈ 16.36 degrees apart, each placed 30.75 units from the
				// centre.
				float rotAdvance = 360.0f/petalCount;
				FAtlasElement petalElement = fam.GetElementWithName("petal"); 
				
				for(int a = 0;a<petalCount;a++)
				{
					petal = new FSprite(petalElement);
					petal.shader = FShader.Basic;
					// This gives a random sortZ from -1 to -4 so petals overlap unevenly, assuming
					// RXRandom.Int(4) returns 0 to 3.
					zPos = RXRandom.Int(4) + 1;
					petal.sortZ = -zPos;
					// Each petal is jittered up to 2.5 degrees from its even slot. Its position is
					// then taken from the jittered angle, so placement and tilt agree.
					petal.rotation = rotPos + (RXRandom.Float(5.0f) - 2.5f);
					petal.scaleY = 1.0f + (RXRandom.Float(0.1f) - 0.05f);
					rotR = Mathf.Deg2Rad * petal.rotation;
					petal.x = (petalDist * Mathf.Cos(rotR));
					// The sine is negated so the petal's placement angle runs in the same
					// direction as its sprite rotation.
					petal.y = (-petalDist * Mathf.Sin(rotR));
					
					// Shading by height: the top petal (y = 30.75) gets 1.0, and the bottom one (y
					// = -30.75) gets 1 - 61.5 * 0.0049 ≈ 0.70. Blue stays at 1.
					float pBright = 1.0f - (((petalDist)-petal.y)*0.002f*2.45f);
					petal.color = new Color(pBright,pBright,1f);
					// Stored as baseColor so the brightness setter scales this shaded tint instead
					// of replacing it.
					petal.baseColor = petal.color;
					rotPos += rotAdvance;
					
					// Petals deeper than -2 get scaleX from 0.75 to 0.8, and nearer ones get 0.8
					// to 0.85, so petals further back look narrower.
					if(petal.sortZ < -2.0f) petal.scaleX = 0.8f - RXRandom.Float(0.05f);
					else petal.scaleX = 0.8f + RXRandom.Float(0.05f);
					
					if(RXRandom.Int(2) == 1) petal.flipY = !petal.flipY;
					// With anchorX 0.1 the pivot sits near the petal's inner end, so the rotation
					// fans it out from the centre.
					petal.anchorX = 0.1f;
					AddChild(petal);
				}
				
				
			break;
			
			case GamePlay.costumeTypes.wiggy:
				
				// Base height for the wig layers, 33.5. Bangs, hair and back hair are placed 1
				// below to 4 above it.
				float wiggyStackHeight = myRadius - 4.0f;
				
				FSprite bangsL = new FSprite("wigBangs");
				FSprite bangsR = new FSprite(bangsL.element);
				
				bangsR.flipX = true;
				
				bangsL.anchorX = 0.84f;
				bangsL.anchorY = 0.45f;
				bangsR.SetAnchor(bangsL.GetAnchor());	
				
				bangsL.scaleX = 0.85f;
				bangsR.scaleX = bangsL.scaleX;
				
				bangsL.x = -8.0f;
				bangsL.y = wiggyStackHeight-1.0f;
				
				bangsR.x = -bangsL.x;
				bangsR.y = bangsL.y;
				
				FSprite hairL = new FSprite("wigHair");
				FSprite hairR = new FSprite(hairL.element);
				
				hairR.flipX = true;
				
				hairL.anchorX = 0.776f;
				hairL.anchorY = 0.39f;
				
				hairR.SetAnchor(hairL.GetAnchor());	
				
				hairL.x = -8.0f;
				hairL.y = 3.0f + wiggyStackHeight;
				hairR.x = -hairL.x;
				hairR.y = hairL.y;
				
				hairL.scaleX = 0.95f;
				hairL.scaleY = 0.85f;
				
				hairR.scaleX = hairL.scaleX;
				hairR.scaleY = hairL.scaleY;
				
				FSprite hairBackA = new FSprite("wigHairBackA");
				FSprite hairBackB = new FSprite(hairBackA.element);
				
				hairBackB.flipX = true;
				
				hairBackA.anchorX = 0.91f;
				hairBackA.anchorY = 0.4f;
				
				hairBackB.SetAnchor(hairBackA.GetAnchor());		

				
				hairBackA.x = -2.0f;
				hairBackA.y = 4.0f + wiggyStackHeight;
				hairBackB.x = -hairBackA.x;
				hairBackB.y = hairBackA.y;
				
				hairBackA.scaleX = 0.85f;
				hairBackB.scaleX = hairBackA.scaleX;
				
				// Only baseColor is set here, so this lilac tint appears once the brightness
				// setter runs. Before that the back hair keeps its own color.
				hairBackA.baseColor = new Color(0.9f,0.824f,1.0f);
				hairBackB.baseColor = hairBackA.baseColor;
				
				bangsL.rotation = -46f;
				bangsR.rotation = -bangsL.rotation;
				
				hairL.rotation = -45f;
				hairR.rotation = -hairL.rotation;
				
				hairBackA.rotation = -58f;
				hairBackB.rotation = -hairBackA.rotation;
				
				// The layers stack from back to front: back hair at -1, hair at 2, bangs at 3.
				hairBackA.sortZ = -1f;
				hairBackB.sortZ = hairBackA.sortZ;

				hairL.sortZ = 2.0f;
				hairR.sortZ = hairL.sortZ;

				bangsL.sortZ = 3f;
				bangsR.sortZ = bangsL.sortZ;
				
				AddChild(hairBackA);
				AddChild(hairBackB);
				
				AddChild(hairL);
				AddChild(hairR);
				
				AddChild(bangsL);
				AddChild(bangsR);
			break;
			
			case GamePlay.costumeTypes.monkeyKing:
				leftEar = new FSprite("moonkeyEar");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.875f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -85f;
				rightEar.rotation = 85f;
				
				leftEar.sortZ = -1f;
				rightEar.sortZ = -1f;
				
				// The band is stored as moonHat so the shared attach code adds it. It is centred
				// 18.75 units up, not pivoted like the hats.
				moonHat = new FSprite("moonkeyBand");			
				moonHat.shader = FShader.Basic;
				moonHat.y = myRadius * 0.5f;
				
				// faceHolder sortZ 2 lifts the face above the band's default depth, so the band
				// does not cover the eyes.
				faceHolder.scale = 0.84f;
				faceHolder.sortZ = 2.0f;
				

				leftBrow = new FSprite("moonkeyCostBrow");
				rightBrow = new FSprite(leftBrow.element);
				rightBrow.flipX = true;

				leftBrow.x = myRadius * -0.43f;
				rightBrow.y = myRadius * 0.35f;
				leftBrow.y = rightBrow.y;
				

				rightBrow.scaleX = 0.65f;
				leftBrow.scaleX = rightBrow.scaleX;
				rightBrow.scaleY = 0.6f;
				leftBrow.scaleY = rightBrow.scaleY;
				
				leftBrow.rotation = -2.0f;
				rightBrow.rotation = 2f;
				
				rightBrow.x = -leftBrow.x;
				
			break;
			
			case GamePlay.costumeTypes.koala:
				leftEar = new FSprite("koalaEar");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.72f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -60f;
				rightEar.rotation = 60f;
				
				faceHolder.scale = 0.84f;
				mouthScaleFactor = 1.0f;
				// Moves the nose pivot, so the koala nose sits at a different height relative to
				// the shared nose y.
				nose.anchorY = 0.4f;
			break;
			
			case GamePlay.costumeTypes.bee:
				// The antennae reuse the ear fields so the shared ear attach code adds them.
				leftEar = new FSprite("beeAntenna");
				rightEar = new FSprite(leftEar.element);
				
				leftEar.sortZ = 4f;
				rightEar.sortZ = 4f;
				
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.84f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -18f;
				rightEar.rotation = 18f;
				
				faceHolder.scale = 0.7f;
				mouthScaleFactor = 1.0f;
				faceHolder.sortZ = 3.0f;
				faceHolder.y = 14.0f;
				
				// The bee head art is kept in moonHat so the attach code adds it. sortZ 2 puts it
				// under the face (faceHolder at 3) and above the wings (1).
				moonHat = new FSprite("beeHead");			
				moonHat.shader = FShader.Basic;
				moonHat.scale = 1.1f;
				moonHat.y = 9.0f;
				moonHat.sortZ = 2.0f;
				
				leftWing = new FSprite("beeWing");
				rightWing = new FSprite(leftWing.element);
				
				// Both wings use anchorX 1. The right one is flipped and its rotation mirrored so
				// the pair spreads symmetrically from the head.
				leftWing.anchorX = 1f;
				rightWing.anchorX = 1f;
	
				leftWing.x = myRadius * -0.35f;
				leftWing.y = myRadius * 0.8f;
				rightWing.x = myRadius * 0.35f;
				rightWing.y = leftWing.y;
				
				rightWing.flipX = true;
				
				leftWing.rotation = -22f;
				rightWing.rotation = 22f;
				
				leftWing.scaleX = 0.9f;
				leftWing.scaleY = 0.5f;
				rightWing.scaleX = 0.9f;
				rightWing.scaleY = 0.5f;
				
				leftWing.sortZ = 1f;
				rightWing.sortZ = 1f;
		
				
				AddChild(leftWing);
				AddChild(rightWing);
				
				FSprite l1 = new FSprite("beeLeg1");
				FSprite l2 = new FSprite("beeLeg2");
				FSprite l3 = new FSprite("beeLeg3");
				
				FSprite l1r = new FSprite(l1.element);
				FSprite l2r = new FSprite(l2.element);
				FSprite l3r = new FSprite(l3.element);
				
				l1r.flipX = true;
				l2r.flipX = true;
				l3r.flipX = true;
				
				l1.anchorY = 0.868f;
				l1r.anchorY = l1.anchorY;
				l1.anchorX = 0.571f;
				l1r.anchorX = l1.anchorX;
				
				l2.anchorY = 0.875f;
				l2r.anchorY = l2.anchorY;
				l2.anchorX = 0.607f;
				l2r.anchorX = l2.anchorX;
				
				l3.anchorY = 0.865f;
				l3r.anchorY = l3.anchorY;
				l3.anchorX = 0.407f;
				l3r.anchorX = l3.anchorX;
				
				l1.rotation = 40f;
				l1r.rotation = -40f;
				
				l2.rotation = 15f;
				l2r.rotation = -15f;

				l3.rotation = -12f;
				l3r.rotation = 12f;
				
				l1.x = myRadius * -0.6f;
				l1.y = myRadius * -0.23f;
				l1r.x = -l1.x;
				l1r.y = l1.y;
				
				l2.x = myRadius * -0.61f;
				l2.y = myRadius * -0.32f;
				l2r.x = -l2.x;
				l2r.y = l2.y;
				
				l3.x = myRadius * -0.62f;
				l3.y = myRadius * -0.44f;
				l3r.x = -l3.x;
				l3r.y = l3.y;
				
				// Front legs get the highest sortZ, so l1 covers l2 and l2 covers l3 on each side.
				l1.sortZ = 3.0f;
				l2.sortZ = 2f;
				l3.sortZ = 1f;
				
				l1r.sortZ = 3.0f;
				l2r.sortZ = 2f;
				l3r.sortZ = 1f;
				
				AddChild(l3);
				AddChild(l3r);
				
				AddChild(l2);
				AddChild(l2r);
				
				AddChild(l1);
				AddChild(l1r);
				
			break;
			
			case GamePlay.costumeTypes.partyMoon:

				FSprite t1 = new FSprite("tinsel1");
				FSprite t2 = new FSprite("tinsel2");
				FSprite t3 = new FSprite("tinsel3");
				FSprite t4 = new FSprite("tinsel4");
				
				t1.anchorX = 0.368f;
				t1.anchorY = 0.11f;
				
				t2.anchorX = 0.362f;
				t2.anchorY = 0.133f;
				
				t3.anchorX = 0.74f;
				t3.anchorY = 0.151f;
				
				t4.anchorX = 0.563f;
				t4.anchorY = 0.1f;
				
				t1.scale=0.75f;
				t2.scale=t1.scale;
				t3.scale=t1.scale;
				t4.scale=t1.scale;
				
				
				FSprite whistleImg = new FSprite("pWhistle1");
				whistleImg.anchorX = 0.04f;
				whistleImg.anchorY = 0.51f;
				
				// Party costume swaps in the "ooh" mouth. Its scale of 0.65 is kept because the
				// later 0.85 * mouthScaleFactor rescale skips partyMoon.
				mouth.SetElementByName("oohMouthb");
				
				moonHat = new FSprite("partyHat");
				moonHat.y = myRadius * 1.35f;
				
				mouth.scale = 0.65f;
				
				// The tinsel root is placed at the hat's tip, 48% of its texture height above the
				// hat's y and a little left of centre. All four strands fan out from there.
				Vector2 tinselPoint = new Vector2(moonHat.x + moonHat.textureRect.width * -0.015f, moonHat.y + moonHat.textureRect.height * 0.48f);
				t1.SetPosition(tinselPoint);
				t2.SetPosition(tinselPoint);
				t3.SetPosition(tinselPoint);
				t4.SetPosition(tinselPoint);
				
				// Each strand gets a random tilt within its own 40-degree band, so the spray
				// varies each time but the strands stay spread apart.
				t3.rotation = -115f + RXRandom.Float(40);
				t1.rotation = 80f + RXRandom.Float(40);
				t4.rotation = -80f + RXRandom.Float(40);
				t2.rotation = 20f + RXRandom.Float(40);
				t1.sortZ = 3;
				t3.sortZ = 3f;
				
				AddChild(t1);
				AddChild(t2);
				AddChild(t3);
				AddChild(t4);
				
				FSprite partyGlasses = new FSprite("partyGlasses");
				partyGlasses.shader = FShader.Basic;
				partyGlasses.anchorY = 0.575f;
				
				// The glasses sit about halfway between nose and eyes: (-4.99 + 1.875) * 0.53 ≈
				// -1.65.
				partyGlasses.y = (nose.y + leftEye.y) * 0.53f;
				partyGlasses.sortZ = 3f;
				AddChild(partyGlasses);
				
				whistleImg.x = myRadius * 0.05f;
				whistleImg.y = myRadius * -0.525f;
				whistleImg.scale = 1f;
				whistleImg.rotation = -2f;
				
				whistleImg.sortZ = 4f;
				
				whistleImg.shader = FShader.Basic;
				AddChild(whistleImg);
				
			break;
			
			
			case GamePlay.costumeTypes.cactus:
				leftEar = new FSprite("cactusBranch");
				rightEar = new FSprite(leftEar.element);
				rightEar.flipX = true;
				
				leftEar.anchorY = (myRadius * -0.6f)/leftEar.textureRect.height;
				rightEar.anchorY = leftEar.anchorY;
		
				leftEar.rotation = -55f;
				rightEar.rotation = 55f;
				
				leftEar.sortZ = -1f;
				rightEar.sortZ = -1f;
				rightEar.scale = 0.95f;
				
				faceHolder.scale = 0.8f;
				mouthScaleFactor = 1.3f;
				faceHolder.y = 9.0f;
				
				
				// The pot reuses the hair field and the flower centre reuses moonHat, so the
				// shared attach code adds them. The petals below are added directly.
				hair = new FSprite("cactusPot"); //cactusPot
				hair.y = myRadius * -0.77f;
				
				
				moonHat = new FSprite("cactusFlowerCenter");
				moonHat.y = myRadius * 0.97f;
				moonHat.sortZ = 2.0f;

				
				// The petal offsets are fractions of the flower-centre texture, so they follow
				// that art's size rather than myRadius.
				float flwrH = moonHat.textureRect.height;
				float flwrW = moonHat.textureRect.width;
				
				FSprite f1a = new FSprite("cactusPetal1");
				f1a.anchorX = 0.8f;
				f1a.anchorY = 0.75f;
				f1a.x = flwrW * -0.4f;
				f1a.y = moonHat.y + flwrH * 0.1f;
				f1a.sortZ = 1f;
				AddChild(f1a);
				
				FSprite f1b = new FSprite(f1a.element);
				f1b.flipX = true;
				f1b.SetAnchor(f1a.GetAnchor());
				f1b.x = -f1a.x;
				f1b.y = f1a.y;
				f1b.sortZ = 1f;
				AddChild(f1b);
				
				FSprite f2a = new FSprite("cactusPetal2");
				f2a.sortZ = 3f;
				f2a.anchorX = 0.75f;
				f2a.anchorY = 0.85f;
				f2a.x = flwrW * -0.34f;
				f2a.y = moonHat.y + flwrH * -0.12f;
				AddChild(f2a);
				
				FSprite f2b = new FSprite(f2a.element);
				f2b.flipX = true;
				f2b.sortZ = 3f;
				f2b.SetAnchor(f2a.GetAnchor());
				f2b.x = -f2a.x;
				f2b.y = f2a.y;
				AddChild(f2b);
				
				FSprite f3a = new FSprite("cactusPetal3");
				f3a.sortZ = 4f;
				f3a.anchorY = 0.84f;
				f3a.y = moonHat.y + flwrH * -0.25f;
				AddChild(f3a);
				
				
				
			break;
			
			
			
			
			
		}

		
		// The body and face container are added after any costume parts added inside the switch.
		// The final drawing order is fixed by the sorts at the end.
		AddChild(moonBase);
		AddChild(faceHolder);
		
		faceHolder.AddChild(leftEye);
		faceHolder.AddChild(rightEye);
		// Only cat and wolf create a nose line. It is added before the nose so it stays beneath
		// it.
		if(noseDivider != null) faceHolder.AddChild(noseDivider);
		
		faceHolder.AddChild(nose);
		faceHolder.AddChild(mouth);
		
		// The mouth scale is set here, after the switch, so costume cases only need to adjust
		// mouthScaleFactor. For monster that gives 0.85 * 1.4 = 1.19.
		if(thisCostume != GamePlay.costumeTypes.partyMoon) mouth.scale = 0.85f * mouthScaleFactor;
		
		
		// Craters exist only for cat and the default branch. A non-null left crater implies the
		// right one was made with it.
		if(leftSpawnCrater != null)
		{
			leftSpawnCrater.x = myRadius * -0.55f;
			leftSpawnCrater.y = myRadius * 0.25f;
			
			rightSpawnCrater.x = myRadius * 0.54f;
			rightSpawnCrater.y = myRadius * 0.23f;
			rightSpawnCrater.rotation = 6f;
			rightSpawnCrater.scale = 0.95f;
			
			AddChild(leftSpawnCrater);
			AddChild(rightSpawnCrater);
		}
		
		// Ears, hair and hats go on this container, outside faceHolder, so face scaling does not
		// shrink them.
		if(leftEar != null)
		{
			AddChild(leftEar);
			AddChild(rightEar);
		}
		
		if(hair != null)
		{
			AddChild(hair);
		}
		
		if(moonHat != null)
		{
			AddChild(moonHat);
		}
			
			
		// Brows, moustaches and beards go into faceHolder, so the face's scale and offset apply to
		// them.
		if(leftBrow != null)
		{
			faceHolder.AddChild(leftBrow);
			faceHolder.AddChild(rightBrow);
		}
		
		if(leftMo != null)
		{
			faceHolder.AddChild(rightMo);
			faceHolder.AddChild(leftMo);
		}
		
		if(beard != null)
		{
			faceHolder.AddChild(beard);
		}

		
		// The inner container is sorted first, then this one, so sortZ values set above take
		// effect at both levels.
		faceHolder.HandleUpdateAndSort();
		HandleUpdateAndSort();
	}
	
	
	/// <summary>
	/// Plays a bounce after delay seconds: scale falls to 70% of the value at call time, rises to
	/// 120%, then returns to it, each step taking 0.1 s. From scale 1 that is 0.7, then 1.2, then
	/// 1.
	/// </summary>
	public void RevealCostume(float delay, float newBrightness)
	{
		GoTweenConfig goCfgA = new GoTweenConfig().fScale(scale * 0.7f);
		GoTweenConfig goCfgB = new GoTweenConfig().fScale(scale * 1.2f);
		GoTweenConfig goCfgC = new GoTweenConfig().fScale(scale);
		
		GoTweenChain tweenChain = new GoTweenChain();
		tweenChain.autoRemoveOnComplete = true;
		// Runs when the shrink ends, so the new brightness, the sound and the indicator appear at
		// the smallest point of the bounce.
		goCfgA.onComplete(delegate(AbstractGoTween tween)
		{
			brightness = newBrightness;
			FSoundManager.PlaySound("sfx/bonus1",0.65f,1f);
			ActivateNewIndicator();
		});
		
		// Each GoTween's end scale comes from scale as read at call time. A second call made
		// mid-animation would treat the shrunken size as its base.
		tweenChain.appendDelay(delay).append(new GoTween(this, 0.1f, goCfgA)).append(new GoTween(this, 0.1f, goCfgB)).append(new GoTween(this, 0.1f, goCfgC));
		tweenChain.play();
	}
	
	public void ActivateNewIndicator()
	{
		// The random preview never created newIndicator, so this avoids a null access.
		if(thisCostume == GamePlay.costumeTypes.randomCostume) return;
		newIndicator.color = GamePlay.colBlueTextBase;
		newIndicator.scale = 4.5f;
		
		newIndicator.isVisible = true;
		
		// A looping rotation tween (setIterations(-1)) that keeps running until
		// DeactivateNewIndicator kills the indicator's tweens.
		Go.to(newIndicator,1.0f,new GoTweenConfig().fRotation(24f).setIterations(-1));
		
		// Alpha follows the brightness current at this moment. Because RevealCostume sets
		// brightness first, a new brightness of 1 gives alpha 0.9.
		newIndicator.alpha = _brightness - 0.1f;
	}
	public void DeactivateNewIndicator()
	{
		if(thisCostume == GamePlay.costumeTypes.randomCostume) return;
		// Stops the spin only. The indicator's visibility, color and alpha are left as they were.
		if(newIndicator.isVisible) Go.killAllTweensWithTarget(newIndicator);
	}
	
	
	
}
