/*
 * Drives the moon enemy's short reactions: the spawn shake and its interruption by a hit, the
 * random hit face, costume pieces knocked off as falling objects, a rewind drum pattern, restoring
 * music after a pause, and pupil tracking. The spawn path starts in SpawnAnimOnSide, which stores
 * the side in isSpawnAnimRunning and sets spawnAnimActive. From there the face chain either ends
 * in EndSpawnAnim, or StopSpawnAnim destroys the shake tweens, calls HitAnim while
 * isSpawnAnimRunning is still set, and leaves EndInterruptedSpawnAnim to clear it 0.7 s later.
 * HitAnim tags its face tweens with expressionTweenID so StopFacialAnimation can cancel them
 * before the next face. UpdateEyes reads lookingAtPoint and pupilShiftCounter, which LookAtPoint
 * and FinishLookingAtPoint set.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
	/// <summary>
	/// Starts a spawn animation for side whichSide, stored as whichSide + 1 so that zero can mean
	/// idle. The face shakes inside the moon while the whole moon sways, the 60-second timer is
	/// stopped, and some costumes add their own motion. Either the face chain finishes and
	/// EndSpawnAnim clears the state, or StopSpawnAnim cuts it short.
	/// </summary>
	private void SpawnAnimOnSide(int whichSide)
	{
		this.isSpawnAnimRunning = whichSide + 1;
		this.NewExpression(9, false, true);
		float stepTime = 0.1f;
		// Shake distance grows with anger: at angerLevel 1 the bracket is 1, so a radius of 100
		// gives 3.5, halved below to 1.75. The body sway (swayDist) is three quarters of that, about
		// 1.31.
		float shakeDist = this.myRadius * ((7f * this.angerLevel - 7f) / 17f + 1f) * 0.035f;
		shakeDist *= 0.5f;
		float swayDist = shakeDist * 0.75f;
		float swayRightX = this.x + swayDist;
		float swayLeftX = this.x - swayDist;
		// The face holder goes to -shakeDist, then swings from side to side for 16 ping-pong legs,
		// then returns to 0.
		GoTween faceShakeStart = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(-shakeDist, false), null);
		GoTween faceShake = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(shakeDist, false).setIterations(16, GoLoopType.PingPong), null);
		GoTween faceShakeEnd = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(0f, false), null);
		// With each leg lasting stepTime, the chain runs about 2.05 s (18 legs of 0.1 s plus the
		// 0.25 s delay) before its completion handler calls EndSpawnAnim.
		GoTweenChain faceShakeChain = new GoTweenChain().append(faceShakeStart).append(faceShake).append(faceShakeEnd).appendDelay(0.25f);
		faceShakeChain.setOnCompleteHandler(delegate(AbstractGoTween c)
		{
			this.EndSpawnAnim();
		});
		faceShakeChain.id = this.expressionTweenID;
		faceShakeChain.autoRemoveOnComplete = true;
		// The id that stays on the chain is angryShakeAnim. StopSpawnAnim looks tweens up by that
		// id to destroy this chain and the sway chain together.
		faceShakeChain.id = (int)EnemyMoon.tweenAnims.angryShakeAnim;
		faceShakeChain.play();
		// The moon itself sways between this.x minus swayDist and this.x plus swayDist, in step
		// with the face shake but with no completion handler. swayEnd returns it to the x it had
		// when the animation began.
		GoTween swayStart = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(swayLeftX, false), null);
		GoTween sway = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(swayRightX, false).setIterations(16, GoLoopType.PingPong), null);
		GoTween swayEnd = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(this.x, false), null);
		GoTweenChain swayChain = new GoTweenChain().append(swayStart).append(sway).append(swayEnd);
		swayChain.autoRemoveOnComplete = true;
		swayChain.id = (int)EnemyMoon.tweenAnims.angryShakeAnim;
		swayChain.play();
		// spawnAnimActive marks the window in which StopSpawnAnim may still interrupt, and
		// spawnAnimTimer restarts from zero.
		this.spawnAnimTimer = 0f;
		this.spawnAnimActive = true;
		// The hat tilts 0.75 s in only when it is both shown and worn.
		if (this.hatHolder.isVisible && this.hatOn)
		{
			Futile.instance.StartDelayedCallback(this.TiltHat, 0.75f);
		}
		this.sharedGamePlay.Stop60SecTimer(true, true);
		// The Saturn hoop swing grows with anger: at angerLevel 10, hulaHoopDist is 5.5,
		// hulaHoopMaxDist is 8 and hulaHoopAngleReduction is 0.69. hulaHoopMaxDist is taken before
		// the cap below, so at angerLevel 40 the distance is clamped from 22 to 16 while the
		// maximum stays 24.5.
		if (this.costumeType == GamePlay.costumeTypes.saturn)
		{
			this.hulaHoopDist = this.angerLevel * 0.55f;
			this.hulaHoopMaxDist = this.hulaHoopDist + 2.5f;
			if (this.hulaHoopDist > 16f)
			{
				this.hulaHoopDist = 16f;
			}
			this.hulaHoopCoolDown = false;
			this.hulaHoopAngleReduction = this.angerLevel * 0.024f + 0.45f;
			this.HulaHoop();
		}
		else if (this.costumeType == GamePlay.costumeTypes.wiggy)
		{
			// The other costumes reuse stepTime and shakeDist. The octopus wiggles at half the
			// pace with three times the swing over 4 wiggles, and the bee at full pace with six
			// times the swing over 8. Any other costume gets no extra motion here.
			this.WigShake(stepTime, shakeDist, 8);
		}
		else if (this.costumeType == GamePlay.costumeTypes.octopus)
		{
			this.LegWiggle(stepTime * 2f, shakeDist * 3f, 4);
		}
		else if (this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.LegWiggle(stepTime, shakeDist * 6f, 8);
		}
	}

	/// <summary>
	/// Interrupts a running spawn animation with a hit reaction.
	/// </summary>
	public void StopSpawnAnim()
	{
		// Does nothing unless a spawn animation is running and not yet stopped; spawnAnimActive is
		// cleared below while isSpawnAnimRunning stays set for the hit reaction, so a second call
		// in that time is harmless.
		if (this.isSpawnAnimRunning != 0 && this.spawnAnimActive)
		{
			this.spawnAnimActive = false;
			// isSpawnAnimRunning 2 came from whichSide 1 and resets the left crater to its first
			// frame. Any other running value resets the right crater.
			if (this.isSpawnAnimRunning == 2)
			{
				this.leftSpawnCrater.element = this.spawnAnim[0];
			}
			else
			{
				this.rightSpawnCrater.element = this.spawnAnim[0];
			}
			this.mouth.element = this.mouthSpriteFrames[7];
			// Destroys both chains that SpawnAnimOnSide tagged angryShakeAnim. The face holder is
			// then eased back to the origin.
			List<AbstractGoTween> shakeTweens = Go.tweensWithId((int)EnemyMoon.tweenAnims.angryShakeAnim);
			if (shakeTweens != null)
			{
				int count = shakeTweens.Count;
				for (int i = 0; i < count; i++)
				{
					shakeTweens[i].destroy();
				}
			}
			Go.to(this.faceHolder, 0.1f, this.moveToZeroZero);
			// HitAnim runs while isSpawnAnimRunning is still non-zero, so it takes its shocked
			// branch: a shocked vocal, a squish, and KnockOffHat with wasZapped true.
			this.HitAnim();
			this.TintMoon(Color.white, 0.2f);
			// EndInterruptedSpawnAnim clears the spawn and hit flags 0.7 s later. Until then,
			// spawnAnimActive is false and the guard above ignores further calls.
			Futile.instance.StartDelayedCallback(this.EndInterruptedSpawnAnim, 0.7f);
			if (this.costumeType == GamePlay.costumeTypes.daisy)
			{
				this.LosePetals(3);
			}
		}
	}

	/// <summary>
	/// Ends an interrupted spawn. It resets the flags that StopSpawnAnim and HitAnim left set,
	/// restores expression 9 and sets delayActive.
	/// </summary>
	private void EndInterruptedSpawnAnim()
	{
		this.isSpawnAnimRunning = 0;
		this.hitAnimActive = false;
		this.ouchAnimActive = false;
		this.NewExpression(9, false, false);
		this.delayActive = true;
	}

	/// <summary>
	/// Clears the spawn state, returns the face to expression 9 and mouth frame 7, allows singing
	/// again, and reveals lastSubEnemy with a pop sound.
	/// </summary>
	private void ShowSubEnemy()
	{
		this.isSpawnAnimRunning = 0;
		this.NewExpression(9, false, false);
		this.mouth.element = this.mouthSpriteFrames[7];
		this.canSing = true;
		this.lastSubEnemy.RevealSubEnemy();
		FSoundManager.PlaySound("sfx/pop", 0.5f, 1.1f);
	}

	/// <summary>
	/// Completion handler of the face shake chain; this is the normal, uninterrupted end of a spawn
	/// animation.
	/// </summary>
	private void EndSpawnAnim()
	{
		this.isSpawnAnimRunning = 0;
		this.canChangeExpression = true;
		this.delayActive = true;
	}

	/// <summary>
	/// Wiggles six auxiliary sprites, three on the left and three on the right, about their stored
	/// base rotations: the left ones by +wiggleDist and the right ones by -wiggleDist. Each row
	/// starts later than the one before it: row 1 at once, row 2 after half a step, row 3 after a
	/// full step. The bee wing animation is also switched on for 0.25 s at a random moment.
	/// </summary>
	private void LegWiggle(float aSpeed, float wiggleDist, int numOfWiggles)
	{
		float setDelay = aSpeed * 0.5f;
		// Doubled because each ping-pong iteration is a single leg, out or back, and an even count
		// ends each sprite where it started. For the bee call (0.1, 8) that is 16 legs, or 1.6 s
		// per sprite.
		numOfWiggles *= 2;
		// The wing animation starts at a random time between 0.3 and 0.8 s.
		float delayTime = RXRandom.Float(0.5f) + 0.3f;
		Futile.instance.StartDelayedCallback(this.StartBeeWingAnim, delayTime);
		Futile.instance.StartDelayedCallback(this.StopBeeWingAnim, delayTime + 0.25f);
		Go.to(this.auxSpr1L, aSpeed, new GoTweenConfig().fRotation(this.auxSpr1LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr2L, aSpeed, new GoTweenConfig().setDelay(setDelay).fRotation(this.auxSpr2LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr3L, aSpeed, new GoTweenConfig().setDelay(aSpeed).fRotation(this.auxSpr3LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr1R, aSpeed, new GoTweenConfig().fRotation(this.auxSpr1RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr2R, aSpeed, new GoTweenConfig().setDelay(setDelay).fRotation(this.auxSpr2RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr3R, aSpeed, new GoTweenConfig().setDelay(aSpeed).fRotation(this.auxSpr3RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
	}

	/// <summary>
	/// Plays an eight-beat rewind pattern by rescheduling itself. Counter values 0 to 7 each play
	/// one beat, alternating kick drum on even values and ride hat on odd ones. The call that finds
	/// the counter at 8 resets it and resumes the song.
	/// </summary>
	private void RewindSong()
	{
		if (this.rewindSongCounter > 7)
		{
			this.rewindSongCounter = 0;
			this.ResumeSong();
		}
		else
		{
			// The beat action runs even when songON is false; only the sound is skipped.
			if (this.rewindSongCounter % 2 == 0)
			{
				if (this.songON)
				{
					FSoundManager.PlayMusicSound("music/kickDrum", 1f);
				}
				this.singleBeatTiming = this.currentTempo;
				this.BeatActionWithType(EnemyMoon.beatTypes.kickDrumRW);
			}
			else
			{
				if (this.songON)
				{
					FSoundManager.PlayMusicSound("music/rideHat", 1f);
				}
				this.singleBeatTiming = this.currentTempo;
				this.BeatActionWithType(EnemyMoon.beatTypes.hatRW);
			}
			// The gap grows by tempoAdjust each beat before it is used: with currentTempo 0.3 and
			// tempoAdjust 0.05, the first wait is 0.35 s and the eighth is 0.7 s. currentTempo
			// keeps its grown value when the pattern ends.
			this.currentTempo += this.tempoAdjust;
			Futile.instance.StartDelayedCallback(this.RewindSong, this.currentTempo);
			this.rewindSongCounter++;
		}
	}

	/// <summary>
	/// Restores music after the game is unpaused.
	/// </summary>
	public void ResumeMusicAfterGamePause()
	{
		// Each track is unpaused only if its own pause flag (songPaused or vocalsPaused) is clear.
		if (!this.songPaused)
		{
			FSoundManager.UnPauseMusic1();
		}
		if (!this.vocalsPaused)
		{
			FSoundManager.UnPauseMusic2();
		}
		if (this.songON)
		{
			// songLevel is a percentage taken off full volume, so songLevel 30 gives 0.7.
			this.musicVol = 1f - this.songLevel * 0.01f;
			FSoundManager.Music1Volume = this.musicVol;
			// When the second track is not playing, it is started and jumped to the first track's
			// position so the two stay in sync. partyWhistleActive chooses between the vocals
			// track and the party whistle version.
			if (!FSoundManager.IsMusic2Playing)
			{
				if (!this.partyWhistleActive)
				{
					FSoundManager.PlayMusic2("music/vocalsTrack", 0f, false, true);
				}
				else
				{
					FSoundManager.PlayMusic2("music/partyWhistleSong", 0f, false, true);
				}
				FSoundManager.Music2PosInSeconds = FSoundManager.Music1PosInSeconds;
				this.canMouthSing = false;
			}
		}
		else
		{
			// With the song off, the first track is muted rather than stopped, while the second
			// track is stopped.
			FSoundManager.Music1Volume = 0f;
			FSoundManager.StopMusic2();
		}
	}

	private void EndExpressionChange()
	{
		this.changingExpression = false;
	}

	private void EndAngerExpression()
	{
		this.canChangeExpression = true;
	}

	/// <summary>
	/// Cancels every tween tagged with expressionTweenID, the id that HitAnim gives all its face
	/// tweens, so a new expression does not fight an old one that is still running. The list is
	/// walked from its end.
	/// </summary>
	public void StopFacialAnimation()
	{
		this.changingExpression = false;
		List<AbstractGoTween> expressionTweens = Go.tweensWithId(this.expressionTweenID);
		if (expressionTweens != null)
		{
			int count = expressionTweens.Count - 1;
			for (int i = count; i >= 0; i--)
			{
				expressionTweens[i].destroy();
			}
		}
	}

	/// <summary>
	/// Cactus costumes only: hides the hat and throws the flower centre and five petals as separate
	/// falling pieces, starting from where the flower sits on the tilted hat.
	/// </summary>
	private void LoseCactusFlower()
	{
		if (this.costumeType != GamePlay.costumeTypes.cactus)
		{
			return;
		}
		// Degrees to radians, negated to match the sprite's rotation direction.
		float hatAngle = this.hatHolder.rotation * -Mathf.Deg2Rad;
		float sinAngle = Mathf.Sin(hatAngle);
		float cosAngle = Mathf.Cos(hatAngle);
		// Rotates the hat child's vertical offset by the hat angle. With hatHolderChild.y at 50
		// and a hat rotation of 90, sin is -1 and cos is 0, so the flower starts 50 to the right
		// of the moon's centre.
		Vector2 flowerPos = new Vector2(-this.hatHolderChild.y * sinAngle + this.x, this.hatHolderChild.y * cosAngle + this.y);
		float flowerSpeedX;
		// The centre's speed is +2 for spawnSide 1 and -2 otherwise, halved in the call below.
		if (this.spawnSide == 1)
		{
			flowerSpeedX = 2f;
		}
		else
		{
			flowerSpeedX = -2f;
		}
		float petalSpeedX = 3f;
		float gameObjectSpriteRotation = this.moonHat.rotation + this.hatHolder.rotation;
		this.hatHolder.isVisible = false;
		this.sharedGamePlay.LoseHat(flowerPos, flowerSpeedX * 0.5f, RXRandom.Float(6f) + 12f, gameObjectSpriteRotation, this.moonHat.GetAnchor(), 1f, 1f, "cactusFlowerCenter", 15f, 0.4f, 0f, false, -20f, Futile.white, false, false);
		// Each petal starts at the flower position plus its auxiliary sprite's local position.
		// Left petals fly left and right petals fly right, while the third left petal drifts
		// slightly right at 0.3.
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr1L.GetPosition(), -petalSpeedX, RXRandom.Float() + 4f, gameObjectSpriteRotation, this.auxSpr1L.GetAnchor(), 1f, 1f, "cactusPetal1", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr1R.GetPosition(), petalSpeedX, RXRandom.Float() + 4f, gameObjectSpriteRotation, this.auxSpr1R.GetAnchor(), 1f, 1f, "cactusPetal1", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, true);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr2L.GetPosition(), -petalSpeedX * 0.5f, RXRandom.Float(2f) + 7f, gameObjectSpriteRotation, this.auxSpr2L.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr2R.GetPosition(), petalSpeedX * 0.5f, RXRandom.Float(2f) + 7f, gameObjectSpriteRotation, this.auxSpr2R.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, true);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr3L.GetPosition(), petalSpeedX * 0.1f, RXRandom.Float(3f) + 8f, gameObjectSpriteRotation, this.auxSpr3L.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
	}

	/// <summary>
	/// Daisy costumes only: removes up to numToLose random petals from petalArray, hides them and
	/// throws a falling copy of each. The loop stops early once the array is empty.
	/// </summary>
	private void LosePetals(int numToLose)
	{
		if (this.costumeType != GamePlay.costumeTypes.daisy)
		{
			return;
		}
		bool dropAll = false;
		// A negative count means every remaining petal. In that mode petalVisibilities is left
		// unchanged and the throws are stronger.
		if (numToLose < 0)
		{
			numToLose = this.petalArray.Count;
			dropAll = true;
		}
		int petalsLeft = this.petalArray.Count;
		for (int i = 0; i < numToLose; i++)
		{
			if (petalsLeft > 0)
			{
				// Picks a random remaining petal; petalsLeft tracks the shrinking list so the index stays
				// in range.
				int index = RXRandom.Int(petalsLeft);
				FSprite petal = this.petalArray[index];
				if (!dropAll)
				{
					this.petalVisibilities[petal.tag] = false;
				}
				this.petalArray.RemoveAt(index);
				petalsLeft--;
				petal.isVisible = false;
				float throwHeight = 0f;
				// Only petals above the centre get lift, unless all petals are dropped: a petal at
				// y 30 gets 6, while one at y -30 gets 0, or -6 when dropping all.
				if (petal.y > 0f || dropAll)
				{
					throwHeight = petal.y * 0.2f;
				}
				// Horizontal speed follows the petal's side, so petals fly outward: x 40 gives 2,
				// or 5 plus up to 0.5 when dropping all.
				float throwSpeed = petal.x * 0.05f;
				if (dropAll)
				{
					throwSpeed = throwSpeed * 2.5f + RXRandom.Float(0.5f);
					throwHeight = throwHeight * 1.1f + RXRandom.Float(0.2f);
				}
				Vector2 petalPos = new Vector2(petal.x + this.x, petal.y + this.y);
				this.sharedGamePlay.LoseHat(petalPos, throwSpeed, throwHeight, petal.rotation, petal.GetAnchor(), petal.scaleX, petal.scaleY, "petal", RXRandom.Int(5) + 1, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -2f, petal.color, false, false);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Throws one costume piece off the moon as a falling object, in priority order: the worn hat,
	/// then glasses, then onion sprouts, then the Saturn rings. wasZapped, combined with spawnSide,
	/// sets the throw direction.
	/// </summary>
	private void KnockOffHat(bool wasZapped)
	{
		if (this.hatHolder.isVisible)
		{
			// A hat that is shown but not worn ends the call at once, so nothing else is lost
			// either.
			if (!this.hatOn)
			{
				return;
			}
			// Cactus flowers have their own break-apart routine.
			if (this.costumeType == GamePlay.costumeTypes.cactus)
			{
				this.LoseCactusFlower();
				return;
			}
			float hatAngle = this.hatHolder.rotation * -Mathf.Deg2Rad;
			float sinAngle = Mathf.Sin(hatAngle);
			float cosAngle = Mathf.Cos(hatAngle);
			Vector2 hatPos = new Vector2(-this.hatHolderChild.y * sinAngle + this.x, this.hatHolderChild.y * cosAngle + this.y);
			// Speed comes from how far the hat is tilted in either direction: 15 or -15 degrees
			// both give 3, which becomes -3 when zapped with spawnSide 0.
			float hatSpeedX = Mathf.Abs(this.hatHolder.rotation * 0.2f);
			if (wasZapped && this.spawnSide == 0)
			{
				hatSpeedX *= -1f;
			}
			string hatSpriteName;
			switch (this.costumeType)
			{
			case GamePlay.costumeTypes.villain:
				hatSpriteName = "vHat";
				break;
			case GamePlay.costumeTypes.king:
				hatSpriteName = "kingCrown";
				break;
			case GamePlay.costumeTypes.hilda:
				hatSpriteName = "hildaHat";
				break;
			case GamePlay.costumeTypes.pirate:
				hatSpriteName = "pirateHat";
				break;
			case GamePlay.costumeTypes.octopus:
				hatSpriteName = "sailorHat";
				break;
			case GamePlay.costumeTypes.partyMoon:
			{
				hatSpriteName = "partyHat";
				float tinselSpeedX = 3f;
				float gameObjectSpriteRotation = this.moonHat.rotation + this.hatHolder.rotation;
				this.sharedGamePlay.LoseHat(hatPos + this.auxSpr2L.GetPosition(), -tinselSpeedX, RXRandom.Float(2f) + 6f, gameObjectSpriteRotation + this.auxSpr2L.rotation, this.auxSpr2L.GetAnchor(), 1f, 1f, "tinsel3", RXRandom.Float(5f) + 5f, 0.25f, RXRandom.Float(0.2f) + 0.02f, true, -3f, Futile.white, false, false);
				this.sharedGamePlay.LoseHat(hatPos + this.auxSpr2R.GetPosition(), tinselSpeedX, RXRandom.Float(2f) + 6f, gameObjectSpriteRotation + this.auxSpr2R.rotation, this.auxSpr2R.GetAnchor(), 1f, 1f, "tinsel1", RXRandom.Float(5f) + 5f, 0.25f, RXRandom.Float(0.2f) + 0.02f, true, -3f, Futile.white, false, false);
				this.sharedGamePlay.LoseHat(hatPos + this.auxSpr3L.GetPosition(), -tinselSpeedX * 0.5f, RXRandom.Float(3f) + 9f, gameObjectSpriteRotation + this.auxSpr3L.rotation, this.auxSpr3L.GetAnchor(), 1f, 1f, "tinsel4", RXRandom.Float(5f) + 5f, 0.25f, RXRandom.Float(0.2f) + 0.02f, true, -3f, Futile.white, false, false);
				this.sharedGamePlay.LoseHat(hatPos + this.auxSpr3R.GetPosition(), tinselSpeedX * 0.5f, RXRandom.Float(3f) + 9f, gameObjectSpriteRotation + this.auxSpr3R.rotation, this.auxSpr3R.GetAnchor(), 1f, 1f, "tinsel2", RXRandom.Float(5f) + 5f, 0.25f, RXRandom.Float(0.2f) + 0.02f, true, -3f, Futile.white, false, false);
				break;
			}
			// Costumes without a listed hat sprite lose nothing, not even their glasses.
			default:
				return;
			}
			this.sharedGamePlay.LoseHat(hatPos, hatSpeedX, 24f + RXRandom.Float(8f), this.moonHat.rotation + this.hatHolder.rotation, this.moonHat.GetAnchor(), this.moonHat.scaleX, this.moonHat.scaleY, hatSpriteName, 20f, -1f, 0f, false, -80f, Futile.white, true, false);
			this.hatHolder.isVisible = false;
			// Normally one hat per hit is all that is lost. Only once playerWinStarted is set does
			// the call go on to throw the glasses as well.
			if (!this.sharedGamePlay.playerWinStarted)
			{
				return;
			}
		}
		// Glasses, sprouts and rings are exclusive: only the first matching branch of this chain
		// runs.
		if (this.glassesHolder.isVisible)
		{
			Vector2 glassesPos = new Vector2(this.glasses.x + this.x, this.glasses.y + this.y);
			float speedX;
			// Zapped glasses fly at 4 toward the positive side unless spawnSide is 0. Otherwise
			// they get a random speed from -2 up to 2.
			if (wasZapped)
			{
				if (this.spawnSide != 0)
				{
					speedX = 4f;
				}
				else
				{
					speedX = -4f;
				}
			}
			else
			{
				speedX = RXRandom.Float(4f) - 2f;
			}
			string glassesSpriteName;
			switch (this.costumeType)
			{
			case GamePlay.costumeTypes.cool:
				glassesSpriteName = "coolGlassesGood";
				break;
			case GamePlay.costumeTypes.pirate:
				glassesSpriteName = "eyepatch";
				break;
			case GamePlay.costumeTypes.partyMoon:
				glassesSpriteName = "partyGlasses";
				break;
			// Other costumes keep their glasses, and the sprites stay shown.
			default:
				return;
			}
			this.sharedGamePlay.LoseHat(glassesPos, speedX, 22f + RXRandom.Float(8f), this.glasses.rotation, this.glasses.GetAnchor(), this.glasses.scaleX, this.glasses.scaleY, glassesSpriteName, 25f, -1f, 0f, false, -80f, Futile.white, false, false);
			this.glasses.isVisible = false;
			this.glassesHolder.isVisible = false;
			this.glassesLArm.isVisible = false;
			this.glassesRArm.isVisible = false;
			// The glasses, both arms and the holder are hidden, and the glasses stop updating
			// while their copy falls.
			this.updateGlassesActive = false;
		}
		else if (this.costumeType == GamePlay.costumeTypes.onion && this.sproutCenter.isVisible)
		{
			// Each sprout is thrown from its top edge, which is its y plus its scaled texture
			// height. The centre sprout drifts by spawnSide at ±2, the left one at -4, and the
			// right one at +4 through the negated sproutSpeedX.
			Vector2 sproutPos = new Vector2(this.sproutCenter.x + this.x, this.sproutCenter.y + this.y + this.sproutCenter.textureRect.height * this.sproutCenter.scaleY);
			float sproutSpeedX;
			if (this.spawnSide != 0)
			{
				sproutSpeedX = 2f;
			}
			else
			{
				sproutSpeedX = -2f;
			}
			this.sharedGamePlay.LoseHat(sproutPos, sproutSpeedX, 20f, this.sproutCenter.rotation, new Vector2(0.5f, 0.5f), this.sproutCenter.scaleX, this.sproutCenter.scaleY, "sproutCenter", 5f, 0.8f, 0f, false, -60f, Futile.white, false, false);
			this.sproutCenter.isVisible = false;
			sproutSpeedX = -4f;
			sproutPos.x = this.sproutLeft.x + this.x;
			sproutPos.y = this.sproutLeft.y + this.y + this.sproutLeft.textureRect.height * this.sproutLeft.scaleY;
			this.sharedGamePlay.LoseHat(sproutPos, sproutSpeedX, 17f, this.sproutLeft.rotation, new Vector2(0.5f, 0.5f), this.sproutLeft.scaleX, this.sproutLeft.scaleY, "sproutLeft", 9f, 0.8f, 0f, false, -60f, Futile.white, false, false);
			this.sproutLeft.isVisible = false;
			sproutPos.x = this.sproutRight.x + this.x;
			sproutPos.y = this.sproutRight.y + this.y + this.sproutRight.textureRect.height * this.sproutRight.scaleY;
			this.sharedGamePlay.LoseHat(sproutPos, -sproutSpeedX, 15f, this.sproutRight.rotation, new Vector2(0.5f, 0.5f), this.sproutRight.scaleX, this.sproutRight.scaleY, "sproutRight", 11f, 0.8f, 0f, false, -60f, Futile.white, false, false);
			this.sproutRight.isVisible = false;
		}
		else if (this.costumeType == GamePlay.costumeTypes.saturn && this.planetRingFront.isVisible)
		{
			// Both ring halves share one random speed from -4 up to 4 and start at the moon's
			// position. The back half takes the back ring's anchor but the front ring's rotation
			// and vertical scale.
			float ringSpeedX = RXRandom.Float(8f) - 4f;
			this.sharedGamePlay.LoseHat(this.GetPosition(), ringSpeedX, 22f, this.planetRingFront.rotation, this.planetRingFront.GetAnchor(), 1f, this.planetRingFront.scaleY, "saturnRingsA", 12f, 0.9f, 0f, false, -80f, Futile.white, false, false);
			this.sharedGamePlay.LoseHat(this.GetPosition(), ringSpeedX, 22f, this.planetRingFront.rotation, this.planetRingBack.GetAnchor(), 1f, this.planetRingFront.scaleY, "saturnRingsB", 12f, 0.9f, 0f, false, -80f, Futile.white, false, false);
			this.planetRingFront.isVisible = false;
			this.planetRingBack.isVisible = false;
		}
	}

	/// <summary>
	/// Builds a random startled face and tweens every feature to it in 0.05 s, tagging all tweens
	/// with expressionTweenID so StopFacialAnimation can cancel them. Positions are first picked as
	/// fractions of the radius, with 1 meaning the centre line, and then turned into offsets from
	/// the centre. During a spawn animation it also plays a shocked vocal, squishes the moon and
	/// knocks off the hat.
	/// </summary>
	public void HitAnim()
	{
		bool isAlienMoon = false;
		if (this.costumeType == GamePlay.costumeTypes.alien)
		{
			isAlienMoon = true;
		}
		// Expression changes are blocked and running expression tweens are cleared before the new
		// ones are made.
		this.canChangeExpression = false;
		this.StopFacialAnimation();
		this.hitAnimActive = true;
		// Restarts the mouth's sing animation from its first frame, using animation type 1 for the
		// ouch reaction.
		this.mouthSingFrameID = 0;
		this.mouthSingFrameIndex = 0;
		this.shouldMouthAnimateNow = true;
		this.currentSingAnimType = 1;
		this.ouchAnimActive = true;
		if (this.coolhairs.container != null)
		{
			this.coolhairs.MessHair();
		}
		float tweenTime = 0.05f;
		float browFadeTime = 0.025f;
		// Eye scale is 0.6 to 1 and eye spread is 0.25 to 0.7 of the radius, so at radius 100 and
		// spread 0.5 the eyes sit at x -50 and 50. The heights, 0.7 to 1.6, are still fractions at
		// this point.
		float leftEyeScale = RXRandom.Range(0.6f, 1f);
		float rightEyeScale = RXRandom.Range(0.6f, 1f);
		float eyeSpread = RXRandom.Range(0.25f, 0.7f);
		float pupilShift = eyeSpread;
		float rightEyeX = this.myRadius * eyeSpread;
		float leftEyeX = this.myRadius * -eyeSpread;
		float leftEyeY = RXRandom.Range(0.7f, 1.6f);
		float rightEyeY = RXRandom.Range(0.7f, 1.6f);
		if (this.glassesOn && this.glassesAreSingle)
		{
			// With single-lens glasses, a high left eye on a wide face lowers eyeSpread: leftEyeY
			// 1.5 and spread 0.6 give 0.3. The eye x values are already fixed, so this only
			// tightens the height check below.
			if (leftEyeY > 1.2f && eyeSpread > 0.5f)
			{
				eyeSpread -= leftEyeY - 1.2f;
			}
		}
		// Keeps the two eye heights within eyeSpread of each other by averaging; for 1.6 and 0.8 with
		// eyeSpread 0.5, rightEyeY becomes 1.2.
		if (leftEyeY - rightEyeY > eyeSpread)
		{
			rightEyeY = (leftEyeY + rightEyeY) * 0.5f;
		}
		else if (rightEyeY - leftEyeY > eyeSpread)
		{
			rightEyeY = (rightEyeY + leftEyeY) * 0.5f;
		}
		// If averaging left the eyes too far apart, the left eye takes the right eye's height. For
		// example, 1.6 and 0.7 with spread 0.25 average to 1.15 but are still 0.45 apart, so both
		// end at 1.15.
		if (leftEyeY - rightEyeY > eyeSpread || rightEyeY - leftEyeY > eyeSpread)
		{
			leftEyeY = rightEyeY;
		}
		float pupilScale = RXRandom.Range(0.2f, 0.6f);
		// During a spawn animation, the shocked reaction replaces the pupil move. It stops any
		// vocal, plays a random shocked vocal numbered 1 to 3 with shockPitch from 1 to 1.1,
		// squishes the moon, and knocks off the hat as zapped.
		if (this.isSpawnAnimRunning != 0)
		{
			pupilScale += 1f;
			float shockPitch = RXRandom.Float(0.1f) + 1f;
			int shockSound = RXRandom.Int(3) + 1;
			FSoundManager.StopVocal();
			FSoundManager.PlayVocal("sfx/shocked" + shockSound, 1f, shockPitch);
			this.MoonSquish(0.25f, 1.2f, 0.8f, 1f);
			this.KnockOffHat(true);
		}
		else if (pupilScale < 0.1f)
		{
			pupilScale += 1f;
		}
		// Pupils are moved only when no spawn animation is running.
		if (this.isSpawnAnimRunning == 0)
		{
			if (pupilScale < 0.1f)
			{
				pupilScale += 1f;
			}
			// Larger pupils sit nearer the centre: pupilScale 0.4 takes 0.05 off the horizontal shift.
			pupilShift -= pupilScale * 0.125f;
			float leftPupilX;
			float leftPupilY;
			float rightPupilX;
			float rightPupilY;
			// Both pupils take the same x, so they look the same way, left or right at random. The
			// y value mirrors with the chosen side: eyeRadius 20 and leftEyeY 1.3 give a left
			// pupil y of 6 in the first case and -6 in the second.
			if (RXRandom.Bool())
			{
				leftPupilX = this.eyeRadius * -pupilShift;
				leftPupilY = this.eyeRadius * leftEyeY - this.eyeRadius;
				rightPupilX = leftPupilX;
				rightPupilY = this.eyeRadius * rightEyeY - this.eyeRadius;
			}
			else
			{
				leftPupilX = this.eyeRadius * pupilShift;
				leftPupilY = this.eyeRadius * (1f - leftEyeY);
				rightPupilX = leftPupilX;
				rightPupilY = this.eyeRadius * (1f - rightEyeY);
			}
			Go.to(this.leftPupil, tweenTime, new GoTweenConfig().fScale(pupilScale, false).fPositionX(leftPupilX, false).fPositionY(leftPupilY, false).setId(this.expressionTweenID));
			Go.to(this.rightPupil, tweenTime, new GoTweenConfig().fScale(pupilScale, false).fPositionX(rightPupilX, false).fPositionY(rightPupilY, false).setId(this.expressionTweenID));
		}
		// The heights become offsets from the centre: at radius 100, 1.3 is 30 above and 0.8 is 20
		// below.
		leftEyeY = leftEyeY * this.myRadius - this.myRadius;
		rightEyeY = rightEyeY * this.myRadius - this.myRadius;
		float leftBrowDown = this.eyeRadius * 1.2f * leftEyeScale;
		float rightBrowDown = this.eyeRadius * 1.2f * rightEyeScale;
		// The nose sits halfway between the mean eye height and a random point. Eyes at 30 and 10
		// with a random 0.5 give (20 + -50) / 2 = -15.
		float noseY = RXRandom.Range(0.2f, 1.2f);
		noseY = ((leftEyeY + rightEyeY) * 0.5f + (this.myRadius * noseY - this.myRadius)) * 0.5f;
		// Nose x averages the two eyes after moving each one inward by its brow drop. Eyes at -50
		// and 50 with drops of 24 and 18 give (-26 + 32) / 2 = 3.
		float noseX = (leftEyeX + leftBrowDown + rightEyeX - rightBrowDown) * 0.5f;
		float eyeShadowHeight = this.leftEyeShadow.textureRect.height;
		// Brows sit 0.85 of the scaled shadow height above each eye (0.48 on the alien costume),
		// and lids sit 0.4 of it below.
		float leftBrowY = leftEyeY + eyeShadowHeight * leftEyeScale * 0.85f;
		float rightBrowY = rightEyeY + eyeShadowHeight * rightEyeScale * 0.85f;
		float leftLidY = leftEyeY - eyeShadowHeight * leftEyeScale * 0.4f;
		float rightLidY = rightEyeY - eyeShadowHeight * rightEyeScale * 0.4f;
		if (isAlienMoon)
		{
			leftBrowY = leftEyeY + eyeShadowHeight * leftEyeScale * 0.48f;
			rightBrowY = rightEyeY + eyeShadowHeight * rightEyeScale * 0.48f;
		}
		float leftLidScaleY = leftEyeScale * 0.2f;
		float leftLidScaleX = leftLidScaleY * 2f;
		float rightLidScaleY = rightEyeScale * 0.2f;
		float rightLidScaleX = rightLidScaleY * 2f;
		// The mouth's highest point reaches the nose bound if both eyes' lower limits are at or
		// above it. Otherwise it sits 3 below the lower of the two eye limits.
		float leftEyeMouthLimit = leftEyeY - leftBrowDown;
		float rightEyeMouthLimit = rightEyeY - rightBrowDown;
		float noseBound = noseY - this.noseSize.y * 1.15f;
		float mouthLimit;
		if (leftEyeMouthLimit >= noseBound && rightEyeMouthLimit >= noseBound)
		{
			mouthLimit = noseBound;
		}
		else if (leftEyeMouthLimit < rightEyeMouthLimit)
		{
			mouthLimit = leftEyeMouthLimit - 3f;
		}
		else
		{
			mouthLimit = rightEyeMouthLimit - 3f;
		}
		// Turned back into a fraction of the radius so it can bound the random pick; the alien
		// costume is capped at 0.71.
		mouthLimit = (mouthLimit + myRadius) / myRadius;
		if (isAlienMoon && mouthLimit > 0.71f)
		{
			mouthLimit = 0.71f;
		}
		// mouthY runs from 0.2 up to the limit, and mouthX then spreads by half of mouthY around
		// the centre. At radius 100, mouthY 0.6 puts the mouth 40 below centre and anywhere from
		// 30 left to 30 right.
		float mouthY = RXRandom.Range(0.2f, mouthLimit);
		float mouthX = RXRandom.Range(1f - mouthY * 0.5f, 1f + mouthY * 0.5f);
		mouthX = mouthX * this.myRadius - this.myRadius;
		mouthY = mouthY * this.myRadius - this.myRadius;
		float mouthRotation = RXRandom.Range(-12f, 12f);
		float mouthScaleX = RXRandom.Range(0.6f, 1f);
		if (this.partyWhistleActive)
		{
			mouthScaleX = 1f;
		}
		if (this.noseDivider.isVisible)
		{
			this.AnimateNoseDivider(noseX, noseY, mouthX, mouthY, tweenTime);
		}
		// Blush follows the eyes. Each blush y is halfway between its eye height less 17 and its
		// original y, and its vertical scale is the eye height as a fraction of the radius. The x
		// values are worked out in a frame shifted up by the radius and shifted back afterwards.
		if (this.blushLevel > 0f)
		{
			float leftBlushY = leftEyeY - 17f - this.lBlushOrigPos.y;
			leftBlushY *= 0.5f;
			leftBlushY += this.lBlushOrigPos.y;
			float rightBlushY = rightEyeY - 17f - this.rBlushOrigPos.y;
			rightBlushY *= 0.5f;
			rightBlushY += this.rBlushOrigPos.y;
			float leftBlushScaleY = (leftEyeY + this.myRadius) / this.myRadius;
			float rightBlushScaleY = (rightEyeY + this.myRadius) / this.myRadius;
			float leftBlushXBound;
			float rightBlushX;
			leftBlushY += this.myRadius;
			rightBlushY += this.myRadius;
			const float blushXMul = 0.8f;
			float rightBlushXBound;
			float leftBlushX;
			if (isAlienMoon)
			{
				rightBlushXBound = this.myRadius * 2f - rightBlushY;
				leftBlushXBound = leftBlushY;
			}
			else
			{
				rightBlushXBound = rightBlushY * 1.1f + this.myRadius;
				leftBlushXBound = this.myRadius - leftBlushY * 1.1f;
			}
			// The blush on the mouth's side is pushed out by mouthX and held inside its bound. The
			// other blush is placed from its shifted y times 0.8 alone.
			if (mouthX > 0f)
			{
				rightBlushX = rightBlushY * blushXMul + mouthX + this.myRadius;
				leftBlushX = this.myRadius - leftBlushY * blushXMul;
				if (rightBlushX > rightBlushXBound)
				{
					rightBlushX = rightBlushXBound;
				}
			}
			else
			{
				leftBlushX = mouthX + this.myRadius - leftBlushY * blushXMul;
				rightBlushX = this.myRadius + rightBlushY * blushXMul;
				if (leftBlushX < leftBlushXBound)
				{
					leftBlushX = leftBlushXBound;
				}
			}
			leftBlushX -= this.myRadius;
			rightBlushX -= this.myRadius;
			leftBlushY -= this.myRadius;
			rightBlushY -= this.myRadius;
			// A hit during a spawn animation fades the blush by 0.196, never below 0. blushLevel
			// is then scaled by blushStrength and stored, and the stored value is the alpha the
			// blush is tweened to.
			if (this.isSpawnAnimRunning != 0)
			{
				this.blushLevel -= 0.196f;
				if (this.blushLevel < 0f)
				{
					this.blushLevel = 0f;
				}
			}
			this.blushLevel *= this.blushStrength;
			Go.to(this.leftBlush, tweenTime, new GoTweenConfig().fPositionX(leftBlushX, false).fPositionY(leftBlushY, false).fAlpha(this.blushLevel, false).fScaleY(leftBlushScaleY, false).setId(this.expressionTweenID));
			Go.to(this.rightBlush, tweenTime, new GoTweenConfig().fPositionX(rightBlushX, false).fPositionY(rightBlushY, false).fAlpha(this.blushLevel, false).fScaleY(rightBlushScaleY, false).setId(this.expressionTweenID));
		}
		if (this.moustacheOn)
		{
			this.AnimateMoustache(noseX, noseY, mouthX, mouthY, mouthRotation, tweenTime, true);
		}
		if (this.earsOn)
		{
			this.AnimateEars(tweenTime, false, true, false);
		}
		// Eye shadow deepens with anger except on the alien costume: a base of 0.3 at angerLevel
		// 50 gives about 0.398. With a zero base, eyeShadowOpac keeps its current value.
		if (this.baseEyeShadowOpac > 0f)
		{
			if (!isAlienMoon)
			{
				this.eyeShadowOpac = this.baseEyeShadowOpac + this.angerLevel * 0.00196f;
			}
			else
			{
				this.eyeShadowOpac = this.baseEyeShadowOpac;
			}
		}
		if (this.hatOn)
		{
			this.HatBounce(tweenTime * 1.25f, 0);
		}
		Go.to(this.leftEye, tweenTime, new GoTweenConfig().fPositionX(leftEyeX, false).fPositionY(leftEyeY, false).fScale(leftEyeScale, false).setId(this.expressionTweenID));
		Go.to(this.leftEyeShadow, tweenTime, new GoTweenConfig().fAlpha(this.eyeShadowOpac, false).setId(this.expressionTweenID));
		Go.to(this.rightEye, tweenTime, new GoTweenConfig().fPositionX(rightEyeX, false).fPositionY(rightEyeY, false).fScale(rightEyeScale, false).setId(this.expressionTweenID));
		Go.to(this.rightEyeShadow, tweenTime, new GoTweenConfig().fAlpha(this.eyeShadowOpac, false).setId(this.expressionTweenID));
		Go.to(this.mouthHolder, tweenTime, new GoTweenConfig().fPositionX(mouthX, false).fPositionY(mouthY, false).fScaleX(mouthScaleX * this.mouthDefaultScale, false).fRotation(mouthRotation, false).setId(this.expressionTweenID));
		Go.to(this.nose, tweenTime, new GoTweenConfig().fPositionX(noseX, false).fPositionY(noseY, false).setId(this.expressionTweenID));
		float leftBrowScaleX;
		float leftBrowScaleY;
		float rightBrowScaleX;
		float rightBrowScaleY;
		float leftBrowX;
		float rightBrowX;
		float browRotation;
		// Other costumes get brows at 0.7 of the eye scale, placed 6 further out, tilted 25
		// degrees (the left one negative) and faded out over 0.025 s. The alien costume keeps its
		// brows over the eyes, narrows them to 0.4 and flattens them to zero height, tilted 4
		// degrees.
		if (!isAlienMoon)
		{
			leftBrowScaleX = leftEyeScale * 0.7f;
			leftBrowScaleY = leftBrowScaleX;
			rightBrowScaleX = rightEyeScale * 0.7f;
			rightBrowScaleY = rightBrowScaleX;
			leftBrowX = leftEyeX - 6f;
			rightBrowX = rightEyeX + 6f;
			browRotation = 25f;
			Go.to(this.leftBrow, browFadeTime, this.fadeToZero.setId(this.expressionTweenID));
			Go.to(this.rightBrow, browFadeTime, this.fadeToZero.setId(this.expressionTweenID));
		}
		else
		{
			leftBrowScaleX = leftEyeScale * 0.4f;
			leftBrowScaleY = 0f;
			rightBrowScaleX = rightEyeScale * 0.4f;
			rightBrowScaleY = 0f;
			leftBrowX = leftEyeX;
			rightBrowX = rightEyeX;
			browRotation = 4f;
		}
		Go.to(this.leftBrowHolder, tweenTime, new GoTweenConfig().fPositionX(leftBrowX, false).fPositionY(leftBrowY, false).fRotation(-browRotation, false).fScaleX(leftBrowScaleX, false).fScaleY(leftBrowScaleY, false).setId(this.expressionTweenID));
		Go.to(this.rightBrowHolder, tweenTime, new GoTweenConfig().fPositionX(rightBrowX, false).fPositionY(rightBrowY, false).fRotation(browRotation, false).fScaleX(rightBrowScaleX, false).fScaleY(rightBrowScaleY, false).setId(this.expressionTweenID));
		Go.to(this.leftLidHolder, tweenTime, new GoTweenConfig().fPositionX(leftEyeX, false).fPositionY(leftLidY, false).fScaleX(leftLidScaleX, false).fScaleY(leftLidScaleY, false).setId(this.expressionTweenID));
		Go.to(this.rightLidHolder, tweenTime, new GoTweenConfig().fPositionX(rightEyeX, false).fPositionY(rightLidY, false).fScaleX(rightLidScaleX, false).fScaleY(rightLidScaleY, false).setId(this.expressionTweenID));
		// The lids are faded out while their holders are moved and sized to each eye.
		Go.to(this.leftLid, tweenTime, this.fadeToZero.setId(this.expressionTweenID));
		Go.to(this.rightLid, tweenTime, this.fadeToZero.setId(this.expressionTweenID));
		if (this.glassesOn && this.glassesHolder.isVisible)
		{
			this.AnimateGlasses(noseX, noseY, leftEyeX, leftEyeY, rightEyeX, rightEyeY, tweenTime, true);
		}
		// Sprouts return here, so the tentacle hit step below is skipped whenever sprouts are on.
		if (this.sproutsOn)
		{
			this.SproutsHitAnim();
			return;
		}
		if (this.costumeType == GamePlay.costumeTypes.octopus || this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.TentaclesHitAnim();
		}
	}

	/// <summary>
	/// Ends the hit reaction: puts the brow holder and lids back, switches to expression 10 and
	/// sets delayActive.
	/// </summary>
	private void EndHitAnim()
	{
		this.ResetBrowHolderAndLids();
		this.hitAnimActive = false;
		this.NewExpression(10, false, false);
		this.delayActive = true;
	}

	/// <summary>
	/// Levels up only while delay is false. Otherwise it leaves delayActive set and does nothing.
	/// </summary>
	private void DelayBeforeLevelUp()
	{
		if (!this.delay)
		{
			this.delayActive = false;
			this.LevelUp();
		}
	}

	/// <summary>
	/// Points both pupils at pointToLookAt during a glance, or at the rocket otherwise, and moves
	/// the brows and lids with the gaze. The offset is measured from the left eyeball on the stage
	/// and reused for both eyes.
	/// </summary>
	private void UpdateEyes()
	{
		Vector2 eyePos = this.leftEyeball.LocalToStage(this.leftEyeball.GetPosition());
		Vector2 lookTarget;
		if (this.lookingAtPoint)
		{
			lookTarget = this.pointToLookAt;
		}
		else
		{
			lookTarget = this.sharedGamePlay.AccessRocket().GetPosition();
		}
		// The pupil shift is 6% of the distance to the target, then clamped to pupilRangeLimit. A
		// target 200 right and 100 up gives (12, 6), about 13.4 long, and a limit of 8 scales it
		// to about (7.2, 3.6).
		float shiftX = (lookTarget.x - eyePos.x) * 0.06f;
		float shiftY = (lookTarget.y - eyePos.y) * 0.06f;
		float shiftDist = Mathf.Sqrt(shiftX * shiftX + shiftY * shiftY);
		if (shiftDist > this.pupilRangeLimit)
		{
			float rangeScale = this.pupilRangeLimit / shiftDist;
			shiftX *= rangeScale;
			shiftY *= rangeScale;
		}
		// pupilShiftCounter eases the move in over six calls: at 3 the shift is halved, and from 6
		// on it is full. LookAtPoint resets the counter to 1 so a glance starts smoothly.
		float easeIn = this.pupilShiftCounter * 0.166666f;
		shiftX *= easeIn;
		shiftY *= easeIn;
		this.leftPupil.x = shiftX;
		this.leftPupil.y = shiftY;
		// The right pupil mirrors the left in x and shares its y.
		this.rightPupil.x = -this.leftPupil.x;
		this.rightPupil.y = this.leftPupil.y;
		if (this.pupilShiftCounter < 6)
		{
			this.pupilShiftCounter++;
		}
		// Looking up lifts the brows by half the shift and restores the lids to full size. The
		// pirate eyepatch also follows the right eye, 4 above it plus half the shift.
		if (shiftY >= 0f)
		{
			this.browsHolder.y = shiftY * 0.5f;
			if (this.costumeType == GamePlay.costumeTypes.pirate)
			{
				this.glassesHolder.y = this.rightEye.y + 4f + shiftY * 0.5f;
			}
			if (this.leftLid.scaleY != 1f)
			{
				this.leftLid.scaleX = 1f;
				this.leftLid.scaleY = 1f;
				this.rightLid.scaleX = 1f;
				this.rightLid.scaleY = 1f;
			}
		}
		else
		{
			if (this.browsHolder.y != 0f)
			{
				this.browsHolder.y = 0f;
			}
			if (this.bottomLidsOn)
			{
				// Looking down squashes the bottom lids: shiftY -10 gives scaleY 0.625 and scaleX
				// 0.7.
				this.leftLid.scaleY = 1f + shiftY * 0.0375f;
				this.rightLid.scaleY = this.leftLid.scaleY;
				this.leftLid.scaleX = 1f + shiftY * 0.03f;
				this.rightLid.scaleX = this.leftLid.scaleX;
			}
		}
	}

	/// <summary>
	/// Undoes the brow offset and lid squash that UpdateEyes applies.
	/// </summary>
	private void ResetBrowHolderAndLids()
	{
		this.browsHolder.x = 0f;
		this.browsHolder.y = 0f;
		this.leftLid.scale = 1f;
		this.rightLid.scale = 1f;
	}

	/// <summary>
	/// Starts a glance at a stage point for glanceDuration seconds, after which
	/// FinishLookingAtPoint hands the gaze back to the rocket.
	/// </summary>
	public void LookAtPoint(float xPos, float yPos, float glanceDuration)
	{
		this.pointToLookAt.x = xPos;
		this.pointToLookAt.y = yPos;
		this.lookingAtPoint = true;
		this.eyesActive = true;
		this.pupilShiftCounter = 1;
		Futile.instance.StartDelayedCallback(this.FinishLookingAtPoint, glanceDuration);
	}

	/// <summary>
	/// Ends a glance: UpdateEyes returns to tracking the rocket, and the eyes are reset with
	/// animation.
	/// </summary>
	private void FinishLookingAtPoint()
	{
		this.lookingAtPoint = false;
		this.ResetEyesWithAnim(true);
	}
}
