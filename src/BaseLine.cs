using UnityEngine;
using System;

/// <summary>
/// The bottom line of the playfield, where shots start and the goal line lands. Its colour shows
/// the life state like the power orbs. GamePlay owns the node (y, scaleX, isVisible), so the line
/// animates only its sprites: the bar, its glow, a flash for goals and new bests, and a copy of the
/// goal line's trail left behind when the goal line jumps away.
/// </summary>
public class BaseLine : FContainer
{
	FSprite lineBar;
	FSprite lineGlow;
	FSprite lineFlash;
	FSprite dummyTrail;
	
	Color lineColor = GamePlay.boltBlue;
	
	float lineOpacity = 0f;
	bool lineActive = false;
	float shimmerTime = 0f;
	
	// The dummy trail retracts to this fraction of its length per second while it fades.
	float dummyRetractPerSecond = 0.02f;
	float dummyFadePerSecond = 2f;
	
	public BaseLine()
	{
		float screenWidth = Futile.screen.width;
		
		// Same element as GoalLine's trail, so a scaleY taken from it means the same length here.
		dummyTrail = new FSprite("goalTrail");
		dummyTrail.shader = FShader.Additive;
		dummyTrail.anchorY = 0f;
		dummyTrail.scaleX = screenWidth / dummyTrail.textureRect.width;
		dummyTrail.scaleY = 0f;
		dummyTrail.isVisible = false;
		AddChild(dummyTrail);
		
		lineGlow = new FSprite("barGlowb");
		lineGlow.shader = FShader.Additive;
		lineGlow.scaleX = screenWidth / lineGlow.textureRect.width;
		AddChild(lineGlow);
		
		// At node scaleX 1 the bar spans the screen width.
		lineBar = new FSprite("barBrightb");
		lineBar.scaleX = screenWidth / lineBar.textureRect.width;
		lineBar.scaleY = 0.4f;
		AddChild(lineBar);
		
		lineFlash = new FSprite("barGlowb");
		lineFlash.shader = FShader.Additive;
		lineFlash.scaleX = lineGlow.scaleX;
		lineFlash.alpha = 0f;
		lineFlash.isVisible = false;
		AddChild(lineFlash);
		
		ApplyColor(lineColor);
		ApplyOpacity();
	}
	
	/// <summary>
	/// Full reset at every InitVariables: undoes DeactivateBaseLine and any half-finished effect,
	/// then sets the colour.
	/// </summary>
	public void ResetBaseLineWithColor(Color newColor)
	{
		RemoveListenForUpdate();
		lineActive = false;
		
		Go.killAllTweensWithTarget(lineGlow);
		Go.killAllTweensWithTarget(lineFlash);
		
		lineGlow.scaleY = 1f;
		lineFlash.alpha = 0f;
		lineFlash.scaleY = 1f;
		lineFlash.isVisible = false;
		dummyTrail.scaleY = 0f;
		dummyTrail.isVisible = false;
		lineOpacity = 0f;
		
		ApplyColor(newColor);
		ApplyOpacity();
	}
	
	public void ChangeColor(Color newColor)
	{
		ApplyColor(newColor);
	}
	
	/// <summary>
	/// Starts the update. Nothing stops it before a new run after a pause-menu quit, so it must be
	/// (and is) safe to call twice: a node has one update listener.
	/// </summary>
	public void StartUpdate()
	{
		lineActive = true;
		ApplyColor(lineColor);
		ApplyOpacity();
		ListenForUpdate(UpdateBaseLine);
	}
	
	/// <summary>
	/// Game over: the update stops and the line dims to grey.
	/// </summary>
	public void DeactivateBaseLine()
	{
		RemoveListenForUpdate();
		lineActive = false;
		dummyTrail.isVisible = false;
		
		Color grey = new Color(0.5f, 0.5f, 0.6f);
		lineBar.color = grey;
		lineGlow.color = grey;
		ApplyOpacity();
	}
	
	/// <summary>
	/// The goal line has landed: a white flash along the bar.
	/// </summary>
	public void ReachedGoal()
	{
		Flash(Futile.white, 2.5f, 0.4f);
	}
	
	/// <summary>
	/// The hi-score line has landed: a bigger, longer gold flash. GamePlay plays the sounds and the
	/// star particles.
	/// </summary>
	public void ReachedHiScore()
	{
		Flash(GamePlay.colGoldTextTop, 4f, 0.8f);
	}
	
	/// <summary>
	/// Shows a copy of the goal line's trail at the baseline as the goal line jumps away; the update
	/// fades and retracts it.
	/// </summary>
	public void ShowDummyTrail(float trailAlpha, float trailScaleY)
	{
		dummyTrail.color = lineColor;
		dummyTrail.alpha = Mathf.Clamp01(trailAlpha);
		dummyTrail.scaleY = trailScaleY;
		dummyTrail.isVisible = trailScaleY > 0f && trailAlpha > 0f;
	}
	
	/// <summary>
	/// The same value as the goal line's: brighter as the goal nears. Clamped to 0..1.
	/// </summary>
	public void UpdateOpacity(float newOpacity)
	{
		lineOpacity = Mathf.Clamp01(newOpacity);
		ApplyOpacity();
	}
	
	/// <summary>
	/// The glow swells on the beat (most on kick and snare) and settles within 80% of a beat. Also
	/// runs after game over, while the song fades.
	/// </summary>
	public void BaseLineBeatAction(int bType, float beatLength)
	{
		float swell;
		switch (bType)
		{
			case 1:
			case 3:
				swell = 1.6f;
				break;
			case 2:
			case 4:
				swell = 1.25f;
				break;
			default:
				swell = 2f;
				break;
		}
		
		float halfTime = beatLength * 0.4f;
		if (halfTime <= 0f)
		{
			halfTime = 0.1f;
		}
		
		Go.killAllTweensWithTarget(lineGlow);
		lineGlow.scaleY = 1f;
		Go.to(lineGlow, halfTime, new GoTweenConfig().fScaleY(swell).setIterations(2, GoLoopType.PingPong));
	}
	
	void UpdateBaseLine()
	{
		float delta = Time.deltaTime;
		shimmerTime += delta;
		
		if (dummyTrail.isVisible)
		{
			dummyTrail.scaleY = dummyTrail.scaleY * Mathf.Pow(dummyRetractPerSecond, delta);
			dummyTrail.alpha = dummyTrail.alpha - dummyFadePerSecond * delta;
			
			if (dummyTrail.alpha <= 0f || dummyTrail.scaleY * dummyTrail.textureRect.height < 1f)
			{
				dummyTrail.scaleY = 0f;
				dummyTrail.isVisible = false;
			}
		}
		
		// A faint shimmer on the bar.
		lineBar.alpha = BarAlpha() * (0.92f + Mathf.Sin(shimmerTime * 6f) * 0.08f);
	}
	
	void Flash(Color flashColor, float flashScaleY, float seconds)
	{
		Go.killAllTweensWithTarget(lineFlash);
		lineFlash.color = flashColor;
		lineFlash.alpha = 1f;
		lineFlash.scaleY = 1f;
		lineFlash.isVisible = true;
		Go.to(lineFlash, seconds, new GoTweenConfig()
			.fAlpha(0f)
			.fScaleY(flashScaleY)
			.onComplete(c => { lineFlash.isVisible = false; }));
	}
	
	// Half bright far from the goal, full as it lands; dim after game over.
	float BarAlpha()
	{
		if (!lineActive)
		{
			return (0.4f);
		}
		return (0.5f + lineOpacity * 0.5f);
	}
	
	void ApplyOpacity()
	{
		lineBar.alpha = BarAlpha();
		lineGlow.alpha = BarAlpha() * 0.6f;
	}
	
	void ApplyColor(Color newColor)
	{
		lineColor = newColor;
		lineBar.color = newColor;
		lineGlow.color = newColor;
	}
}
