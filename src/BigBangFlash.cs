using UnityEngine;

/// <summary>
/// Bright flash ring of the final explosion. The caller adds 18 at the moon, 20 degrees apart; big
/// soft blobs that swell quickly and fade to nothing.
/// </summary>
public class BigBangFlash : FParticleDefinition
{
	public BigBangFlash () : base("softBlob1")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 1F, 1F, 1F);
		SetEndColor(0.6F, 0.7F, 1F, 0F);
		emitAngle = 0;
		emitAngleVar = 4;
		speed = 320F;
		speedVar = 40F;
		dampeningPercent = 6F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 3F * hdRescale;
		startScaleVar = 0.3F * hdRescale;
		endScale = 6F * hdRescale;
		endScaleVar = 0.5F * hdRescale;
		lifetime = 0.35F;
		lifeVar = 0.05F;
	}
}
