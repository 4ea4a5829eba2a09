using UnityEngine;

/// <summary>
/// Perfect-shot star ring. The caller adds one star per step round a circle, sets the start size and
/// the upward pull, and switches life (and, for the 10-point style, speed); the speed here is the
/// 20-point style's, for a half-second life.
/// </summary>
public class BonusStars : FParticleDefinition
{
	public BonusStars (string elementName) : base(elementName)
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 1F, 0.8F, 1F);
		SetEndColor(1F, 0.8F, 0.3F, 0F);
		emitAngle = 0;
		// Even ring: no spread in angle or speed.
		emitAngleVar = 0;
		speed = 420F;
		speedVar = 0F;
		accelY = -350F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.75F * hdRescale;
		startScaleVar = 0.05F * hdRescale;
		endScale = 0.3F * hdRescale;
		endScaleVar = 0F;
		lifetime = 0.5F;
		lifeVar = 0.05F;
		endRotation = 180;
	}
}
