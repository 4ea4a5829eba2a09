/*
 * Changes the moon enemy's costume by resetting its sprites and feature flags to a plain moon
 * look, then configuring the new costume, then rebuilding the face and spawn animation. The
 * teardown steps read this.costumeType while it still holds the outgoing costume, so each
 * costume's extra sprites and reparenting are undone before the new ones are built. The switch on
 * the new type sets the feature flags, atlas elements, colours, positions and sort orders, and may
 * create sprites or containers. Only after that is costumeType updated and InitFace called.
 * Finally spawnAnim is filled with the frame elements for the chosen spawnType.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
	/// <summary>
	/// Works in three phases: reset to defaults, apply the new costume, then refresh the face and
	/// spawn frames. Passing the current costume again still tears it down and rebuilds it.
	/// </summary>
	public void ChangeCostume(GamePlay.costumeTypes newCostumeType)
	{
		// The flag is raised only for a real change, so re-applying the same costume leaves it as
		// it was.
		if (newCostumeType != this.costumeType)
		{
			this.costumeChangedSinceGameOver = true;
		}
		// The pirate, monkeyKing and partyMoon cases switch moonHat or glasses to FShader.Basic,
		// so both shaders go back to the default here. Costumes that never set a shader then get
		// ETC1PlusAlpha.
		this.moonHat.shader = FShader.ETC1PlusAlpha;
		this.glasses.shader = FShader.ETC1PlusAlpha;
		this.moonGlow.baseColor = Futile.white;
		this.noseOn = true;
		// Clears any tint left on the moon before the new costume is applied.
		this.TintMoon(Color.white, 0f);
		// Only the onion case creates the three sprouts. The null check skips teardown when the
		// flag is set but no sprites exist. Nulling all three means the next onion costume builds
		// new ones.
		if (this.sproutsOn && this.sproutLeft != null)
		{
			this.sproutLeft.RemoveFromContainer();
			this.sproutCenter.RemoveFromContainer();
			this.sproutRight.RemoveFromContainer();
			this.sproutLeft = null;
			this.sproutRight = null;
			this.sproutCenter = null;
			this.sproutsOn = false;
		}
		// Runs before the switch, because the octopus, wiggy, bee, partyMoon and cactus cases
		// assign new FSprite instances to the auxSpr fields.
		this.RemoveAuxSprs();
		// The saturn case creates both rings and ringHolder. They are detached and dropped here so
		// a later costume does not keep them. The check uses the outgoing costume type.
		if (this.costumeType == GamePlay.costumeTypes.saturn && this.planetRingFront != null)
		{
			this.planetRingBack.RemoveFromContainer();
			this.planetRingFront.RemoveFromContainer();
			this.planetRingBack = null;
			this.planetRingFront = null;
			this.ringHolder.RemoveFromContainer();
			this.ringHolder = null;
			this.updatePlanetRingActive = false;
		}
		// Undoes the wiggy reparenting: the spawn craters move from hatHolderChild back onto the
		// moon, beardHolder goes back into faceHolder, and both moustache holders return to sortZ
		// 1.
		if (this.costumeType == GamePlay.costumeTypes.wiggy)
		{
			this.hatHolderChild.RemoveChild(this.leftSpawnCrater);
			this.hatHolderChild.RemoveChild(this.rightSpawnCrater);
			this.AddChild(this.leftSpawnCrater);
			this.AddChild(this.rightSpawnCrater);
			this.beardHolder.RemoveFromContainer();
			this.faceHolder.AddChild(this.beardHolder);
			this.leftMoHolder.sortZ = 1f;
			this.rightMoHolder.sortZ = 1f;
		}
		// Bee scales its ears by the inverse of the face scale and cactus shrinks the right ear.
		// Both ears return to unit scale at the origin before the new costume sets its own values.
		this.leftEar.scale = 1f;
		this.rightEar.scale = 1f;
		this.leftEar.SetPosition(0f, 0f);
		this.rightEar.SetPosition(0f, 0f);
		this.leftMo.scale = 1f;
		this.rightMo.scale = 1f;
		// craterSpawn is the default spawn type. If no case changes it, the spawn switch at the
		// end takes its default branch.
		this.spawnType = EnemyMoon.spawnTypes.craterSpawn;
		// Every feature flag is cleared, and each case turns on only the features it uses.
		// InitFace runs after the switch, so it sees the final set.
		this.costumeBrowsOn = false;
		this.moustacheOn = false;
		this.hatOn = false;
		this.wingsOn = false;
		this.beardOn = false;
		this.earsOn = false;
		this.glassesOn = false;
		this.glassesAreSingle = false;
		this.hairOn = false;
		this.noseDividerOn = false;
		this.messHairsOn = false;
		this.updateGlassesActive = false;
		this.updateEyeStalksActive = false;
		this.updatePlanetRingActive = false;
		// The alien case moves the eyestalk pivots to anchorX 0.2, so the arm anchors are restored
		// here.
		this.glassesLArm.anchorX = -0.01f;
		this.glassesRArm.anchorX = -0.01f;
		this.mouth.isVisible = true;
		this.partyWhistleActive = false;
		// monkeyKing and cactus put the ears behind the moon at sortZ -1. This restores the normal
		// depth of 5.
		if (this.leftEar.sortZ != 5f)
		{
			this.leftEar.sortZ = 5f;
		}
		if (this.rightEar.sortZ != 5f)
		{
			this.rightEar.sortZ = 5f;
		}
		// coolhairs is detached only when leaving cool for a different costume. Staying on cool
		// keeps it, and the cool case adds it again with sortZ 4.
		if (this.costumeType == GamePlay.costumeTypes.cool && newCostumeType != GamePlay.costumeTypes.cool)
		{
			this.coolhairs.RemoveFromContainer();
		}
		// Daisy puts its petals straight into hatHolder. Clearing every child removes them along
		// with hatHolderChild, so hatHolderChild is added back for later costumes that attach to
		// it.
		if (this.costumeType == GamePlay.costumeTypes.daisy)
		{
			this.petalArray.Clear();
			this.petalArray = null;
			this.hatHolder.RemoveAllChildren();
			this.hatHolder.AddChild(this.hatHolderChild);
		}
		// Colour defaults: white eyeballs and mouth, a visible glow, and full blush strength. Bat,
		// wolf, monster, alien, koala, bee and cactus lower blushStrength.
		this.tintableWings = false;
		this.eyeballColor = this.colWhite;
		this.initialMouthColor = this.colWhite;
		this.moonGlow.isVisible = true;
		this.blushStrength = 1f;
		FAtlasManager fatlasManager = Futile.atlasManager;
		// Only the alien costume swaps the eye shadow element, so leaving it restores the normal
		// shadow. Both eyes share one element.
		if (this.costumeType == GamePlay.costumeTypes.alien)
		{
			this.leftEyeShadow.element = fatlasManager.GetElementWithName("leftEyeShadow");
			this.rightEyeShadow.element = this.leftEyeShadow.element;
			this.updateEyeStalksActive = false;
		}
		// Cat is the only case that changes the pupils, so they are reset for every costume.
		this.leftPupil.element = fatlasManager.GetElementWithName("pupilHires");
		this.rightPupil.element = this.leftPupil.element;
		this.nose.sortZ = 2f;
		this.faceHolder.scale = 1f;
		this.mouthDefaultScale = 1f;
		this.leftCostumeBrow.scale = 1f;
		this.rightCostumeBrow.scale = 1f;
		this.leftMo.SetPosition(0f, 0f);
		this.rightMo.SetPosition(0f, 0f);
		// With hi-res sprites, largeMoonBase is reattached if a previous costume detached it, and
		// the small moonBase is hidden. Without hi-res, only the nose element changes and
		// largeMoonBase is left as it is.
		if (this.hiresSpritesOn)
		{
			this.nose.element = fatlasManager.GetElementWithName("moonNoseHires");
			if (this.largeMoonBase.container == null)
			{
				this.AddChild(this.largeMoonBase);
			}
			this.moonBase.isVisible = false;
		}
		else
		{
			this.nose.element = fatlasManager.GetElementWithName("moonNose");
		}
		this.leftBrow.isVisible = true;
		this.rightBrow.isVisible = true;
		// The plain moon brow, lid and base elements are set on every call. Several costumes then
		// overwrite them, and each right-hand sprite shares the left one's element.
		this.leftBrow.element = fatlasManager.GetElementWithName("leftBrow3");
		this.rightBrow.element = this.leftBrow.element;
		this.leftLid.element = fatlasManager.GetElementWithName("moonLid0");
		this.rightLid.element = this.leftLid.element;
		this.moonBase.element = fatlasManager.GetElementWithName("moonBase");
		// Default depths for the hat and beard holders. hilda, daisy and wiggy override hatHolder,
		// and wiggy also moves beardHolder to -1.
		this.hatHolder.sortZ = 7f;
		this.beardHolder.sortZ = 15f;
		// The bee case puts the ears into faceHolder, so leaving bee takes them back out and stops
		// the bee wing update.
		if (this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.TakeEarsOutOfFaceHolder();
			this.updateBeeWingsActive = false;
		}
		// Each case sets only what differs from the defaults above. A type with no case falls to
		// default and keeps the plain moon with moonBaseType "moon".
		switch (newCostumeType)
		{
		// Costume brow offsets come from the plain brow's texture size. For a 40 by 20 brow, x is
		// 40 * 0.05 = 2 and y is 20 * -0.1 = -2.
		case GamePlay.costumeTypes.villain:
			this.hatOn = true;
			this.moustacheOn = true;
			this.costumeBrowsOn = true;
			this.PutMoInFaceHolder();
			this.moonHat.element = fatlasManager.GetElementWithName("vHat");
			this.rightMo.element = fatlasManager.GetElementWithName("vMo");
			this.leftMo.element = this.rightMo.element;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("vBrow");
			this.rightCostumeBrow.element = this.leftCostumeBrow.element;
			this.leftCostumeBrow.rotation = 12f;
			this.rightCostumeBrow.rotation = 12f;
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * 0.05f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * -0.1f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.moonBaseType = "moon";
			break;
		// Cat draws the nose at sortZ 20, above the face, and gives the eyeballs a shared cat eye
		// colour.
		case GamePlay.costumeTypes.cat:
			this.moustacheOn = true;
			this.earsOn = true;
			this.noseDividerOn = true;
			this.PutMoInFaceHolder();
			this.leftEar.element = fatlasManager.GetElementWithName("newCatEar");
			this.rightEar.element = this.leftEar.element;
			this.noseDivider.element = fatlasManager.GetElementWithName("noseLine");
			this.rightMo.element = fatlasManager.GetElementWithName("catWhiskers3");
			this.leftMo.element = this.rightMo.element;
			this.leftPupil.element = fatlasManager.GetElementWithName("pupilCatHires");
			this.rightPupil.element = this.leftPupil.element;
			this.nose.element = fatlasManager.GetElementWithName("catNose");
			this.moonBaseType = "moon";
			this.eyeballColor = EnemyMoon.catEyeColor;
			this.nose.sortZ = 20f;
			break;
		// The beard hangs from beardHolderChild, raised by 40% of the beard texture height. For a
		// 50-pixel beard, y is 20. anchorY 1.4 places the pivot above the sprite's top edge.
		case GamePlay.costumeTypes.king:
			this.beardDarkestColor = new Color(0.82f, 0.82f, 0.9f);
			this.beardDefaultColor = new Color(0.9f, 0.9f, 0.95f);
			this.hatOn = true;
			this.moustacheOn = true;
			this.beardOn = true;
			this.costumeBrowsOn = true;
			this.PutMoInFaceHolder();
			this.moonHat.element = fatlasManager.GetElementWithName("kingCrown");
			this.rightMo.element = fatlasManager.GetElementWithName("kingMoc");
			this.leftMo.element = fatlasManager.GetElementWithName("kingMoc");
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("kingBrowb");
			this.rightCostumeBrow.element = fatlasManager.GetElementWithName("kingBrowb");
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * 0.05f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * -0.1f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 12f;
			this.rightCostumeBrow.rotation = 12f;
			this.beard.element = fatlasManager.GetElementWithName("kingBeard");
			this.beardHolderChild.y = this.beard.textureRect.height * 0.4f;
			this.beard.anchorY = 1.4f;
			this.moonBaseType = "moon";
			break;
		// The hair layers sit at 65% of the radius: with myRadius 100, both y values are 65. The
		// braids reuse the moustache sprites, taken out of faceHolder, and the spawn uses hair
		// frames.
		case GamePlay.costumeTypes.hilda:
			this.spawnType = EnemyMoon.spawnTypes.hairSpawn;
			this.costumeBrowsOn = true;
			this.hatOn = true;
			this.moustacheOn = true;
			this.hairOn = true;
			this.wingsOn = true;
			this.hairLowerZ.y = this.myRadius * 0.65f;
			this.hairHigherZ.y = this.hairLowerZ.y;
			this.TakeMoOutOfFaceHolder();
			this.hatHolder.sortZ = 10f;
			this.moonHat.element = fatlasManager.GetElementWithName("hildaHat");
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("hildaBrow");
			this.rightCostumeBrow.element = fatlasManager.GetElementWithName("hildaBrow");
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * 0.02f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * -0.2f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 11f;
			this.rightCostumeBrow.rotation = 11f;
			this.leftMo.element = fatlasManager.GetElementWithName("hildaBraid");
			this.rightMo.element = fatlasManager.GetElementWithName("hildaBraid");
			this.moonBaseType = "moon";
			break;
		// Bat replaces the base element. If the hi-res base is attached it is detached and the
		// small moonBase is shown, so the bat base is what gets drawn. Most full-body costumes
		// below repeat this step.
		case GamePlay.costumeTypes.bat:
			this.earsOn = true;
			this.moustacheOn = true;
			this.wingsOn = true;
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.moonGlow.isVisible = false;
			this.tintableWings = true;
			this.eyeballColor = EnemyMoon.batEyeColor;
			this.initialMouthColor = new Color(0.86f, 0.86f, 0.94f);
			// Bat wings reuse the moustache sprites, held outside faceHolder, and tintableWings
			// lets them take the moon tint.
			this.TakeMoOutOfFaceHolder();
			this.leftEar.element = fatlasManager.GetElementWithName("batEar");
			this.rightEar.element = fatlasManager.GetElementWithName("batEar");
			this.leftBrow.element = fatlasManager.GetElementWithName("batBrow");
			this.rightBrow.element = fatlasManager.GetElementWithName("batBrow");
			this.leftLid.element = fatlasManager.GetElementWithName("batLid0");
			this.rightLid.element = fatlasManager.GetElementWithName("batLid0");
			this.leftMo.element = fatlasManager.GetElementWithName("batWing");
			this.rightMo.element = fatlasManager.GetElementWithName("batWing");
			this.nose.element = fatlasManager.GetElementWithName("batNose");
			this.moonBase.element = fatlasManager.GetElementWithName("batBase");
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.blushStrength = 0.5f;
			this.moonBaseType = "bat";
			this.nose.sortZ = 20f;
			break;
		// costumeBrowsOn is already false from the reset, so wolf keeps only its replacement plain
		// brows.
		case GamePlay.costumeTypes.wolf:
			this.moonGlow.isVisible = false;
			this.earsOn = true;
			this.noseDividerOn = true;
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.costumeBrowsOn = false;
			this.leftEar.element = fatlasManager.GetElementWithName("wolfEar");
			this.rightEar.element = this.leftEar.element;
			this.noseDivider.element = fatlasManager.GetElementWithName("wolfLine");
			this.leftBrow.element = fatlasManager.GetElementWithName("wolfBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("wolfLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = fatlasManager.GetElementWithName("wolfNose");
			this.moonBase.element = fatlasManager.GetElementWithName("wolfBase");
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonBaseType = "wolf";
			this.blushStrength = 0.5f;
			this.nose.sortZ = 20f;
			break;
		// The plain brows are hidden but still size the costume brows, here shifted by 1% of their
		// texture and scaled 1.3. The face shrinks to 0.75 while the mouth default grows to 1.4.
		case GamePlay.costumeTypes.monster:
			this.moonGlow.isVisible = false;
			this.earsOn = true;
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.costumeBrowsOn = true;
			this.leftEar.element = fatlasManager.GetElementWithName("monsterHorn");
			this.rightEar.element = this.leftEar.element;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("monsterbrow");
			this.rightCostumeBrow.element = this.leftCostumeBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("monsterLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = fatlasManager.GetElementWithName("monsterNose");
			this.moonBase.element = fatlasManager.GetElementWithName("monsterbase");
			this.leftBrow.isVisible = false;
			this.rightBrow.isVisible = false;
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * -0.01f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * 0.01f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 12f;
			this.rightCostumeBrow.rotation = 12f;
			this.leftCostumeBrow.scale = 1.3f;
			this.rightCostumeBrow.scale = 1.3f;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonBaseType = "monster";
			this.blushStrength = 0.2f;
			this.faceHolder.scale = 0.75f;
			this.mouthDefaultScale = 1.4f;
			this.nose.sortZ = 20f;
			break;
		// coolhairs is added onto the moon itself rather than into a holder.
		case GamePlay.costumeTypes.cool:
			this.AddChild(this.coolhairs);
			this.coolhairs.sortZ = 4f;
			this.costumeBrowsOn = true;
			this.glassesOn = true;
			this.glassesAreSingle = false;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("coolBrow");
			this.rightCostumeBrow.element = fatlasManager.GetElementWithName("coolBrow");
			this.glasses.element = fatlasManager.GetElementWithName("coolGlassesGood");
			this.glassesLArm.element = fatlasManager.GetElementWithName("coolGlassesArm");
			this.glassesRArm.element = fatlasManager.GetElementWithName("coolGlassesArm");
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * 0.02f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * -0.2f;
			// The right brow holder is flipped, so copying the x mirrors it, as for the other
			// costumes.
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 11f;
			this.rightCostumeBrow.rotation = 11f;
			this.glasses.anchorY = 0.5f;
			// The arm joints sit at the glasses' edges. For glasses 200 wide and 40 high, the left
			// joint is (-90, 12) and the right is mirrored to (90, 12).
			this.glassesLJointXOffset = this.glasses.textureRect.width * -0.45f;
			this.glassesLJointYOffset = this.glasses.textureRect.height * 0.3f;
			this.glassesRJointXOffset = -this.glassesLJointXOffset;
			this.glassesRJointYOffset = this.glassesLJointYOffset;
			// With myRadius 100, the left arm sits at (-98, 10) and the right arm mirrors it to
			// (98, 10).
			this.glassesLArm.x = this.myRadius * -0.98f;
			this.glassesLArm.y = this.myRadius * 0.1f;
			this.glassesRArm.x = -this.glassesLArm.x;
			this.glassesRArm.y = this.glassesLArm.y;
			this.glassesLArm.sortZ = 7f;
			this.glassesRArm.sortZ = 7f;
			this.moonBaseType = "moon";
			break;
		// Onion tints the glow an orange-brown and applies it at once, instead of waiting for it
		// to be read from baseColor.
		case GamePlay.costumeTypes.onion:
			this.moonGlow.baseColor = new Color(0.85f, 0.65f, 0.45f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.leftBrow.element = fatlasManager.GetElementWithName("onionBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("onionLid0");
			this.rightLid.element = this.leftLid.element;
			this.spawnType = EnemyMoon.spawnTypes.craterlessSpawn;
			this.nose.element = fatlasManager.GetElementWithName("onionNose");
			// New sprout sprites are made on each call. With anchorY 0 their bottoms sit on the
			// given points. With myRadius 100, the centre is (-7, 106), the left is (-27.6, 106)
			// and the right is (22, 106), all behind the moon at sortZ -1.
			this.sproutLeft = new FSprite("sproutLeft");
			this.sproutCenter = new FSprite("sproutCenter");
			this.sproutRight = new FSprite("sproutRight");
			this.sproutLeft.anchorY = 0f;
			this.sproutCenter.anchorY = 0f;
			this.sproutRight.anchorY = 0f;
			this.moonBase.element = fatlasManager.GetElementWithName("onionBase");
			this.sproutCenter.x = this.myRadius * -0.07f;
			this.sproutCenter.y = this.myRadius * 1.06f;
			this.sproutLeft.x = this.myRadius * -0.276f;
			this.sproutLeft.y = this.sproutCenter.y;
			this.sproutRight.x = this.myRadius * 0.22f;
			this.sproutRight.y = this.sproutCenter.y;
			this.sproutCenter.sortZ = -1f;
			this.sproutLeft.sortZ = -1f;
			this.sproutRight.sortZ = -1f;
			this.AddChild(this.sproutCenter);
			this.AddChild(this.sproutLeft);
			this.AddChild(this.sproutRight);
			// Setting sproutsOn lets the next costume change find and remove these sprouts.
			this.sproutsOn = true;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonBaseType = "onion";
			break;
		// Pirate sets its own pair of beard colours, then reuses the king's beard layout.
		case GamePlay.costumeTypes.pirate:
			this.beardDefaultColor = new Color(0.91f, 0.9f, 0.95f);
			this.beardDarkestColor = new Color(0.83f, 0.82f, 0.92f);
			this.hatOn = true;
			this.moustacheOn = true;
			this.beardOn = true;
			this.costumeBrowsOn = true;
			this.PutMoInFaceHolder();
			this.moonHat.element = fatlasManager.GetElementWithName("pirateHat");
			this.moonHat.shader = FShader.Basic;
			this.rightMo.element = fatlasManager.GetElementWithName("pirateMo");
			this.leftMo.element = this.rightMo.element;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("pirateBrow");
			this.rightCostumeBrow.element = this.leftCostumeBrow.element;
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * -0.06f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * 0.08f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 12f;
			this.rightCostumeBrow.rotation = 12f;
			this.beard.element = fatlasManager.GetElementWithName("pirateBeard");
			this.beardHolderChild.y = this.beard.textureRect.height * 0.4f;
			this.beard.anchorY = 1.4f;
			this.moonBaseType = "moon";
			// The eyepatch uses the glasses sprites with glassesAreSingle set. Its straps are not
			// mirrored: with myRadius 100 they sit at (-84, 55) and (95.5, 25), and the joint
			// offsets differ per side.
			this.glasses.element = fatlasManager.GetElementWithName("eyepatch");
			this.glasses.anchorY = 0.5f;
			this.glassesLArm.element = fatlasManager.GetElementWithName("eyepatchLeftStrap");
			this.glassesRArm.element = this.glassesLArm.element;
			this.glassesLArm.x = this.myRadius * -0.84f;
			this.glassesLArm.y = this.myRadius * 0.55f;
			this.glassesRArm.x = this.myRadius * 0.955f;
			this.glassesRArm.y = this.myRadius * 0.25f;
			this.glassesOn = true;
			this.glassesAreSingle = true;
			this.glassesLJointXOffset = this.glasses.textureRect.width * -0.35f;
			this.glassesLJointYOffset = this.glasses.textureRect.height * 0.32f;
			this.glassesRJointXOffset = this.glasses.textureRect.width * 0.4f;
			this.glassesRJointYOffset = this.glasses.textureRect.height * 0.25f;
			this.glassesLArm.sortZ = 9f;
			this.glassesRArm.sortZ = 9f;
			break;
		// The octopus has no nose. It draws a blank element and clears noseOn.
		case GamePlay.costumeTypes.octopus:
			this.moonGlow.isVisible = false;
			this.moonHat.element = fatlasManager.GetElementWithName("sailorHat");
			this.hatOn = true;
			this.leftBrow.element = fatlasManager.GetElementWithName("octoBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("octoLid");
			this.rightLid.element = this.leftLid.element;
			this.spawnType = EnemyMoon.spawnTypes.craterlessSpawn;
			this.noseOn = false;
			this.nose.element = this.blankSprite;
			this.moonBase.element = fatlasManager.GetElementWithName("octopusBase");
			// Each right leg shares its left leg's element, is flipped and copies its anchor.
			// Rotations go into the auxSprRot fields instead of onto the sprites. With myRadius
			// 100, the first pair sits at (-22, -72) and (22, -72).
			this.auxSpr1L = new FSprite("octoLeg1");
			this.auxSpr2L = new FSprite("octoLeg2");
			this.auxSpr3L = new FSprite("octoLeg3");
			this.auxSpr1R = new FSprite(this.auxSpr1L.element);
			this.auxSpr2R = new FSprite(this.auxSpr2L.element);
			this.auxSpr3R = new FSprite(this.auxSpr3L.element);
			this.auxSpr1R.flipX = true;
			this.auxSpr2R.flipX = true;
			this.auxSpr3R.flipX = true;
			this.auxSpr1L.SetAnchor(0.67f, 0.88f);
			this.auxSpr1R.SetAnchor(this.auxSpr1L.GetAnchor());
			this.auxSpr2L.SetAnchor(0.63f, 0.85f);
			this.auxSpr2R.SetAnchor(this.auxSpr2L.GetAnchor());
			this.auxSpr3L.SetAnchor(0.66f, 0.92f);
			this.auxSpr3R.SetAnchor(this.auxSpr3L.GetAnchor());
			this.auxSpr1L.sortZ = -1f;
			this.auxSpr2L.sortZ = -1f;
			this.auxSpr3L.sortZ = -2f;
			this.auxSpr1R.sortZ = -2f;
			this.auxSpr2R.sortZ = -3f;
			this.auxSpr3R.sortZ = -3f;
			// Legs are added back to front, pair 3 then 2 then 1. Their negative sortZ values keep
			// them all behind the moon.
			this.AddChild(this.auxSpr3L);
			this.AddChild(this.auxSpr3R);
			this.AddChild(this.auxSpr2L);
			this.AddChild(this.auxSpr2R);
			this.AddChild(this.auxSpr1L);
			this.AddChild(this.auxSpr1R);
			this.auxSpr1L.SetPosition(this.myRadius * -0.22f, this.myRadius * -0.72f);
			this.auxSpr1R.SetPosition(this.myRadius * 0.22f, this.auxSpr1L.y);
			this.auxSpr2L.SetPosition(this.myRadius * -0.38f, this.myRadius * -0.57f);
			this.auxSpr2R.SetPosition(this.myRadius * 0.38f, this.auxSpr2L.y);
			this.auxSpr3L.SetPosition(this.myRadius * -0.4f, this.myRadius * -0.54f);
			this.auxSpr3R.SetPosition(this.myRadius * 0.4f, this.auxSpr3L.y);
			this.auxSpr1LRot = 8f;
			this.auxSpr1RRot = -8f;
			this.auxSpr2LRot = 23f;
			this.auxSpr2RRot = -23f;
			this.auxSpr3LRot = 13f;
			this.auxSpr3RRot = -13f;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonBaseType = "octo";
			break;
		// Saturn uses RemoveHiresMoonBase instead of the inline detach used by other cases.
		case GamePlay.costumeTypes.saturn:
			this.moonGlow.baseColor = new Color(1f, 0.823f, 0.537f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.moonBaseType = "saturn";
			this.spawnType = EnemyMoon.spawnTypes.craterlessSpawn;
			this.leftBrow.element = fatlasManager.GetElementWithName("onionBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("saturnLid");
			this.rightLid.element = this.leftLid.element;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("saturnBrow");
			this.rightCostumeBrow.element = this.leftCostumeBrow.element;
			this.leftCostumeBrow.x = this.leftBrow.textureRect.width * 0.02f;
			this.leftCostumeBrow.y = this.leftBrow.textureRect.height * -0.04f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.leftCostumeBrow.rotation = 12f;
			this.rightCostumeBrow.rotation = 12f;
			this.leftCostumeBrow.scale = 1.3f;
			this.rightCostumeBrow.scale = this.leftCostumeBrow.scale;
			this.costumeBrowsOn = true;
			this.nose.element = fatlasManager.GetElementWithName("saturnNose");
			this.nose.scale = 1f;
			this.faceHolder.scale = 0.75f;
			this.mouthDefaultScale = 1.1f;
			this.moonBase.element = fatlasManager.GetElementWithName("saturnBase");
			this.RemoveHiresMoonBase();
			// The back ring at sortZ -1 and the front ring at sortZ 10 wrap the moon from both
			// sides. The saturn check during teardown removes them on the next change.
			this.ringHolder = new FContainer();
			this.planetRingFront = new FSprite("saturnRingsA");
			this.planetRingBack = new FSprite("saturnRingsB");
			this.planetRingBack.sortZ = -1f;
			this.planetRingFront.sortZ = 10f;
			this.AddChild(this.ringHolder);
			this.AddChild(this.planetRingBack);
			this.AddChild(this.planetRingFront);
			this.hatOn = true;
			break;
		// The eyestalks reuse the glasses arm sprites, at (-40, 72) and (40, 72) for myRadius 100.
		// They are shown directly while glassesOn stays false.
		case GamePlay.costumeTypes.alien:
			this.moonGlow.baseColor = new Color(0.459f, 0.8f, 0.482f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.leftEyeShadow.element = fatlasManager.GetElementWithName("alienEyeShadow");
			this.rightEyeShadow.element = this.leftEyeShadow.element;
			this.moonBaseType = "alien";
			this.blushStrength = 0.5f;
			this.leftBrow.element = fatlasManager.GetElementWithName("alienBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("alienLid");
			this.rightLid.element = this.leftLid.element;
			this.spawnType = EnemyMoon.spawnTypes.craterlessSpawn;
			this.noseOn = false;
			this.nose.element = this.blankSprite;
			this.moonBase.element = fatlasManager.GetElementWithName("alienBase");
			this.glassesLArm.element = fatlasManager.GetElementWithName("alienEyestalk");
			this.glassesRArm.element = this.glassesLArm.element;
			this.glassesLArm.x = this.myRadius * -0.4f;
			this.glassesLArm.y = this.myRadius * 0.72f;
			this.glassesRArm.x = this.myRadius * 0.4f;
			this.glassesRArm.y = this.glassesLArm.y;
			this.glassesLArm.isVisible = true;
			this.glassesRArm.isVisible = true;
			this.glassesLArm.anchorX = 0.2f;
			this.glassesRArm.anchorX = 0.2f;
			this.glassesLArm.sortZ = 7f;
			this.glassesRArm.sortZ = 7f;
			this.faceHolder.scale = 1.1f;
			this.RemoveHiresMoonBase();
			break;
		// Daisy sets hatHolder to sortZ -2 so the petals draw behind the moon.
		case GamePlay.costumeTypes.daisy:
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.leftBrow.element = fatlasManager.GetElementWithName("daisyBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.leftLid.element = fatlasManager.GetElementWithName("daisyLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = fatlasManager.GetElementWithName("daisyNose");
			this.nose.scale = 1f;
			this.moonBase.element = fatlasManager.GetElementWithName("daisyBase");
			this.RemoveHiresMoonBase();
			this.faceHolder.scale = 0.7f;
			this.moonGlow.baseColor = new Color(0.957f, 0.788f, 0.392f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.moonBaseType = "daisy";
			this.hatHolder.sortZ = -2f;
			// One petal is made per totalPetals, each tagged with its index and placed in both
			// petalArray and hatHolder. If totalPetals is zero, the list is empty. Teardown clears
			// the list and hatHolder.
			this.petalArray = new List<FSprite>();
			for (int i = 0; i < this.totalPetals; i++)
			{
				FSprite petal = new FSprite(fatlasManager.GetElementWithName("petal"));
				petal.shader = FShader.Basic;
				petal.anchorX = 0.05f;
				petal.tag = i;
				this.petalArray.Add(petal);
				this.hatHolder.AddChild(petal);
			}
			break;
		// moonHat is hidden while hatOn stays true, so hatHolderChild is still shown as the parent
		// of the wig pieces.
		case GamePlay.costumeTypes.wiggy:
			this.moonHat.isVisible = false;
			this.hatHolder.sortZ = 9f;
			// The spawn craters move from the moon into hatHolderChild, so they follow the wig.
			// Teardown moves them back.
			this.RemoveChild(this.leftSpawnCrater);
			this.RemoveChild(this.rightSpawnCrater);
			this.hatOn = true;
			// Each right wig piece copies its left twin's anchor and scale, is flipped, and
			// mirrors x. The bangs sit at (-8, -1) and (8, -1).
			this.auxSpr1L = new FSprite("wigBangs");
			this.auxSpr1R = new FSprite(this.auxSpr1L.element);
			this.auxSpr1L.anchorX = 0.84f;
			this.auxSpr1L.anchorY = 0.45f;
			this.auxSpr1L.scaleX = 0.85f;
			this.auxSpr1L.x = -8f;
			this.auxSpr1L.y = -1f;
			this.auxSpr1R.flipX = true;
			this.auxSpr1R.SetAnchor(this.auxSpr1L.GetAnchor());
			this.auxSpr1R.scaleX = this.auxSpr1L.scaleX;
			this.auxSpr1R.x = -this.auxSpr1L.x;
			this.auxSpr1R.y = this.auxSpr1L.y;
			this.spawnType = EnemyMoon.spawnTypes.hairSpawn;
			this.auxSpr2L = new FSprite("wigHair");
			this.auxSpr2R = new FSprite(this.auxSpr2L.element);
			this.auxSpr2R.flipX = true;
			this.auxSpr2L.anchorX = 0.776f;
			this.auxSpr2L.anchorY = 0.39f;
			this.auxSpr2L.scaleX = 0.95f;
			this.auxSpr2L.scaleY = 0.85f;
			this.auxSpr2L.x = -8f;
			this.auxSpr2L.y = 3f;
			this.auxSpr2R.SetAnchor(this.auxSpr2L.GetAnchor());
			this.auxSpr2R.scaleX = this.auxSpr2L.scaleX;
			this.auxSpr2R.scaleY = this.auxSpr2L.scaleY;
			this.auxSpr2R.x = -this.auxSpr2L.x;
			this.auxSpr2R.y = this.auxSpr2L.y;
			this.auxSpr3L = new FSprite("wigHairBackA");
			this.auxSpr3R = new FSprite(this.auxSpr3L.element);
			this.auxSpr3L.anchorX = 0.91f;
			this.auxSpr3L.anchorY = 0.4f;
			this.auxSpr3R.flipX = true;
			this.auxSpr3L.x = -2f;
			this.auxSpr3L.y = 4f;
			this.auxSpr3L.scaleX = 0.85f;
			this.auxSpr3R.SetAnchor(this.auxSpr3L.GetAnchor());
			this.auxSpr3R.scaleX = this.auxSpr3L.scaleX;
			this.auxSpr3R.x = -this.auxSpr3L.x;
			this.auxSpr3R.y = this.auxSpr3L.y;
			// One lavender colour is shared by the two side back pieces and the rear piece, so the
			// back hair reads as one layer.
			Color color = new Color(0.9f, 0.824f, 1f);
			this.auxSpr3L.color = color;
			this.auxSpr3R.color = color;
			this.auxSpr4L = new FSprite("wigHairBackB");
			this.auxSpr4L.anchorY = 0.9f;
			this.auxSpr4L.y = 10f;
			this.auxSpr4L.color = color;
			// beardHolder leaves faceHolder for the moon and drops to sortZ -1 with beardOn
			// cleared, so it holds the back hair behind the moon.
			this.beardHolder.RemoveFromContainer();
			this.AddChild(this.beardHolder);
			this.auxSpr1L.sortZ = 2f;
			this.auxSpr2L.sortZ = 0f;
			this.auxSpr3L.sortZ = 1f;
			this.auxSpr1R.sortZ = 2f;
			this.auxSpr2R.sortZ = 0f;
			this.auxSpr3R.sortZ = 1f;
			this.auxSpr4L.sortZ = 0f;
			this.hatHolderChild.AddChild(this.auxSpr2L);
			this.hatHolderChild.AddChild(this.auxSpr2R);
			this.hatHolderChild.AddChild(this.leftSpawnCrater);
			this.hatHolderChild.AddChild(this.rightSpawnCrater);
			this.hatHolderChild.AddChild(this.auxSpr1L);
			this.hatHolderChild.AddChild(this.auxSpr1R);
			this.beardOn = false;
			this.beardHolder.sortZ = -1f;
			this.beardHolder.scaleY = 1f;
			this.beardHolder.x = 0f;
			this.beardHolder.y = 0f;
			this.beardHolderChild.AddChild(this.auxSpr3L);
			this.beardHolderChild.AddChild(this.auxSpr3R);
			this.beardHolderChild.AddChild(this.auxSpr4L);
			// The moustache holders carry spawn1 sprites outside faceHolder at sortZ 6. The right
			// one is placed slightly off mirror, rotated 6 and scaled 0.95.
			this.TakeMoOutOfFaceHolder();
			this.leftMoHolder.sortZ = 6f;
			this.rightMoHolder.sortZ = 6f;
			this.leftMo.element = fatlasManager.GetElementWithName("spawn1");
			this.rightMo.element = this.leftMo.element;
			this.leftMo.x = 0f;
			this.leftMo.y = 0f;
			this.rightMo.x = 0f;
			this.rightMo.y = 0f;
			this.leftMoHolder.rotation = 0f;
			this.rightMoHolder.rotation = 6f;
			this.leftMoHolder.x = this.myRadius * -0.55f;
			this.leftMoHolder.y = this.myRadius * 0.25f;
			this.rightMoHolder.x = this.myRadius * 0.54f;
			this.rightMoHolder.y = this.myRadius * 0.23f;
			this.leftMo.anchorX = 0.5f;
			this.leftMo.anchorY = 0.5f;
			this.rightMo.SetAnchor(this.leftMo.GetAnchor());
			this.tintableWings = true;
			this.leftMoHolder.scale = 1f;
			this.rightMoHolder.scale = 0.95f;
			this.moonBaseType = "moon";
			break;
		// hatOn stays false here, while the band element is still set on moonHat.
		case GamePlay.costumeTypes.monkeyKing:
			this.hatOn = false;
			this.moonHat.element = fatlasManager.GetElementWithName("moonkeyBand");
			this.moonHat.shader = FShader.Basic;
			this.leftCostumeBrow.element = fatlasManager.GetElementWithName("moonkeyCostBrow");
			this.rightCostumeBrow.element = this.leftCostumeBrow.element;
			this.leftCostumeBrow.rotation = 10f;
			this.rightCostumeBrow.rotation = 10f;
			this.leftCostumeBrow.x = 0f;
			this.leftCostumeBrow.y = 3f;
			this.rightCostumeBrow.x = this.leftCostumeBrow.x;
			this.rightCostumeBrow.y = this.leftCostumeBrow.y;
			this.moonGlow.isVisible = false;
			this.earsOn = true;
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.costumeBrowsOn = true;
			this.leftEar.element = fatlasManager.GetElementWithName("moonkeyEar");
			this.rightEar.element = this.leftEar.element;
			this.leftLid.element = fatlasManager.GetElementWithName("moonkeyLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = fatlasManager.GetElementWithName("moonkeyNose");
			this.moonBase.element = fatlasManager.GetElementWithName("moonkeyBase");
			this.leftBrow.isVisible = false;
			this.rightBrow.isVisible = false;
			this.leftCostumeBrow.scale = 1f;
			this.rightCostumeBrow.scale = 1f;
			this.leftEar.sortZ = -1f;
			this.rightEar.sortZ = -1f;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonBaseType = "moonkey";
			this.blushStrength = 0.2f;
			this.faceHolder.scale = 0.95f;
			this.mouthDefaultScale = 1f;
			break;
		// Koala replaces the plain brows and leaves costumeBrowsOn cleared.
		case GamePlay.costumeTypes.koala:
			this.hatOn = false;
			this.moonGlow.baseColor = new Color(0.537f, 0.584f, 0.671f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.leftEar.element = fatlasManager.GetElementWithName("koalaEar");
			this.rightEar.element = this.leftEar.element;
			this.leftLid.element = fatlasManager.GetElementWithName("koalaLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = fatlasManager.GetElementWithName("koalaNose");
			this.moonBase.element = fatlasManager.GetElementWithName("koalaBase");
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.leftBrow.element = fatlasManager.GetElementWithName("koalaBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.earsOn = true;
			this.costumeBrowsOn = false;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			// The ear pivot is set from the radius. With myRadius 100 and a 60-pixel ear, anchorY
			// is -72 / 60 = -1.2, so the pivot lies below the sprite. The right ear copies it.
			this.leftEar.anchorY = this.myRadius * -0.72f / this.leftEar.textureRect.height;
			this.leftEar.anchorX = 0.5f;
			this.rightEar.anchorX = 0.5f;
			this.rightEar.anchorY = this.leftEar.anchorY;
			this.earDefaultRotation = 60f;
			this.earRotationVar = 1f;
			this.baseEyeShadowOpac = 0.1176f;
			this.nose.scale = 1f;
			this.faceHolder.scale = 0.85f;
			this.mouthDefaultScale = 1f;
			this.moonBaseType = "koala";
			this.blushStrength = 0.6f;
			this.nose.sortZ = 20f;
			break;
		// Bee has no glow, no nose and no costume brows. Its antennae use the ear sprites.
		case GamePlay.costumeTypes.bee:
			this.hatOn = false;
			this.moonGlow.isVisible = false;
			this.leftEar.element = fatlasManager.GetElementWithName("beeAntenna");
			this.rightEar.element = this.leftEar.element;
			this.leftLid.element = fatlasManager.GetElementWithName("beeLid");
			this.rightLid.element = this.leftLid.element;
			this.moonBase.element = fatlasManager.GetElementWithName("beeBase");
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.leftBrow.element = fatlasManager.GetElementWithName("beeBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.earsOn = true;
			this.costumeBrowsOn = false;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.nose.element = this.blankSprite;
			this.noseOn = false;
			this.costumeBrowsOn = false;
			// beeHead is drawn inside faceHolder, so its 1.6 scale and its offset of -0.175 times
			// the radius are further scaled by the face's 0.7.
			this.auxSpr4L = new FSprite("beeHead");
			this.auxSpr4L.shader = FShader.Basic;
			this.faceHolder.AddChild(this.auxSpr4L);
			this.auxSpr4L.SetPosition(0f, this.myRadius * -0.175f);
			this.auxSpr4L.scale = 1.6f;
			this.wingsOn = false;
			this.faceHolder.scale = 0.7f;
			this.mouthDefaultScale = 1f;
			this.moonBaseType = "bee";
			this.blushStrength = 0.6f;
			this.tintableWings = false;
			// The ears are placed in faceHolder below, so their scale is set to 1 / 0.7, about
			// 1.43, which cancels the face scaling.
			this.leftEar.scale = 1f / this.faceHolder.scale;
			this.rightEar.scale = this.leftEar.scale;
			this.auxSpr1L = new FSprite("beeLeg1");
			this.auxSpr2L = new FSprite("beeLeg2");
			this.auxSpr3L = new FSprite("beeLeg3");
			this.auxSpr1R = new FSprite(this.auxSpr1L.element);
			this.auxSpr2R = new FSprite(this.auxSpr2L.element);
			this.auxSpr3R = new FSprite(this.auxSpr3L.element);
			this.auxSpr1R.flipX = true;
			this.auxSpr2R.flipX = true;
			this.auxSpr3R.flipX = true;
			// Right leg anchors mirror the left ones across the flipped texture: 1 - 0.571 =
			// 0.429.
			this.auxSpr1L.anchorX = 0.571f;
			this.auxSpr1L.anchorY = 0.868f;
			this.auxSpr1R.anchorX = 0.429f;
			this.auxSpr1R.anchorY = 0.868f;
			this.auxSpr2L.anchorX = 0.607f;
			this.auxSpr2L.anchorY = 0.875f;
			this.auxSpr2R.anchorX = 0.393f;
			this.auxSpr2R.anchorY = 0.875f;
			this.auxSpr3L.anchorX = 0.593f;
			this.auxSpr3L.anchorY = 0.865f;
			this.auxSpr3R.anchorX = 0.407f;
			this.auxSpr3R.anchorY = 0.865f;
			this.AddChild(this.auxSpr1L);
			this.AddChild(this.auxSpr1R);
			this.AddChild(this.auxSpr2L);
			this.AddChild(this.auxSpr2R);
			this.AddChild(this.auxSpr3L);
			this.AddChild(this.auxSpr3R);
			this.auxSpr1L.sortZ = 4f;
			this.auxSpr2L.sortZ = 3f;
			this.auxSpr3L.sortZ = 2f;
			this.auxSpr1R.sortZ = 4f;
			this.auxSpr2R.sortZ = 3f;
			this.auxSpr3R.sortZ = 2f;
			this.auxSpr1L.SetPosition(this.myRadius * -0.6f, this.myRadius * -0.23f);
			this.auxSpr1R.SetPosition(this.myRadius * 0.6f, this.auxSpr1L.y);
			this.auxSpr2L.SetPosition(this.myRadius * -0.61f, this.myRadius * -0.32f);
			this.auxSpr2R.SetPosition(this.myRadius * 0.61f, this.auxSpr2L.y);
			this.auxSpr3L.SetPosition(this.myRadius * -0.62f, this.myRadius * -0.44f);
			this.auxSpr3R.SetPosition(this.myRadius * 0.62f, this.auxSpr3L.y);
			this.auxSpr1LRot = 60f;
			this.auxSpr2LRot = 30f;
			this.auxSpr3LRot = -2f;
			this.auxSpr1RRot = -60f;
			this.auxSpr2RRot = -30f;
			this.auxSpr3RRot = 2f;
			this.costumeType = GamePlay.costumeTypes.bee;
			// Ears go into faceHolder and moustaches come out of it. The teardown check for bee
			// takes the ears out again on the next change.
			this.PutEarsInFaceHolder();
			this.TakeMoOutOfFaceHolder();
			this.updateBeeWingsActive = false;
			break;
		// Party mode puts a new mouthHolderChild inside mouthHolder to carry the whistle and an
		// alternate mouth sprite.
		case GamePlay.costumeTypes.partyMoon:
			this.mouthDefaultScale = 1f;
			this.auxSpr2R = new FSprite("tinsel1");
			this.auxSpr3R = new FSprite("tinsel2");
			this.auxSpr2L = new FSprite("tinsel3");
			this.auxSpr3L = new FSprite("tinsel4");
			this.auxSpr2R.anchorX = 0.368f;
			this.auxSpr2R.anchorY = 0.11f;
			this.auxSpr2L.anchorX = 0.74f;
			this.auxSpr2L.anchorY = 0.151f;
			this.auxSpr3R.anchorX = 0.362f;
			this.auxSpr3R.anchorY = 0.133f;
			this.auxSpr3L.anchorX = 0.563f;
			this.auxSpr3L.anchorY = 0.1f;
			this.auxSpr2R.scale = 0.75f;
			this.auxSpr2L.scale = this.auxSpr2R.scale;
			this.auxSpr3L.scale = this.auxSpr2R.scale;
			this.auxSpr3R.scale = this.auxSpr2R.scale;
			this.auxSpr1L = new FSprite("pWhistle1");
			this.auxSpr1L.anchorX = 0.04f;
			this.auxSpr1L.anchorY = 0.51f;
			this.auxSpr1L.shader = FShader.Basic;
			this.auxSpr4L = new FSprite("oohMouthb");
			this.auxSpr4L.scale = 1f;
			this.mouthHolderChild = new FContainer();
			this.mouthHolder.AddChild(this.mouthHolderChild);
			this.mouthHolderChild.AddChild(this.auxSpr4L);
			this.mouthHolderChild.AddChild(this.auxSpr1L);
			this.moonHat.element = fatlasManager.GetElementWithName("partyHat");
			this.hatOn = true;
			this.glassesOn = true;
			this.glassesAreSingle = false;
			this.glasses.element = fatlasManager.GetElementWithName("partyGlasses");
			this.glasses.shader = FShader.Basic;
			this.glasses.anchorY = 0.6f;
			this.glassesLArm.element = fatlasManager.GetElementWithName("partyGlassesArm");
			this.glassesRArm.element = this.glassesLArm.element;
			this.glassesLJointXOffset = this.glasses.textureRect.width * -0.45f;
			this.glassesLJointYOffset = this.glasses.textureRect.height * 0.23f;
			this.glassesRJointXOffset = -this.glassesLJointXOffset;
			this.glassesRJointYOffset = this.glassesLJointYOffset;
			this.glassesLArm.x = this.myRadius * -0.95f;
			this.glassesLArm.y = this.myRadius * 0.1f;
			this.glassesRArm.x = -this.glassesLArm.x;
			this.glassesRArm.y = this.glassesLArm.y;
			this.glassesLArm.sortZ = 7f;
			this.glassesRArm.sortZ = 7f;
			// A second copy of the party glasses goes into glassesHolder with the same anchor as
			// the main glasses.
			this.auxSpr4R = new FSprite("partyGlasses");
			this.auxSpr4R.shader = FShader.Basic;
			this.auxSpr4R.anchorY = 0.6f;
			this.glassesHolder.AddChild(this.auxSpr4R);
			this.hatHolderChild.AddChild(this.auxSpr2L);
			this.hatHolderChild.AddChild(this.auxSpr3L);
			this.hatHolderChild.AddChild(this.auxSpr2R);
			this.hatHolderChild.AddChild(this.auxSpr3R);
			// All four tinsel strands share one attach point taken from the hat size. For a 100 by
			// 80 hat, the point is (-1.5, 38.4). Their different anchors fan them out.
			Vector2 tinselPos = new Vector2(this.moonHat.textureRect.width * -0.015f, this.moonHat.textureRect.height * 0.48f);
			this.auxSpr2L.SetPosition(tinselPos);
			this.auxSpr2R.SetPosition(tinselPos);
			this.auxSpr3L.SetPosition(tinselPos);
			this.auxSpr3R.SetPosition(tinselPos);
			this.moonBaseType = "moon";
			break;
		// spawnType is set to furSpawn and later to craterlessSpawn. The later value is the one
		// used.
		case GamePlay.costumeTypes.cactus:
			this.moonGlow.baseColor = new Color(0.463f, 0.588f, 0.396f);
			this.moonGlow.color = this.moonGlow.baseColor;
			this.leftEar.element = fatlasManager.GetElementWithName("cactusBranch");
			this.rightEar.element = this.leftEar.element;
			this.leftLid.element = fatlasManager.GetElementWithName("cactusLid");
			this.rightLid.element = this.leftLid.element;
			this.nose.element = this.blankSprite;
			this.noseOn = false;
			this.moonBase.element = fatlasManager.GetElementWithName("cactusBase");
			this.spawnType = EnemyMoon.spawnTypes.furSpawn;
			this.leftBrow.element = fatlasManager.GetElementWithName("cactusBrow");
			this.rightBrow.element = this.leftBrow.element;
			this.earsOn = true;
			this.costumeBrowsOn = false;
			if (this.largeMoonBase.container != null)
			{
				this.RemoveChild(this.largeMoonBase);
				this.moonBase.isVisible = true;
			}
			this.moonHat.element = fatlasManager.GetElementWithName("cactusFlowerCenter");
			this.hatOn = true;
			this.spawnType = EnemyMoon.spawnTypes.craterlessSpawn;
			this.faceHolder.scale = 0.8f;
			this.mouthDefaultScale = 1.3f;
			this.moonBaseType = "cactus";
			this.blushStrength = 0.75f;
			this.leftEar.sortZ = -1f;
			this.rightEar.sortZ = -1f;
			// The ears are branches placed behind the moon. The right one hangs slightly lower and
			// is scaled 0.95. With myRadius 100 and an 80-pixel branch, the anchorY values are
			// -0.75 and about -0.81.
			this.leftEar.anchorY = this.myRadius * -0.6f / this.leftEar.textureRect.height;
			this.leftEar.anchorX = 0.5f;
			this.rightEar.anchorX = 0.5f;
			this.rightEar.anchorY = this.myRadius * -0.65f / this.leftEar.textureRect.height;
			this.rightEar.scale = 0.95f;
			this.earDefaultRotation = 55f;
			this.earRotationVar = 0.95f;
			this.baseEyeShadowOpac = 0.1765f;
			// The pot goes on the moon, and the flower shadow goes into hatHolder behind the
			// flower centre, with z-sorting turned on.
			this.auxSpr4R = new FSprite("cactusPot");
			this.auxSpr4R.sortZ = 2f;
			this.AddChild(this.auxSpr4R);
			this.auxSpr4L = new FSprite("cactusFlowerShadow");
			this.auxSpr4L.anchorY = 0.75f;
			this.hatHolder.AddChild(this.auxSpr4L);
			this.auxSpr4L.sortZ = -2f;
			this.hatHolder.shouldSortByZ = true;
			this.auxSpr1L = new FSprite("cactusPetal1");
			this.auxSpr1R = new FSprite("cactusPetal1");
			this.auxSpr2L = new FSprite("cactusPetal2");
			this.auxSpr2R = new FSprite("cactusPetal2");
			this.auxSpr3L = new FSprite("cactusPetal3");
			this.auxSpr1L.sortZ = -1f;
			this.auxSpr1R.sortZ = -1f;
			this.auxSpr1R.flipX = true;
			this.auxSpr2R.flipX = true;
			this.auxSpr1R.anchorX = 0.8f;
			this.auxSpr1L.anchorX = 0.8f;
			this.auxSpr1R.anchorY = 0.75f;
			this.auxSpr1L.anchorY = 0.75f;
			this.auxSpr2R.anchorX = 0.75f;
			this.auxSpr2L.anchorX = 0.75f;
			this.auxSpr2R.anchorY = 0.85f;
			this.auxSpr2L.anchorY = 0.85f;
			this.auxSpr3L.anchorX = 0.5f;
			this.auxSpr3L.anchorY = 0.84f;
			// The petals are placed from the flower centre's size. For a 50 by 40 centre, petal 1
			// sits at (-20, 4) on the left and (20, 4) on the right.
			this.auxSpr1L.x = this.moonHat.textureRect.width * -0.4f;
			this.auxSpr1L.y = this.moonHat.textureRect.height * 0.1f;
			this.auxSpr1R.x = -this.auxSpr1L.x;
			this.auxSpr1R.y = this.auxSpr1L.y;
			this.auxSpr2L.x = this.moonHat.textureRect.width * -0.34f;
			this.auxSpr2L.y = this.moonHat.textureRect.height * -0.12f;
			this.auxSpr2R.x = -this.auxSpr2L.x;
			this.auxSpr2R.y = this.auxSpr2L.y;
			this.auxSpr3L.x = 0f;
			this.auxSpr3L.y = this.moonHat.textureRect.height * -0.25f;
			// hatHolderChild sorts by z so the first petal pair at sortZ -1 draws under the
			// others.
			this.hatHolderChild.shouldSortByZ = true;
			this.hatHolderChild.AddChild(this.auxSpr1L);
			this.hatHolderChild.AddChild(this.auxSpr1R);
			this.hatHolderChild.AddChild(this.auxSpr2L);
			this.hatHolderChild.AddChild(this.auxSpr2R);
			this.hatHolderChild.AddChild(this.auxSpr3L);
			break;
		default:
			this.moonBaseType = "moon";
			break;
		}
		// Set only here, after every teardown check has read the outgoing costume.
		this.costumeType = newCostumeType;
		// InitFace runs after all flags and elements are set, so it builds the face from the new
		// costume.
		this.InitFace();
		// If the pupils are hidden the eyes are closed. Otherwise the eyeballs get the colour
		// chosen above, cat and bat colours included.
		if (!this.leftPupil.isVisible)
		{
			this.CloseEyes();
		}
		else
		{
			this.leftEyeball.color = this.eyeballColor;
			this.rightEyeball.color = this.eyeballColor;
		}
		// spawnAnim gets 28 entries, indices 0 to 27. Each name is a prefix plus the frame number
		// from a table, so table value 3 in fur mode gives "spawnFur3".
		switch (this.spawnType)
		{
		case EnemyMoon.spawnTypes.furSpawn:
		{
			for (int j = 0; j < 28; j++)
			{
				int frame = EnemyMoon.furSpawnAnimFrames[j];
				this.spawnAnim[j] = fatlasManager.GetElementWithName("spawnFur" + frame);
			}
			break;
		}
		// Craterless frames 0, 1 and 27 all use the spawnFur1 element. Frames 2 to 26 come from
		// the crater frame table with the spawnCraterless prefix.
		case EnemyMoon.spawnTypes.craterlessSpawn:
		{
			this.spawnAnim[0] = fatlasManager.GetElementWithName("spawnFur1");
			this.spawnAnim[1] = this.spawnAnim[0];
			for (int k = 2; k < 27; k++)
			{
				int frame = EnemyMoon.spawnAnimFrames[k];
				this.spawnAnim[k] = fatlasManager.GetElementWithName("spawnCraterless" + frame);
			}
			this.spawnAnim[27] = this.spawnAnim[0];
			break;
		}
		// Hair uses the fur frame table with the spawnHair prefix.
		case EnemyMoon.spawnTypes.hairSpawn:
		{
			for (int l = 0; l < 28; l++)
			{
				int frame = EnemyMoon.furSpawnAnimFrames[l];
				this.spawnAnim[l] = fatlasManager.GetElementWithName("spawnHair" + frame);
			}
			break;
		}
		// craterSpawn and any other type use the crater frame table for all 28 frames.
		default:
			for (int m = 0; m < 28; m++)
			{
				int frame = EnemyMoon.spawnAnimFrames[m];
				this.spawnAnim[m] = fatlasManager.GetElementWithName("spawn" + frame);
			}
			break;
		}
	}
}
