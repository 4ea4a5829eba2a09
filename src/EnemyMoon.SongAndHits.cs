/*
 * Runs the moon enemy's song-synced animation and its reaction to being hit. UpdateMoon is called
 * once per frame and runs each sub-animation whose flag is set. SingNextPart compares the music
 * position against a 32-beat grid for the current song part and queues beat times into
 * beatanimBacklog and note lengths into songAnimTypeBacklog. BeatActionWithType runs when a queued
 * time is due and calls MouthSing, which uses the queued note length to drive the mouth frames.
 * EnemyHit mutes the vocal track, scores the hit by height and raises anger, then either spawns a
 * sub-enemy through SpawnAngryThing or, after songLevel reaches 19, sets the moon up to explode on
 * a later hit.
 */
using System;
using UnityEngine;

public partial class EnemyMoon : EnemyBase {
    private void GameOverReaction() {
        // The mouth is put back to sort depth 16, with face z-sorting and its original colour,
        // only when it is currently raised to depth 18.
        if (mouthHolder.sortZ == 18f) {
            mouthHolder.sortZ = 16f;
            faceHolder.shouldSortByZ = true;
            mouth.color = initialMouthColor;
        }
        // Uses string-based MonoBehaviour.Invoke, so the game-over screen appears 0.4 s later
        // while this reaction plays.
        sharedGamePlay.Invoke("ShowGameOver", 0.4f);
        LookAtPoint (sWidth * 0.5f, 0f, 0.3f);
        musicPitch = 1f;
        gloatMouth = EnemyMoon.gloatMouths.satisfiedMouth;
        // While the party whistle is on, the whistle mouth stays, so the victory frame is only
        // picked otherwise, from victoryMouth1 offset by RXRandom.Int(3).
        if (!partyWhistleActive) {
			this.mouth.element = this.mouthSpriteFrames [(int)EnemyMoon.mouthFrameLabels.victoryMouth1 + RXRandom.Int (3)];
        }
		if (RXRandom.Int (2) == 1) {
			FSoundManager.PlayVocal ("sfx/hmph1", 0.7f, 1.2f);
		} else {
			FSoundManager.PlayVocal ("sfx/hmph2", 0.7f, 1.2f);
		}
        NewExpression (9, true, false);
    }

	/// <summary>
	/// Returns the face to its neutral layout over 0.2 s while both eyes close in three 0.1 s scale
	/// steps (0.3 s in all). Most tweens carry expressionTweenID so they can be stopped as a group.
	/// The brows fade in 0.05 s, a quarter of the main time.
	/// </summary>
	private void CloseEyesWithAnim() {
		float time = 0.2f;
		float quickTime = time * 0.5f;
		float durationNeededToMoveHead = time * 0.25f;
		// Each brow rests one eye radius above its eye's original position.
		float leftBrowY = this.leftEyeOrigPos.y + this.eyeRadius;
		float rightBrowY = this.rightEyeOrigPos.y + this.eyeRadius;
		float eyeShadowAlpha;
		// The alien costume keeps its baseline eye-shadow opacity; every other costume fades the
		// shadows out.
		if (this.costumeType == GamePlay.costumeTypes.alien) {
			eyeShadowAlpha = this.baseEyeShadowOpac;
		} else {
			eyeShadowAlpha = 0f;
		}
		Go.to (this.leftBrowHolder, time, new GoTweenConfig ().fPositionX (this.leftEyeOrigPos.x, false).fPositionY (leftBrowY, false).fScaleX (0.7f, false).fScaleY (0.5f, false).fRotation (-14f, false).setId (this.expressionTweenID));
		Go.to (this.rightBrowHolder, time, new GoTweenConfig ().fPositionX (this.rightEyeOrigPos.x, false).fPositionY (rightBrowY, false).fScaleX (0.7f, false).fScaleY (0.5f, false).fRotation (14f, false).setId (this.expressionTweenID));
		Go.to (this.leftBrow, durationNeededToMoveHead, this.fadeToZero);
		Go.to (this.rightBrow, durationNeededToMoveHead, this.fadeToZero);
		if (this.hiresSpritesOn) {
			this.mouth.element = Futile.atlasManager.GetElementWithName ("AL01_MF01Hires");
		} else {
			this.mouth.element = this.mouthSpriteFrames [0];
		}
		// The mouth shrinks to 80% of its default, divided by the moon's scale; for example
		// default 1 and scale 2 give 0.4. With the whistle on it keeps its full default size.
		float mouthScale = 0.8f * this.mouthDefaultScale / this.scale;
		if (this.partyWhistleActive) {
			mouthScale = this.mouthDefaultScale / this.scale;
		}
		// Mouth height is a fixed fraction of the radius, e.g. radius 100 gives -53.3 (and noseY
		// below gives -13.3).
		float mouthY = this.myRadius * -0.533f;
		Go.to (this.mouthHolder, time, new GoTweenConfig ().fPositionX (0f, false).fPositionY (mouthY, false).fRotation (0f, false).fScaleX (mouthScale, false).fScaleY (mouthScale, false).setId (this.expressionTweenID));
		if (this.earsOn) {
			Go.to (this.leftEar, time, new GoTweenConfig ().fRotation (-this.earDefaultRotation, false).setId (this.expressionTweenID));
			Go.to (this.rightEar, time, new GoTweenConfig ().fRotation (this.earDefaultRotation, false).setId (this.expressionTweenID));
		}
		// Each eye chain runs three scale steps; when the first finishes,
		// CloseLeftEye/CloseRightEye swaps in the closed eye, and autoRemoveOnComplete drops the
		// chain afterwards.
		GoTweenChain leftEyeChain = new GoTweenChain ();
		leftEyeChain.autoRemoveOnComplete = true;
		GoTween leftEyeClose = new GoTween (this.leftEye, quickTime, this.closeEyeScalePt1, null);
		leftEyeClose.setOnCompleteHandler ((AbstractGoTween c) => {
			this.CloseLeftEye();
		});
		leftEyeChain.append (leftEyeClose).append (new GoTween (this.leftEye, quickTime, this.closeEyeScalePt2, null)).append (new GoTween (this.leftEye, quickTime, this.closeEyeScalePt3, null));
		GoTweenChain rightEyeChain = new GoTweenChain ();
		rightEyeChain.autoRemoveOnComplete = true;
		GoTween rightEyeClose = new GoTween (this.rightEye, quickTime, this.closeEyeScalePt1, null);
		rightEyeClose.setOnCompleteHandler ((AbstractGoTween c) => {
			this.CloseRightEye();
		});
		rightEyeChain.append (rightEyeClose).append (new GoTween (this.rightEye, quickTime, this.closeEyeScalePt2, null)).append (new GoTween (this.rightEye, quickTime, this.closeEyeScalePt3, null));
		leftEyeChain.play ();
		rightEyeChain.play ();
		// The eye position tweens run alongside the scale chains started just above.
		Go.to (this.leftEye, time, new GoTweenConfig ().fPositionX (this.leftEyeOrigPos.x, false).fPositionY (this.leftEyeOrigPos.y, false).setId (this.expressionTweenID));
		Go.to (this.rightEye, time, new GoTweenConfig ().fPositionX (this.rightEyeOrigPos.x, false).fPositionY (this.rightEyeOrigPos.y, false).setId (this.expressionTweenID));
		// One config instance is shared by both shadow tweens.
		GoTweenConfig shadowFade = new GoTweenConfig ().fAlpha (eyeShadowAlpha, false);
		Go.to (this.leftEyeShadow, time, shadowFade);
		Go.to (this.rightEyeShadow, time, shadowFade);
		float noseY = this.myRadius * -0.133f;
		if (this.noseDivider.isVisible) {
			this.AnimateNoseDivider (0f, noseY, 0f, mouthY, time);
		}
        this.gloatMouth = EnemyMoon.gloatMouths.noGloat;
        // Hilda places the two holders out to the sides; every other costume centres them between
        // nose and mouth. With radius 100: (-13.3 + -53.3) × 0.52 ≈ -34.6, or -33.3 with the 0.5
        // cat/bat factor.
        if (this.moustacheOn || this.wingsOn) {
            float moY;
            if(costumeType == GamePlay.costumeTypes.hilda) {
                moY = myRadius * 0.43f;
                Go.to(leftMoHolder, time, new GoTweenConfig().fPositionX(myRadius * -0.79f).fPositionY(moY)
                .fRotation(0f).setId(expressionTweenID));
                Go.to(rightMoHolder, time, new GoTweenConfig().fPositionX(myRadius * 0.78f).fPositionY(moY)
                .fRotation(0f).setId(expressionTweenID));
            } else {
                float moFactor = 0.52f;
                if (this.costumeType == GamePlay.costumeTypes.cat || this.costumeType == GamePlay.costumeTypes.bat) {
                    moFactor = 0.5f;
                }
                moY = (noseY + mouthY) * moFactor;
                Go.to(this.leftMoHolder, time, new GoTweenConfig().fPositionX(0f).fPositionY(moY)
                .fRotation(0f).setId(this.expressionTweenID));
                Go.to(this.rightMoHolder, time, new GoTweenConfig().fPositionX(0f).fPositionY(moY)
                .fRotation(0f).setId(this.expressionTweenID));
            }
			
		}
		if (beardOn) {
			Go.to (this.beardHolder, time, new GoTweenConfig().fPositionX (0f).fPositionY (myRadius * -0.475f)
				.fScaleX (1f).fScaleY (0.7f).fRotation (0f).setId (this.expressionTweenID));
			Go.to (this.beard, time, new GoTweenConfig().fSpriteColor (this.beardDefaultColor).setId (this.expressionTweenID));
		}
		if (glassesOn && glassesHolder.isVisible) {
			this.AnimateGlasses(0f, noseY, this.leftEyeOrigPos.x, this.leftEyeOrigPos.y, this.rightEyeOrigPos.x, this.rightEyeOrigPos.y, time, false);
		}
		// The bee stops its wing loop and folds its three wing sprites per side by 30, 25 and 20
		// degrees from their stored rotations, mirrored left and right.
		if (this.costumeType == GamePlay.costumeTypes.bee) {
			this.StopBeeWingAnim();
			Go.to (this.auxSpr1L, 0.15f, new GoTweenConfig().fRotation (this.auxSpr1LRot - 30f));
			Go.to (this.auxSpr2L, 0.15f, new GoTweenConfig().fRotation (this.auxSpr2LRot - 25f));
			Go.to (this.auxSpr3L, 0.15f, new GoTweenConfig().fRotation (this.auxSpr3LRot - 20f));
			Go.to (this.auxSpr1R, 0.15f, new GoTweenConfig().fRotation (this.auxSpr1RRot + 30f));
			Go.to (this.auxSpr2R, 0.15f, new GoTweenConfig().fRotation (this.auxSpr2RRot + 25f));
			Go.to (this.auxSpr3R, 0.15f, new GoTweenConfig().fRotation (this.auxSpr3RRot + 20f));
		}
		this.MoonSquish(0.25f, 1.06f, 0.94f, this.scale);
	}

	/// <summary>
	/// Per-frame dispatcher: each block runs only while its flag is set, so starting or stopping an
	/// animation means toggling its flag. Eye updates also stop once the final anger level is
	/// reached.
	/// </summary>
	private void UpdateMoon() {
        if (delayActive) {
            DelayBeforeLevelUp ();
		}
        if(updateMovementActive) {
            UpdateMovement ();
		}
		if (updateSongActive) {
			SingNextPart ();
		}
		if (spawnAnimActive) {
			this.AnimateSpawnCrater ();
		}
		if (eyesActive && reachedFinalAngerLevel == 0) {
			UpdateEyes ();
		}
		if (calmingDownActive) {
			CalmingDown ();
		}
		if (ouchAnimActive) {
			PlayMouthOuchAnim ();
		}
		if (tintingMoonActive) {
			this.TintingMoon ();
		}
		if (updateGlassesActive) {
			this.UpdateGlassesArms ();
		}
		if (updateEyeStalksActive) {
			this.UpdateEyeStalks ();
		}
		if (updatePlanetRingActive) {
			this.UpdatePlanetRing ();
		}
		if (updateBeeWingsActive) {
			this.UpdateBeeWings ();
		}
		if (updateWeirdDreamLineActive) {
            WeirdDreamAnimLoop();
		}
        // The particle system is shifted by the moon's negated position while flames spawn at the
        // moon's position plus jitter. One frame in four gets the wide, low spread (scaled by 32
        // across, up to 10 up); the others get the narrow, taller one (16 and 20).
        if(angerFlamesActive) {
            hitParticles.x = -x;
            hitParticles.y = -y;
            if(RXRandom.Int(4)== 1) {
                angryFlames.x = x + RXRandom.Float_Minus1_1() * 32f;
                angryFlames.y = y + RXRandom.Float(10f);
            } else {
                angryFlames.x = x + RXRandom.Float_Minus1_1() * 16f;
                angryFlames.y = y + RXRandom.Float(20f);
            }
            // The angryFlames emitter is reused, so at stage 2 this speed increase adds up on
            // every frame.
            if(reachedFinalAngerLevel == 2) {
                angryFlames.speed += 1.5f;
            }
            hitParticles.AddParticle(angryFlames);
        }
	}

	/// <summary>
	/// Advances the hurt mouth one frame per singingAnimSpeed. The timer is reset to zero rather
	/// than reduced, so leftover time is dropped. Frames in animNoteLengthIs1 are 1-based, and the
	/// value 99 ends the animation.
	/// </summary>
	private void PlayMouthOuchAnim() {
		if (!this.shouldMouthAnimateNow) {
			return;
		}
		this.timeSinceLastAnimFrame += Time.deltaTime;
		if (this.timeSinceLastAnimFrame >= this.singingAnimSpeed) {
			this.timeSinceLastAnimFrame = 0f;
			if (this.partyWhistleActive) {
				// The whistle has no frame table; it is blown with type 3 while gloating and type
				// 0 otherwise.
				if (this.partyWhistleGloating) {
                    BlowPartyWhistle(3);
				} else {
                    BlowPartyWhistle(0);
				}
				this.mouthSingFrameIndex++;
			} else {
				int frame = this.animNoteLengthIs1 [this.mouthSingFrameIndex];
				if (frame == 99) {
					this.StopOuchAnim ();
					this.shouldMouthAnimateNow = false;
				} else if (frame != this.mouthSingFrameID + 1) {
					this.mouthSingFrameID = frame - 1;
					this.mouth.element = this.mouthSpriteFrames [this.mouthSingFrameID];
				}
				this.mouthSingFrameIndex++;
			}
		}
	}

	/// <summary>
	/// Keeps the frame timer wrapped by subtracting one frame length, so leftover time carries into
	/// the next frame; it changes no sprite.
	/// </summary>
	private void UpdateSingingAnimation() {
		this.timeSinceLastAnimFrame += Time.deltaTime;
		if (this.timeSinceLastAnimFrame >= this.singingAnimSpeed) {
			this.timeSinceLastAnimFrame -= this.singingAnimSpeed;
		}
	}

	/// <summary>
	/// Plays the crater at 15 frames per second. Its 28 frames last about 1.87 s. Side 0 uses the
	/// right crater and any other side the left. Frame 24 (roughly 1.6 to 1.67 s in) reveals the
	/// sub-enemy if isSpawnAnimRunning is non-zero.
	/// </summary>
	private void AnimateSpawnCrater() {
		this.spawnAnimTimer += Time.deltaTime;
		int frame = (int)(this.spawnAnimTimer * 15f);
		if (frame < 28) {
			if (this.spawnSide == 0) {
				this.rightSpawnCrater.element = this.spawnAnim [frame];
			} else {
				this.leftSpawnCrater.element = this.spawnAnim [frame];
			}
			if (frame == 24 && this.isSpawnAnimRunning != 0) {
				this.ShowSubEnemy ();
			}
		} else {
			// A new random side is chosen for the next spawn; SpawnAngryThing reads spawnSide to
			// place the spawn point.
			this.spawnAnimActive = false;
			this.spawnSide = RXRandom.Int (2);
		}
	}

	/// <summary>
	/// Moves songLevel toward angerLevel: down by 2 (floor 1) or up by 1, bumped by one more if it
	/// equals prevSongLevel, and capped at 19. For example, songLevel 5 and anger 4 give 3, then 4
	/// because anger is still higher.
	/// </summary>
	private void CalcSongLevel() {
		if (this.songLevel > this.angerLevel) {
			this.songLevel -= 2;
			if (this.songLevel < 1) {
				this.songLevel = 1;
			}
		}
		if (this.angerLevel > this.songLevel) {
			this.songLevel++;
		}
		if (this.songLevel == this.prevSongLevel) {
			this.songLevel++;
		}
		if (this.songLevel > 19) {
			this.songLevel = 19;
		}
		// Music track 1 gets quieter as the level rises: 1 - level × 0.01, so level 19 plays at
		// 0.81.
		if (!this.isGameOver && this.songON) {
			this.musicVol = 1f - this.songLevel * 0.01f;
			FSoundManager.Music1Volume = this.musicVol;
		}
	}

	/// <summary>
	/// Enters the final stage: the vocals stop, flames start, singing is disabled, the beat length
	/// is fixed at 0.186 s, and playback jumps to songPartTimes[19]. reachedFinalAngerLevel 1 means
	/// the next hit sets the explosion up in EnemyHit.
	/// </summary>
	private void SetFinalAngerLevel() {
		if (this.isGameOver) {
			return;
		}
		FSoundManager.StopMusic2 ();
		FSoundManager.PlaySound ("sfx/shing");
		this.angerFlamesActive = true;
		this.reachedFinalAngerLevel = 1;
		this.eyesActive = false;
		this.canSing = false;
		this.canMouthSing = false;
		this.singleBeatTiming = 0.186f;
		this.angerLevel = 24;
		this.totalVelocity = 8f;
		this.songLevel = 2;
		this.NewExpression (9, false, true);
		this.TintMoon (new Color (1f, 0.75f, 0.823f), 0.5f);
		this.canChangeExpression = true;
		this.beatCount = 0;
		this.prevSongPartStart = this.songPartTimes [19];
		// songPartTimes is indexed up to 19 here and up to songLevel (at most 19) in SingNextPart,
		// so it needs at least 20 entries.
		FSoundManager.Music1PosInSeconds = this.prevSongPartStart;
		this.updateSongActive = true;
	}

	/// <summary>
	/// On game over, pitch drops by 0.004 per frame; going from 1 to 0.4 takes 150 frames. After
	/// that, volume falls by 0.02 per frame (50 frames from 1) until the song is killed. Beat
	/// processing below keeps running meanwhile.
	/// </summary>
	private void SingNextPart() {
		if (this.isGameOver) {
			this.musicPitch = FSoundManager.Music1Pitch;
			this.musicPitch -= 0.004f;
			if (this.musicPitch >= 0.05f) {
				FSoundManager.Music1Pitch = this.musicPitch;
			}
			if (this.musicPitch < 0.4f) {
				float vol = FSoundManager.Music1Volume;
				vol -= 0.02f;
				if (vol > 0f) {
					FSoundManager.Music1Volume = vol;
				} else {
					this.KillSong ();
					this.updateSongActive = false;
				}
			}
		}
		// When a queued beat time arrives, its action runs and the next start is pushed 99 s
		// ahead, so it cannot fire again until a queued time replaces it. The used head of the
		// backlog is then removed and the next entry, if any, is loaded.
		if (Time.time >= this.nextBeatanimStart) {
			this.BeatActionWithType (this.beatType);
			this.nextBeatanimStart = Time.time + 99f;
			int count = this.beatanimBacklog.Count;
			if (count > 0) {
				this.beatanimBacklog.RemoveAt (0);
				count--;
				if (count > 0) {
					this.nextBeatanimStart = this.beatanimBacklog [0];
				}
			}
		}
		float currentSongPosSeconds = FSoundManager.Music1PosInSeconds;
		// The grid time of the current beat is pulled half a frame earlier, so a beat registers in
		// the frame nearest to it. Example: beat 0.25 s, beatCount 4, deltaTime 0.016 gives 0.992.
		// If the part has played 1.0 s, the offset is 0.008 and the beat counts.
		float beatPos = this.singleBeatTiming * this.beatCount - Time.deltaTime * 0.5f;
		float beatOffset = currentSongPosSeconds - this.prevSongPartStart - beatPos;
		if (beatOffset >= 0f) {
			if (this.beatCount < 32) {
				if (this.beatCount > 0) {
					// The queued time is reduced by how late the beat was detected, so the
					// animation stays on the music. Beat 0 is not queued here because the
					// part-change branch already queued it.
					this.beatanimBacklog.Add (Time.time + this.beatanimDelay - beatOffset);
					int noteLength = this.noteLengths [this.beatCount];
					if (this.songPassageSequence[this.songLevel - 1] == 2) { //if this section of song has triplets
						// In triplet passages, beats 22 and 26 get length 2 and beats 23 and 27
						// get 0. MouthSing treats 0 as a rest.
						if (this.beatCount == 22 || this.beatCount == 26) {
							noteLength = 2;
						} else if (this.beatCount == 23 || this.beatCount == 27) {
							noteLength = 0;
						}
					}
					this.songAnimTypeBacklog.Add (noteLength);
					this.nextBeatanimStart = this.beatanimBacklog [0];
				}
				this.beatCount++;
			} else if (this.beatCount == 32) {
                if (reachedFinalAngerLevel != 0) {
                    FSoundManager.Music1PosInSeconds = this.prevSongPartStart;
                    this.beatCount = 0;
                    this.beatanimBacklog.Add(Time.time + this.beatanimDelay);
                    this.nextBeatanimStart = this.beatanimBacklog[0];
                    if (this.canChangeExpression) {
                        NewExpression(9, false, false);
                        MoonSquish(0.25f, 1.1f, 0.9f, 1f);
                    }
                } else {
                    this.CalcSongLevel();
                    if (this.songLevel >= 19) {
                        this.SetFinalAngerLevel();
                    }
                    else {
                        this.prevSongPartStart = this.songPartTimes[this.songLevel - 1];
                        // Playback is only moved when the new level is not the one right after the
                        // previous level; both music tracks are moved so the vocals stay aligned.
                        if (this.songLevel != this.prevSongLevel + 1) {
                            FSoundManager.Music1PosInSeconds = this.prevSongPartStart;
                            FSoundManager.Music2PosInSeconds = this.prevSongPartStart;
                        }
                        if (costumeType != GamePlay.costumeTypes.monster) {
							this.currentMouthShape = this.mouthShapeMap[this.songLevel - 1];
						}
						this.nextSongPartStart = this.songPartTimes [this.songLevel];
                        // Beat length is the part's duration split into 32 beats, e.g. an 8 s part
                        // gives 0.25 s per beat.
                        this.singleBeatTiming = (this.nextSongPartStart - this.prevSongPartStart) * 0.03125f; //a 16th note of this section/what we're on
                        this.beatCount = 0;
						this.beatanimBacklog.Add (Time.time + this.beatanimDelay);
						this.songAnimTypeBacklog.Add (1);
                        this.nextBeatanimStart = this.beatanimBacklog [0];
						this.prevSongLevel = this.songLevel;
						if (this.canChangeExpression) {
							this.NewExpression (12, false, false);
						}
					}
				}
			}
			// beatType here is the type of the next beat action. On kick-drum beats, a vocal track
			// muted by KillVocals is restored, and there is a 1-in-6 chance of an emphasis
			// animation.
			if (this.canSing && this.beatType == EnemyMoon.beatTypes.kickDrum) {
				if (FSoundManager.Music2Volume == 0f) {
					FSoundManager.Music2Volume = this.vocalVol;
					this.canMouthSing = true;
					if (this.ouchAnimActive) {
						this.StopOuchAnim ();
					}
				}
				if (RXRandom.Int (6) == 0 && this.canChangeExpression) {
					this.NoteEmphasisAnim ();
				}
			}
		}
        // Mouth frames run at 30 per second. Types 1, 2 and 3 read the frame tables Is1, Is2 and
        // Is4; 99 ends the animation, and any other type stops it with a log message.
        if(canMouthSing && shouldMouthAnimateNow) {
            singingAnimSpeed = 0.0333333f;
            timeSinceLastAnimFrame += Time.deltaTime;
            if(timeSinceLastAnimFrame >= singingAnimSpeed) {
                timeSinceLastAnimFrame -= singingAnimSpeed;
                if(partyWhistleActive) {
                    BlowPartyWhistle(currentSingAnimType);
                    mouthSingFrameIndex++;
                    return;
                }
                int frame;
                switch(currentSingAnimType) {
                case 1:
                frame = animNoteLengthIs1[mouthSingFrameIndex];
                break;
                case 2:
                frame = animNoteLengthIs2[mouthSingFrameIndex];
                break;
                case 3:
                frame = animNoteLengthIs4[mouthSingFrameIndex];
                break;
                default :
                Debug.Log("no action! No singAnimType was specified");
                shouldMouthAnimateNow = false;
                return;
                }
                if (frame == 99) {
					this.shouldMouthAnimateNow = false;
					return;
				}
				// Mouth shape 2 uses a set of frames 6 further on; other shapes convert the
				// 1-based table value to a sprite index. Table value 3 gives sprite 9 or 2.
				if (this.currentMouthShape == 2) {
					frame += 6;
				} else {
					frame--;
				}
				if (frame != this.mouthSingFrameID) {
					this.mouthSingFrameID = frame;
					this.mouth.element = this.mouthSpriteFrames [this.mouthSingFrameID];
				}
				this.mouthSingFrameIndex++;

			}
        }
    }
    
    /// <summary>
    /// Tween length is 85% of a beat divided by pitch: a 0.25 s beat at pitch 1 gives 0.2125 s, and
    /// at pitch 0.5 gives 0.425 s, so motion slows with the song on game over.
    /// </summary>
    private void BeatActionWithType(EnemyMoon.beatTypes currentBeatType) {
        sharedGamePlay.AnimToSongBeat((int)currentBeatType, songLevel, singleBeatTiming);
        float tweenTime = singleBeatTiming * 0.85f / musicPitch;
        if (wingsOn && !delay) {
            // Hat beats tilt the wing or moustache sprites one way and kick or snare beats the
            // other, with a swing that grows with anger; anger 10 gives ±17 degrees.
            if(currentBeatType == EnemyMoon.beatTypes.hatOne || currentBeatType == EnemyMoon.beatTypes.hatTwo) {
                Go.to(leftMo, tweenTime, new GoTweenConfig().fRotation(-7f - angerLevel));
                Go.to(rightMo, tweenTime, new GoTweenConfig().fRotation(-7f - angerLevel));
            }
            else if(currentBeatType == EnemyMoon.beatTypes.kickDrum || currentBeatType == EnemyMoon.beatTypes.snareDrum) {
                Go.to(leftMo, tweenTime, new GoTweenConfig().fRotation(7f + angerLevel));
                Go.to(rightMo, tweenTime, new GoTweenConfig().fRotation(7f + angerLevel));
            }
        }
        if (costumeType == GamePlay.costumeTypes.octopus && !delay) {
            if(currentBeatType == EnemyMoon.beatTypes.hatOne || currentBeatType == EnemyMoon.beatTypes.hatTwo) {
                Go.to(auxSpr1L, tweenTime, new GoTweenConfig().fRotation(12f + angerLevel * 0.5f));
                Go.to(auxSpr1R, tweenTime, new GoTweenConfig().fRotation(-12f - angerLevel * 0.5f));
                Go.to(auxSpr2L, tweenTime, new GoTweenConfig().fRotation(31f + angerLevel * 1.5f));
                Go.to(auxSpr2R, tweenTime, new GoTweenConfig().fRotation(-31f - angerLevel * 1.5f));
                Go.to(auxSpr3L, tweenTime, new GoTweenConfig().fRotation(19f + angerLevel));
                Go.to(auxSpr3R, tweenTime, new GoTweenConfig().fRotation(-19f - angerLevel));
            }
            else if(currentBeatType == EnemyMoon.beatTypes.kickDrum || currentBeatType == EnemyMoon.beatTypes.snareDrum) {
                Go.to(auxSpr1L, tweenTime, new GoTweenConfig().fRotation(4f));
                Go.to(auxSpr1R, tweenTime, new GoTweenConfig().fRotation(-4f));
                Go.to(auxSpr2L, tweenTime, new GoTweenConfig().fRotation(15f));
                Go.to(auxSpr2R, tweenTime, new GoTweenConfig().fRotation(-15f));
                Go.to(auxSpr3L, tweenTime, new GoTweenConfig().fRotation(7f));
                Go.to(auxSpr3R, tweenTime, new GoTweenConfig().fRotation(-7f));
            }
        }
        // beatType steps through the enum and wraps past value 4 back to kickDrum.
        beatType += 1;
        if((int)beatType > 4) {
            beatType = EnemyMoon.beatTypes.kickDrum;
        }
        timeSinceLastBeat = 0f;
        MouthSing();
    }
    
    /// <summary>
    /// Takes one note length per beat even when not singing, so this backlog stays in step with the
    /// beat-time backlog. A length of 0 is a rest.
    /// </summary>
    private void MouthSing() {
        if(songAnimTypeBacklog.Count == 0) {
            return;
        }
        int animType = songAnimTypeBacklog[0];
        songAnimTypeBacklog.RemoveAt(0);
        if (!canMouthSing || !songON) {
            return;
        }
        if (animType != 0) {
            if (!partyWhistleActive) {
                mouthSingFrameID = 0;
            }
            mouthSingFrameIndex = 0;
            if (ouchAnimActive) {
                StopOuchAnim();
            }
            shouldMouthAnimateNow = true;
            currentSingAnimType = animType;
            if (beardOn) {
                // The beard stretches with note length: type 2 scales to 1.15 over 0.15 s and
                // back.
                Go.to(beard, 0.075f * animType, new GoTweenConfig().fScaleY(1.05f + animType * 0.05f).setIterations(2, GoLoopType.PingPong));
            }
            if (partyWhistleActive) {
                TweenPartyWhistle(animType);
            }
        }
    }

	/// <summary>
	/// Any existing tweens on the mouth, whistle and face are cancelled first so the new chains do
	/// not fight them. Each chain moves out in 0.1 s, holds for time, then returns in returnTime.
	/// </summary>
	private void TweenPartyWhistle(int duration) {
		if (!this.partyWhistleActive) {
			return;
		}
		Go.killAllTweensWithTarget (this.mouthHolderChild);
		Go.killAllTweensWithTarget (this.auxSpr1L);
		Go.killAllTweensWithTarget (this.faceHolder);
		// Hold time is 0.1 s per unit of duration, except 3 (0.6 s) and 1 (0.05 s). Duration 2
		// gives a 0.2 s hold, a 0.1375 s return, mouth width ×1.1, a 6-unit shift and face scale
		// 1.035.
		float time = 0.1f * duration;
		if (duration == 3) {
			time = 0.6f;
		} else if (duration == 1) {
			time = 0.05f;
		}
		float returnTime = time * 0.25f + 0.0875f;
		float strength = duration * 0.1f;
		float mouthScaleX = this.whistleMouthOrigScale * (1f + strength * 0.5f);
		float mouthShiftX = strength * 30f;
		float faceScale = strength * 0.175f + 1f;
		float mouthX = this.whistleMouthOrigPos.x + mouthShiftX;
		GoTweenChain mouthChain = new GoTweenChain ();
		mouthChain.autoRemoveOnComplete = true;
		GoTweenChain faceChain = new GoTweenChain ();
		faceChain.autoRemoveOnComplete = true;
		GoTweenChain whistleChain = new GoTweenChain ();
		whistleChain.autoRemoveOnComplete = true;
		// Mouth height is divided by the same factor that widens it, so its area stays roughly
		// constant.
		mouthChain.append (new GoTween (this.mouthHolderChild, 0.1f, new GoTweenConfig ().fPositionX (mouthX, false).fScaleX (mouthScaleX, false).fScaleY (this.whistleMouthOrigScale / mouthScaleX, false), null)).appendDelay (time).append (new GoTween (this.mouthHolderChild, returnTime, new GoTweenConfig ().fPositionX (this.whistleMouthOrigPos.x, false).fScaleX (this.whistleMouthOrigScale, false).fScaleY (this.whistleMouthOrigScale, false), null));
		float whistleRotation = 5f * duration;
		float whistleScaleX = this.whistleOrigScale * (this.whistleMouthOrigScale / mouthScaleX);
		if (this.partyWhistleGloating) {
			// While gloating, the whistle's tilt is scaled by a random factor from
			// RXRandom.Float(2) - 1 and its width by 1.1.
			whistleRotation *= RXRandom.Float (2f) - 1f;
			whistleScaleX *= 1.1f;
		}
		whistleChain.append (new GoTween (this.auxSpr1L, 0.1f, new GoTweenConfig ().fRotation (whistleRotation, false).fScaleX (whistleScaleX, false), null)).appendDelay (time).append (new GoTween (this.auxSpr1L, returnTime, new GoTweenConfig ().fRotation (-2f, false).fScaleX (this.whistleOrigScale, false), null));
		// The face returns to whatever scale it had when this call began.
		float faceOrigScale = this.faceHolder.scale;
		faceChain.append (new GoTween (this.faceHolder, 0.1f, new GoTweenConfig ().fScale (faceScale, false), null)).appendDelay (time).append (new GoTween (this.faceHolder, returnTime, new GoTweenConfig ().fScale (faceOrigScale, false), null));
		mouthChain.play ();
		whistleChain.play ();
		faceChain.play ();
	}

	private void StopOuchAnim() {
		this.ouchAnimActive = false;
		this.mouthSingFrameIndex = 0;
		this.partyWhistleGloating = false;
		if (this.partyWhistleActive) {
			this.singingAnimSpeed = 0.0333333f;
		}
	}

	public void KillSong() {
		FSoundManager.StopMusic1 ();
		FSoundManager.StopMusic2 ();
	}

	public void PauseSong() {
		FSoundManager.PauseMusic1 ();
		FSoundManager.PauseMusic2 ();
		this.songPaused = true;
		this.vocalsPaused = true;
	}

	/// <summary>
	/// The vocal track is muted rather than stopped, so it stays in sync. SingNextPart turns it
	/// back up on a kick-drum beat once canSing is true again.
	/// </summary>
	private void KillVocals() {
		this.canSing = false;
		this.canMouthSing = false;
		this.mouthSingFrameIndex = 0;
		this.shouldMouthAnimateNow = false;
		if (this.songON) {
			FSoundManager.Music2Volume = 0f;
		}
	}

    public override void EnemyHit() {
        // hitTally stops counting at 1,000,000.
        if (hitTally < 1000000) {
            hitTally++;
        }
        KillVocals();
        RunHitParticles();
        if (hairOn && hairHigherZ.alpha > 0f) {
            hairHigherZ.alpha = 0f;
        }
        eyesActive = false;
        pupilShiftCounter = 1;
        delay = true;
        updateMovementActive = false;
        int scoreLine;
        float moonY = y;
        int i = 9;
        while (scoringLines[i] > moonY && i > 0) {
            i--;
        }
        scoreLine = i + 1;
        if(scoreLine < 1) {
            scoreLine = 1;
        }
        if (scoreLine > 10) {
            scoreLine = 10;
        }
        sharedGamePlay.UpdateScore(scoreLine);
        enemyVel.x = 0f;
        enemyVel.y = 0f;
        MoonBounce(18f);
        MoonSquish(0.2f, 1.1f, 0.9f, 1f);
        if (costumeType == GamePlay.costumeTypes.daisy) {
            int petalCount = petalArray.Count;
            // A daisy with no petals left returns here, so none of the sound, anger or spawn steps
            // below run.
            if(petalCount < 1) {
                return;
            }
            for(int j = 0; j < petalCount; j++) {
                FSprite petal = petalArray[j];
                Go.to(petal, 0.1f, new GoTweenConfig().fRotation(petal.rotation + petal.x * 0.5f).setIterations(2, GoLoopType.PingPong));
            }
        }
		if (reachedFinalAngerLevel == 0) {
			int soundBase;
            // The hit sound range climbs with anger: anger 10 gives base 3 (10/3.5 = 2.86,
            // truncated, plus 1), and anger of 19 or more gives 6. A random 0 to 6 is added.
            if(angerLevel < 19) {
                soundBase = (int)(this.angerLevel / 3.5f) + 1;
            }
            else {
                soundBase = 6;
            }
			int hitSound = RXRandom.Int (7) + soundBase;
			// A repeat of either of the last two sounds is shifted using the gap between them.
			// Example: last 7 and the one before 3 (gap 4); picking 3 moves it up by 2 to 5. With
			// a gap of 1, matching the older sound steps down 1 and matching the newer one steps
			// down 2, going up instead near the bottom.
			if (hitSound == this.lastHitSound || hitSound == this.lastLastHitSound) {
				int soundGap = Math.Abs (this.lastHitSound - this.lastLastHitSound);
				if (hitSound == this.lastLastHitSound) {
					if (soundGap == 1) {
						if (hitSound > 1) {
							hitSound--;
						} else {
							hitSound += 2;
						}
					} else if (soundGap == -1) {
						if (hitSound > 2) {
							hitSound -= 2;
						} else {
							hitSound++;
						}
					} else {
						hitSound += soundGap / 2;
					}
				} else if (soundGap == 1) {
					if (hitSound > 2) {
						hitSound -= 2;
					} else {
						hitSound++;
					}
				} else if (soundGap == -1) {
					if (hitSound > 1) {
						hitSound--;
					} else {
						hitSound += 2;
					}
				} else {
					hitSound += soundGap / 2;
				}
			}
			float pitch = RXRandom.Float (0.1f) + 1f;
			float volume = 0.75f;
			if (hitSound == 7) {
				volume = 0.6f;
			}
			if (!this.partyWhistleActive) {
				FSoundManager.PlayVocal ("sfx/hit" + hitSound, volume, pitch);
				this.lastLastHitSound = this.lastHitSound;
				this.lastHitSound = hitSound;
			} else if (this.countUpToAngrySpawn < 4) {
				int whistleSound = RXRandom.Int (3) + 1;
				FSoundManager.PlayVocal ("sfx/hit" + whistleSound + "W", 0.75f, pitch);
			} else {
				Futile.instance.StartDelayedCallback (this.LosePartyWhistle, 0.05f);
				FSoundManager.PlayVocal ("sfx/partyWhistleSpit", 1.2f, 0.85f);
				FSoundManager.PlayVocal ("sfx/hit7", 1.2f, 1f);
			}
			if (this.angerLevel < 22) {
				this.angerLevel++;
			}
			this.countUpToAngrySpawn++;
			// Once time is up the count is held at 4, so no further sub-enemies spawn from hits.
			if (this.sharedGamePlay.timeIsUp && this.countUpToAngrySpawn > 4) {
				this.countUpToAngrySpawn = 4;
			}
			if (this.countUpToAngrySpawn > 4) {
				this.updateSongActive = false;
				if (this.costumeType == GamePlay.costumeTypes.daisy) {
					this.LosePetals (1);
				}
				this.StopBeeWingAnim ();
				Futile.instance.StartDelayedCallback (this.SpawnAngryThing, 0.25f);
				this.HitAnim ();
			} else {
				// Each hit below the spawn count speeds the moon up by 0.25 + anger/45, capped at
				// 10; anger 9 adds 0.45.
				this.totalVelocity += 0.25f + this.angerLevel / 45f;
				if (this.totalVelocity > 10f) {
					this.totalVelocity = 10f;
				}
				Futile.instance.StartDelayedCallback (this.EndHitAnim, 0.25f);
				this.HitAnim ();
			}
			return;
		}
		// Stage 1 means the final hit has not landed yet: this hit marks the explosion, stops the
		// timer and moves to stage 2. Further hits at stage 2 only run the shared steps above.
		if (this.reachedFinalAngerLevel == 1) {
			this.sharedGamePlay.moonWillExplode = true;
			this.sharedGamePlay.Stop60SecTimer (false, false);
			this.reachedFinalAngerLevel = 2;
			this.winTally++;
			this.FinalHitAnim ();
			Futile.instance.StartDelayedCallback (this.EndFinalhitAnim, 0.35f);
		}
	}

	public void SpawnAngryThing() {
		this.PauseSong ();
		this.hitAnimActive = false;
		this.StopOuchAnim ();
		this.ResetBrowHolderAndLids ();
		// The spawn point sits above the moon on the side whose crater animation plays.
		if (this.spawnSide == 1) {
			this.spawnPoint.x = this.myRadius * -0.54f;
			this.spawnPoint.y = this.y + this.myRadius * 0.77f;
		} else {
			this.spawnPoint.x = this.myRadius * 0.56f;
			this.spawnPoint.y = this.y + this.myRadius * 0.75f;
		}
		this.SpawnAnimOnSide (this.spawnSide);
		// The anger sound is anger/5 clamped to 1 to 4, plus 0 to 3; anger 15 gives 3 to 6. Volume
		// and pitch rise by anger × 0.01, so anger 15 plays at 0.9 volume and 0.98 + 0.15 pitch.
		int angerSound = (int)(this.angerLevel * 0.2);
		if (angerSound > 4) {
			angerSound = 4;
		}
		if (angerSound < 1) {
			angerSound = 1;
		}
		angerSound = RXRandom.Int (4) + angerSound;
		float angerBoost = this.angerLevel * 0.01f;
		FSoundManager.PlayVocal ("sfx/sanger" + angerSound, 0.75f + angerBoost, 0.98f + angerBoost);
		// The most recently stored red enemy in EnemyGraveyard is reused before a new one is
		// created.
		if (EnemyGraveyard.Count > 0) {
			int index = EnemyGraveyard.Count - 1;
			EnemyRed enemyRed = EnemyGraveyard [index];
			this.lastSubEnemy = enemyRed.ResurrectRedGuy ();
			EnemyGraveyard.RemoveAt (index);
		} else {
			this.lastSubEnemy = new EnemyRed ();
		}
		this.angerLevel -= 3;
		this.totalVelocity -= 0.85f + this.angerLevel / 40f;
		this.countUpToAngrySpawn = 0;
		this.currentTempo = (this.nextSongPartStart - this.prevSongPartStart) / 32f;
		// With prevSongLevel cleared, CalcSongLevel's same-level bump does not fire for any level
		// of 1 or more, and the next part change will move playback.
		this.prevSongLevel = 0;
		this.CalcSongLevel ();
		float newTempo = (this.songPartTimes [this.songLevel] - this.songPartTimes [this.songLevel - 1]) / 32f;
		// tempoAdjust is one eighth of the change in beat length. Going from an 8 s part (0.25) to
		// a 6.4 s part (0.2) gives -0.00625.
		this.tempoAdjust = (newTempo - this.currentTempo) * 0.125f;
		this.RewindSong ();
	}
}
