using UnityEngine;

/// <summary>
/// Stars of the final explosion, thrown all round the moon. The caller makes three of them, sets
/// their tints, flicker and spin, and adds 36 of each at one point without stepping the angle, so
/// the spread of angle, speed and life here is what scatters them.
/// </summary>
public class BigBangStars : FParticleDefinition
{
	public BigBangStars () : base("star1-4")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 1F, 1F, 1F);
		SetEndColor(0.6F, 0.6F, 1F, 0.7F);
		emitAngle = 0;
		emitAngleVar = 360;
		speed = 520F;
		speedVar = 260F;
		// Per-frame speed loss, so the burst slows to a drift; a light pull down makes the stars sink.
		dampeningPercent = 4F;
		accelY = 60F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.9F * hdRescale;
		startScaleVar = 0.3F * hdRescale;
		endScale = 0.3F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		lifetime = 1.6F;
		lifeVar = 0.5F;
		endRotation = 360;
		endRotationVar = 120;
	}
}
