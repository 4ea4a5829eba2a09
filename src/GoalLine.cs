using UnityEngine;
using System;

/// <summary>
/// The next-goal line and the hi-score line. GamePlay owns the node's y as the score meter's state
/// (and x, scaleX, isVisible), and adds the label as a child, so the line only ever animates its
/// own sprites: the bar, its glow and the trail that stretches above it while the line falls.
/// </summary>
public class GoalLine : FContainer
{
	public enum LineTypes
	{
		goalLine,
		hiScoreLine
	}
	
	/// <summary>
	/// Set when the meter has finished: the update then pulls the trail back in.
	/// </summary>
	public bool revertTrail { get; set; }
	
	LineTypes lineType;
	FSprite lineBar;
	FSprite lineGlow;
	FSprite goalTrail;
	
	Color lineColor;
	
	// Current opacity, 0 (a goal step or more away) to 1 (at the baseline).
	float lineOpacity = 0f;
	bool lineActive = false;
	float shimmerTime = 0f;
	
	// Trail alpha at full opacity, and how fast it retracts (fraction left after one second).
	float trailMaxAlpha = 0.5f;
	float trailRetractPerSecond = 0.02f;
	
	public GoalLine(LineTypes newType)
	{
		lineType = newType;
		revertTrail = false;
		
		if (lineType == LineTypes.hiScoreLine)
		{
			lineColor = GamePlay.colGoldTextBase;
		}
		else
		{
			lineColor = GamePlay.colButtonTeal;
		}
		
		float screenWidth = Futile.screen.width;
		
		// The trail hangs above the line (anchor at its bottom) and is sized by scaleY.
		goalTrail = new FSprite("goalTrail");
		goalTrail.shader = FShader.Additive;
		goalTrail.anchorY = 0f;
		goalTrail.scaleX = screenWidth / goalTrail.textureRect.width;
		goalTrail.scaleY = 0f;
		goalTrail.color = lineColor;
		goalTrail.alpha = 0f;
		AddChild(goalTrail);
		
		lineGlow = new FSprite("barGlowb");
		lineGlow.shader = FShader.Additive;
		lineGlow.scaleX = screenWidth / lineGlow.textureRect.width;
		lineGlow.color = lineColor;
		AddChild(lineGlow);
		
		// At node scaleX 1 the bar spans the screen width.
		lineBar = new FSprite("barBrightb");
		lineBar.scaleX = screenWidth / lineBar.textureRect.width;
		lineBar.scaleY = 0.3f;
		lineBar.color = lineColor;
		AddChild(lineBar);
		
		ApplyOpacity();
	}
	
	/// <summary>
	/// Starts the line's own update (idempotent) and brings back the playing look after a
	/// DeactivateGoalLine, since there is no reset method.
	/// </summary>
	public void StartUpdate()
	{
		lineActive = true;
		Go.killAllTweensWithTarget(lineGlow);
		lineGlow.scaleY = 1f;
		lineBar.color = lineColor;
		lineGlow.color = lineColor;
		goalTrail.color = lineColor;
		ApplyOpacity();
		ListenForUpdate(UpdateLine);
	}
	
	/// <summary>
	/// Stops the update (safe if GamePlay already removed the listener) and clears the trail.
	/// </summary>
	public void StopUpdate()
	{
		RemoveListenForUpdate();
		Go.killAllTweensWithTarget(lineGlow);
		lineGlow.scaleY = 1f;
		goalTrail.scaleY = 0f;
		revertTrail = false;
		// Faint until the next run's meter sets it (a hi-score line activated mid-run starts far).
		lineOpacity = 0f;
		ApplyOpacity();
	}
	
	/// <summary>
	/// Game over: the line stays on screen, dimmed and grey, with no trail.
	/// </summary>
	public void DeactivateGoalLine()
	{
		RemoveListenForUpdate();
		lineActive = false;
		goalTrail.scaleY = 0f;
		
		Color grey = new Color(0.5f, 0.5f, 0.6f);
		lineBar.color = grey;
		lineGlow.color = grey;
		ApplyOpacity();
	}
	
	/// <summary>
	/// Trail length in points, behind (above) the falling line.
	/// </summary>
	public void SetTrailLength(float trailPoints)
	{
		if (trailPoints < 0f)
		{
			trailPoints = 0f;
		}
		goalTrail.scaleY = trailPoints / goalTrail.textureRect.height;
		ApplyOpacity();
	}
	
	public float FetchGoalTrailCurrentAlpha()
	{
		return (goalTrail.alpha);
	}
	
	/// <summary>
	/// BaseLine's dummy trail uses the same element, so this scaleY means the same length there.
	/// </summary>
	public float FetchGoalTrailCurrentScaleY()
	{
		return (goalTrail.scaleY);
	}
	
	/// <summary>
	/// At a goal the line jumps a full step up: it is far again, so it goes back to its faint look
	/// and drops its trail (the baseline shows a copy of it).
	/// </summary>
	public void ResetOpacity()
	{
		lineOpacity = 0f;
		goalTrail.scaleY = 0f;
		ApplyOpacity();
	}
	
	/// <summary>
	/// 1 at the baseline, 0 one goal step above it. The hi-score line can be further away than a
	/// step, giving negative values, so it is clamped.
	/// </summary>
	public void UpdateOpacity(float newOpacity)
	{
		lineOpacity = Mathf.Clamp01(newOpacity);
		ApplyOpacity();
	}
	
	public void InitHiScoreLineOpac(float newOpacity)
	{
		UpdateOpacity(newOpacity);
	}
	
	/// <summary>
	/// The glow swells on the kick and snare and a little on the hats, then settles within 80% of a
	/// beat. It also runs after game over, while the song fades.
	/// </summary>
	public void GoalBeatAction(int bType, float beatLength)
	{
		float swell;
		switch (bType)
		{
			case 1:
			case 3:
				swell = 1.8f;
				break;
			case 2:
			case 4:
				swell = 1.3f;
				break;
			default:
				swell = 2.2f;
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
	
	void UpdateLine()
	{
		float delta = Time.deltaTime;
		shimmerTime += delta;
		
		if (revertTrail && goalTrail.scaleY > 0f)
		{
			// Shrinks fast at first and snaps off once short.
			goalTrail.scaleY = goalTrail.scaleY * Mathf.Pow(trailRetractPerSecond, delta);
			if (goalTrail.scaleY * goalTrail.textureRect.height < 1f)
			{
				goalTrail.scaleY = 0f;
			}
		}
		
		// A faint shimmer on the bar.
		lineBar.alpha = BarAlpha() * (0.92f + Mathf.Sin(shimmerTime * 7f) * 0.08f);
	}
	
	// The line never disappears completely: faint far away, full at the baseline.
	float BarAlpha()
	{
		if (!lineActive)
		{
			return (0.35f);
		}
		return (0.3f + lineOpacity * 0.7f);
	}
	
	void ApplyOpacity()
	{
		lineBar.alpha = BarAlpha();
		lineGlow.alpha = BarAlpha() * 0.6f;
		
		if (lineActive)
		{
			goalTrail.alpha = trailMaxAlpha * (0.3f + lineOpacity * 0.7f);
		}
		else
		{
			goalTrail.alpha = 0f;
		}
	}
}
