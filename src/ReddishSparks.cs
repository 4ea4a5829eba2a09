using UnityEngine;

/// <summary>
/// Red spark explosion, used on the win captions and on a costume unlock. Callers set the speed,
/// sizes, life and spin; the sparks fly all round from one point and fade out.
/// </summary>
public class ReddishSparks : FParticleDefinition
{
	public ReddishSparks (string elementName) : base(elementName)
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 0.45F, 0.3F, 1F);
		SetEndColor(1F, 0.2F, 0.1F, 0F);
		emitAngle = 0;
		emitAngleVar = 360;
		speed = 900F;
		speedVar = 300F;
		dampeningPercent = 10F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.75F * hdRescale;
		startScaleVar = 0.2F * hdRescale;
		endScale = 0.25F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		lifetime = 0.35F;
		lifeVar = 0.1F;
		endRotation = 100;
		endRotationVar = 60;
	}
}
