using UnityEngine;

/// <summary>
/// New-high-score fountain. The caller fires it up and inward from each screen edge at the
/// baseline (310 and 230 degrees) and adds 50 at one point each side, so the spread of angle,
/// speed and life here fans them out; the pull down arcs them back.
/// </summary>
public class StarBurst : FParticleDefinition
{
	public StarBurst () : base("star1-4")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 0.95F, 0.7F, 1F);
		SetEndColor(1F, 0.6F, 0.3F, 0F);
		// 310 degrees clockwise is up and to the right.
		emitAngle = 310;
		emitAngleVar = 20;
		speed = 700F;
		speedVar = 250F;
		accelY = 500F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.8F * hdRescale;
		startScaleVar = 0.3F * hdRescale;
		endScale = 0.3F * hdRescale;
		endScaleVar = 0.1F * hdRescale;
		lifetime = 1.4F;
		lifeVar = 0.4F;
		endRotationVar = 90;
	}
}
