using UnityEngine;

/// <summary>
/// Impact lines around the game-over score. The caller sets the sizes (stretched along Y), tints and
/// speed and steps the angle round a circle; the lines point outward and slow to a stop.
/// </summary>
public class ExpLinesA : FParticleDefinition
{
	public ExpLinesA (string elementName) : base(elementName)
	{
		float hdRescale = GamePlay.sharedGamePlay.hdScale;
		SetStartColor(1F, 0.6F, 0.8F, 0.45F);
		SetEndColor(0.5F, 0.5F, 0.8F, 0F);
		emitAngle = 0;
		emitAngleVar = 16;
		speed = 480F;
		speedVar = 40F;
		dampeningPercent = 12F;
		orientToStartAngle = true;
		// Scales are multiplied by hdScale to keep the same on-screen size at HD resolution.
		startScale = 0.75F * hdRescale;
		startScaleVar = 0.12F * hdRescale;
		endScale = 2F * hdRescale;
		endScaleVar = 0.2F * hdRescale;
		lifetime = 0.45F;
		lifeVar = 0.1F;
	}
}
