using UnityEngine;

/// <summary>
/// Smoke puff of a popped red enemy, blown out along its path. The caller sets the angle, the
/// cone and the speed; the puffs swell, slow quickly, rise a little and fade.
/// </summary>
public class AngrySmoke : FParticleDefinition
{
	public AngrySmoke (string elementName) : base(elementName)
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(0.85F, 0.4F, 0.4F, 0.9F);
		SetEndColor(0.45F, 0.3F, 0.35F, 0F);
		emitAngle = 0;
		emitAngleVar = 45;
		speed = 290F;
		speedVar = 60F;
		dampeningPercent = 10F;
		// Negative accelY lifts the smoke.
		accelY = -60F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.6F * hdRescale;
		startScaleVar = 0.15F * hdRescale;
		endScale = 1.4F * hdRescale;
		endScaleVar = 0.2F * hdRescale;
		lifetime = 0.5F;
		lifeVar = 0.15F;
		endRotation = 90;
		endRotationVar = 60;
	}
}
