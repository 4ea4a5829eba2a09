/*
 * Draws a walking dinosaur from three body and three leg sprites, layered with additive blending,
 * each pair flickering on its own staggered opacity cycle. The constructor fixes the step size,
 * facing and the two body poses, then registers UpdateDino. Every frame, UpdateDino advances the
 * flicker and tints each frame toward white by its alpha. On each beat, BeatActionWithTiming or
 * RWBeatActionWithTiming fades the whole dino out, calls ForwardStep or BackwardsStep at the low
 * point, and fades it back in. Each step turns the dino to face its travel via FlipDino, swaps
 * pose via ChangeDinoFrame and wraps x around the container.
 */
using UnityEngine;

public class StarDino : FContainer
{
    private FSprite bodyFrame1;
    private FSprite bodyFrame2;
    private FSprite bodyFrame3;
    private FSprite legsFrame1;
    private FSprite legsFrame2;
    private FSprite legsFrame3;
    private Color dColor;
    private FAtlasElement dinoLegs1F1;
    private FAtlasElement dinoLegs1F2;
    private FAtlasElement dinoLegs1F3;
    private FAtlasElement dinoLegs2F1;
    private FAtlasElement dinoLegs2F2;
    private FAtlasElement dinoLegs2F3;
    private float dStep;
    private float bodyPos1x;
    private float bodyPos1y;
    private float bodyPos2x;
    private float bodyPos2y;
    private float bodyRot1;
    private float bodyRot2;
    private float xStep;
    private float xStep2;
    private float xLimit;
    private float pathGradient;
    private float masterOpacPercentage;
    private int masterFading;
    private float opacPercentageChange;
    private int currentFrame;
    private float body1Opac;
    private float body2Opac;
    private float body3Opac;
    private float redFactor;
    private float greenFactor;
    private float blueFactor;
    private bool b1Fading;
    private bool b2Fading;
    private bool b3Fading;
    private bool headingLeft;

    private float totalDelta;
    private float timeToStartFading;

    /// <summary>
    /// dBrightness sets how far the frames brighten toward white. stepDist is the signed x distance
    /// per step, where zero means the default of 20 scaled units leftward.
    /// </summary>
    public StarDino(Color dinoColor, float dBrightness, float dScale, float stepDist)
    {
				bodyFrame1 = new FSprite("dbodyF1");
				bodyFrame2 = new FSprite("dbodyF2");
				bodyFrame3 = new FSprite("dbodyF3");
			
		
		
				FAtlasManager atlasM = Futile.atlasManager;
				
        dinoLegs1F1 = atlasM.GetElementWithName("dlegs1F1");
        dinoLegs1F2 = atlasM.GetElementWithName("dlegs1F2");
        dinoLegs1F3 = atlasM.GetElementWithName("dlegs1F3");
        dinoLegs2F1 = atlasM.GetElementWithName("dlegs2F1");
        dinoLegs2F2 = atlasM.GetElementWithName("dlegs2F2");
        dinoLegs2F3 = atlasM.GetElementWithName("dlegs2F3");
        legsFrame1 = new FSprite(dinoLegs2F1);
        legsFrame2 = new FSprite(dinoLegs2F2);
        legsFrame3 = new FSprite(dinoLegs2F3);

        scale = dScale;
        dStep = stepDist;
        // This uses scale, which was just set to dScale: with dScale 1.5 and stepDist 0, dStep
        // becomes -30.
        if (dStep == 0) {
            dStep = -20 * scale;
        }

        short headingNum = 1;	// So we can use it to flip around the positional values deal with swapping sides

        // A negative step means moving left. The unflipped art faces left, so only rightward dinos
        // get flipX and headingNum -1.
        if (dStep < 0) {
            headingLeft = true;
        }

        if (!headingLeft) {
            bodyFrame1.flipX = true;
            bodyFrame2.flipX = true;
            bodyFrame3.flipX = true;
            legsFrame1.flipX = true;
            legsFrame2.flipX = true;
            legsFrame3.flipX = true;
            headingNum = -1;
        }

        // Pose 1 nudges the body forward by 10% of its width and tilts it 8 degrees, both signed
        // by headingNum so they follow the facing. Pose 2 is the unshifted, unrotated body.
        bodyPos1x = bodyFrame1.textureRect.width * 0.1f * headingNum;
        bodyPos2x = 0;
        bodyRot1 = 8 * headingNum;
        bodyRot2 = 0;

        // All three leg frames share one offset: below the body by 65% of the leg height, and
        // shifted sideways the same way as pose 1.
        legsFrame1.SetPosition(legsFrame1.textureRect.width * 0.1f * headingNum, legsFrame1.textureRect.height * -0.65f);
        legsFrame2.SetPosition(legsFrame1.GetPosition());
        legsFrame3.SetPosition(legsFrame1.GetPosition());
		
        // Once a step crosses this limit, the dino is half its scaled width past the container
        // edge, so the wrap in ForwardStep and BackwardsStep happens beyond that edge.
        xLimit = (GamePlay.sharedGamePlay.objectContainerSize.x * 0.5f) + (bodyFrame1.textureRect.width * 0.5f * dScale);	// If something is off the screen by this ammount, then it's really off-screen.
				
				
        xStep = 10 * dScale;

        // Additive blending makes the three overlapping, partly transparent frames add their
        // colours together.
        bodyFrame1.shader = FShader.Additive;
        bodyFrame2.shader = FShader.Additive;
        bodyFrame3.shader = FShader.Additive;
        legsFrame1.shader = FShader.Additive;
        legsFrame2.shader = FShader.Additive;
        legsFrame3.shader = FShader.Additive;

        AddChild(bodyFrame1);
        AddChild(bodyFrame2);
        AddChild(bodyFrame3);
        AddChild(legsFrame1);
        AddChild(legsFrame2);
        AddChild(legsFrame3);

        // The starting opacities and directions are staggered so the frames flicker out of step:
        // frame 1 rises from 0, frame 2 rises from 0.666, and frame 3 falls from 0.666.
        dColor = dinoColor;
        masterOpacPercentage = 100f;
        body1Opac = 0f;
        b1Fading = false;
        body2Opac = 0.666f;
        b2Fading = false;
        body3Opac = 0.666f;
        b3Fading = true;

        // With brightness in 0..1 and alpha at most 1, each tinted channel stays between the base
        // colour and 1.
        dBrightness = Mathf.Clamp(dBrightness, 0f, 1f);

        // The dino starts on pose 2, matching the second-set leg elements the leg sprites were
        // built with, so the first ChangeDinoFrame switches to pose 1.
        currentFrame = 2;

        // Each factor is the channel's distance to white times brightness: with red 0.2 and
        // brightness 0.5, redFactor is 0.4.
        redFactor = (1 - dColor.r) * dBrightness;
        greenFactor = (1 - dColor.g) * dBrightness;
        blueFactor = (1 - dColor.b) * dBrightness;

        ListenForUpdate(UpdateDino);
    }

    /// <summary>
    /// The current flip is read before toggling. A flipped, rightward dino becomes unflipped and
    /// gets headingNum 1, matching the constructor's sign rule. The poses and leg offset are then
    /// rebuilt for the new side.
    /// </summary>
    public void FlipDino() {
        short headingNum = 0;	// So we can use it to flip around the positional values deal with swapping sides

        if (bodyFrame1.flipX) {
            headingNum = 1;
        } else {
            headingNum = -1;
        }

        bodyFrame1.flipX = !bodyFrame1.flipX;
        bodyFrame2.flipX = !bodyFrame2.flipX;
        bodyFrame3.flipX = !bodyFrame3.flipX;
        legsFrame1.flipX = !legsFrame1.flipX;
        legsFrame2.flipX = !legsFrame2.flipX;
        legsFrame3.flipX = !legsFrame3.flipX;

        bodyPos1x = bodyFrame1.textureRect.width * 0.1f * headingNum;
        bodyPos2x = 0;
        bodyRot1 = 8 * headingNum;
        bodyRot2 = 0;

        legsFrame1.SetPosition(legsFrame1.textureRect.width * 0.1f * headingNum, legsFrame1.textureRect.height * -0.65f);
        legsFrame2.SetPosition(legsFrame1.GetPosition());
        legsFrame3.SetPosition(legsFrame1.GetPosition());
    }

    private void UpdateDino()
    {
        // Runs every frame from the update listener set in the constructor. Opacity moves by 2.353
        // per second, so a full 0 to 1 to 0 cycle takes about 0.85 seconds.
        float deltaTime = Time.deltaTime;

        // Alpha on the bodies
        float opacStep = 2.353f * deltaTime;

        // Each frame's opacity follows a triangle wave: an overshoot past a bound is reflected
        // back inside and the direction reverses. For example, 1.03 becomes 0.97 and starts
        // falling, while -0.02 becomes 0.02 and starts rising.
        if (b1Fading == true) {
            body1Opac -= opacStep;
            if (body1Opac <= 0f) {
                body1Opac *= -1;
                b1Fading = false;
            }
        } else {
            body1Opac += opacStep;
            if (body1Opac >= 1f) {
                body1Opac = 1f - (body1Opac - 1f);
                b1Fading = true;
            }
        }

        if (b2Fading == true) {
            body2Opac -= opacStep;
            if (body2Opac <= 0f) {
                body2Opac *= -1;
                b2Fading = false;
            }
        } else {
            body2Opac += opacStep;
            if (body2Opac >= 1f) {
                body2Opac = 1f - (body2Opac - 1f);
                b2Fading = true;
            }
        }

        if (b3Fading == true) {
            body3Opac -= opacStep;
            if (body3Opac <= 0f) {
                body3Opac *= -1;
                b3Fading = false;
            }
        } else {
            body3Opac += opacStep;
            if (body3Opac >= 1f) {
                body3Opac = 1f - (body3Opac - 1f);
                b3Fading = true;
            }
        }

        // Multiplying by the container's own alpha lets the beat fade tweens dim every frame
        // together. The legs copy their body frame's alpha and colour.
        bodyFrame1.alpha = body1Opac * alpha;
        bodyFrame2.alpha = body2Opac * alpha;
        bodyFrame3.alpha = body3Opac * alpha;

        legsFrame1.alpha = bodyFrame1.alpha;
        legsFrame2.alpha = bodyFrame2.alpha;
        legsFrame3.alpha = bodyFrame3.alpha;

        // Brighter frames are pushed further toward white: with red 0.2, redFactor 0.4 and alpha
        // 0.5, the red passed is 0.2 + 0.5 × 0.4 = 0.4.
        bodyFrame1.ChangeColor(dColor.r + (bodyFrame1.alpha * redFactor), dColor.g + (bodyFrame1.alpha * greenFactor), dColor.b + (bodyFrame1.alpha * blueFactor));
        bodyFrame2.ChangeColor(dColor.r + (bodyFrame2.alpha * redFactor), dColor.g + (bodyFrame2.alpha * greenFactor), dColor.b + (bodyFrame2.alpha * blueFactor));
        bodyFrame3.ChangeColor(dColor.r + (bodyFrame3.alpha * redFactor), dColor.g + (bodyFrame3.alpha * greenFactor), dColor.b + (bodyFrame3.alpha * blueFactor));

        legsFrame1.color = bodyFrame1.color;
        legsFrame2.color = bodyFrame2.color;
        legsFrame3.color = bodyFrame3.color;

    }

    /// <summary>
    /// Toggles between the two poses, swapping all three leg elements and setting the rotation and
    /// x of all three body frames together.
    /// </summary>
    public void ChangeDinoFrame()
    {
        if (currentFrame == 2) {
            currentFrame = 1;

            legsFrame1.element = dinoLegs1F1;
            legsFrame2.element = dinoLegs1F2;
            legsFrame3.element = dinoLegs1F3;

            bodyFrame1.rotation = bodyRot1;
            bodyFrame2.rotation = bodyRot1;
            bodyFrame3.rotation = bodyRot1;
            bodyFrame1.x = bodyPos1x;
            bodyFrame2.x = bodyPos1x;
            bodyFrame3.x = bodyPos1x;

        } else {
            currentFrame = 2;

            legsFrame1.element = dinoLegs2F1;
            legsFrame2.element = dinoLegs2F2;
            legsFrame3.element = dinoLegs2F3;

            bodyFrame1.rotation = bodyRot2;
            bodyFrame2.rotation = bodyRot2;
            bodyFrame3.rotation = bodyRot2;
            bodyFrame1.x = bodyPos2x;
            bodyFrame2.x = bodyPos2x;
            bodyFrame3.x = bodyPos2x;
        }
    }

    public void ForwardStep()		// Move the dino forward one beat
    {
        // The unflipped art faces left, so when headingLeft equals flipX the dino faces away from
        // its travel. Flipping first keeps it walking forwards.
        if (headingLeft == bodyFrame1.flipX) {
            FlipDino();
        }

        ChangeDinoFrame();

        // Wraps around at ±xLimit by a full 2 × xLimit: with xLimit 600, x 590 and dStep 20, the
        // new x of 610 becomes -590.
        float newDinoX = x + dStep;
        if (newDinoX <= -xLimit) {
            newDinoX += (xLimit * 2);
        } else if (newDinoX >= xLimit) {
            newDinoX -= (xLimit * 2);
        }
        x = newDinoX;
    }

    public void BackwardsStep()		// For the reverse-win
    {
        // Backwards travel is opposite to dStep, so the dino is flipped to face the reverse
        // direction unless it already does.
        if (headingLeft != bodyFrame1.flipX) {
            FlipDino();
        }

        ChangeDinoFrame();

        float newDinoX = x - dStep;
        if (newDinoX <= -xLimit) {
            newDinoX += (xLimit * 2);
        } else if (newDinoX >= xLimit) {
            newDinoX -= (xLimit * 2);
        }
        x = newDinoX;
    }

    /// <summary>
    /// Over 30% of the beat, the whole dino fades to 0 and steps forward while invisible. It then
    /// fades back to 1 over another 30%, so it stays fully shown for the last 40%.
    /// </summary>
    public void BeatActionWithTiming(float beatLength)
    {
        // Animate to fade out, then in again while moving forward

        AbstractGoTween dinoQuickFade = new GoTween(this, beatLength * 0.3f, new GoTweenConfig().fAlpha(0f).onComplete(c => ForwardStep()));
        AbstractGoTween dinoQuickFadeNew = new GoTween(this, beatLength * 0.3f, new GoTweenConfig().fAlpha(1f));

        GoTweenChain chain = new GoTweenChain();
        // autoRemoveOnComplete removes the chain from the tween system once it finishes, since a
        // new chain is built every beat.
        chain.autoRemoveOnComplete = true;
        chain.append(dinoQuickFade).append(dinoQuickFadeNew);

        chain.play();
    }

    /// <summary>
    /// Runs the same fade-and-step pattern with a backward step. Each half takes 25% of the beat,
    /// so the dino stays fully shown for the remaining half.
    /// </summary>
    public void RWBeatActionWithTiming(float beatLength)
    {
        // Animate to fade out, then in again while moving BACKWARDS

        AbstractGoTween dinoQuickFade = new GoTween(this, beatLength * 0.25f, new GoTweenConfig().fAlpha(0f).onComplete(c => BackwardsStep()));
        AbstractGoTween dinoQuickFadeNew = new GoTween(this, beatLength * 0.25f, new GoTweenConfig().fAlpha(1f));

        GoTweenChain chain = new GoTweenChain();
        chain.autoRemoveOnComplete = true;
        chain.append(dinoQuickFade).append(dinoQuickFadeNew);

        chain.play();
    }
}
