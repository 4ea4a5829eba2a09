using UnityEngine;

/// <summary>
/// Gold sparkles sprayed sideways from the "X4" bonus label. The caller sets the side (0 or 180
/// degrees), the spin direction and the start size, and adds them all at nearly one point.
/// </summary>
public class SparkyStarburst : FParticleDefinition
{
	public SparkyStarburst () : base("star1-4")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 0.85F, 0.4F, 1F);
		SetEndColor(1F, 0.6F, 0.1F, 0F);
		emitAngle = 0;
		emitAngleVar = 25;
		speed = 260F;
		speedVar = 120F;
		dampeningPercent = 4F;
		accelY = 150F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.6F * hdRescale;
		startScaleVar = 0.15F * hdRescale;
		endScale = 0.1F * hdRescale;
		endScaleVar = 0.05F * hdRescale;
		lifetime = 0.6F;
		lifeVar = 0.2F;
		endRotation = 180;
		endRotationVar = 60;
		flickerSpeed = 4;
		flickerIntensity = 0.3F;
	}
}
