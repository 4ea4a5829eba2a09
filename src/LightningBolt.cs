using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A jagged bolt drawn from the node's own position to a target given in the parent's space. It
/// grows toward the target over strikeTime, and finishedZapping turns true on the frame it lands
/// (never inside ShootBolt: GamePlay sets it false right after some calls). A stand-alone bolt
/// (fadesAfterStrike) then flickers and fades out by itself; a cluster bolt stays lit until it is
/// reset.
/// </summary>
public class LightningBolt : FContainer
{
	/// <summary>
	/// True once the current strike has reached its target. GamePlay's goal bonus waits for it.
	/// </summary>
	public bool finishedZapping { get; set; }
	
	/// <summary>
	/// Segments per bolt. 0 picks a count from the bolt's length; LightningCluster sets it.
	/// </summary>
	public int segmentCount { get; set; }
	
	bool fadesAfterStrike;
	
	// Two sprites per segment: a wide coloured glow and a thin white core.
	List<FSprite> glowSegments;
	List<FSprite> coreSegments;
	int segmentsInUse = 0;
	
	Vector2 strikeTarget;
	Color boltColor;
	float boltThickness = 1f;
	
	bool zapping = false;
	bool landed = false;
	int shotFrame;
	float zapTimer = 0f;
	float flickerTimer = 0f;
	
	// Seconds for the bolt to reach its target, to hold after landing, and to fade.
	float strikeTime = 0.12f;
	float holdTime = 0.15f;
	float fadeTime = 0.25f;
	
	public LightningBolt(bool fadeAfterStrike)
	{
		fadesAfterStrike = fadeAfterStrike;
		finishedZapping = false;
		segmentCount = 0;
		
		glowSegments = new List<FSprite>();
		coreSegments = new List<FSprite>();
		boltColor = Futile.white;
	}
	
	/// <summary>
	/// Strikes from this node's position to (targetX, targetY). thicknessScale 1 is the normal
	/// width; smaller values give a thinner bolt.
	/// </summary>
	public void ShootBolt(float targetX, float targetY, Color newColor, float thicknessScale)
	{
		strikeTarget = new Vector2(targetX - x, targetY - y);
		boltColor = newColor;
		boltThickness = thicknessScale;
		
		zapping = true;
		landed = false;
		zapTimer = 0f;
		flickerTimer = 0f;
		shotFrame = Time.frameCount;
		
		BuildBoltPath();
		RevealSegments(0f);
		
		ListenForUpdate(UpdateBolt);
	}
	
	/// <summary>
	/// Stops everything and hides the bolt (used after GamePlay has killed tweens and delayed calls).
	/// </summary>
	public void ResetLightningBolt()
	{
		RemoveListenForUpdate();
		zapping = false;
		landed = false;
		finishedZapping = false;
		HideAllSegments();
	}
	
	void UpdateBolt()
	{
		if (!zapping)
		{
			RemoveListenForUpdate();
			return;
		}
		
		float delta = Time.deltaTime;
		zapTimer += delta;
		
		if (!landed)
		{
			// Lands no earlier than the frame after ShootBolt.
			if (zapTimer >= strikeTime && Time.frameCount > shotFrame)
			{
				landed = true;
				zapTimer = 0f;
				RevealSegments(1f);
				finishedZapping = true;
			}
			else
			{
				RevealSegments(Mathf.Clamp01(zapTimer / strikeTime));
			}
			return;
		}
		
		// Re-jag the bolt now and then so it crackles.
		flickerTimer += delta;
		if (flickerTimer >= 0.05f)
		{
			flickerTimer = 0f;
			BuildBoltPath();
			RevealSegments(1f);
		}
		
		if (!fadesAfterStrike)
		{
			return;
		}
		
		if (zapTimer > holdTime)
		{
			float fade = 1f - (zapTimer - holdTime) / fadeTime;
			
			if (fade <= 0f)
			{
				zapping = false;
				HideAllSegments();
				RemoveListenForUpdate();
			}
			else
			{
				SetSegmentsAlpha(fade);
			}
		}
	}
	
	/// <summary>
	/// Lays out a fresh zig-zag path from (0,0) to strikeTarget, the middle points pushed sideways
	/// at random, most in the middle of the bolt and none at its ends.
	/// </summary>
	void BuildBoltPath()
	{
		float boltLength = strikeTarget.magnitude;
		
		int segs = segmentCount;
		if (segs < 1)
		{
			// About one segment every 30 points, between 4 and 16.
			segs = Math.Min(Math.Max((int)(boltLength / 30f), 4), 16);
		}
		
		Vector2 dir = Vector2.zero;
		if (boltLength > 0.01f)
		{
			dir = strikeTarget / boltLength;
		}
		Vector2 perp = new Vector2(-dir.y, dir.x);
		
		float jag = Mathf.Min(boltLength * 0.06f, 18f);
		
		Vector2 prevPoint = Vector2.zero;
		
		for (int i = 1 ; i <= segs ; i++)
		{
			float t = (float)i / (float)segs;
			Vector2 point = strikeTarget * t;
			
			if (i < segs)
			{
				float sideways = RXRandom.Float_Minus1_1() * jag * Mathf.Sin(t * Mathf.PI);
				point = point + perp * sideways;
			}
			
			PlaceSegment(i - 1, prevPoint, point);
			prevPoint = point;
		}
		
		// Any sprites from a longer earlier bolt stay hidden.
		for (int i = segs ; i < glowSegments.Count ; i++)
		{
			glowSegments[i].isVisible = false;
			coreSegments[i].isVisible = false;
		}
		
		segmentsInUse = segs;
	}
	
	void PlaceSegment(int index, Vector2 from, Vector2 to)
	{
		while (glowSegments.Count <= index)
		{
			FSprite newGlow = new FSprite("barBrightb");
			newGlow.shader = FShader.Additive;
			newGlow.anchorX = 0f;
			newGlow.anchorY = 0.5f;
			AddChild(newGlow);
			glowSegments.Add(newGlow);
			
			FSprite newCore = new FSprite("barBrightb");
			newCore.shader = FShader.Additive;
			newCore.anchorX = 0f;
			newCore.anchorY = 0.5f;
			AddChild(newCore);
			coreSegments.Add(newCore);
		}
		
		Vector2 diff = to - from;
		float segLength = diff.magnitude;
		// Futile rotation runs clockwise, so the angle is negated.
		float segAngle = -Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		
		FSprite glow = glowSegments[index];
		FSprite core = coreSegments[index];
		
		float texWidth = Mathf.Max(glow.textureRect.width, 1f);
		float texHeight = Mathf.Max(glow.textureRect.height, 1f);
		
		glow.SetPosition(from);
		glow.rotation = segAngle;
		// One extra point so neighbouring segments overlap at the joints.
		glow.scaleX = (segLength + 1f) / texWidth;
		glow.scaleY = (9f * boltThickness) / texHeight;
		glow.color = boltColor;
		
		core.SetPosition(from);
		core.rotation = segAngle;
		core.scaleX = (segLength + 1f) / texWidth;
		core.scaleY = (3f * boltThickness) / texHeight;
		core.color = Futile.white;
	}
	
	/// <summary>
	/// Shows the first part of the bolt, fraction 0 to 1 of its segments (at least the first one).
	/// </summary>
	void RevealSegments(float fraction)
	{
		int shown = Math.Max(1, Mathf.RoundToInt(segmentsInUse * fraction));
		
		for (int i = 0 ; i < segmentsInUse ; i++)
		{
			bool show = i < shown;
			glowSegments[i].isVisible = show;
			coreSegments[i].isVisible = show;
			glowSegments[i].alpha = 0.8f;
			coreSegments[i].alpha = 1f;
		}
	}
	
	void SetSegmentsAlpha(float a)
	{
		for (int i = 0 ; i < segmentsInUse ; i++)
		{
			glowSegments[i].alpha = 0.8f * a;
			coreSegments[i].alpha = a;
		}
	}
	
	void HideAllSegments()
	{
		for (int i = 0 ; i < glowSegments.Count ; i++)
		{
			glowSegments[i].isVisible = false;
			coreSegments[i].isVisible = false;
		}
	}
}
