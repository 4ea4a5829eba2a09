/*
 * Implements a small enemy that appears at the moon's spawn point, drifts out hidden and, on
 * RevealSubEnemy, pops out with a squash and stretch before it starts moving. A hit removes it
 * from the rocket's enemy list and gives it to the moon's graveyard. ResurrectRedGuy adds it back
 * to the list and spawns it again.
 */
using UnityEngine;

public class EnemyRed : EnemyBase
{
    private int sideToSpawnOn;
    private FSprite angrySprite;
    private FAtlasElement shockedFace;
    private FAtlasElement normalFace;
    private GoTweenConfig revealScale1;
    private GoTweenConfig revealScale2;
    private GoTweenConfig revealScale3;

    public EnemyRed ()
	{
	}

	protected override void AdditionalInit(){
        myRadius = 14.5F;
		minEdgeDist = myRadius * 0.95F;
		float betweenSpace = myRadius * 2.5F;
        // Squared so it can be compared with squared distances. With radius 14.5 the gap is 36.25,
        // giving (rocketRadius + 36.25) squared.
        collisionDistSQ = (rocketRadius + betweenSpace) * (rocketRadius + betweenSpace);
        isMoon = false;
        sideToSpawnOn = 1;
        angrySprite = new FSprite("angryThing2");
        shockedFace = Futile.atlasManager.GetElementWithName("angryThing3");
        normalFace = Futile.atlasManager.GetElementWithName("angryThing2");
        // The three scale configs are built once and reused for every reveal punch.
        revealScale1 = new GoTweenConfig().floatProp("scaleX", 1.25F).floatProp("scaleY", 0.75F);
        revealScale2 = new GoTweenConfig().floatProp("scaleX", 0.85F).floatProp("scaleY", 1.15F);
        revealScale3 = new GoTweenConfig().floatProp("scaleX", 1F).floatProp("scaleY", 1F);
        AddChild(angrySprite);
		GamePlay.sharedGamePlay.AddToEnemyContainer(this);
		SpawnSelf ();
	}

	public EnemyRed ResurrectRedGuy(){
		GamePlay.sharedGamePlay.AccessRocket().AddEnemyToEnemiesArray(this);
        ChangeFaceToShocked(false);
        SpawnSelf();
        scaleX = 1F;
        scaleY = 1F;
		return this;
	}

    public void ChangeFaceToShocked(bool shocked)
    {
        if (shocked)
        {
            angrySprite.element = shockedFace;
        }
        else
        {
            angrySprite.element = normalFace;
        }
    }

	private void SpawnSelf(){
		EnemyMoon moon = GamePlay.sharedGamePlay.AccessMoon();
		Vector2 posOffset = moon.spawnPoint;
        // The side is taken from the sign of the spawn point's x, and later moves use it to head
        // away from the moon.
        if (posOffset.x < 0)
        {
            sideToSpawnOn = -1;
        }
        else
        {
            sideToSpawnOn = 1;
        }
        x = moon.x + posOffset.x;
		y = posOffset.y;
		totalVelocity = 3;
		CalcVelXY ();
		isVisible = false;
		// The body is tilted -35 degrees while the face is tilted +35, so the face ends up level.
		rotation = -35F;
		angrySprite.rotation = 35F;
		// After 0.5s it drifts over 0.9s by 0.6 radius sideways (8.7) and 0.85 radius up (12.325).
		Go.to(this, 0.9F, new GoTweenConfig().setDelay(0.5F).floatProp("x", x + (myRadius * 0.6F * sideToSpawnOn)).floatProp("y", y + (myRadius * 0.85F)));
	}

	public void RevealSubEnemy(){
		isVisible = true;
		// Moves 17.4 sideways and 19.14 up with QuintOut easing, then becomes active 0.25s after
		// that move ends.
		GoTween fastMove = new GoTween(this, 0.25F, new GoTweenConfig().floatProp("x", x + (myRadius * 1.2F * sideToSpawnOn)).floatProp("y", y + (myRadius * 1.32F)));
		fastMove.easeType = GoEaseType.QuintOut;
		GoTweenChain chain = new GoTweenChain();
		chain.append(fastMove).appendDelay(0.25F);
		chain.setOnCompleteHandler((AbstractGoTween g) =>{ActivateSubEnemy();
			
		});
		chain.autoRemoveOnComplete = true;
		chain.play();
		GoTweenChain revealPunch = new GoTweenChain().append(new GoTween(this, 0.06666F, revealScale1))
			.append(new GoTween(this, 0.1F, revealScale2))
				.append(new GoTween(this, 0.15F, revealScale3));
		revealPunch.autoRemoveOnComplete = true;
		revealPunch.goToAndPlay(0);
	}

	/// <summary>
	/// Removes the spawn tilt and starts per-frame movement through UpdateMovement.
	/// </summary>
	private void ActivateSubEnemy(){
		rotation = 0;
		angrySprite.rotation = 0F;
		ListenForUpdate(UpdateMovement);
	}

	public override void EnemyHit(){
		DeactivateWithExplosion(false);
		GamePlay sharedgp = GamePlay.sharedGamePlay;
		sharedgp.RedThingFreakout (x, y);
		sharedgp.AccessRocket ().RemoveEnemyFromEnemiesArray (this);
		sharedgp.AccessMoon ().AddEnemyToGraveyard (this);
	}

	/// <summary>
	/// Kills this enemy's tweens and update listener before hiding it. With exp set, the
	/// explosion's rotation is the velocity angle in degrees, negated.
	/// </summary>
	public void DeactivateWithExplosion(bool exp){
		Go.killAllTweensWithTarget(this);
		RemoveListenForUpdate();
		if (exp) {
			// The velocity angle is converted from radians to degrees and
			// negated for the explosion rotation.
			float trueVelAngle = Mathf.Rad2Deg * Mathf.Atan2 (enemyVel.y, enemyVel.x);
			GamePlay.sharedGamePlay.PlayExplosion (x, y, -trueVelAngle);
			isVisible = false;
		}
		else {
			isVisible = false;
		}
	}
}
