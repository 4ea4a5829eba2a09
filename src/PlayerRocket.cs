using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's shot. It keeps the list of enemies (the moon first, then red things in the order
/// they appeared), flies straight up from the baseline when launched and ends every shot with
/// exactly one outcome: a hit (the enemy's EnemyHit) or a miss (LoseLifeWithRedThingRemoval).
/// It never re-arms shooting itself; the outcome does that through GamePlay.
/// </summary>
public class PlayerRocket : FContainer
{
	/// <summary>
	/// Read by every enemy's constructor to build its collisionDistSQ, so it is set here, in the
	/// constructor, before any enemy exists.
	/// </summary>
	public float rocketRadius { get; private set; }
	
	/// <summary>
	/// Set by GamePlay after three tens in a row (classic mode). The score doubling is GamePlay's
	/// and PointsLabel's job; the rocket only shows it with a gold flame.
	/// </summary>
	public bool feverMode
	{
		get { return _feverMode; }
		set
		{
			_feverMode = value;
			UpdateFlameColor();
		}
	}
	bool _feverMode = false;
	
	GamePlay sharedGP;
	GamePlay.gameModes rocketGameMode = GamePlay.gameModes.classicMode;
	
	// Enemies the rocket can hit. Index 0 is the moon; red things follow, oldest first.
	List<EnemyBase> enemiesArray;
	// Enemies already reported as near misses during the current shot.
	List<EnemyBase> passedEnemies;
	
	FSprite rocketBody;
	FSprite rocketFlame;
	
	// Short-lived copies of red things used for the pop and blow-away looks, so the real enemy can
	// be put in the graveyard at once.
	List<FSprite> popSprites;
	
	bool inFlight = false;
	
	// Speed in points per frame at the intended frame rate, moved by GamePlay.smoothedDelta like the
	// enemies. 20 * 60 = 1200 points a second, twice the moon's top speed (10 * 60), so a shot
	// crosses the 358 point playfield in about 0.3 s and no enemy can catch up from below.
	float rocketSpeed = 20f;
	float intendedFrameRate = 60f;
	// Collisions are tested every few points along the path, so a long frame cannot skip past an
	// enemy (the smallest hit range is about 54 points).
	float collisionStep = 8f;
	
	Color flameColor = new Color(1f, 0.6f, 0.45f);
	Color feverFlameColor = new Color(1f, 0.85f, 0.3f);
	
	public PlayerRocket()
	{
		sharedGP = GamePlay.sharedGamePlay;
		rocketRadius = 20f;
		
		enemiesArray = new List<EnemyBase>();
		passedEnemies = new List<EnemyBase>();
		popSprites = new List<FSprite>();
		
		rocketFlame = new FSprite("greyGlow");
		rocketFlame.shader = FShader.Additive;
		rocketFlame.anchorY = 1f;
		rocketFlame.scaleX = 0.35f;
		rocketFlame.y = -rocketRadius * 0.5f;
		AddChild(rocketFlame);
		
		rocketBody = new FSprite("rocket");
		AddChild(rocketBody);
		
		UpdateFlameColor();
		
		isVisible = false;
		SetPosition(0f, sharedGP.playfieldYOffset);
	}
	
	public void SetRocketGameMode(GamePlay.gameModes newMode)
	{
		// Kept across ResetRocket; only GameStart (title to game) changes it.
		rocketGameMode = newMode;
		UpdateFlameColor();
	}
	
	public void AddEnemyToEnemiesArray(EnemyBase newEnemy)
	{
		if (!enemiesArray.Contains(newEnemy))
		{
			enemiesArray.Add(newEnemy);
		}
	}
	
	/// <summary>
	/// Also called from EnemyRed.EnemyHit during a hit; the rocket picks its target first and calls
	/// EnemyHit only after the walk over the list is done.
	/// </summary>
	public void RemoveEnemyFromEnemiesArray(EnemyBase oldEnemy)
	{
		enemiesArray.Remove(oldEnemy);
		passedEnemies.Remove(oldEnemy);
	}
	
	/// <summary>
	/// Fires from the baseline at the tapped x. A launch while a shot is still flying is ignored;
	/// GamePlay disarms shooting on fire anyway.
	/// </summary>
	public void LaunchFromXPos(float xPos)
	{
		if (inFlight)
		{
			return;
		}
		
		inFlight = true;
		passedEnemies.Clear();
		
		x = xPos;
		y = sharedGP.playfieldYOffset;
		rocketFlame.scaleY = 0.5f;
		isVisible = true;
		
		ListenForUpdate(UpdateRocket);
	}
	
	void UpdateRocket()
	{
		if (!inFlight)
		{
			RemoveListenForUpdate();
			return;
		}
		
		float travel = rocketSpeed * intendedFrameRate * sharedGP.smoothedDelta;
		
		// Flame flicker
		rocketFlame.scaleY = 0.45f + RXRandom.Float(0.25f);
		
		float startY = y;
		int steps = (int)(travel / collisionStep) + 1;
		
		for (int s = 1 ; s <= steps ; s++)
		{
			float stepY = startY + travel * ((float)s / (float)steps);
			
			EnemyBase target = FindCollision(x, stepY);
			
			if (target != null)
			{
				y = stepY;
				RocketHit(target);
				return;
			}
			
			CheckNearMisses(x, stepY);
			
			if (PassedAllEnemies(stepY))
			{
				y = stepY;
				RocketMissed();
				return;
			}
		}
		
		y = startY + travel;
	}
	
	/// <summary>
	/// Returns the nearest visible enemy in range at this point, or null. Red things still hidden
	/// in the moon's crater cannot be hit.
	/// </summary>
	EnemyBase FindCollision(float rocketX, float rocketY)
	{
		EnemyBase closest = null;
		float closestDistSQ = 0f;
		int count = enemiesArray.Count;
		
		for (int i = 0 ; i < count ; i++)
		{
			EnemyBase enemy = enemiesArray[i];
			
			if (!enemy.isVisible)
			{
				continue;
			}
			
			float dx = rocketX - enemy.x;
			float dy = rocketY - enemy.y;
			float distSQ = dx * dx + dy * dy;
			
			if (distSQ < enemy.collisionDistSQ)
			{
				// When two are in range at once the nearer one takes the hit; on a tie the older
				// (list order, moon first) wins.
				if (closest == null || distSQ < closestDistSQ)
				{
					closest = enemy;
					closestDistSQ = distSQ;
				}
			}
		}
		
		return (closest);
	}
	
	/// <summary>
	/// An enemy counts as passed once the rocket is above it by more than its hit range. Each one
	/// is told once per shot how far outside that range the shot passed, signed (negative on its
	/// left): the moon swings its wig more the nearer this is to 0.
	/// </summary>
	void CheckNearMisses(float rocketX, float rocketY)
	{
		// The count is read on every pass, in case a reaction changes the list.
		for (int i = 0 ; i < enemiesArray.Count ; i++)
		{
			EnemyBase enemy = enemiesArray[i];
			
			if (!enemy.isVisible || passedEnemies.Contains(enemy))
			{
				continue;
			}
			
			float hitRange = Mathf.Sqrt(enemy.collisionDistSQ);
			if (rocketY - enemy.y > hitRange)
			{
				passedEnemies.Add(enemy);
				float xDist = rocketX - enemy.x;
				float gap = Mathf.Max(Mathf.Abs(xDist) - hitRange, 0f);
				enemy.NearMissWithXDist(xDist < 0f ? -gap : gap);
			}
		}
	}
	
	/// <summary>
	/// The shot is a miss once the rocket is above the enemies' top limit and beyond the hit range
	/// of every visible enemy, or has left the top of the screen. Enemies are slower than the
	/// rocket, so none can catch it after that.
	/// </summary>
	bool PassedAllEnemies(float rocketY)
	{
		if (rocketY > Futile.screen.halfHeight + rocketRadius * 2f)
		{
			return (true);
		}
		
		float topLimit = sharedGP.playfieldHeight + sharedGP.playfieldYOffset + 2;
		if (rocketY < topLimit)
		{
			return (false);
		}
		
		int count = enemiesArray.Count;
		for (int i = 0 ; i < count ; i++)
		{
			EnemyBase enemy = enemiesArray[i];
			
			if (enemy.isVisible && rocketY - enemy.y <= Mathf.Sqrt(enemy.collisionDistSQ))
			{
				return (false);
			}
		}
		
		return (true);
	}
	
	void RocketHit(EnemyBase enemy)
	{
		// The flight is over before the enemy reacts, so whatever re-arms shooting finds the
		// rocket idle.
		EndFlight();
		
		FSoundManager.PlaySound("sfx/rocketHit1", 0.8f, 1f);
		
		// The moon scores itself and calls UpdateScore; a red thing freaks out, unregisters itself
		// and costs a life after the freakout.
		enemy.EnemyHit();
	}
	
	void RocketMissed()
	{
		EndFlight();
		
		sharedGP.LoseLifeWithRedThingRemoval(true);
	}
	
	void EndFlight()
	{
		inFlight = false;
		RemoveListenForUpdate();
		isVisible = false;
		
		// Parked on the baseline under the shot, where the moon's eyes may still look.
		y = sharedGP.playfieldYOffset;
	}
	
	EnemyRed OldestRedThing()
	{
		int count = enemiesArray.Count;
		for (int i = 0 ; i < count ; i++)
		{
			EnemyRed red = enemiesArray[i] as EnemyRed;
			if (red != null)
			{
				return (red);
			}
		}
		
		return (null);
	}
	
	List<EnemyRed> AllRedThings()
	{
		List<EnemyRed> reds = new List<EnemyRed>();
		int count = enemiesArray.Count;
		for (int i = 0 ; i < count ; i++)
		{
			EnemyRed red = enemiesArray[i] as EnemyRed;
			if (red != null)
			{
				reds.Add(red);
			}
		}
		
		return (reds);
	}
	
	public bool IsThereARedThing()
	{
		return (OldestRedThing() != null);
	}
	
	/// <summary>
	/// Stage position of the oldest red thing, or Vector2.zero when there is none. TriggerBolt takes
	/// y 0 to mean none, so a red thing sitting exactly on y 0 is reported a hair above it; otherwise
	/// the bolt would not fire and the goal bonus would never end.
	/// </summary>
	public Vector2 OldestRedThingPos()
	{
		EnemyRed red = OldestRedThing();
		
		if (red == null)
		{
			return (Vector2.zero);
		}
		
		Vector2 redPos = red.GetPosition();
		if (redPos.y == 0f)
		{
			redPos.y = 0.01f;
		}
		
		return (redPos);
	}
	
	/// <summary>
	/// Pops the oldest red thing: on a miss (withAnim) it shows a shocked startle as it bursts; on
	/// the double-goal zap it just bursts. A red thing still hidden in the moon's crater also stops
	/// the spawn animation, so the crater does not reveal a dead enemy.
	/// </summary>
	public void ExplodeOldestSubEnemyWithAnim(bool withAnim)
	{
		EnemyRed red = OldestRedThing();
		
		if (red == null)
		{
			return;
		}
		
		EnemyMoon moon = sharedGP.AccessMoon();
		
		if (!red.isVisible)
		{
			moon.StopSpawnAnim();
		}
		else if (withAnim)
		{
			ShowShockedPop(red.x, red.y);
		}
		
		red.DeactivateWithExplosion(true);
		RemoveEnemyFromEnemiesArray(red);
		moon.AddEnemyToGraveyard(red);
	}
	
	/// <summary>
	/// Removes every red thing at once with no effects (the skipped ending). Safe to repeat, and
	/// safe after BlowAwaySubEnemies.
	/// </summary>
	public void RemoveAllSubEnemies()
	{
		List<EnemyRed> reds = AllRedThings();
		EnemyMoon moon = sharedGP.AccessMoon();
		
		for (int i = 0 ; i < reds.Count ; i++)
		{
			EnemyRed red = reds[i];
			red.DeactivateWithExplosion(false);
			RemoveEnemyFromEnemiesArray(red);
			moon.AddEnemyToGraveyard(red);
		}
		
		HidePopSprites();
	}
	
	/// <summary>
	/// The moon's final explosion: every red thing bursts and a copy of it is flung away from the
	/// moon, spinning off the screen.
	/// </summary>
	public void BlowAwaySubEnemies()
	{
		List<EnemyRed> reds = AllRedThings();
		EnemyMoon moon = sharedGP.AccessMoon();
		float flingDist = Futile.screen.height;
		
		for (int i = 0 ; i < reds.Count ; i++)
		{
			EnemyRed red = reds[i];
			
			if (red.isVisible)
			{
				Vector2 away = new Vector2(red.x - moon.x, red.y - moon.y);
				float awayLen = away.magnitude;
				if (awayLen < 0.01f)
				{
					away = new Vector2(0f, 1f);
				}
				else
				{
					away = away / awayLen;
				}
				
				FSprite flung = GetPopSprite(red.x, red.y);
				Go.to(flung, 0.8f, new GoTweenConfig()
					.fPositionX(red.x + away.x * flingDist)
					.fPositionY(red.y + away.y * flingDist)
					.fRotation(RXRandom.Bool() ? 720f : -720f)
					.fScale(0.4f)
					.onComplete(c => { flung.isVisible = false; }));
			}
			
			red.DeactivateWithExplosion(true);
			RemoveEnemyFromEnemiesArray(red);
			moon.AddEnemyToGraveyard(red);
		}
	}
	
	/// <summary>
	/// Full per-run reset, called after GamePlay has killed all tweens and delayed calls. The moon
	/// stays registered and the game mode is kept.
	/// </summary>
	public void ResetRocket()
	{
		inFlight = false;
		RemoveListenForUpdate();
		passedEnemies.Clear();
		
		isVisible = false;
		SetPosition(0f, sharedGP.playfieldYOffset);
		
		// Nothing else clears fever between runs.
		feverMode = false;
		
		// Red things left from the last run would keep moving and stay hittable.
		RemoveAllSubEnemies();
	}
	
	void ShowShockedPop(float popX, float popY)
	{
		FSprite pop = GetPopSprite(popX, popY);
		
		GoTweenChain popChain = new GoTweenChain()
			.append(new GoTween(pop, 0.08f, new GoTweenConfig().fScaleX(1.3f).fScaleY(0.8f)))
			.append(new GoTween(pop, 0.08f, new GoTweenConfig().fScaleX(0.9f).fScaleY(1.25f)))
			.append(new GoTween(pop, 0.15f, new GoTweenConfig().fScale(1.8f).fAlpha(0f)));
		popChain.setOnCompleteHandler(c => { pop.isVisible = false; });
		popChain.autoRemoveOnComplete = true;
		popChain.play();
	}
	
	/// <summary>
	/// A free pop sprite, shocked face, at the given stage position. They live in the effect batch
	/// (at the stage origin) rather than in the rocket, which moves.
	/// </summary>
	FSprite GetPopSprite(float popX, float popY)
	{
		FSprite pop = null;
		
		for (int i = 0 ; i < popSprites.Count ; i++)
		{
			if (!popSprites[i].isVisible)
			{
				pop = popSprites[i];
				break;
			}
		}
		
		if (pop == null)
		{
			pop = new FSprite("angryThing3");
			popSprites.Add(pop);
		}
		
		if (pop.container == null)
		{
			sharedGP.AccessEffectSpritesBatch().AddChild(pop);
		}
		
		Go.killAllTweensWithTarget(pop);
		pop.SetPosition(popX, popY);
		pop.scale = 1f;
		pop.rotation = 0f;
		pop.alpha = 1f;
		pop.isVisible = true;
		
		return (pop);
	}
	
	void HidePopSprites()
	{
		for (int i = 0 ; i < popSprites.Count ; i++)
		{
			Go.killAllTweensWithTarget(popSprites[i]);
			popSprites[i].isVisible = false;
		}
	}
	
	void UpdateFlameColor()
	{
		if (rocketFlame == null)
		{
			return;
		}
		
		if (_feverMode)
		{
			rocketFlame.color = feverFlameColor;
		}
		else if (rocketGameMode == GamePlay.gameModes.sixtySecChallenge)
		{
			// The flame takes the mode's colour, as the orbs and baseline do (blue for the
			// sixty-second mode).
			rocketFlame.color = new Color(0.6f, 0.6f, 1f);
		}
		else
		{
			rocketFlame.color = flameColor;
		}
	}
}
