/*
 * Sets up short-lived softBlob1 particles that are emitted toward 270 degrees and shrink from 2 to
 * 1.5 times hdScale while their colour fades to zero alpha.
 */
using UnityEngine;

public class AngerFlames : FParticleDefinition
{
    public AngerFlames () : base("softBlob1")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
        SetStartColor(0.26F, 0.125F, 0.1F, 0.75F);
		SetEndColor(0.1F, 0.1F, 0.25F, 0.0F);
		emitAngle = 90 + 180;
		emitAngleVar = 4;
		startScale = 2F * hdRescale;
		startScaleVar = 0.1F * hdRescale;
		endScale = 1.5F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		lifetime = 0.25F;
		lifeVar = 0.01F;
		accelY = 800F;
		speed = 50F;
		speedVar = 20F;
	}
}
