/*
 * Builds one background layer: thirteen tinted additive dust sprites at fixed positions and
 * angles, a flare star whose stored scale is 0, and 110 randomly coloured and placed stars.
 * BeatAction pulses groups of dust, and on beat type 1 the flare as well, through AnimObject
 * tweens. Because elasticity is left at 1, each pulse fades up to 0.667 alpha and then back to the
 * stored 0.431, and the flare grows and then shrinks back to 0.
 */
using UnityEngine;

public class BGPara2LayerScr4 : BGObjectsContainerX {
	
	private AnimObject starFlash;
	private AnimObject cloud1;
	private AnimObject cloud2;
	private AnimObject cloud3;
	private AnimObject cloud4;
	private AnimObject cloud5;
	private AnimObject cloud6;
	private AnimObject cloud7;
	private AnimObject cloud8;
	private AnimObject cloud9;
	private AnimObject cloud10;
	private AnimObject cloud11;
	private AnimObject cloud12;
	private AnimObject cloud13;
	
	public BGPara2LayerScr4 (Vector2 cSize): base(cSize) {
		FAtlasManager fam = Futile.atlasManager;
		FAtlasElement dust1 = fam.GetElementWithName("sdust1");
		FAtlasElement dust2 = fam.GetElementWithName("sdust2");
		FAtlasElement dust3 = fam.GetElementWithName("sdust3");
		
		// The array order does not follow the cloud numbers, and the coordinate tables are indexed
		// by array slot. So allClouds[0] is cloud4, placed at (41.15, 214) with rotation -68.
		AnimObject[] allClouds = new AnimObject[13];
		cloud4 = new AnimObject(dust1);
		allClouds[0] = cloud4;
		cloud13 = new AnimObject(dust1);
		allClouds[1] = cloud13;
		cloud3 = new AnimObject(dust1);
		allClouds[2] = cloud3;
		cloud10 = new AnimObject(dust3);
		allClouds[3] = cloud10;
		cloud9 = new AnimObject(dust2);
		allClouds[4] = cloud9;
		cloud11 = new AnimObject(dust3);
		allClouds[5] = cloud11;
		cloud7 = new AnimObject(dust2);
		allClouds[6] = cloud7;
		cloud1 = new AnimObject(dust1);
		allClouds[7] = cloud1;
		cloud2 = new AnimObject(dust1);
		allClouds[8] = cloud2;
		cloud6 = new AnimObject(dust2);
		allClouds[9] = cloud6;
		cloud8 = new AnimObject(dust2);
		allClouds[10] = cloud8;
		cloud5 = new AnimObject(dust1);
		allClouds[11] = cloud5;
		cloud12 = new AnimObject(dust2);
		allClouds[12] = cloud12;
		
		float[] cloudXs = new float[]{41.15f, 179.4f, -81.65f, -167.8f, 173.15f, 172.5f, -114.2f, -246.25f, -40.05f, -145.5f, 102.35f, 103.15f, -159.45f};
		float[] cloudYs = new float[]{214f, -263.1f, -245.95f, -103.3f, 28.55f, 135.9f, -180.2f, 77.3f, -24.6f, -3.45f, 191.45f, -8.85f, 229.4f};
		float[] cloudZs = new float[]{-68f, -26f, 137f, 82f, -154f, -103f, 126f, -11f, 65f, 36f, -71f, -141f, 145f};
		
		for (int c = 0; c < 13; c++) {
			AnimObject adust = allClouds[c];
			adust.x = cloudXs[c];
			adust.y = cloudYs[c];
			adust.rotation = cloudZs[c];
			adust.SetColorRGB(0.3137f, 0.3921f, 1.0f);
			adust.SetAlpha(0.431f);
			adust.scale = hdScale;
			// The snapshot is taken after alpha and scale are set, so elastic returns come back to
			// 0.431 alpha and hdScale.
			adust.StoreInitialShapeAndPos();
			adust.SetAdditive();
			AddChild(adust);
		}
		
		FAtlasElement dotStar = fam.GetElementWithName("dotStarWhite");
		FAtlasElement flareStar = fam.GetElementWithName("flareStarWhite");
		
		starFlash = new AnimObject(flareStar);
		// A stored scale of 0 means every ScaleTo on the flare returns it to invisible.
		starFlash.scale = 0.0f;
		starFlash.elasticity = 1.0f;
		starFlash.StoreInitialShapeAndPos();
		starFlash.SetAdditive();
		AddChild(starFlash);
		
		lastBeat = 0;
		
		FSprite newSp;
		int randValue;
		float ranR, ranG, ranB;
		float ranXPos, ranYPos;
		Color tempCol = Color.white;
		for (int i = 0; i < 110; i++) {
			// A draw of 1 makes a flare star. Any other draw makes a dot star that is tinted and
			// faded.
			randValue = RXRandom.Int(12);
			if (randValue == 1) {
				newSp = new FSprite(flareStar);
			} else {
				newSp = new FSprite(dotStar);
				// One randomly chosen channel is set to full, and the other two take values in 0.7
				// to 1.0. The alpha reuses ranR.
				ranR = RXRandom.Float() * 0.3f + 0.7f;
				ranG = RXRandom.Float() * 0.3f + 0.7f;
				randValue = RXRandom.Int(3);
				switch (randValue) {
				case 0:
					tempCol.r = 1.0f;
					tempCol.g = ranR;
					tempCol.b = ranG;
					break;
				case 1:
					tempCol.r = ranR;
					tempCol.g = 1.0f;
					tempCol.b = ranG;
					break;
				case 2:
					tempCol.r = ranR;
					tempCol.g = ranG;
					tempCol.b = 1.0f;
					break;
				default:
					break;
				}
				
				newSp.color = tempCol;
				newSp.alpha = ranR;
			}
			
			// Positions fall within the container's size, centred on its origin.
			ranXPos = (RXRandom.Int((int)contWidth));
			ranXPos -= contWidth * 0.5f;
			ranYPos = (RXRandom.Int((int)contHeight));
			ranYPos -= contHeight * 0.5f;
			
			newSp.x = ranXPos;
			newSp.y = ranYPos;
			
			newSp.scale = (RXRandom.Float() * 0.5f + 0.25f) * hdScale;
			newSp.shader = FShader.Additive;
			AddChild(newSp);
		}
	}
	
	public override void BeatAction(int beatType, int songLev, float singleBeatTime, float parentYPos) {
		// While lastBeat is under 4, beat types at or below it are ignored. With the 0 set in the
		// constructor, only positive types pass.
		if (lastBeat < 4 && beatType <= lastBeat) {
			return;
		}
		
		float cloudOp = 0.667f;
		// Each fade takes 0.75 of a beat, and the elastic return takes as long again, so a full
		// pulse lasts 1.5 beats.
		singleBeatTime *= 0.75f;
		switch (beatType) {
		case 1:
			// The flare is placed within the central 80% of the screen. It grows over 0.2 s to
			// (0.8 + 0.05 × songLev) × hdScale, so songLev 4 gives 1.0 × hdScale, and then returns
			// to 0 over 0.2 s.
			float ranX = RXRandom.Int((int)(screenWidth * 0.8f));
			ranX -= screenWidth * 0.4f;
			float ranY = RXRandom.Int((int)(screenHeight * 0.8f));
			ranY -= screenHeight * 0.4f;
			starFlash.SetPosition(ranX, ranY);
			starFlash.ScaleTo((0.8f + (songLev * 0.05f)) * hdScale, 0.2f);
			
			cloud10.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud11.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud12.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud13.ChangeOpacityTo(cloudOp, singleBeatTime);
			break;
		case 2:
			cloud6.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud7.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud8.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud9.ChangeOpacityTo(cloudOp, singleBeatTime);
			break;
		case 3:
			cloud1.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud2.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud3.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud4.ChangeOpacityTo(cloudOp, singleBeatTime);
			cloud5.ChangeOpacityTo(cloudOp, singleBeatTime);
			break;
		default:
			break;
		}
	}
	
}
