/*
 * An AnimObject that carries a face made of two eye sprites and a mouth sprite as children, each
 * of which can show a sleeping or an awake element. The base constructor runs the AnimObject setup
 * first, and then InitPlanet chooses the awake elements from faceID, using random picks for ID 0.
 * InitPlanet also places the face relative to the sprite's half-width. The toggle and set methods
 * swap the elements and keep faceAwake in step with what is shown.
 */
using UnityEngine;

//--planet class
public class Planet : AnimObject {
	
	private FSprite pLeftEye;
	private FSprite pRightEye;
	private FSprite pMouth;
	
	private FAtlasElement eyeSleep;
	private FAtlasElement eyeWake;
	private FAtlasElement mouthSleep;
	private FAtlasElement mouthWake;
	
	private FSprite pFace;
	
	// --face type check
	private int faceType;
	private bool faceAwake;
	
	private bool posFaceHigher;
	
	public Planet (string spriteName, bool isAwake, int faceID, bool higherFace) : base (spriteName) {
		faceAwake = isAwake;
		faceType = faceID;
		posFaceHigher = higherFace;
		
		InitPlanet();
	}
	
	private void InitPlanet() {
		
		mouthWake = null;
		
		// Overrides the default wrap band that the base setup derived from the container size.
		XPosLimit = 500.0f;
		
		FAtlasManager fam = Futile.atlasManager;
		
		eyeSleep = fam.GetElementWithName("pEyeSleep1");
		mouthSleep = fam.GetElementWithName("pMouthSleep1");
		if (faceType == 0) {
			// A draw of 4 gives the second awake eye and the first mouth. Otherwise the first eye
			// is used and the mouth comes from a second draw, where 3 picks the second mouth.
			int ranChoice = RXRandom.Int(5);
			if (ranChoice == 4) {
				eyeWake = fam.GetElementWithName("pEyeWake2");
				mouthWake = fam.GetElementWithName("pMouthWake1");
			}
			else {
				eyeWake = fam.GetElementWithName("pEyeWake1");
			}
			
			if (mouthWake == null) {
				ranChoice = RXRandom.Int(4);
				if (ranChoice == 3) {
					mouthWake = fam.GetElementWithName("pMouthWake2");
				}
				else {
					mouthWake = fam.GetElementWithName("pMouthWake1");
				}
			}
		}
		else {
			switch(faceType) {
			case 1:
				eyeWake = fam.GetElementWithName("pEyeWake1");
				mouthWake = fam.GetElementWithName("pMouthWake1");
				break;
			case 2:
				eyeWake = fam.GetElementWithName("pEyeWake2");
				mouthWake = fam.GetElementWithName("pMouthWake1");
				break;
			case 3:
				eyeWake = fam.GetElementWithName("pEyeWake1");
				mouthWake = fam.GetElementWithName("pMouthWake2");
				break;
			default:
				break;
			}
		}
		
		if (faceAwake) {
			pLeftEye = new FSprite(eyeWake);
			pRightEye = new FSprite(eyeWake);
			pMouth = new FSprite(mouthWake);
		}
		else {
			pLeftEye = new FSprite(eyeSleep);
			pRightEye = new FSprite(eyeSleep);
			pMouth = new FSprite(mouthSleep);
		}
		
		// The right eye reuses the left eye's element, mirrored.
		pRightEye.flipX = true;
		pLeftEye.scale = 0.5f;
		pRightEye.scale = 0.5f;
		pMouth.scale = 0.5f;
		
		// For example, with a width of 200 the radius is 100. A higher face puts the mouth at y
		// -20, and otherwise it lands between -25 and -65. The eyes sit at x ±35 to 50 and 25 to
		// 40 above the mouth.
		float spriteRadius = mainSprite.textureRect.width * 0.5f;
		float eyeYPos;
		if (posFaceHigher) {
			eyeYPos = spriteRadius * -0.2f;
		}
		else {
			eyeYPos = spriteRadius * -(0.25f + (RXRandom.Float() * 0.4f));
		}
		pMouth.x = 0.0f;
		pMouth.y = eyeYPos;
		pLeftEye.x = spriteRadius * -(0.35f + (RXRandom.Float() * 0.15f));
		pLeftEye.y = eyeYPos + spriteRadius * (0.25f + (RXRandom.Float() * 0.15f));
		pRightEye.x = -pLeftEye.x;
		pRightEye.y = pLeftEye.y;
		
		pLeftEye.alpha = 0.824f;
		pRightEye.alpha = 0.824f;
		pMouth.alpha = 0.824f;
		
		AddChild(pLeftEye);
		AddChild(pRightEye);
		AddChild(pMouth);
	}
	
	/// <summary>
	/// Switches all three sprites together, so the eyes and mouth never show mixed states.
	/// </summary>
	public void ToggleFace() {
		if (faceAwake) {
			pLeftEye.element = eyeSleep;
			pRightEye.element = eyeSleep;
			pMouth.element = mouthSleep;
			faceAwake = false;
		}
		else {
			pLeftEye.element = eyeWake;
			pRightEye.element = eyeWake;
			pMouth.element = mouthWake;
			faceAwake = true;
		}
	}
	
	public void SetFaceAwake() {
		if (!faceAwake) {
			pLeftEye.element = eyeWake;
			pRightEye.element = eyeWake;
			pMouth.element = mouthWake;
			faceAwake = true;
		}
	}
	
	public void SetFaceAsleep() {
		if (faceAwake) {
			pLeftEye.element = eyeSleep;
			pRightEye.element = eyeSleep;
			pMouth.element = mouthSleep;
			faceAwake = false;
		}
	}
}
