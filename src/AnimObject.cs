/*
 * Wraps one sprite in a container and animates its opacity, position, scale and rotation over
 * time, driven by a single per-frame update that is registered when the object is built. Each
 * tween call stores a per-second rate and a target, then sets a running flag. UpdateAnimObject
 * advances every flagged channel by Time.deltaTime and snaps to the target once it has been
 * passed. If a return duration was set, the channel then runs once more back toward its starting
 * value before the flag clears. Call StoreInitialShapeAndPos before tweening, because opacity and
 * scale returns, the squish and ScaleXAndY multipliers, and the revert methods all read the values
 * it records. Drifting moves the object continuously and wraps it between -XPosLimit and
 * +XPosLimit, shifting y along the drift gradient.
 */
using UnityEngine;

public class AnimObject : FContainer {
	
	/// <summary>
	/// Divides a tween's duration to give its return duration, so a 1 s tween with elasticity 2
	/// returns in 0.5 s. Zero turns the return off for every channel; scale and rotation also skip
	/// the return when it is negative.
	/// </summary>
	public float elasticity {get; set;}
	/// <summary>
	/// When false, MoveBy gives that axis no return, so the object stays at the moved-to position;
	/// rotElastic does the same for RotateBy.
	/// </summary>
	public bool xMoveElastic {get; set;}
	public bool yMoveElastic {get; set;}
	public bool rotElastic {get; set;}
	
	/// <summary>
	/// Written only by StoreInitialShapeAndPos. initialScale is the larger absolute axis scale, so
	/// scaleX -1.5 with scaleY 1 gives 1.5.
	/// </summary>
	public float initialScale {get; private set;}
	public float initialScaleX {get; private set;}
	public float initialScaleY {get; private set;}
	public float initialPosX {get; private set;}
	public float initialPosY {get; private set;}
	
	public bool isDrifting {get; set;}
	public float initialRotation {get; private set;}
	
	/// <summary>
	/// Half-width of the horizontal wrap band, set to 0.62 of the shared container width by
	/// default. A wrap shifts x by twice this value.
	/// </summary>
	public float XPosLimit {get; set;}
	/// <summary>
	/// Change in y per unit of x. A wrap shifts y by the wrap distance times this value, so a
	/// drifting object reappears on the same sloped line.
	/// </summary>
	public float overallMoveGradient {get; set;}
	public bool genericFlag {get; set;}
	
	protected FSprite mainSprite;
	
	private float YPosLimit;
	
	private float initialOpacity;
	
	//scale values
	private float perSecondScaleChange;
	private float perSecondScaleXChange;
	private float perSecondScaleYChange;
		
	//move values
	private float perSecondPosXChange;
	private float perSecondPosYChange;
	
	//opacity values
	private float perSecondOpacityChange;
	
	//rotation values
	private float perSecondRotationChange;
	
	//drift constant
	private float perSecondPosXDrift;
	private float perSecondPosYDrift;
	
	//elastic return time duration
	private float scaleYRetDur;
	private float scaleXRetDur;
	private float scaleRetDur;
	private float opacRetDur;
	private float rotRetDur;
	private float posXRetDur;
	private float posYRetDur;
	
	//scale mult targets
	private float scaleTarget;
	private float scaleXTarget;
	private float scaleYTarget;
	
	//opacity mult target
	private float opacityTarget;
	
	//move targets
	private float lastStoppedPosX;
	private float lastStoppedPosY;
	
	//rotation targets
	private float rotModifierTarg;
	/// <summary>
	/// The Curr fields hold the offset travelled since the current rotation or move tween began,
	/// and arrival is detected by comparing Curr with Targ. During a return the target becomes 0.
	/// </summary>
	private float rotModifierCurr;
	private float posXModifierTarg;
	private float posXModifierCurr;
	private float posYModifierTarg;
	private float posYModifierCurr;
	
	public float sprWidth {get; private set;}
	public float sprHeight {get; private set;}
	protected float screenHeight;
	private int playFieldScale;


	//running flags
	private bool isFading;
	private bool isRotating;
	private bool isScaling;
	private bool isXScaling;
	private bool isYScaling;
	private bool isXMoving;
	private bool isYMoving;
	private bool isRotatingConstantly;
	
	/// <summary>
	/// Looks up the atlas element by name and passes it to the element constructor, which does the
	/// setup.
	/// </summary>
	public AnimObject(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName)) {
		
	}
	
	public AnimObject(FAtlasElement element) {
		mainSprite = new FSprite(element);
		AddChild(mainSprite);
		
		InitAnimObject();
	}

	/// <summary>
	/// Reads GamePlay.sharedGamePlay, so that instance must exist before any AnimObject is
	/// constructed. Subclasses can override XPosLimit after this runs.
	/// </summary>
	protected void InitAnimObject() {
		
		GamePlay gp = GamePlay.sharedGamePlay;
		XPosLimit = gp.objectContainerSize.x * 0.62f;
		YPosLimit = gp.objectContainerSize.y * 0.5f;
		screenHeight = Futile.screen.height;
		sprWidth = mainSprite.textureRect.width;
		sprHeight = mainSprite.textureRect.height;
		elasticity = 1.0f;
		xMoveElastic = true;
		yMoveElastic = true;
		rotElastic = true;
		
		posXModifierCurr = 0.0f;
		posYModifierCurr = 0.0f;
		rotModifierCurr = 0.0f;
		
		genericFlag = false;
		
		ListenForUpdate(UpdateAnimObject);
	}
	
	public void SetAnchor(float x, float y) {
		mainSprite.anchorX = x;
		mainSprite.anchorY = y;
	}
	
	public FSprite AccessMainSprite() {
		return mainSprite;
	}
	
	public void SetColorRGB(float cr, float cg, float cb) {
		mainSprite.ChangeColor(cr, cg, cb);
	}
	
	public void SetColor(Color newCol) {
		mainSprite.color = newCol;
	}
	
	public void SetAlpha(float newAlpha) {
		mainSprite.alpha = newAlpha;
	}
	
	public void SetAdditive() {
		mainSprite.shader = FShader.Additive;
	}
	
	/// <summary>
	/// Snapshots the current transform, alpha and position, and resets the move rest point. Later
	/// changes to the object do not update the snapshot unless this is called again.
	/// </summary>
	public void StoreInitialShapeAndPos() {
		initialScaleX = scaleX;
		initialScaleY = scaleY;
		initialScale = Mathf.Max(Mathf.Abs(initialScaleX), Mathf.Abs(initialScaleY));
		
		initialRotation = rotation;
		
		initialOpacity = mainSprite.alpha;
		
		initialPosX = x;
		initialPosY = y;
		lastStoppedPosX = x;
		lastStoppedPosY = y;
	}
	
	/// <summary>
	/// A zero x speed is replaced by 0.01 so the gradient division never divides by zero. For
	/// example, drift (0, 5) gives a gradient of 500.
	/// </summary>
	public void DriftWithStep(float driftXPerSecond, float driftYPerSecond) {
		if (driftXPerSecond == 0.0f) {
			driftXPerSecond = 0.01f;
		}
		
		perSecondPosXDrift = driftXPerSecond;
		perSecondPosYDrift = driftYPerSecond;
		overallMoveGradient = driftYPerSecond / driftXPerSecond;
		isDrifting = true;
	}
	
	public void ChangeSpriteFrameTo(string spriteName) {
		mainSprite.SetElementByName(spriteName);
	}
	
	/// <summary>
	/// The rate is measured from the current alpha. For example, going from 0.431 to 0.667 over 0.3
	/// s gives about 0.787 per second, and with elasticity 1 the fade back to initialOpacity also
	/// takes 0.3 s.
	/// </summary>
	public void ChangeOpacityTo(float targetAlpha, float totalTime) {
		perSecondOpacityChange = (targetAlpha - mainSprite.alpha) / totalTime;
		opacityTarget = targetAlpha;
		
		if (elasticity != 0.0f) {
			opacRetDur = totalTime / elasticity;
		}
		else {
			opacRetDur = 0.0f;
		}
		
		isFading = true;
	}
	
	/// <summary>
	/// Clears the rotation offset so that arrival is measured from the present angle, then rotates
	/// by the remaining difference.
	/// </summary>
	public void RotateTo(float degrees, float totalTime) {
		if (degrees == rotation) {
			return;
		}
		
		rotModifierCurr = 0.0f;
		RotateBy(degrees - rotation, totalTime);
	}
	
	/// <summary>
	/// The return brings the offset back to 0, so the object comes back to the angle it started
	/// from. rotModifierCurr is not reset here, whereas RotateTo resets it.
	/// </summary>
	public void RotateBy(float degrees, float totalTime) {
		rotModifierTarg = degrees;
		perSecondRotationChange = rotModifierTarg / totalTime;
		
		if (rotElastic && elasticity > 0.0f) {
			rotRetDur = totalTime / elasticity;
		}
		else {
			rotRetDur = 0.0f;
		}
		
		isRotating = true;
	}
	
	/// <summary>
	/// Takes precedence over any RotateBy tween in the update. Nothing in this class clears the
	/// flag.
	/// </summary>
	public void RotateConstantlyBy(float degsPerSecond) {
		perSecondRotationChange = degsPerSecond;
		isRotatingConstantly = true;
	}
	
	public void MoveTo(float targetX, float targetY, float totalTime) {
		if (targetX == x && targetY == y) {
			return;
		}
		
		posXModifierCurr = 0.0f;
		posYModifierCurr = 0.0f;
		
		MoveBy(targetX - x, targetY - y, totalTime);
	}
	
	/// <summary>
	/// The rest point is captured only when neither axis is already moving. The new target is the
	/// offset minus the distance already travelled, so a call for 50 after 20 has been covered
	/// targets 30. An axis with a zero offset keeps its existing tween.
	/// </summary>
	public void MoveBy(float offsetX, float offsetY, float totalTime) {
		if (!isYMoving && !isXMoving) {
			lastStoppedPosX = x;
			lastStoppedPosY = y;
		}
		
		if (offsetX != 0.0f) {
			posXModifierTarg = offsetX - posXModifierCurr;
			posXModifierCurr = 0.0f;
			perSecondPosXChange = posXModifierTarg / totalTime;
			
			if (xMoveElastic && elasticity != 0.0f) {
				posXRetDur = totalTime / elasticity;
			}
			else {
				posXRetDur = 0.0f;
			}
			
			isXMoving = true;
		}
		
		if (offsetY != 0.0f) {
			posYModifierTarg = offsetY - posYModifierCurr;
			posYModifierCurr = 0.0f;
			perSecondPosYChange = posYModifierTarg / totalTime;
			
			if (yMoveElastic && elasticity != 0.0f) {
				posYRetDur = totalTime / elasticity;
			}
			else {
				posYRetDur = 0.0f;
			}
			
			isYMoving = true;
		}
	}
	
	/// <summary>
	/// The two multipliers always add up to 2, so squish 0.9 gives 0.9 times initialScaleX and 1.1
	/// times initialScaleY.
	/// </summary>
	public void SquishXScaleTo(float squishAmount, float timing) {
		ScaleXTo(initialScaleX * squishAmount, timing);
		ScaleYTo(initialScaleY * (2.0f - squishAmount), timing);
	}
	
	/// <summary>
	/// Forces scaleY to equal scaleX first, so the tween is uniform. While it runs, the update
	/// skips the per-axis scale tweens.
	/// </summary>
	public void ScaleTo(float targetScale, float totalTime) {
		if (scaleX != scaleY) {
			scaleY = scaleX;
		}
		
		perSecondScaleChange = (targetScale - scale) / totalTime;
		scaleTarget = targetScale;
		
		if (elasticity != 0.0f) {
			scaleRetDur = totalTime / elasticity;
		}
		else {
			scaleRetDur = 0.0f;
		}
		
		isScaling = true;
	}
	
	/// <summary>
	/// Takes multipliers of the stored initial scales. An axis that is already at its target is
	/// left unchanged.
	/// </summary>
	public void ScaleXAndY(float XScaleMult, float YScaleMult, float timing) {
		scaleXTarget = initialScaleX * XScaleMult;
		scaleYTarget = initialScaleY * YScaleMult;
		
		if (scaleXTarget != scaleX) {
			perSecondScaleXChange = (scaleXTarget - scaleX) / timing;
			if (elasticity > 0.0f) {
				scaleXRetDur = timing / elasticity;
			}
			else {
				scaleXRetDur = 0.0f;
			}
			
			isXScaling = true;
		}
		
		if (scaleYTarget != scaleY) {
			perSecondScaleYChange = (scaleYTarget - scaleY) / timing;
			if (elasticity > 0.0f) {
				scaleYRetDur = timing / elasticity;
			}
			else {
				scaleYRetDur = 0.0f;
			}
			
			isYScaling = true;
		}
	}
	
	public void ScaleXTo(float targetXScale, float totalTime) {
		if (scaleX == targetXScale) {
			return;
		}
		
		perSecondScaleXChange = (targetXScale - scaleX) / totalTime;
		scaleXTarget = targetXScale;
		
		if (elasticity > 0.0f) {
			scaleXRetDur = totalTime / elasticity;
		}
		else {
			scaleXRetDur = 0.0f;
		}
		
		isXScaling = true;
	}
	
	public void ScaleYTo(float targetYScale, float totalTime) {
		if (scaleY == targetYScale) {
			return;
		}
		
		perSecondScaleYChange = (targetYScale - scaleY) / totalTime;
		scaleYTarget = targetYScale;
		
		if (elasticity > 0.0f) {
			scaleYRetDur = totalTime / elasticity;
		}
		else {
			scaleYRetDur = 0.0f;
		}
		
		isYScaling = true;
	}
	
	
	/// <summary>
	/// Every channel steps by the same frame delta, in this order: drift, opacity, move, scale,
	/// rotation.
	/// </summary>
	private void UpdateAnimObject() {
		float et = Time.deltaTime;
		
		//Drift Position
		if (isDrifting) {
			float localX = x;
			float localY = y;
			
			localX += perSecondPosXDrift * et;
			localY += perSecondPosYDrift * et;
			
			lastStoppedPosX += perSecondPosXDrift * et;
			lastStoppedPosY += perSecondPosYDrift * et;
			
			// For example, with XPosLimit 300, an x of 301 becomes -299 and y drops by 600 times
			// the gradient. The rest point shifts by the same amount so any pending move return
			// stays consistent.
			if (localX > XPosLimit) {
				float wrapDist = XPosLimit * 2;
				
				localX -= wrapDist;
				localY -= wrapDist * overallMoveGradient;
				lastStoppedPosX -= wrapDist;
				lastStoppedPosY -= wrapDist * overallMoveGradient;
			}
			else if (localX < -XPosLimit) {
				float wrapDist = XPosLimit * 2;
				
				localX += wrapDist;
				localY += wrapDist * overallMoveGradient;
				lastStoppedPosX += wrapDist;
				lastStoppedPosY += wrapDist * overallMoveGradient;
			}
			
			x = localX;
			y = localY;
		}
		
		//Change Opacity
		if (isFading) {
			float localOpacity = mainSprite.alpha;
			
			localOpacity += perSecondOpacityChange * et;
			
			// Arrival is tested in the direction of travel, so overshooting the target within one
			// frame still ends this phase.
			if (perSecondOpacityChange >= 0.0f && localOpacity >= opacityTarget || perSecondOpacityChange < 0.0f && localOpacity <= opacityTarget) {
				localOpacity = opacityTarget;
				
				//check for elastic return
				if (opacRetDur != 0.0f) {
					// Return goes to the opacity stored by StoreInitialShapeAndPos, from the target
					// just reached; the return duration is cleared so the next arrival ends the fade.
					opacityTarget = initialOpacity;
					perSecondOpacityChange = (opacityTarget - localOpacity) / opacRetDur;
					opacRetDur = 0.0f;
				}
				else {
					isFading = false;
				}
			}
			
			mainSprite.alpha = localOpacity;
		}

		//Move
		if (isYMoving || isXMoving) {
			// Both axes work on local copies that are written back once, after the x-axis wrap.
			float localY = y; float localX = x;
			
			if (isYMoving) {
				float posChangeY = perSecondPosYChange * et;
				posYModifierCurr += posChangeY;
				localY += posChangeY;
				if (perSecondPosYChange >= 0.0f && posYModifierCurr >= posYModifierTarg || perSecondPosYChange < 0.0f && posYModifierCurr <= posYModifierTarg) {
					// Removes the overshoot so the object lands exactly on the target offset.
					localY -= posYModifierCurr - posYModifierTarg;
					posYModifierCurr = posYModifierTarg;
					
					//check for elastic return
					if (posYRetDur != 0.0f) {
						if (!isDrifting) {
							// When not drifting, the return distance is recomputed from the actual
							// position to the rest point, so chained MoveBy calls still return to
							// where the move began. When drifting, the accumulated offset is kept.
							posYModifierCurr = localY - lastStoppedPosY;
						}
						posYModifierTarg = 0.0f;
						// A negative rate over the return duration, with target 0, brings the
						// offset back to zero.
						perSecondPosYChange = -posYModifierCurr / posYRetDur;
						posYRetDur = 0.0f;
					}
					else {
						isYMoving = false;
						posYModifierTarg = 0.0f;
						posYModifierCurr = 0.0f;
					}
				}
			}

			if (isXMoving) {
				float posChangeX = perSecondPosXChange * et;
				posXModifierCurr += posChangeX;
				localX += posChangeX;
				if (perSecondPosXChange >= 0.0f && posXModifierCurr >= posXModifierTarg || perSecondPosXChange < 0.0f && posXModifierCurr <= posXModifierTarg) {
					localX -= posXModifierCurr - posXModifierTarg;
					posXModifierCurr = posXModifierTarg;
					
					//check for elastic return
					if (posXRetDur != 0.0f) {
						if (!isDrifting) {
							posXModifierCurr = localX - lastStoppedPosX;
						}
						posXModifierTarg = 0.0f;
						perSecondPosXChange = -posXModifierCurr / posXRetDur;
						posXRetDur = 0.0f;
					}
					else {
						isXMoving = false;
						posXModifierTarg = 0.0f;
						posXModifierCurr = 0.0f;
					}
				}
				
				// Wraps here only when not drifting, because the drift block has already wrapped
				// this frame.
				if (!isDrifting) {
					if (localX > XPosLimit) {
						float wrapDist = XPosLimit * 2;
						localY -= wrapDist * overallMoveGradient;
						lastStoppedPosY -= wrapDist * overallMoveGradient;
						localX -= wrapDist;
						lastStoppedPosX -= wrapDist;
					}
					else if (localX < -XPosLimit) {
						float wrapDist = XPosLimit * 2;
						localY += wrapDist * overallMoveGradient;
						lastStoppedPosY += wrapDist * overallMoveGradient;
						localX += wrapDist;
						lastStoppedPosX += wrapDist;
					}
				}
			}
			
			x = localX;
			y = localY;
		}
		
		//Change Scale
		if (isScaling) {
			scale += perSecondScaleChange * et;
			
			if (perSecondScaleChange >= 0.0f && scale >= scaleTarget || perSecondScaleChange < 0.0f && scale <= scaleTarget) {
				scale = scaleTarget;
				
				//check for elastic return
				if (scaleRetDur != 0.0f) {
					// Uniform scale returns to initialScale, the larger absolute axis value, and
					// not to each axis's own initial value.
					scaleTarget = initialScale;
					perSecondScaleChange = (scaleTarget - scale) / scaleRetDur;
					scaleRetDur = 0.0f;
				}
				else {
					isScaling = false;
				}
			}
		}
		else {
			if (isXScaling) {
				scaleX += perSecondScaleXChange * et;
				
				if (perSecondScaleXChange >= 0.0f && scaleX >= scaleXTarget || perSecondScaleXChange < 0.0f && scaleX <= scaleXTarget) {
					scaleX = scaleXTarget;
					
					//check for elastic return
					if (scaleXRetDur != 0.0f) {
						scaleXTarget = initialScaleX;
						perSecondScaleXChange = (scaleXTarget - scaleX) / scaleXRetDur;
						scaleXRetDur = 0.0f;
					}
					else {
						isXScaling = false;
					}
				}
			}
			
			if (isYScaling) {
				scaleY += perSecondScaleYChange * et;
				
				if (perSecondScaleYChange >= 0.0f && scaleY >= scaleYTarget || perSecondScaleYChange < 0.0f && scaleY <= scaleYTarget) {
					scaleY = scaleYTarget;
					
					//check for elastic return
					if (scaleYRetDur != 0.0f) {
						scaleYTarget = initialScaleY;
						perSecondScaleYChange = (scaleYTarget - scaleY) / scaleYRetDur;
						scaleYRetDur = 0.0f;
					}
					else {
						isYScaling = false;
					}
				}
			}
		}
		
		//Rotate
		if (isRotatingConstantly) {
			rotation += perSecondRotationChange * et;
		}
		else if (isRotating) {
			float rotChange = perSecondRotationChange * et;
			rotModifierCurr += rotChange;
			rotation += rotChange;
			if (perSecondRotationChange >= 0.0f && rotModifierCurr >= rotModifierTarg || perSecondRotationChange < 0.0f && rotModifierCurr <= rotModifierTarg) {
				// Trims the overshoot so the angle lands exactly on the target.
				rotation -= rotModifierCurr - rotModifierTarg;
				rotModifierCurr = rotModifierTarg;
				
				//check for elastic return
				if (rotRetDur != 0.0f) {
					rotModifierTarg = 0.0f;
					perSecondRotationChange = -rotModifierCurr / rotRetDur;
					rotRetDur = 0.0f;
				}
				else {
					rotModifierCurr = 0.0f;
					isRotating = false;
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// Lifts the object by hopHeight times intensity while squishing over half the time. With the
	/// default elastic settings, both the lift and the squish return. Intensity 1 gives squish
	/// 0.85, that is 0.85 on X and 1.15 on Y.
	/// </summary>
	public void MoonHopWithHeight(float hopHeight, float timing, float intensity) {
		MoveBy(0.0f, hopHeight * intensity, timing);
		SquishXScaleTo(1.05f - 0.2f * intensity, timing * 0.5f);
	}
	
	/// <summary>
	/// Applies the snapshot at once but leaves the running flags set, so active tweens continue
	/// from the restored values.
	/// </summary>
	public void RevertShape() {
		scaleX = initialScaleX;
		scaleY = initialScaleY;
		mainSprite.alpha = initialOpacity;
		rotation = initialRotation;
		x = initialPosX;
		y = initialPosY;
	}
	
	public void RevertPos() {
		x = initialPosX;
		y = initialPosY;
	}
	
}
