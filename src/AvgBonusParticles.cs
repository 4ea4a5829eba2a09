using UnityEngine;

/// <summary>
/// One star per tick of the game-over average count-up, popped up from the end of the number in
/// the blue of the average text. The caller turns the start rotation a little each tick.
/// </summary>
public class AvgBonusParticles : FParticleDefinition
{
	public AvgBonusParticles () : base("star1-4")
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(0.85F, 0.85F, 1F, 1F);
		SetEndColor(0.41F, 0.39F, 0.73F, 0F);
		// 270 degrees is straight up; positive accelY pulls the stars back down.
		emitAngle = 270;
		emitAngleVar = 35;
		speed = 160F;
		speedVar = 50F;
		accelY = 220F;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.55F * hdRescale;
		startScaleVar = 0.1F * hdRescale;
		endScale = 0.15F * hdRescale;
		endScaleVar = 0.05F * hdRescale;
		lifetime = 0.7F;
		lifeVar = 0.15F;
		endRotation = 180;
		endRotationVar = 45;
	}
}
