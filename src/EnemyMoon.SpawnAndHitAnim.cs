using System;
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
	private void SpawnAnimOnSide(int whichSide)
	{
		// Stored as side plus one so that zero means no spawn animation is running; StopSpawnAnim
		// reads 2 as the left crater and any other non-zero value as the right.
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
		GoTween faceShakeStart = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(-shakeDist, false), null);
		// Sixteen ping-pong legs of 0.1 s give 1.6 s of shaking. With the 0.1 s moves in and out
		// and the 0.25 s delay, EndSpawnAnim fires about 2.05 s after play.
		GoTween faceShake = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(shakeDist, false).setIterations(16, GoLoopType.PingPong), null);
		GoTween faceShakeEnd = new GoTween(this.faceHolder, stepTime, new GoTweenConfig().fPositionX(0f, false), null);
		GoTweenChain faceShakeChain = new GoTweenChain().append(faceShakeStart).append(faceShake).append(faceShakeEnd).appendDelay(0.25f);
		faceShakeChain.setOnCompleteHandler(delegate(AbstractGoTween c)
		{
			this.EndSpawnAnim();
		});
		faceShakeChain.id = this.expressionTweenID;
		faceShakeChain.autoRemoveOnComplete = true;
		// Both spawn chains use id 4 because StopSpawnAnim finds and destroys them by that id.
		faceShakeChain.id = 4;
		faceShakeChain.play();
		GoTween swayStart = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(swayLeftX, false), null);
		GoTween sway = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(swayRightX, false).setIterations(16, GoLoopType.PingPong), null);
		// Captures the current x so the body returns to where the spawn started.
		GoTween swayEnd = new GoTween(this, stepTime, new GoTweenConfig().fPositionX(this.x, false), null);
		GoTweenChain swayChain = new GoTweenChain().append(swayStart).append(sway).append(swayEnd);
		swayChain.autoRemoveOnComplete = true;
		swayChain.id = 4;
		swayChain.play();
		this.spawnAnimTimer = 0f;
		this.spawnAnimActive = true;
		if (this.hatHolder.isVisible && this.hatOn)
		{
			// Only tilts a hat that is both shown and worn, after 0.75 s of shaking.
			Futile.instance.StartDelayedCallback(new Action(this.TiltHat), 0.75f);
		}
		this.sharedGamePlay.Stop60SecTimer(true, true);
		if (this.costumeType == GamePlay.costumeTypes.saturn)
		{
			// Hoop distance scales with anger; at angerLevel 20 it is 11 and the max is 13.5.
			this.hulaHoopDist = this.angerLevel * 0.55f;
			// The max is taken before the clamp below, so at angerLevel 40 the distance is clamped
			// to 16 while the max stays at 24.5.
			this.hulaHoopMaxDist = this.hulaHoopDist + 2.5f;
			if (this.hulaHoopDist > 16f)
			{
				this.hulaHoopDist = 16f;
			}
			this.hulaHoopCoolDown = false;
			// At angerLevel 10 this gives 0.69.
			this.hulaHoopAngleReduction = this.angerLevel * 0.024f + 0.45f;
			this.HulaHoop();
		}
		else if (this.costumeType == GamePlay.costumeTypes.wiggy)
		{
			this.WigShake(stepTime, shakeDist, 8);
		}
		else if (this.costumeType == GamePlay.costumeTypes.octopus)
		{
			// Tentacles swing slower and wider, with twice the step time and triple the distance,
			// over half as many wiggles as the bee.
			this.LegWiggle(stepTime * 2f, shakeDist * 3f, 4);
		}
		else if (this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.LegWiggle(stepTime, shakeDist * 6f, 8);
		}
	}

	public void StopSpawnAnim()
	{
		// Does nothing unless a spawn animation is running and not yet stopped; spawnAnimActive is
		// cleared below while isSpawnAnimRunning stays set for the hit reaction, so a second call
		// in that time is harmless.
		if (this.isSpawnAnimRunning != 0 && this.spawnAnimActive)
		{
			this.spawnAnimActive = false;
			if (this.isSpawnAnimRunning == 2)
			{
				this.leftSpawnCrater.element = this.spawnAnim[0];
			}
			else
			{
				this.rightSpawnCrater.element = this.spawnAnim[0];
			}
			this.mouth.element = this.mouthSpriteFrames[7];
			// Removes both the face shake and the body sway chains so they do not fight the hit
			// reaction started below.
			List<AbstractGoTween> list = Go.tweensWithId(4);
			if (list != null)
			{
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					list[i].destroy();
				}
			}
			// Recentres the face, since the destroyed shake may have stopped off-centre.
			Go.to(this.faceHolder, 0.1f, this.moveToZeroZero);
			// HitAnim still sees isSpawnAnimRunning as non-zero here, so it plays the shocked
			// sound, the squish and the zapped hat knock-off.
			this.HitAnim();
			this.TintMoon(Color.white, 0.2f);
			// The flags stay set for 0.7 s so the hit reaction can play out before a new
			// expression is allowed.
			Futile.instance.StartDelayedCallback(new Action(this.EndInterruptedSpawnAnim), 0.7f);
			if (this.costumeType == GamePlay.costumeTypes.daisy)
			{
				this.LosePetals(3);
			}
		}
	}

	private void EndInterruptedSpawnAnim()
	{
		// Clearing this last lets later HitAnim calls take the normal non-spawn path again.
		this.isSpawnAnimRunning = 0;
		this.hitAnimActive = false;
		this.ouchAnimActive = false;
		this.NewExpression(9, false, false);
		this.delayActive = true;
	}

	private void ShowSubEnemy()
	{
		this.isSpawnAnimRunning = 0;
		this.NewExpression(9, false, false);
		this.mouth.element = this.mouthSpriteFrames[7];
		this.canSing = true;
		this.lastSubEnemy.RevealSubEnemy();
		FSoundManager.PlaySound("sfx/pop", 0.5f, 1.1f);
	}

	private void EndSpawnAnim()
	{
		this.isSpawnAnimRunning = 0;
		this.canChangeExpression = true;
		this.delayActive = true;
	}

	private void LegWiggle(float aSpeed, float wiggleDist, int numOfWiggles)
	{
		float setDelay = aSpeed * 0.5f;
		// Each ping-pong iteration is one leg of the swing, so doubling makes each wiggle go out
		// and back; 4 wiggles become 8 iterations.
		numOfWiggles *= 2;
		// The bee wing flap starts at a random 0.3 to 0.8 s and lasts 0.25 s.
		float delayTime = RXRandom.Float(0.5f) + 0.3f;
		Futile.instance.StartDelayedCallback(new Action(this.StartBeeWingAnim), delayTime);
		Futile.instance.StartDelayedCallback(new Action(this.StopBeeWingAnim), delayTime + 0.25f);
		Go.to(this.auxSpr1L, aSpeed, new GoTweenConfig().fRotation(this.auxSpr1LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		// The second segment lags by half a step and the third by a full step, so the wiggle
		// ripples down each limb.
		Go.to(this.auxSpr2L, aSpeed, new GoTweenConfig().setDelay(setDelay).fRotation(this.auxSpr2LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr3L, aSpeed, new GoTweenConfig().setDelay(aSpeed).fRotation(this.auxSpr3LRot + wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		// Right-side limbs rotate the opposite way to mirror the left.
		Go.to(this.auxSpr1R, aSpeed, new GoTweenConfig().fRotation(this.auxSpr1RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr2R, aSpeed, new GoTweenConfig().setDelay(setDelay).fRotation(this.auxSpr2RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
		Go.to(this.auxSpr3R, aSpeed, new GoTweenConfig().setDelay(aSpeed).fRotation(this.auxSpr3RRot - wiggleDist, false).setIterations(numOfWiggles, GoLoopType.PingPong));
	}

	private void RewindSong()
	{
		// Counter values 0 to 7 play eight beats that alternate kick and hat; the ninth call
		// resumes the song and resets the counter.
		if (this.rewindSongCounter > 7)
		{
			this.rewindSongCounter = 0;
			this.ResumeSong();
		}
		else
		{
			if (this.rewindSongCounter % 2 == 0)
			{
				if (this.songON)
				{
					FSoundManager.PlayMusicSound("music/kickDrum", 1f);
				}
				// Beat timing is set before BeatActionWithType so the beat action uses this step's
				// tempo.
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
			// The gap grows by tempoAdjust on every beat, so the rewind changes pace as it goes.
			this.currentTempo += this.tempoAdjust;
			Futile.instance.StartDelayedCallback(new Action(this.RewindSong), this.currentTempo);
			this.rewindSongCounter++;
		}
	}

	public void ResumeMusicAfterGamePause()
	{
		// Only tracks that were not paused by gameplay are unpaused, so a song paused by the game
		// stays paused.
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
			// Music gets quieter as the song level rises: songLevel 25 gives a volume of 0.75.
			this.musicVol = 1f - (float)this.songLevel * 0.01f;
			FSoundManager.Music1Volume = this.musicVol;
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
				// The vocal track restarts at the music's position so the two stay in sync.
				FSoundManager.Music2PosInSeconds = FSoundManager.Music1PosInSeconds;
				// Blocks mouth singing until it is enabled again elsewhere, so the mouth is not
				// driven by the freshly started vocals.
				this.canMouthSing = false;
			}
		}
		else
		{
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

	public void StopFacialAnimation()
	{
		this.changingExpression = false;
		List<AbstractGoTween> list = Go.tweensWithId(this.expressionTweenID);
		if (list != null)
		{
			int count = list.Count - 1;
			// Walks the list from the end while destroying tweens.
			for (int i = count; i >= 0; i--)
			{
				list[i].destroy();
			}
		}
	}

	private void LoseCactusFlower()
	{
		if (this.costumeType != GamePlay.costumeTypes.cactus)
		{
			return;
		}
		// Degrees to radians, negated to match the sprite's rotation direction. 0.017453292 is
		// pi/180.
		float hatAngle = this.hatHolder.rotation * -0.017453292f;
		float sinAngle = Mathf.Sin(hatAngle);
		float cosAngle = Mathf.Cos(hatAngle);
		// Rotates the offset (0, hatHolderChild.y) by the hat tilt to get the flower centre in the
		// moon's parent space.
		Vector2 flowerPos = new Vector2(-this.hatHolderChild.y * sinAngle + this.x, this.hatHolderChild.y * cosAngle + this.y);
		float flowerSpeedX;
		// The flower drifts away from the spawn side: +2 from side 1 and -2 otherwise, halved when
		// thrown.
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
		// The holder is hidden before the pieces are spawned as loose objects so the flower is
		// never drawn twice.
		this.hatHolder.isVisible = false;
		this.sharedGamePlay.LoseHat(flowerPos, flowerSpeedX * 0.5f, RXRandom.Float(6f) + 12f, gameObjectSpriteRotation, this.moonHat.GetAnchor(), 1f, 1f, "cactusFlowerCenter", 15f, 0.4f, 0f, false, -20f, Futile.white, false, false);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr1L.GetPosition(), -petalSpeedX, RXRandom.Float() + 4f, gameObjectSpriteRotation, this.auxSpr1L.GetAnchor(), 1f, 1f, "cactusPetal1", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr1R.GetPosition(), petalSpeedX, RXRandom.Float() + 4f, gameObjectSpriteRotation, this.auxSpr1R.GetAnchor(), 1f, 1f, "cactusPetal1", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, true);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr2L.GetPosition(), -petalSpeedX * 0.5f, RXRandom.Float(2f) + 7f, gameObjectSpriteRotation, this.auxSpr2L.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr2R.GetPosition(), petalSpeedX * 0.5f, RXRandom.Float(2f) + 7f, gameObjectSpriteRotation, this.auxSpr2R.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, true);
		this.sharedGamePlay.LoseHat(flowerPos + this.auxSpr3L.GetPosition(), petalSpeedX * 0.1f, RXRandom.Float(3f) + 8f, gameObjectSpriteRotation, this.auxSpr3L.GetAnchor(), 1f, 1f, "cactusPetal2", RXRandom.Float(5f) + 3f, 0.25f, RXRandom.Float(0.2f) + 0.05f, true, -3f, Futile.white, false, false);
	}

	private void LosePetals(int numToLose)
	{
		if (this.costumeType != GamePlay.costumeTypes.daisy)
		{
			return;
		}
		bool dropAll = false;
		// A negative count means drop every remaining petal. That path leaves petalVisibilities
		// unchanged and throws the petals harder.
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
				// Only petals above the centre get lift unless all petals are dropped; a petal at
				// y 50 gets a height of 10.
				if (petal.y > 0f || dropAll)
				{
					throwHeight = petal.y * 0.2f;
				}
				// Petals fly outward with their side: a petal at x -40 gets a speed of -2.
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

	private void KnockOffHat(bool wasZapped)
	{
		if (this.hatHolder.isVisible)
		{
			// A holder that is shown but not worn stops everything, including the glasses and
			// accessory branches.
			if (!this.hatOn)
			{
				return;
			}
			if (this.costumeType == GamePlay.costumeTypes.cactus)
			{
				this.LoseCactusFlower();
				return;
			}
			float hatAngle = this.hatHolder.rotation * -0.017453292f;
			float sinAngle = Mathf.Sin(hatAngle);
			float cosAngle = Mathf.Cos(hatAngle);
			Vector2 hatPos = new Vector2(-this.hatHolderChild.y * sinAngle + this.x, this.hatHolderChild.y * cosAngle + this.y);
			// Throw speed follows the tilt: 30 degrees gives 6. A zap on side 0 sends it the other
			// way.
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
			// Costumes without a loose hat return here, so glasses and other accessories are not
			// knocked off by this path.
			default:
				return;
			}
			this.sharedGamePlay.LoseHat(hatPos, hatSpeedX, 24f + RXRandom.Float(8f), this.moonHat.rotation + this.hatHolder.rotation, this.moonHat.GetAnchor(), this.moonHat.scaleX, this.moonHat.scaleY, hatSpriteName, 20f, -1f, 0f, false, -80f, Futile.white, true, false);
			this.hatHolder.isVisible = false;
			// Normally one item is lost per hit and the hat goes first; once the player has won,
			// glasses and the rest fall as well.
			if (!this.sharedGamePlay.playerWinStarted)
			{
				return;
			}
		}
		if (this.glassesHolder.isVisible)
		{
			Vector2 glassesPos = new Vector2(this.glasses.x + this.x, this.glasses.y + this.y);
			float speedX;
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
				// Without a zap the glasses fly at a random speed between -2 and 2.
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
			// Costumes without loose glasses return here.
			default:
				return;
			}
			this.sharedGamePlay.LoseHat(glassesPos, speedX, 22f + RXRandom.Float(8f), this.glasses.rotation, this.glasses.GetAnchor(), this.glasses.scaleX, this.glasses.scaleY, glassesSpriteName, 25f, -1f, 0f, false, -80f, Futile.white, false, false);
			this.glasses.isVisible = false;
			this.glassesHolder.isVisible = false;
			this.glassesLArm.isVisible = false;
			this.glassesRArm.isVisible = false;
			this.updateGlassesActive = false;
		}
		else if (this.costumeType == GamePlay.costumeTypes.onion && this.sproutCenter.isVisible)
		{
			// Sprouts launch from their top edge, one scaled texture height above their position.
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
			// The side sprouts fly apart at plus or minus 4, whatever the spawn side.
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
			float ringSpeedX = RXRandom.Float(8f) - 4f;
			this.sharedGamePlay.LoseHat(this.GetPosition(), ringSpeedX, 22f, this.planetRingFront.rotation, this.planetRingFront.GetAnchor(), 1f, this.planetRingFront.scaleY, "saturnRingsA", 12f, 0.9f, 0f, false, -80f, Futile.white, false, false);
			// Both ring halves share one speed and the front ring's rotation so they fall
			// together.
			this.sharedGamePlay.LoseHat(this.GetPosition(), ringSpeedX, 22f, this.planetRingFront.rotation, this.planetRingBack.GetAnchor(), 1f, this.planetRingFront.scaleY, "saturnRingsB", 12f, 0.9f, 0f, false, -80f, Futile.white, false, false);
			this.planetRingFront.isVisible = false;
			this.planetRingBack.isVisible = false;
		}
	}

	public void HitAnim()
	{
		// The alien costume uses flatter brows and blush and a lower cap on how far the mouth can
		// drop.
		bool flag = false;
		if (this.costumeType == GamePlay.costumeTypes.alien)
		{
			flag = true;
		}
		// Expressions stay locked until EndHitAnim or EndInterruptedSpawnAnim releases them.
		this.canChangeExpression = false;
		// Running expression tweens are cleared first so the hit tweens below, which share
		// expressionTweenID, are not overridden.
		this.StopFacialAnimation();
		this.hitAnimActive = true;
		this.mouthSingFrameID = 0;
		this.mouthSingFrameIndex = 0;
		this.shouldMouthAnimateNow = true;
		this.currentSingAnimType = 1;
		this.ouchAnimActive = true;
		if (this.coolhairs.container != null)
		{
			this.coolhairs.MessHair();
		}
		float num = 0.05f;
		float d = 0.025f;
		float num2 = RXRandom.Range(0.6f, 1f);
		float num3 = RXRandom.Range(0.6f, 1f);
		float num4 = RXRandom.Range(0.25f, 0.7f);
		float num5 = num4;
		float num6 = this.myRadius * num4;
		float num7 = this.myRadius * -num4;
		float num8 = RXRandom.Range(0.7f, 1.6f);
		float num9 = RXRandom.Range(0.7f, 1.6f);
		if (this.glassesOn && this.glassesAreSingle)
		{
			// For single-piece glasses a tall left eye shrinks the allowed eye mismatch so both
			// lenses still fit the frame.
			if (num8 > 1.2f && num4 > 0.5f)
			{
				num4 -= num8 - 1.2f;
			}
		}
		// Keeps the two eye scales within num4 of each other by averaging; for 1.6 and 0.8 with
		// num4 0.5, num9 becomes 1.2.
		if (num8 - num9 > num4)
		{
			num9 = (num8 + num9) * 0.5f;
		}
		else if (num9 - num8 > num4)
		{
			num9 = (num9 + num8) * 0.5f;
		}
		if (num8 - num9 > num4 || num9 - num8 > num4)
		{
			num8 = num9;
		}
		float num10 = RXRandom.Range(0.2f, 0.6f);
		if (this.isSpawnAnimRunning != 0)
		{
			// A hit during spawn gives pupils above 1 for a wide-eyed shock.
			num10 += 1f;
			float num11 = RXRandom.Float(0.1f) + 1f;
			int num12 = RXRandom.Int(3) + 1;
			FSoundManager.StopVocal();
			FSoundManager.PlayVocal("sfx/shocked" + num12, 1f, num11);
			this.MoonSquish(0.25f, 1.2f, 0.8f, 1f);
			this.KnockOffHat(true);
		}
		else if (num10 < 0.1f)
		{
			num10 += 1f;
		}
		if (this.isSpawnAnimRunning == 0)
		{
			if (num10 < 0.1f)
			{
				num10 += 1f;
			}
			// Larger pupils sit nearer the centre: num10 0.4 takes 0.05 off the horizontal shift.
			num5 -= num10 * 0.125f;
			float x;
			float y;
			float x2;
			float y2;
			if (RXRandom.Bool())
			{
				x = this.eyeRadius * -num5;
				y = this.eyeRadius * num8 - this.eyeRadius;
				x2 = x;
				y2 = this.eyeRadius * num9 - this.eyeRadius;
			}
			else
			{
				x = this.eyeRadius * num5;
				y = this.eyeRadius * (1f - num8);
				x2 = x;
				y2 = this.eyeRadius * (1f - num9);
			}
			Go.to(this.leftPupil, num, new GoTweenConfig().fScale(num10, false).fPositionX(x, false).fPositionY(y, false).setId(this.expressionTweenID));
			Go.to(this.rightPupil, num, new GoTweenConfig().fScale(num10, false).fPositionX(x2, false).fPositionY(y2, false).setId(this.expressionTweenID));
		}
		// Converts the scale factors to vertical offsets: 1.3 with a radius of 100 gives 30.
		num8 = num8 * this.myRadius - this.myRadius;
		num9 = num9 * this.myRadius - this.myRadius;
		float num13 = this.eyeRadius * 1.2f * num2;
		float num14 = this.eyeRadius * 1.2f * num3;
		float num15 = RXRandom.Range(0.2f, 1.2f);
		// The nose sits halfway between the eyes' average offset and a random offset.
		num15 = ((num8 + num9) * 0.5f + (this.myRadius * num15 - this.myRadius)) * 0.5f;
		float num16 = (num7 + num13 + num6 - num14) * 0.5f;
		float num17 = this.leftEyeShadow.textureRect.height;
		float y3 = num8 + num17 * num2 * 0.85f;
		float y4 = num9 + num17 * num3 * 0.85f;
		float y5 = num8 - num17 * num2 * 0.4f;
		float y6 = num9 - num17 * num3 * 0.4f;
		if (flag)
		{
			y3 = num8 + num17 * num2 * 0.48f;
			y4 = num9 + num17 * num3 * 0.48f;
		}
		float num18 = num2 * 0.2f;
		float num19 = num18 * 2f;
		float num20 = num3 * 0.2f;
		float num21 = num20 * 2f;
		float num22 = num8 - num13;
		float num23 = num9 - num14;
		float num24 = num15 - this.noseSize.y * 1.15f;
		float num25;
		// The mouth's lowest point is the nose line if both eyes are above it, otherwise 3 below
		// the lower eye.
		if (num22 >= num24 && num23 >= num24)
		{
			num25 = num24;
		}
		else if (num22 < num23)
		{
			num25 = num22 - 3f;
		}
		else
		{
			num25 = num23 - 3f;
		}
		// Turns the offset back into a ratio of the radius: an offset of -40 with a radius of 100
		// gives 0.6.
		num25 = (num25 + myRadius) / myRadius;
		if (flag && num25 > 0.71f)
		{
			num25 = 0.71f;
		}
		float num26 = RXRandom.Range(0.2f, num25);
		// The mouth drifts sideways by up to half of its vertical ratio either way.
		float num27 = RXRandom.Range(1f - num26 * 0.5f, 1f + num26 * 0.5f);
		num27 = num27 * this.myRadius - this.myRadius;
		num26 = num26 * this.myRadius - this.myRadius;
		float num28 = RXRandom.Range(-12f, 12f);
		float num29 = RXRandom.Range(0.6f, 1f);
		if (this.partyWhistleActive)
		{
			// The mouth keeps full width while the party whistle is in use.
			num29 = 1f;
		}
		if (this.noseDivider.isVisible)
		{
			this.AnimateNoseDivider(num16, num15, num27, num26, num);
		}
		if (this.blushLevel > 0f)
		{
			float num30 = num8 - 17f - this.lBlushOrigPos.y;
			num30 *= 0.5f;
			num30 += this.lBlushOrigPos.y;
			float num31 = num9 - 17f - this.rBlushOrigPos.y;
			num31 *= 0.5f;
			num31 += this.rBlushOrigPos.y;
			float num32 = (num8 + this.myRadius) / this.myRadius;
			float num33 = (num9 + this.myRadius) / this.myRadius;
			float x3;
			float y7;
			// Blush maths works with the radius added so the values stay positive; it is removed
			// again below.
			num30 += this.myRadius;
			num31 += this.myRadius;
			const float num34 = 0.8f;
			float num35;
			float x4;
			if (flag)
			{
				num35 = this.myRadius * 2f - num31;
				x3 = num30;
			}
			else
			{
				num35 = num31 * 1.1f + this.myRadius;
				x3 = this.myRadius - num30 * 1.1f;
			}
			if (num27 > 0f)
			{
				y7 = num31 * num34 + num27 + this.myRadius;
				x4 = this.myRadius - num30 * num34;
				if (y7 > num35)
				{
					y7 = num35;
				}
			}
			else
			{
				x4 = num27 + this.myRadius - num30 * num34;
				y7 = this.myRadius + num31 * num34;
				if (x4 < x3)
				{
					x4 = x3;
				}
			}
			x4 -= this.myRadius;
			y7 -= this.myRadius;
			num30 -= this.myRadius;
			num31 -= this.myRadius;
			if (this.isSpawnAnimRunning != 0)
			{
				// Each hit during spawn fades the blush by 0.196, never below zero.
				this.blushLevel -= 0.196f;
				if (this.blushLevel < 0f)
				{
					this.blushLevel = 0f;
				}
			}
			// This scales the stored level, so the effect compounds over repeated hits.
			this.blushLevel *= this.blushStrength;
			Go.to(this.leftBlush, num, new GoTweenConfig().fPositionX(x4, false).fPositionY(num30, false).fAlpha(this.blushLevel, false).fScaleY(num32, false).setId(this.expressionTweenID));
			Go.to(this.rightBlush, num, new GoTweenConfig().fPositionX(y7, false).fPositionY(num31, false).fAlpha(this.blushLevel, false).fScaleY(num33, false).setId(this.expressionTweenID));
		}
		if (this.moustacheOn)
		{
			this.AnimateMoustache(num16, num15, num27, num26, num28, num, true);
		}
		if (this.earsOn)
		{
			this.AnimateEars(num, false, true, false);
		}
		if (this.baseEyeShadowOpac > 0f)
		{
			if (!flag)
			{
				// Eye shadow darkens with anger: angerLevel 50 adds about 0.1.
				this.eyeShadowOpac = this.baseEyeShadowOpac + (float)this.angerLevel * 0.00196f;
			}
			else
			{
				this.eyeShadowOpac = this.baseEyeShadowOpac;
			}
		}
		if (this.hatOn)
		{
			this.HatBounce(num * 1.25f, 0);
		}
		Go.to(this.leftEye, num, new GoTweenConfig().fPositionX(num7, false).fPositionY(num8, false).fScale(num2, false).setId(this.expressionTweenID));
		Go.to(this.leftEyeShadow, num, new GoTweenConfig().fAlpha(this.eyeShadowOpac, false).setId(this.expressionTweenID));
		Go.to(this.rightEye, num, new GoTweenConfig().fPositionX(num6, false).fPositionY(num9, false).fScale(num3, false).setId(this.expressionTweenID));
		Go.to(this.rightEyeShadow, num, new GoTweenConfig().fAlpha(this.eyeShadowOpac, false).setId(this.expressionTweenID));
		Go.to(this.mouthHolder, num, new GoTweenConfig().fPositionX(num27, false).fPositionY(num26, false).fScaleX(num29 * this.mouthDefaultScale, false).fRotation(num28, false).setId(this.expressionTweenID));
		Go.to(this.nose, num, new GoTweenConfig().fPositionX(num16, false).fPositionY(num15, false).setId(this.expressionTweenID));
		float num37;
		float num38;
		float num39;
		float num40;
		float num41;
		float num42;
		float num43;
		if (!flag)
		{
			num37 = num2 * 0.7f;
			num38 = num37;
			num39 = num3 * 0.7f;
			num40 = num39;
			num41 = num7 - 6f;
			num42 = num6 + 6f;
			num43 = 25f;
			// Non-alien brows fade out over half the step time; the brow holders still move.
			Go.to(this.leftBrow, d, this.fadeToZero.setId(this.expressionTweenID));
			Go.to(this.rightBrow, d, this.fadeToZero.setId(this.expressionTweenID));
		}
		else
		{
			num37 = num2 * 0.4f;
			num38 = 0f;
			num39 = num3 * 0.4f;
			num40 = 0f;
			num41 = num7;
			num42 = num6;
			num43 = 4f;
		}
		Go.to(this.leftBrowHolder, num, new GoTweenConfig().fPositionX(num41, false).fPositionY(y3, false).fRotation(-num43, false).fScaleX(num37, false).fScaleY(num38, false).setId(this.expressionTweenID));
		Go.to(this.rightBrowHolder, num, new GoTweenConfig().fPositionX(num42, false).fPositionY(y4, false).fRotation(num43, false).fScaleX(num39, false).fScaleY(num40, false).setId(this.expressionTweenID));
		Go.to(this.leftLidHolder, num, new GoTweenConfig().fPositionX(num7, false).fPositionY(y5, false).fScaleX(num19, false).fScaleY(num18, false).setId(this.expressionTweenID));
		Go.to(this.rightLidHolder, num, new GoTweenConfig().fPositionX(num6, false).fPositionY(y6, false).fScaleX(num21, false).fScaleY(num20, false).setId(this.expressionTweenID));
		Go.to(this.leftLid, num, this.fadeToZero.setId(this.expressionTweenID));
		Go.to(this.rightLid, num, this.fadeToZero.setId(this.expressionTweenID));
		if (this.glassesOn && this.glassesHolder.isVisible)
		{
			this.AnimateGlasses(num16, num15, num7, num8, num6, num9, num, true);
		}
		if (this.sproutsOn)
		{
			// Sprout costumes return here, so tentacle reactions never also run.
			this.SproutsHitAnim();
			return;
		}
		if (this.costumeType == GamePlay.costumeTypes.octopus || this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.TentaclesHitAnim();
		}
	}

	private void EndHitAnim()
	{
		this.ResetBrowHolderAndLids();
		this.hitAnimActive = false;
		this.NewExpression(10, false, false);
		this.delayActive = true;
	}

	private void DelayBeforeLevelUp()
	{
		// Level-up only happens once the delay flag has cleared.
		if (!this.delay)
		{
			this.delayActive = false;
			this.LevelUp();
		}
	}

	private void UpdateEyes()
	{
		// The eyeball position is taken in stage space because the rocket and look points are
		// compared in stage space.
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
		// Pupil shift is 6% of the distance to the target, then clamped to pupilRangeLimit with
		// its direction kept.
		float shiftX = (lookTarget.x - eyePos.x) * 0.06f;
		float shiftY = (lookTarget.y - eyePos.y) * 0.06f;
		float shiftDist = Mathf.Sqrt(shiftX * shiftX + shiftY * shiftY);
		if (shiftDist > this.pupilRangeLimit)
		{
			float rangeScale = this.pupilRangeLimit / shiftDist;
			shiftX *= rangeScale;
			shiftY *= rangeScale;
		}
		// The shift eases in over six updates: a counter of 3 gives half the shift.
		float easeIn = this.pupilShiftCounter * 0.166666f;
		shiftX *= easeIn;
		shiftY *= easeIn;
		this.leftPupil.x = shiftX;
		this.leftPupil.y = shiftY;
		// The right pupil mirrors the left horizontally.
		this.rightPupil.x = -this.leftPupil.x;
		this.rightPupil.y = this.leftPupil.y;
		if (this.pupilShiftCounter < 6)
		{
			this.pupilShiftCounter++;
		}
		if (shiftY >= 0f)
		{
			// Looking up lifts the brows by half the pupil rise.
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

	private void ResetBrowHolderAndLids()
	{
		this.browsHolder.x = 0f;
		this.browsHolder.y = 0f;
		this.leftLid.scale = 1f;
		this.rightLid.scale = 1f;
	}

	public void LookAtPoint(float xPos, float yPos, float glanceDuration)
	{
		this.pointToLookAt.x = xPos;
		this.pointToLookAt.y = yPos;
		this.lookingAtPoint = true;
		this.eyesActive = true;
		// Restarting at 1 eases the pupils toward the new point again.
		this.pupilShiftCounter = 1;
		Futile.instance.StartDelayedCallback(new Action(this.FinishLookingAtPoint), glanceDuration);
	}

	private void FinishLookingAtPoint()
	{
		this.lookingAtPoint = false;
		// After the glance the eyes go back to following the rocket.
		this.ResetEyesWithAnim(true);
	}
}
