using UnityEngine;

/// <summary>
/// Soft smoke ring of the final explosion, also the impact puff around the game-over score. Callers
/// step the angle between adds and set pull and dampening; the puffs swell, turn and fade out.
/// </summary>
public class BigBangSmoke : FParticleDefinition
{
	public BigBangSmoke () : base("smokePuff1-3")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(0.8F, 0.8F, 1F, 0.35F);
		SetEndColor(0.4F, 0.3F, 0.6F, 0F);
		emitAngle = 0;
		// A little jitter so the stepped ring is not perfectly even.
		emitAngleVar = 6;
		speed = 500F;
		speedVar = 60F;
		dampeningPercent = 8F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 1.5F * hdRescale;
		startScaleVar = 0.3F * hdRescale;
		endScale = 3F * hdRescale;
		endScaleVar = 0.5F * hdRescale;
		lifetime = 1.6F;
		lifeVar = 0.4F;
		endRotation = 120;
		endRotationVar = 40;
	}
}
