using UnityEngine;

/// <summary>
/// Radial speed lines of the final explosion. The caller steps the angle round a circle between
/// adds; the lines point outward, shoot out fast and fade.
/// </summary>
public class BigBangLines : FParticleDefinition
{
	public BigBangLines () : base("expLine3-3")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 1F, 1F, 0.9F);
		SetEndColor(0.7F, 0.75F, 1F, 0F);
		emitAngle = 0;
		emitAngleVar = 3;
		speed = 1100F;
		speedVar = 150F;
		dampeningPercent = 8F;
		orientToStartAngle = true;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 1.2F * hdRescale;
		startScaleVar = 0.2F * hdRescale;
		endScale = 0.6F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		lifetime = 0.5F;
		lifeVar = 0.1F;
	}
}
