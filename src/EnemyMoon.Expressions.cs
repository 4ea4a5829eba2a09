/*
 * Turns the moon enemy's anger, song progress and gloat state into a new randomized face and
 * tweens every face part to it. NewExpression first decides whether brows and lower lids show. It
 * then draws eye size, height and spread as fractions of myRadius and derives the pupils, nose,
 * lids, brows, mouth and blush from those eye values. All of it is played as GoKit tweens tagged
 * with expressionTweenID, and EndExpressionChange is scheduled last. NoteEmphasisAnim is the
 * lighter accent: it starts from the parts' current positions, re-rolls only mouth, nose and
 * blush, bobs the brows, and reuses the blushLevel that NewExpression stored.
 */
using UnityEngine;

public partial class EnemyMoon : EnemyBase {

    /// <summary>
    /// frameTotal sets the tween length, isGloating switches to rules driven by gloatMouth, and
    /// isSpawning picks narrow fixed bands in most steps below. Every random draw happens inside
    /// this call, so repeated calls with the same inputs give different faces.
    /// </summary>
    public void NewExpression(int frameTotal, bool isGloating, bool isSpawning){
        canChangeExpression = false;

        bool isAlienMoon = false;
        if (costumeType == GamePlay.costumeTypes.alien){
            isAlienMoon = true;
        }
        StopFacialAnimation();
        changingExpression = true;

        // Frames are converted at 60 a second: 12 frames give 0.2 s for the move tweens, and
        // focusDelay is half that, 0.1 s, used for the brow and lid fades.
        float tweenTimes = 0.0166666675f*frameTotal;
        float focusDelay = tweenTimes*0.5f;

        float squeezeEyeMin;
        float squeezeEyeMax;

        int expressionCombo = 0;
        bool haveLids = false;
        browsOn = false;

        int z;

        // Gloat path: z is a damped anger value, e.g. angerLevel 9 gives 9/3+3 = 6 with integer
        // division, and each gloat mouth sets haveLids and browsOn, several by coin flip.
        if (isGloating){
            if (gloatMouth != gloatMouths.satisfiedMouth){
                MoonSquish(0.25f, 0.9f, 1.1f, 1f);
            }
            if (costumeType == GamePlay.costumeTypes.saturn){
                Go.to(ringHolder, 0.2f, new GoTweenConfig().fRotation(0f).fScaleY(1f));
            }
            z = angerLevel/3 + 3;
            switch (gloatMouth){
                case gloatMouths.trollGrinMouth:
                    haveLids = RXRandom.Bool();
                break;
                case gloatMouths.lipBiteMouth:
                    haveLids = true;
                    LookAtPoint(0f, sHeight*1.5f, 0.6f);
                break;
                case gloatMouths.hahaMouth:
                    haveLids = RXRandom.Bool();
                    browsOn = !haveLids;
                break;
                // The vocal follows browsOn: with brows one of two ooh clips at random, without
                // brows the woo clip, each with its own pair of range arguments.
                case gloatMouths.oohMouth:
                    haveLids = RXRandom.Bool();
                    browsOn = RXRandom.Bool();
                    if (browsOn){
                        if (RXRandom.Bool()){
                            FSoundManager.PlayVocal("sfx/ooh1", 0.9f, 1.1f);
                        }else{
                            FSoundManager.PlayVocal("sfx/ooh2", 0.9f, 1.1f);
                        }
                    }else{
                        FSoundManager.PlayVocal("sfx/woo", 0.85f, 1f);
                    }
                break;
                case gloatMouths.toungeOutMouth:
                    haveLids = RXRandom.Bool();
                    if (haveLids){
                        browsOn = RXRandom.Bool();
                    }else{
                        browsOn = true;
                    }
                break;
                case gloatMouths.satisfiedMouth:
                    browsOn = true;
                    // The satisfied mouth uses a gentler z, e.g. angerLevel 9 gives 9/4+2 = 4
                    // instead of 6, and it is the one mouth that skips the MoonSquish call above.
                    z = angerLevel/4 + 2;
                break;
                default:
                break;
            }
            // Gloat encoding of expressionCombo: brows and lids 2, brows only 3, lids only 1,
            // neither 0. After the flags are settled, expressionCombo is only compared with 0, at
            // the eye-height and eye-spread steps.
            if (browsOn){
                if (haveLids){
                    expressionCombo = 2;
                }else{
                    expressionCombo = 3;
                }
            }else if (haveLids){
                expressionCombo = 1;
            }else{
                expressionCombo = 0;
            }
        }else{
            // Outside gloating z is the raw angerLevel. The combo comes from browAndLidFlags, at
            // songLevel-1 before beat 24 and at songLevel from then on, so songLevel must be at
            // least 1 and the table must reach index songLevel.
            z = angerLevel;
            if (isSpawning){
                expressionCombo = 2;
            }else{
                if (beatCount < 24){
                   expressionCombo = browAndLidFlags[songLevel-1];
                }else{
                   expressionCombo = browAndLidFlags[songLevel];
                }
            // Only the regular expression, neither spawning nor gloating, schedules
            // EndAngerExpression, two beats later.
            Futile.instance.StartDelayedCallback(EndAngerExpression, singleBeatTiming*2f);
            }
            // In this branch combos 1 and 2 turn brows on and 2 and 3 turn lids on, so 2 gives
            // both and 0 gives neither.
            if (expressionCombo == 1 || expressionCombo == 2){ 
                browsOn = true;
            }
            if (expressionCombo == 2 || expressionCombo == 3){
                haveLids = true;
            }
        }

        bottomLidsOn = haveLids;

        // calculator grows 0.0075 per anger step, capped at 0.18 from z 24. With z 6 it is 0.045:
        // eye height is drawn from 0.655 to 0.795 when brows or lids show or when spawning, or up
        // to 0.895 on a bare face.
        float calculator = z*0.0075f;
        if (calculator > 0.18f){
            calculator = 0.18f;
        }

        if (expressionCombo != 0 || isSpawning){
            squeezeEyeMax = 0.75f + calculator;
        }else{
            squeezeEyeMax = 0.85f + calculator;
        }
        squeezeEyeMin = 0.7f - calculator;
        // leftEyeHeight and rightEyeHeight become the eye sprites' scale and also scale the lid
        // and brow offsets and sizes below.
        float leftEyeHeight = RXRandom.Range(squeezeEyeMin, squeezeEyeMax); //should help reduce really funky cases where eyebrows become super lopsided
        float rightEyeHeight = RXRandom.Range(squeezeEyeMin, squeezeEyeMax);

        // The left height copies the right when they differ by more than 0.25 plus calculator. The
        // draw band is 0.05 + 2·calculator wide with a combo and 0.15 + 2·calculator on a bare
        // face, so only bare, non-spawning faces with calculator above 0.1 (z 14 or more) can
        // exceed it.
        if (Mathf.Abs(leftEyeHeight - rightEyeHeight) > 0.25f + calculator){
            leftEyeHeight = rightEyeHeight;
        }
        // eyeHeightsAvg is 0.24 times the mean eye height, e.g. 0.18 for two 0.75 eyes; taller
        // eyes narrow both the eye Y band next and the eye spread band after it.
        float eyeHeightsAvg = (leftEyeHeight + rightEyeHeight) * 0.12f;
        // Eye Y is drawn as a fraction of myRadius where 1 is the face centre, converted later
        // with y*myRadius - myRadius. Spawning uses a low fixed band, lip-bite a higher one, other
        // faces 0.6 to 1.2 widened by anger, with 0.2 more headroom when brows are off.
        calculator = z*0.005f;
        if (isSpawning){
            squeezeEyeMax = 0.7f - calculator;
            squeezeEyeMin = 0.65f - calculator;
        }else if (gloatMouth == gloatMouths.lipBiteMouth){
            squeezeEyeMax = 1.4f + calculator - eyeHeightsAvg;
            squeezeEyeMin = 0.8f - calculator + eyeHeightsAvg;
        }else{
            squeezeEyeMax = 1.2f + calculator - eyeHeightsAvg;
            squeezeEyeMin = 0.6f - calculator + eyeHeightsAvg;
            if (!browsOn){
                squeezeEyeMax += 0.2f;
            }
        }
        float leftEyeY = RXRandom.Range(squeezeEyeMin, squeezeEyeMax);
        float rightEyeY;
        float leftEyeOffset = 0f;
        float rightEyeOffset = 0f;
        
        // While spawning or with glasses visible, both eyes share the Y just drawn and no offset
        // is set; otherwise each eye gets its own Y.
        bool hasVisibleGlasses = glassesOn && glassesHolder.isVisible;
        if (!isSpawning && !hasVisibleGlasses){
            rightEyeY = RXRandom.Range(squeezeEyeMin, squeezeEyeMax);
            if (browsOn){
                // Here leftEyeOffset records how far the higher eye rises above 1 with brows, or
                // how far the lower eye drops below 1 with lids. Only the larger of the two
                // left/right values is kept, and it pulls the eyes closer together below.
                if (leftEyeY > 1f || rightEyeY > 1f){ //lift highest eye height
                    if (leftEyeY > rightEyeY){
                        leftEyeOffset = leftEyeY - 1f;
                    }else{
                        rightEyeOffset = rightEyeY - 1f;
                    }
                }
            }
            if (haveLids){
                if (leftEyeY < 1f || rightEyeY < 1f){
                    if (leftEyeY < rightEyeY){
                        leftEyeOffset = 1f - leftEyeY;
                    }else{
                        rightEyeOffset = 1f - rightEyeY;
                    }
                }
            }
            // leftEyeOffset ends as the larger of the two offsets and is the only one the spread
            // step reads.
            if (leftEyeOffset < rightEyeOffset){
                leftEyeOffset = rightEyeOffset;
            }
        }else{
            rightEyeY = leftEyeY;
        }

        // Horizontal eye spread in myRadius fractions. Here squeezeEyeMax is the low end and
        // squeezeEyeMin the high end, matching the argument order of the Range call. At z 6,
        // eyeHeightsAvg 0.18 and offset 0, not spawning, the band is 0.345 to 0.57, and a bare
        // face without glasses moves it to 0.295 to 0.72.
        calculator = z*0.005f;
        if (isSpawning){
            squeezeEyeMax = 0.19f - calculator*0.25f + eyeHeightsAvg;
            squeezeEyeMin = 0.4f - calculator*0.5f;
        }else{
            squeezeEyeMax = 0.18f - calculator*0.5f + eyeHeightsAvg;
            // A tilted eye pair lowers the top of the spread by 0.3 of the offset, pulling the
            // eyes inward.
            squeezeEyeMin = 0.72f + calculator - eyeHeightsAvg - leftEyeOffset*0.3f;
            if (expressionCombo == 0 && !hasVisibleGlasses){
                squeezeEyeMin += 0.15f;
                squeezeEyeMax -= 0.05f;
            }
        }
        float eyeRadiusMul = RXRandom.Range(squeezeEyeMax, squeezeEyeMin);
        // eyeFocusMul copies the spread so the pupil step can scale its own copy without moving
        // the eyes.
        float eyeFocusMul = eyeRadiusMul;
        float rightEyeX = myRadius*eyeRadiusMul;
        float leftEyeX = myRadius*-eyeRadiusMul;

        // When the eyes differ in height by more than half the spread fraction, in either
        // direction, the right eye is set level with the left; both branches make the same
        // assignment.
        if (leftEyeY - rightEyeY > eyeRadiusMul*0.5f){
            rightEyeY = leftEyeY;
        }else if (rightEyeY - leftEyeY > eyeRadiusMul*0.5f){
            rightEyeY = leftEyeY;
        }

        calculator = z*0.03f;
        float pupilScale;
        // Pupils shrink to zero once the final anger level is reached. Otherwise the draw is 0.6
        // to 1.0 lowered by 0.03 per z, and anything under 0.2 gets 0.7 added, e.g. z 20 gives a 0
        // to 0.4 draw and 0.15 becomes 0.85.
        if (reachedFinalAngerLevel != 0){
            pupilScale = 0f;
        }else if (isSpawning){
            pupilScale = 0.8f;
        }else{
            pupilScale = RXRandom.Range(0.6f-calculator, 1f-calculator);
            if (pupilScale < 0.2f){
                pupilScale += 0.7f;
            }
        }
        float leftPupilX, leftPupilY, rightPupilX, rightPupilY;

        // Pupil offsets are relative to each eye. Spawning moves both pupils the same +X amount
        // and 0.1 eyeRadius in Y. songLevel 18 outside gloating moves both to -X and each by (eyeY
        // - 1)*eyeRadius while eyeY is still a fraction. Every other case centres them.
        if (isSpawning){
            calculator = z*0.005f;
            leftPupilX = eyeRadius*(eyeFocusMul*0.5f + calculator);
            leftPupilY = eyeRadius*0.1f;
            rightPupilX = leftPupilX;
            rightPupilY = eyeRadius*0.1f;
        }else if (songLevel == 18 && !isGloating){
            eyeFocusMul *= 0.8f;
            leftPupilX = eyeRadius*(-0.15f - eyeFocusMul);
            leftPupilY = eyeRadius*leftEyeY - eyeRadius;
            rightPupilX = leftPupilX;
            rightPupilY = eyeRadius*rightEyeY - eyeRadius;
        }else{
            leftPupilX = 0f;
            leftPupilY = 0f;
            rightPupilX = 0f;
            rightPupilY = 0f;
        }

        Go.to(leftPupil, tweenTimes, new GoTweenConfig().
            fScale(pupilScale).
            fPositionX(leftPupilX).fPositionY(leftPupilY).
            setId(expressionTweenID));
        Go.to(rightPupil, tweenTimes, new GoTweenConfig().
            fScale(pupilScale).
            fPositionX(rightPupilX).fPositionY(rightPupilY).
            setId(expressionTweenID));

        // The brow-down values are each eye's extent, 1.2 eyeRadius times its height; they place
        // the nose between the inner eye edges and set the mouth limits further down.
        float leftBrowDown = eyeRadius*1.2f*leftEyeHeight;
        float rightBrowDown = eyeRadius*1.2f*rightEyeHeight;
        float avgEyeHeight = (leftEyeY + rightEyeY)*0.5f;
        calculator = z*0.008f;
        // Nose height is drawn up to 0.25 + 0.008z below the mean eye Y, floored at 0.8 when
        // gloating and 0.5 otherwise, then turned into an offset from centre: 0.8 with myRadius
        // 100 gives -20.
        float noseHigher = RXRandom.Range(avgEyeHeight - 0.25f-calculator, avgEyeHeight);
        if (isGloating && noseHigher < 0.8f){
            noseHigher = 0.8f;
        }else if (noseHigher < 0.5f){
            noseHigher = 0.5f;
        }
        noseHigher = noseHigher*myRadius - myRadius;
        // noseX is the midpoint of the two inner eye edges; mirrored eyes of equal height give 0.
        float noseX = (leftEyeX + leftBrowDown + rightEyeX - rightBrowDown)*0.5f;
        float lidAlpha = 0f;
        float leftLidY, rightLidY;
        float leftLidX = leftEyeX;
        float rightLidX = rightEyeX;
        float leftLidMulX = leftEyeHeight*0.6f;
        float leftLidMulY = leftEyeHeight*0.25f;
        float rightLidMulX = rightEyeHeight*0.6f;
        float rightLidMulY = rightEyeHeight*0.25f;
        // The eye-shadow texture height is the unit for the lid and brow offsets from each eye.
        float eyeShadowHeight = leftEyeShadow.textureRect.height;

        if (haveLids){
            // Each eye's lid frame comes from the spread-to-height ratio: above 0.58 frame 2,
            // above 0.41 frame 1, else 0, e.g. 0.45/0.9 = 0.5 picks frame 1. Bat and onion add 3
            // and 6, so lidFrames needs at least 9 entries. The stored frame indices skip
            // reassignment when the index is unchanged.
            if (costumeType == GamePlay.costumeTypes.noCostume || costumeType == GamePlay.costumeTypes.bat ||
                costumeType == GamePlay.costumeTypes.onion){
                float lHeightCur = eyeRadiusMul/leftEyeY;
                float rHeightCur = eyeRadiusMul/rightEyeY;
                int leftFrame;
                int rightFrame;
                if (lHeightCur > 0.58f){
                    leftFrame = 2;
                }else if (lHeightCur > 0.41f){
                    leftFrame = 1;
                }else{
                    leftFrame = 0;
                }
                if (rHeightCur > 0.58f){
                    rightFrame = 2;
                }else if (rHeightCur > 0.41f){
                    rightFrame = 1;
                }else{
                    rightFrame = 0;
                }
                int lidFrameOffset;
                if (costumeType == GamePlay.costumeTypes.bat){
                    lidFrameOffset = 3;
                }else if (costumeType == GamePlay.costumeTypes.onion){
                    lidFrameOffset = 6;
                }else{
                    lidFrameOffset = 0;
                }
                if (leftFrame != leftLidFrame){
                    leftLidFrame = leftFrame;
                    leftLid.element = lidFrames[leftFrame+lidFrameOffset];
                }
                if (rightFrame != rightLidFrame){
                    rightLidFrame = rightFrame;
                    rightLid.element = lidFrames[rightFrame+lidFrameOffset];
                }
            }
            if (!isAlienMoon){
                eyeShadowOpac = 0.012f;
            }
            lidAlpha = 1f;
            // calculator becomes the lid tilt spread in degrees used after the branch: z*0.25+6
            // when spawning, z-2 otherwise, so 4 at z 6. heightMul sets how far below the eye the
            // lid sits.
            calculator = z*0.003f;
            float heightMul;
            if (isSpawning){
                heightMul = 0.1f - calculator*0.3f;
                calculator = z*0.25f+6f;
                leftLidMulY = leftEyeHeight*0.9f;
                rightLidMulY = rightEyeHeight*0.9f;
                leftLidMulX = leftEyeHeight;
                rightLidMulX = rightEyeHeight;
            }else{
                heightMul = RXRandom.Range(0.14f-calculator, 0.15f);
                calculator = z-2f;
                leftLidMulY = leftEyeHeight*0.9f;
                rightLidMulY = rightEyeHeight*0.9f;
                leftLidMulX = leftEyeHeight*0.95f;
                rightLidMulX = rightEyeHeight*0.95f;
            }
            // Eye Y changes from a fraction to an offset from centre here: 0.9 with myRadius 100
            // gives -10. Every later use of leftEyeY and rightEyeY, including the blush and
            // glasses steps, sees offsets.
            leftEyeY = leftEyeY*myRadius - myRadius;
            rightEyeY = rightEyeY*myRadius - myRadius;
            leftLidY = leftEyeY - eyeShadowHeight*leftEyeHeight*heightMul;
            rightLidY = rightEyeY - eyeShadowHeight*rightEyeHeight*heightMul;
        }else{
            leftEyeY = leftEyeY*myRadius - myRadius;
            rightEyeY = rightEyeY*myRadius - myRadius;
            // Without lids, lidAlpha stays 0 and each lid is parked 0.4 shadow heights below its
            // eye.
            leftLidY = leftEyeY - eyeShadowHeight*leftEyeHeight*0.4f;
            rightLidY = rightEyeY - eyeShadowHeight*rightEyeHeight*0.4f;
            if (browsOn){
                // Eye shadow darkens 0.00392 per z with brows, from a doubled base at final anger,
                // and at half that rate without brows.
                if (reachedFinalAngerLevel != 0){
                    eyeShadowOpac = baseEyeShadowOpac*2f + z*0.00392f;
                }else{
                    eyeShadowOpac = baseEyeShadowOpac + z*0.00392f;
                }
            }else{
                eyeShadowOpac = baseEyeShadowOpac + z*0.00196f;
            }
        }

        // Lid tilt is the negated slope angle between the two lids, in degrees. calculator holds
        // the lid-branch value, or z*0.008 from the nose step when lids are off, and spreads the
        // lids apart: left minus, right plus. Level lids at z 6 end at -4 and +4 degrees.
        float leftLidA = Mathf.Atan((leftLidY - rightLidY)/(leftLidX - rightLidX));
        leftLidA*=-Mathf.Rad2Deg;
        float rightLidA = leftLidA;
        leftLidA -= calculator;
        rightLidA += calculator;
        
        // Each lid slides 0.01 eyeRadius per degree against its tilt, so a -4 degree left lid
        // moves 0.04 eyeRadius toward +X.
        leftLidX -= eyeRadius*(leftLidA*0.01f);
        rightLidX -= eyeRadius*(rightLidA*0.01f);

        float leftBrowY, rightBrowY;
        
        // These defaults stand when no brows show: each brow sits 0.1 brow-down inward from its
        // eye, tilted 6 degrees either way, at scale 0.7 and alpha 0.
        float currentBrowLeftX = leftEyeX + leftBrowDown*0.1f;
        float currentBrowRightX = rightEyeX - rightBrowDown*0.1f;
        float currentBrowLeftA = -6f;
        float currentBrowRightA = 6f;
                
        float browAlpha = 0f;

        float currentBrowLeftScaleXA = 0.7f;
        float currentBrowRightScaleXA = 0.7f;
        float currentBrowLeftScaleXB = 0.7f;
        float currentBrowRightScaleXB = 0.7f;

        // The alien costume always takes this branch, so its brows show even when browsOn is
        // false, in the reduced form set further down.
        if (browsOn || isAlienMoon){
            browAlpha = 1f;
            calculator = z*0.004f;
            float browHeight;
            if (isSpawning){
                browHeight = 0.32f - calculator*0.5f;
                calculator = z*0.5f-10f;
                currentBrowLeftScaleXA = leftEyeHeight*1.1f;
                currentBrowRightScaleXA = rightEyeHeight*1.1f;
                currentBrowLeftScaleXB = currentBrowLeftScaleXA;
                currentBrowRightScaleXB = currentBrowRightScaleXA;
                if (browHeight < 0.3f && isAlienMoon){
                    browHeight = 0.3f;
                }
            }else{
                // Brow height is a fraction of shadow height above the eye. At final anger the
                // band drops by 0.004 per z; otherwise its top rises by half that.
                if (!isAlienMoon){
                    if (reachedFinalAngerLevel != 0){
                        browHeight = RXRandom.Range(0.35f-calculator, 0.42f-calculator);
                    }else{
                        browHeight = RXRandom.Range(0.35f, 0.42f+calculator*0.5f);
                    }
                }else{
                    browHeight = RXRandom.Range(0.375f-calculator, 0.42f);
                }
                // calculator becomes the brow tilt spread in degrees: z 6 gives 0, z 20 gives 35.
                // Above 30 the brows widen and flatten: at 35 the X scale gets ×1.1 and the Y
                // scale ×(1 + (30-35)*0.02) = ×0.9.
                calculator = z*2.5f-15f;
                currentBrowLeftScaleXA = RXRandom.Range(leftEyeHeight, leftEyeHeight*1.1f);
                currentBrowRightScaleXA = RXRandom.Range(rightEyeHeight, rightEyeHeight*1.1f);
                if (calculator > 30f){
                    float multiAdd = 1f + (30f-calculator)*0.02f;
                    currentBrowLeftScaleXB = currentBrowLeftScaleXA*multiAdd;
                    currentBrowRightScaleXB = currentBrowRightScaleXA*multiAdd;
                    currentBrowLeftScaleXA *= 1.1f;
                    currentBrowRightScaleXA *= 1.1f;
                }else{
                    currentBrowLeftScaleXB = currentBrowLeftScaleXA;
                    currentBrowRightScaleXB = currentBrowRightScaleXA;
                }

                // Alien brows keep the base shadow opacity. With browsOn they are about eye-height
                // size; without it they become flat strips, Y scale 0 and X scale 0.4 of eye
                // height, at 0.48 shadow heights up.
                if (isAlienMoon){
                    eyeShadowOpac = baseEyeShadowOpac;
                    if (browsOn){
                        currentBrowLeftScaleXB = leftEyeHeight;
                        currentBrowRightScaleXB = rightEyeHeight;
                        currentBrowLeftScaleXA = leftEyeHeight*1.05f;
                        currentBrowRightScaleXA = rightEyeHeight*1.05f;
                    }else{
                        currentBrowLeftScaleXB = 0f;
                        currentBrowRightScaleXB = 0f;
                        currentBrowLeftScaleXA = leftEyeHeight*0.4f;
                        currentBrowRightScaleXA = rightEyeHeight*0.4f;
                        browHeight = 0.48f;
                    }
                }
            }
            // Brow Y is each eye's Y plus shadow height × eye height × browHeight. The tilt
            // follows the slope between the brows and then spreads the opposite way from the lids:
            // left plus, right minus.
            leftBrowY = leftEyeY + eyeShadowHeight*leftEyeHeight*browHeight;
            rightBrowY = rightEyeY + eyeShadowHeight*rightEyeHeight*browHeight;
            currentBrowLeftA = Mathf.Atan((leftBrowY - rightBrowY)/(currentBrowLeftX - currentBrowRightX));
            currentBrowLeftA*=-Mathf.Rad2Deg;
            currentBrowRightA = currentBrowLeftA;
            currentBrowLeftA += calculator;
            currentBrowRightA -= calculator;
            // Brows slide 0.005 eyeRadius per degree of their own tilt, while spawning moves each
            // 0.15 eyeRadius outward instead. Alien brows are placed from the eye centre with a 5
            // degree bias and 0.008 eyeRadius per degree.
            if (!isAlienMoon){
                if (isSpawning){
                    currentBrowLeftX -= eyeRadius*0.15f;
                    currentBrowRightX += eyeRadius*0.15f;
                }else{
                    currentBrowLeftX += eyeRadius*(currentBrowLeftA*0.005f);
                    currentBrowRightX += eyeRadius*(currentBrowRightA*0.005f);
                }
            }else{
                currentBrowLeftX = leftEyeX + eyeRadius*((currentBrowLeftA + 5f)*0.008f);
                currentBrowRightX = rightEyeX + eyeRadius*((currentBrowRightA - 5f)*0.008f);
            }
        }else{
            // Hidden brows sit 0.6 shadow heights above the eye. With costume brows, the X nudge
            // uses the default 6 degree tilts, moving each brow 0.03 eyeRadius outward, before the
            // tilt is recomputed with spread z*1.25-15.
            leftBrowY = leftEyeY + eyeShadowHeight*leftEyeHeight*0.6f;
            rightBrowY = rightEyeY + eyeShadowHeight*rightEyeHeight*0.6f;
            if (costumeBrowsOn){
                currentBrowLeftX += eyeRadius*(currentBrowLeftA*0.005f);
                currentBrowRightX += eyeRadius*(currentBrowRightA*0.005f);

                calculator = z*1.25f-15f;
                currentBrowLeftA = Mathf.Atan((leftBrowY - rightBrowY)/(currentBrowLeftX - currentBrowRightX));
                currentBrowLeftA*=-Mathf.Rad2Deg;
                currentBrowRightA = currentBrowLeftA;
                currentBrowLeftA += calculator;
                currentBrowRightA -= calculator;
            }
        }
        
        // mouthSmaller narrows the rotation band and raises the scale band further down.
        bool mouthSmaller = false;
        if (isSpawning || currentMouthShape == 2 || isGloating){
            mouthSmaller = true;
        }
        // Spawning or final anger swaps in a gritted-teeth sprite, the second variant above anger
        // 9. While sortZ is still 18 it also lowers the mouth holder to 16 and turns on z sorting
        // for the face.
        if (isSpawning || reachedFinalAngerLevel != 0){
            if (mouthHolder.sortZ == 18){
                mouthHolder.sortZ = 16f;
                faceHolder.shouldSortByZ = true;
            }
            if (angerLevel > 9){
                mouth.element = mouthSpriteFrames[(int)mouthFrameLabels.gritTeethMouth2];
            }else{
                mouth.element = mouthSpriteFrames[(int)mouthFrameLabels.gritTeethMouth];
            }
        }
        // These are the lowest mouth heights allowed under each eye. The
        // mouth must clear the lower of the eyes or the nose bound.
        float leftEyeMouthLimit = leftEyeY - leftBrowDown - noseSize.y*0.5f;
        float rightEyeMouthLimit = rightEyeY - rightBrowDown - noseSize.y*0.5f;
        float noseBound = noseHigher - noseSize.y*1.2f;
        // The branch yields the lowest of the three limits: when either eye limit is below
        // noseBound the smaller eye limit wins, otherwise noseBound is already at or below both.
        // squeezeEyeMax now holds this mouth ceiling as an offset from centre.
        if (leftEyeMouthLimit < noseBound || rightEyeMouthLimit < noseBound){
            if (leftEyeMouthLimit < rightEyeMouthLimit){
                squeezeEyeMax = leftEyeMouthLimit;
            }else{
                squeezeEyeMax = rightEyeMouthLimit;
            }
        }else{
            squeezeEyeMax = noseBound;
        }

        float mouthPosX, mouthPosY;
        
        // Spawning and gloating put the mouth straight under the nose at that ceiling; the ooh
        // mouth with a moustache moves 2 toward +X and 2 down.
        if (isSpawning || isGloating){
            mouthPosX = noseX;
            mouthPosY = squeezeEyeMax;
            if (gloatMouth == gloatMouths.oohMouth && moustacheOn){
                mouthPosX += 2f;
                mouthPosY -= 2f;
            }
        }else{
            calculator = z*0.008f;
            // Other faces turn the ceiling back into a fraction and draw from a band 0.1 + 0.008z
            // deep under it, floored at 0.2, or 0.1 for the alien. Ceiling -40 at myRadius 100 is
            // 0.6, and z 5 gives 0.46 to 0.6. A ceiling at or below the floor is used as is.
            squeezeEyeMax = (squeezeEyeMax + myRadius)/myRadius;
            
            float squeezeMulMin = 0.2f;
            if (isAlienMoon){
                squeezeMulMin = 0.1f;
            }

            if (squeezeEyeMax > squeezeMulMin){
                squeezeEyeMin = squeezeEyeMax - 0.1f - calculator;
                if (squeezeEyeMin < squeezeMulMin){
                    squeezeEyeMin = squeezeMulMin;
                }
                mouthPosY = RXRandom.Range(squeezeEyeMin, squeezeEyeMax);
            }else{
                mouthPosY = squeezeEyeMax;
            }
            calculator = z*0.03f;

            // The 0.8 cap keeps the mouth at least 0.2 myRadius below centre once converted back.
            if (mouthPosY > 0.8f){
                mouthPosY = 0.8f;
            }

            // Mouth X drifts around centre by up to 0.03z times mouth Y: Y 0.5 and z 5 give 0.925
            // to 1.075, an offset within 7.5 either side at myRadius 100.
            mouthPosX = RXRandom.Range(0.95f-mouthPosY*calculator, 1.05f+mouthPosY*calculator);
            mouthPosX = mouthPosX*myRadius - myRadius;
            mouthPosY = mouthPosY*myRadius - myRadius;
        }
        // Mouth tilt in degrees is drawn within 2 + 0.2z either side for the smaller mouth and 6 +
        // 0.25z otherwise.
        float mouthRotation;
        if (mouthSmaller){
            calculator = z*0.2f;
            mouthRotation = RXRandom.Range(-2f-calculator, 2f+calculator);
        }else{
            calculator = z*0.25f;
            mouthRotation = RXRandom.Range(-6f-calculator, 6f+calculator);
        }

        float mouthScaleX, mouthScaleY;

        if (mouthSmaller){
            mouthScaleX = RXRandom.Range(0.8f, 1.1f);
            mouthScaleY = RXRandom.Range(0.85f, 1f);
        }else{
            mouthScaleX = RXRandom.Range(0.6f, 1f);
            mouthScaleY = RXRandom.Range(0.75f, 1f);
        }
        // The party whistle pins the random scale to 1, leaving only mouthDefaultScale.
        if (partyWhistleActive){
            mouthScaleX = 1f;
            mouthScaleY = 1f;
        }

        // Moustache, ears and nose divider get the same targets and duration so they move together
        // with the face.
        if (moustacheOn){
            AnimateMoustache(noseX, noseHigher, mouthPosX, mouthPosY, mouthRotation, tweenTimes, false);
        }
        if (earsOn){
            AnimateEars(tweenTimes, isSpawning, false, isGloating);
        }
        if (noseDivider.isVisible){
            AnimateNoseDivider(noseX, noseHigher, mouthPosX, mouthPosY, tweenTimes);
        }

        // Blush runs on visible anger or leftover blush, and blushLevel is recomputed inside.
        // Anger 9 gives 4 × 0.0235 = 0.094, plus 0.078 when spawning, times blushStrength. At
        // anger 5 or less it becomes 0, fading any leftover blush.
        if (angerLevel > 5 || blushLevel > 0f){
            float leftBlushY;
            float rightBlushY;
            float leftBlushScaleY;
            float rightBlushScaleY;
            float leftBlushX;
            float rightBlushX;

            float blushHeight;
            if (haveLids){
                blushHeight = 14f;
            }else{
                blushHeight = 18f;
            }
            
            float blushYMul;
            if (costumeType == GamePlay.costumeTypes.alien){
                blushYMul = 0.4f;
            }else{
                blushYMul = 0.65f;
            }

            // Blush Y moves blushYMul of the way from its original spot toward a point blushHeight
            // below the eye, and its Y scale is the eye's height fraction. Adding myRadius shifts
            // into 0 to 2·myRadius space for the X bounds, undone after the clamp.
            leftBlushY = (leftEyeY - blushHeight - lBlushOrigPos.y)*blushYMul + lBlushOrigPos.y;
            rightBlushY = (rightEyeY - blushHeight - rBlushOrigPos.y)*blushYMul + rBlushOrigPos.y;
            leftBlushScaleY = (leftEyeY + myRadius)/myRadius;
            rightBlushScaleY = (rightEyeY + myRadius)/myRadius;
            leftBlushY += myRadius;
            rightBlushY += myRadius;
            
            float blushXMul = 0.95f;
            float leftBlushXBound, rightBlushXBound;
            if (isAlienMoon){
                rightBlushXBound = myRadius*2 - rightBlushY;
                leftBlushXBound = leftBlushY;
            }else{
                rightBlushXBound = rightBlushY*1.1f + myRadius;
                leftBlushXBound = myRadius - leftBlushY*1.1f;
            }
            // Only the blush on the mouth's side of centre shifts with mouthPosX, and only that
            // blush is clamped to its bound.
            if (mouthPosX > 0f){
                rightBlushX = rightBlushY*blushXMul + mouthPosX + myRadius;
                leftBlushX = myRadius - leftBlushY*blushXMul;
                if (rightBlushX > rightBlushXBound){
                    rightBlushX = rightBlushXBound;
                }
            }else{
                leftBlushX = mouthPosX + myRadius - leftBlushY*blushXMul;
                rightBlushX = myRadius + rightBlushY*blushXMul;
                if (leftBlushX < leftBlushXBound){
                    leftBlushX = leftBlushXBound;
                }
            }
            leftBlushX -= myRadius;
            rightBlushX -= myRadius;
            leftBlushY -= myRadius;
            rightBlushY -= myRadius;

            if (angerLevel > 5){
                blushLevel = (angerLevel - 5)*0.0235f;
                if (isSpawning){
                    blushLevel += 0.078f;
                }
            }else{
                blushLevel = 0f;
            }
            blushLevel *= blushStrength;

            Go.to(leftBlush, tweenTimes, new GoTweenConfig().
                fPositionX(leftBlushX).fPositionY(leftBlushY).
                fAlpha(blushLevel).fScaleY(leftBlushScaleY).setId(expressionTweenID));
            Go.to(rightBlush, tweenTimes, new GoTweenConfig().
                fPositionX(rightBlushX).
                fPositionY(rightBlushY).fAlpha(blushLevel).fScaleY(rightBlushScaleY).setId(expressionTweenID));
        }

        // Eyes scale by their height and move to their offsets, and both shadows fade to the
        // opacity chosen above.
        Go.to(leftEye, tweenTimes, new GoTweenConfig().
            fPositionX(leftEyeX).fPositionY(leftEyeY).fScale(leftEyeHeight).
            setId(expressionTweenID));
        Go.to(rightEye, tweenTimes, new GoTweenConfig().
            fPositionX(rightEyeX).fPositionY(rightEyeY).fScale(rightEyeHeight).
            setId(expressionTweenID));
        Go.to(leftEyeShadow, tweenTimes, new GoTweenConfig().fAlpha(eyeShadowOpac).setId(expressionTweenID));
        Go.to(rightEyeShadow, tweenTimes, new GoTweenConfig().fAlpha(eyeShadowOpac).setId(expressionTweenID));
        Go.to(nose, tweenTimes, new GoTweenConfig().
            fPositionX(noseX).fPositionY(noseHigher).
            setId(expressionTweenID));

        // Shown brows wait focusDelay and then fade in over focusDelay, so they appear in the
        // second half of the move; hidden brows fade at once. The chains carry the same id as the
        // other expression tweens.
        GoTweenConfig browAlphaConfig = new GoTweenConfig().fAlpha(browAlpha);
        if (browAlpha == 1f){
            GoTweenChain leftBrowAlphaGo = new GoTweenChain().appendDelay(focusDelay).append(new GoTween(leftBrow, focusDelay, browAlphaConfig));
            leftBrowAlphaGo.autoRemoveOnComplete = true;
            leftBrowAlphaGo.id = expressionTweenID;
            GoTweenChain rightBrowAlphaGo = new GoTweenChain().appendDelay(focusDelay).append(new GoTween(rightBrow, focusDelay, browAlphaConfig));
            rightBrowAlphaGo.autoRemoveOnComplete = true;
            rightBrowAlphaGo.id = expressionTweenID;
            leftBrowAlphaGo.play();
            rightBrowAlphaGo.play();
        }else{
            Go.to(leftBrow, focusDelay, browAlphaConfig.setId(expressionTweenID));
            Go.to(rightBrow, focusDelay, browAlphaConfig.setId(expressionTweenID));
        }

        // Each brow holder takes scale XA × 0.95 as its X scale and XB as its Y scale.
        Go.to(leftBrowHolder, tweenTimes, new GoTweenConfig().
            fPositionX(currentBrowLeftX).fPositionY(leftBrowY).fScaleX(currentBrowLeftScaleXA*0.95f).fScaleY(currentBrowLeftScaleXB).fRotation(currentBrowLeftA).
            setId(expressionTweenID));
        Go.to(rightBrowHolder, tweenTimes, new GoTweenConfig().
            fPositionX(currentBrowRightX).fPositionY(rightBrowY).fScaleX(currentBrowRightScaleXA*0.95f).fScaleY(currentBrowRightScaleXB).fRotation(currentBrowRightA).
            setId(expressionTweenID));
        
        Go.to(leftLidHolder, tweenTimes, new GoTweenConfig().
            fPositionX(leftLidX).fPositionY(leftLidY).fScaleX(leftLidMulX).fScaleY(leftLidMulY).fRotation(leftLidA).
            setId(expressionTweenID));
        Go.to(rightLidHolder, tweenTimes, new GoTweenConfig().
            fPositionX(rightLidX).fPositionY(rightLidY).fScaleX(rightLidMulX).fScaleY(rightLidMulY).fRotation(rightLidA).
            setId(expressionTweenID));
        
        // Lids fade over focusDelay to 1 with lids and to 0 without.
        Go.to(leftLid, focusDelay, new GoTweenConfig().fAlpha(lidAlpha).setId(expressionTweenID));
        Go.to(rightLid, focusDelay, new GoTweenConfig().fAlpha(lidAlpha).setId(expressionTweenID));

        Go.to(mouthHolder, tweenTimes, new GoTweenConfig().fPositionX(mouthPosX).fPositionY(mouthPosY).fScaleX(mouthScaleX*mouthDefaultScale).fScaleY(mouthScaleY*mouthDefaultScale).fRotation(mouthRotation).
            setId(expressionTweenID));
        // The upper hair layer fades in when brows show outside spawning and out otherwise, only
        // when its alpha is not already at that end.
        if (hairOn){
            if (browsOn && !isSpawning){
                if (hairHigherZ.alpha < 1f){
                    Go.to(hairHigherZ, tweenTimes, fadeHairIn);
                }
            }else{
                if (hairHigherZ.alpha > 0f){
                    Go.to(hairHigherZ, tweenTimes, fadeHairOut);
                }
            }
        }

        // Glasses follow the new nose and the eye offsets.
        if (glassesOn && glassesHolder.isVisible){
            AnimateGlasses(noseX, noseHigher, leftEyeX, leftEyeY, rightEyeX, rightEyeY, tweenTimes, false);
        }

        // EndExpressionChange fires 0.05 s after the tweens' length, e.g. 0.25 s for 12 frames.
        Futile.instance.StartDelayedCallback(EndExpressionChange, tweenTimes + 0.05f);
    }

    /// <summary>
    /// Re-rolls the mouth for one accent over 10 frames, starting from where the parts are now;
    /// eyes, lids and pupils are not tweened here. It mirrors the mouth and blush math of
    /// NewExpression but uses angerLevel directly where that uses z.
    /// </summary>
    void NoteEmphasisAnim(){
        float tweenTimes = 0.166666675f;
        // The current nose-to-mouth gap is saved before retargeting, for the nose follow step.
        float noseDstMouthY = nose.y - mouthHolder.y;
        float noseDstMouthX = nose.x - mouthHolder.x;
        // Eye extents are 1.2 eyeRadius times each eye's current scale, which matches the
        // brow-down values of NewExpression once its eye tweens have reached their targets.
        float eyeSquishedRadius = eyeRadius*1.2f;
        float scaledEyeRadiusL = eyeSquishedRadius * leftEye.scale;
        float scaledEyeRadiusR = eyeSquishedRadius * rightEye.scale;
        float leftEyeLowestMouthHoldY = leftEye.y - scaledEyeRadiusL - noseSize.y*0.5f;
        float rightEyeLowestMouthHoldY = rightEye.y - scaledEyeRadiusR - noseSize.y*0.5f;
        float noseBound = nose.y - noseSize.y*1.2f;
        float mouthNoseBound;

        float mouthHolderY;
        float mouthSquishMin = 0;
        // As in NewExpression, the mouth ceiling is the lowest of both eye limits and noseBound.
        if (leftEyeLowestMouthHoldY < noseBound || rightEyeLowestMouthHoldY < noseBound){
            if (leftEyeLowestMouthHoldY < rightEyeLowestMouthHoldY){
                mouthNoseBound = leftEyeLowestMouthHoldY;
            }else{
                mouthNoseBound = rightEyeLowestMouthHoldY;
            }
        }else{
            mouthNoseBound = noseBound;
        }

        // The band is 0.1 + 0.008·angerLevel deep and floored at 0.2 for every costume, with no
        // 0.8 cap afterwards.
        float calculator = angerLevel*0.008f;
        mouthNoseBound = (mouthNoseBound + myRadius)/myRadius;
        if (mouthNoseBound > 0.2f){
            mouthSquishMin = mouthNoseBound - 0.1f - calculator;
            if (mouthSquishMin < 0.2f){
                mouthSquishMin = 0.2f;
            }
            mouthHolderY = RXRandom.Range(mouthSquishMin, mouthNoseBound);
        }else{
            mouthHolderY = mouthNoseBound;
        }
        calculator = angerLevel*0.02f;

        // X spread is 0.02·angerLevel per unit of mouth Y, against 0.03 per z in NewExpression.
        float mouthHolderX = RXRandom.Range(0.95f-mouthHolderY*calculator, 1.05f+mouthHolderY*calculator);
        mouthHolderX = mouthHolderX*myRadius - myRadius;
        mouthHolderY = mouthHolderY*myRadius - myRadius;

        // The nose follows the mouth's displacement at half strength vertically and a quarter
        // horizontally.
        float noseShiftY = -(nose.y - mouthHolderY - noseDstMouthY)*0.5f;
        float noseShiftX = -(nose.x - mouthHolderX - noseDstMouthX)*0.25f;
        // Example: with the nose at -20 and the mouth moving from -50 to -40, noseShiftY is -(-20
        // + 40 - 30) × 0.5 = 5, so the nose rises 5 as the mouth rises 10.
        float newNoseX = nose.x + noseShiftX;
        float newNoseY = nose.y + noseShiftY;

        calculator = angerLevel*0.25f;
        // Rotation and scale always use the larger-mouth bands, whatever the gloat or spawning
        // state.
        float mouthHolderRotation = RXRandom.Range(-6f-calculator, 6f+calculator);

        float mouthHolderScaleX = RXRandom.Range(0.6f, 1f);
        float mouthHolderScaleY = RXRandom.Range(0.75f, 1f);

        if (partyWhistleActive){
            mouthHolderScaleX = 1f;
            mouthHolderScaleY = 1f;
        }
        
        if (noseDivider.isVisible){
            AnimateNoseDivider(newNoseX, newNoseY, mouthHolderX, mouthHolderY, tweenTimes);
        }

        // Blush moves only when a level is set, with a fixed blushHeight of 16 between the 14 and
        // 18 used for lids and no lids.
        if (blushLevel > 0f){
            float blushHeight = 16f;
            float blushYMult;
            bool isAlienMoon = false;
            if (costumeType == GamePlay.costumeTypes.alien){
                blushYMult = 0.4f;
                isAlienMoon = true;
            }else{
                blushYMult = 0.65f;
            }
            float leftBlushY = (leftEye.y - blushHeight - lBlushOrigPos.y)*blushYMult + lBlushOrigPos.y;
            float rightBlushY = (rightEye.y - blushHeight - rBlushOrigPos.y)*blushYMult + rBlushOrigPos.y;
            float leftBlushScaleY = (leftEye.y + myRadius)/myRadius;
            float rightBlushScaleY = (rightEye.y + myRadius)/myRadius;
            leftBlushY += myRadius;
            rightBlushY += myRadius;
            float blushXMul = 0.95f;
            float leftBlushXBound;
            float rightBlushXBound;
            if (isAlienMoon){
                rightBlushXBound = myRadius*2 - rightBlushY;
                leftBlushXBound = leftBlushY;
                
            }else{
                rightBlushXBound = rightBlushY*1.1f + myRadius;
                leftBlushXBound = myRadius - leftBlushY*1.1f;
            }
            float rightBlushX;
            float leftBlushX;
            // mouthHolderX is a centred offset, so myRadius is added to it here as in the blush
            // branch of NewExpression.
            if (mouthHolderX > 0f){
                rightBlushX = rightBlushY*blushXMul + mouthHolderX + myRadius;
                leftBlushX = myRadius - leftBlushY*blushXMul;
                if (rightBlushX > rightBlushXBound){
                    rightBlushX = rightBlushXBound;
                }
            }else{
                leftBlushX = mouthHolderX + myRadius - leftBlushY*blushXMul;
                rightBlushX = myRadius + rightBlushY*blushXMul;
                if (leftBlushX < leftBlushXBound){
                    leftBlushX = leftBlushXBound;
                }
            }
            leftBlushX -= myRadius;
            rightBlushX -= myRadius;
            leftBlushY -= myRadius;
            rightBlushY -= myRadius;
        
            // The strength is applied to a copy, so the stored blushLevel stays as NewExpression set
            // it and repeated emphasis gives the same level every beat.
            float beatBlushLevel = blushLevel * blushStrength;
            Go.to(leftBlush, tweenTimes, new GoTweenConfig().
                fPositionX(leftBlushX).fPositionY(leftBlushY).
                fAlpha(beatBlushLevel).fScaleY(leftBlushScaleY).setId(expressionTweenID));
            Go.to(rightBlush, tweenTimes, new GoTweenConfig().
                fPositionX(rightBlushX).fPositionY(rightBlushY).
                fAlpha(beatBlushLevel).fScaleY(rightBlushScaleY).setId(expressionTweenID));
        }
        
        if (moustacheOn){
            AnimateMoustache(newNoseX, newNoseY, mouthHolderX, mouthHolderY, mouthHolderRotation, tweenTimes, false);
        }
        Go.to(mouthHolder, tweenTimes, new GoTweenConfig().
            fPositionX(mouthHolderX).fPositionY(mouthHolderY).fScaleX(mouthHolderScaleX*mouthDefaultScale).fScaleY(mouthHolderScaleY*mouthDefaultScale).fRotation(mouthHolderRotation).
            setId(expressionTweenID));
        Go.to(nose, tweenTimes, new GoTweenConfig().
            fPositionX(newNoseX).fPositionY(newNoseY).
            setId(expressionTweenID));

        // Brows rise 3 units and return, two ping-pong iterations taking twice tweenTimes in
        // total.
        Go.to(leftBrowHolder, tweenTimes, new GoTweenConfig().fPositionY(leftBrowHolder.y + 3f).setIterations(2, GoLoopType.PingPong).
        setId(expressionTweenID));
        Go.to(rightBrowHolder, tweenTimes, new GoTweenConfig().fPositionY(rightBrowHolder.y + 3f).setIterations(2, GoLoopType.PingPong).
        setId(expressionTweenID));

        // The pirate costume bobs its glasses holder by 2 in the same way.
        if (costumeType == GamePlay.costumeTypes.pirate){
            Go.to(glassesHolder, tweenTimes, new GoTweenConfig().fPositionY(glassesHolder.y + 2f).setIterations(2, GoLoopType.PingPong).
            setId(expressionTweenID));
        }

        // Glasses follow the shifted nose while the eyes stay where they currently are.
        if (glassesOn && glassesHolder.isVisible){
            AnimateGlasses(newNoseX, newNoseY, leftEye.x, leftEye.y, rightEye.x, rightEye.y, tweenTimes, false);
        }
    }
}
