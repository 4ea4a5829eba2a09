using UnityEngine;

/// <summary>
/// Victory star rain. The caller only moves x across the screen and sets the tints and spin, so
/// the stars start just above the top edge and fall. The end colours the caller gives keep their
/// alpha, so the life is long enough for every star to leave the screen before it ends.
/// </summary>
public class StarShower : FParticleDefinition
{
	public StarShower () : base("star1-4")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 1F, 1F, 1F);
		SetEndColor(1F, 1F, 1F, 1F);
		// Stage origin is the screen centre: start 20 points above the top edge.
		y = Futile.screen.halfHeight + 20F;
		// 90 degrees is straight down; positive accelY pulls down too.
		emitAngle = 90;
		emitAngleVar = 15;
		speed = 400F;
		speedVar = 120F;
		accelY = 400F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.6F * hdRescale;
		startScaleVar = 0.2F * hdRescale;
		endScale = 0.4F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		// At 2 s a star has fallen 400*2 + 400*2*2/2 = 1600 points, more than a screen height.
		lifetime = 2.2F;
		lifeVar = 0.2F;
		// Only used when the caller sets a flickerSpeed.
		flickerIntensity = 0.3F;
	}
}
