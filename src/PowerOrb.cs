using UnityEngine;
using System;

/// <summary>
/// One of the two orbs at the ends of the baseline. Their colour shows the life state (red one
/// life, blue two, green or yellow when an x4 goal is pending). GamePlay owns the node itself (x, y,
/// scale, isVisible) and slides the orbs together at a goal, so everything the orb animates on its
/// own is on the children inside pulseHolder.
/// </summary>
public class PowerOrb : FContainer
{
	FContainer pulseHolder;
	FSprite orbGlow;
	FSprite orbCore;
	
	Color orbColor = GamePlay.boltBlue;
	
	bool orbActive = false;
	float shimmerTime = 0f;
	
	// Alpha of the glow while playing and after game over.
	float activeGlowAlpha = 0.85f;
	float idleGlowAlpha = 0.4f;
	
	public PowerOrb()
	{
		pulseHolder = new FContainer();
		AddChild(pulseHolder);
		
		orbGlow = new FSprite("greyGlow");
		orbGlow.shader = FShader.Additive;
		orbGlow.scale = 1.6f;
		pulseHolder.AddChild(orbGlow);
		
		orbCore = new FSprite("softBlob1");
		orbCore.shader = FShader.Additive;
		orbCore.scale = 0.6f;
		pulseHolder.AddChild(orbCore);
		
		SetIdleLook();
		ApplyColor(orbColor);
	}
	
	/// <summary>
	/// Full reset at every InitVariables: undoes DeactivateOrb and any half-finished tween, then
	/// sets the colour.
	/// </summary>
	public void ResetPowerOrbWithColor(Color newColor)
	{
		RemoveListenForUpdate();
		orbActive = false;
		
		Go.killAllTweensWithTarget(pulseHolder);
		Go.killAllTweensWithTarget(orbGlow);
		Go.killAllTweensWithTarget(orbCore);
		
		pulseHolder.scale = 1f;
		pulseHolder.rotation = 0f;
		orbGlow.scale = 1.6f;
		orbCore.scale = 0.6f;
		orbGlow.alpha = activeGlowAlpha;
		orbCore.alpha = 1f;
		
		ApplyColor(newColor);
	}
	
	/// <summary>
	/// Instant with 0 seconds, otherwise tweened. A new change always replaces one still running.
	/// </summary>
	public void ChangeColor(Color newColor, float seconds)
	{
		Go.killAllTweensWithTarget(orbGlow);
		Go.killAllTweensWithTarget(orbCore);
		
		orbColor = newColor;
		
		if (seconds <= 0f)
		{
			ApplyColor(newColor);
		}
		else
		{
			Go.to(orbGlow, seconds, new GoTweenConfig().fSpriteColor(newColor));
			Go.to(orbCore, seconds, new GoTweenConfig().fSpriteColor(CoreColorFor(newColor)));
		}
	}
	
	/// <summary>
	/// Starts the idle shimmer. Each run it follows a DeactivateOrb, so it brings the active look
	/// back too. Calling it twice is harmless: a node has one update listener.
	/// </summary>
	public void StartUpdate()
	{
		orbActive = true;
		orbGlow.alpha = activeGlowAlpha;
		orbCore.alpha = 1f;
		ListenForUpdate(UpdateOrb);
	}
	
	/// <summary>
	/// Game over or reset: the shimmer stops and the orb dims. Safe to repeat.
	/// </summary>
	public void DeactivateOrb()
	{
		RemoveListenForUpdate();
		orbActive = false;
		SetIdleLook();
	}
	
	/// <summary>
	/// A pulse on the song's beat: strongest on the kick, a little less on the snare, small on the
	/// hats, and biggest for the ending's beats (types 5 and 6). It grows with the song level and
	/// also runs after game over, while the song fades out.
	/// </summary>
	public void OrbBeatAnim(int bType, int songLevel)
	{
		float pulse;
		switch (bType)
		{
			case 1:
				pulse = 0.3f;
				break;
			case 3:
				pulse = 0.22f;
				break;
			case 2:
			case 4:
				pulse = 0.1f;
				break;
			default:
				pulse = 0.4f;
				break;
		}
		
		// Level 1 adds 1%, level 19 adds 19%.
		pulse = pulse * (1f + (float)songLevel * 0.01f);
		
		if (!orbActive)
		{
			pulse = pulse * 0.5f;
		}
		
		Go.killAllTweensWithTarget(pulseHolder);
		pulseHolder.scale = 1f;
		Go.to(pulseHolder, 0.1f, new GoTweenConfig().fScale(1f + pulse).setIterations(2, GoLoopType.PingPong));
	}
	
	void UpdateOrb()
	{
		// Slow spin and a soft flicker of the glow.
		shimmerTime += Time.deltaTime;
		pulseHolder.rotation = shimmerTime * 40f;
		orbGlow.alpha = activeGlowAlpha - 0.1f + Mathf.Sin(shimmerTime * 9f) * 0.1f;
	}
	
	void SetIdleLook()
	{
		orbGlow.alpha = idleGlowAlpha;
		orbCore.alpha = 0.7f;
	}
	
	void ApplyColor(Color newColor)
	{
		orbColor = newColor;
		orbGlow.color = newColor;
		orbCore.color = CoreColorFor(newColor);
	}
	
	// The core is the orb colour halfway to white.
	Color CoreColorFor(Color c)
	{
		return (new Color((c.r + 1f) * 0.5f, (c.g + 1f) * 0.5f, (c.b + 1f) * 0.5f, c.a));
	}
}
