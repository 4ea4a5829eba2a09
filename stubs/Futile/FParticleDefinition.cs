// Stand-in for FParticleDefinition from the game's extended Futile: the recipe for one particle, given to
// FParticleSystem.AddParticle, which reads it at that moment (the game changes one definition between adds).
// Angles are in degrees; each *Var field is a random +/- spread around its value.
using System;
using UnityEngine;

public class FParticleDefinition
{
	// Where the particle is emitted, in the particle system's space.
	public float x = 0f;
	public float y = 0f;

	public float emitAngle = 0f;
	public float emitAngleVar = 0f;
	public float speed = 0f;
	public float speedVar = 0f;
	// Pull along y over the particle's life (per second squared).
	public float accelY = 0f;
	// Speed lost per frame, in percent.
	public float dampeningPercent = 0f;

	// Seconds the particle lives.
	public float lifetime = 1f;
	public float lifeVar = 0f;

	public float startScale = 1f;
	public float startScaleVar = 0f;
	public float endScale = 1f;
	public float endScaleVar = 0f;
	// Y scale when it is set apart from the X scale (stretched particles).
	public float startScaleY = 1f;
	public float startScaleYVar = 0f;
	public float endScaleY = 1f;
	public float endScaleYVar = 0f;

	public float startRotation = 0f;
	public float endRotation = 0f;
	public float endRotationVar = 0f;
	// Turn the particle to face the direction it is emitted in.
	public bool orientToStartAngle = false;

	public Color startColor = Color.white;
	public Color endColor = Color.white;
	// Alpha flicker: how fast and how strong.
	public float flickerSpeed = 0f;
	public float flickerIntensity = 0f;

	public FParticleDefinition(string elementName)
	{
	}

	public void SetStartColor(float r, float g, float b, float a)
	{
		startColor = new Color(r, g, b, a);
	}

	public void SetEndColor(float r, float g, float b, float a)
	{
		endColor = new Color(r, g, b, a);
	}
}
