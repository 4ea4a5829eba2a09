using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The new-best burst on the game-over screen: bolts radiate from the score, fired one after the
/// other, and stay lit until ResetBoltCluster (a restart or quit). GamePlay keeps the cluster
/// hidden, so TriggerZapBurst shows it.
/// </summary>
public class LightningCluster : FContainer
{
	List<LightningBolt> bolts;
	int boltsInUse = 0;
	int boltsFired = 0;
	
	Vector2 burstOrigin;
	Color burstColor;
	float boltInterval;
	float burstTimer = 0f;
	// Angle and length of each bolt, worked out when the burst starts.
	List<Vector2> boltTargets;
	
	public LightningCluster()
	{
		bolts = new List<LightningBolt>();
		boltTargets = new List<Vector2>();
		burstColor = GamePlay.boltOrange;
	}
	
	/// <summary>
	/// Fires numBolts bolts of segmentsPerBolt segments each, from origin (stage space) outward
	/// at evenly spread angles with a little jitter, one every secondsBetweenBolts.
	/// </summary>
	public void TriggerZapBurst(Vector2 origin, int segmentsPerBolt, int numBolts, float secondsBetweenBolts, Color newColor)
	{
		// A second burst replaces the first.
		ResetBoltCluster();
		
		isVisible = true;
		
		burstOrigin = origin;
		burstColor = newColor;
		boltInterval = secondsBetweenBolts;
		burstTimer = 0f;
		boltsFired = 0;
		boltsInUse = numBolts;
		
		if (numBolts < 1)
		{
			return;
		}
		
		float angleStep = 360f / (float)numBolts;
		float startAngle = RXRandom.Float(360f);
		float screenH = Futile.screen.height;
		
		for (int i = 0 ; i < numBolts ; i++)
		{
			if (bolts.Count <= i)
			{
				LightningBolt newBolt = new LightningBolt(false);
				AddChild(newBolt);
				bolts.Add(newBolt);
			}
			
			LightningBolt bolt = bolts[i];
			bolt.segmentCount = segmentsPerBolt;
			bolt.SetPosition(burstOrigin);
			bolt.isVisible = true;
			
			float angle = (startAngle + angleStep * i + RXRandom.Range(-0.3f, 0.3f) * angleStep) * Mathf.Deg2Rad;
			// Reaches 30% to 55% of the screen height from the score.
			float length = screenH * RXRandom.Range(0.3f, 0.55f);
			boltTargets.Add(new Vector2(burstOrigin.x + Mathf.Cos(angle) * length, burstOrigin.y + Mathf.Sin(angle) * length));
		}
		
		// The first bolt goes at once, the rest follow from the update.
		FireNextBolt();
		ListenForUpdate(UpdateCluster);
	}
	
	/// <summary>
	/// Removes all bolts (they are kept for reuse, hidden).
	/// </summary>
	public void ResetBoltCluster()
	{
		RemoveListenForUpdate();
		
		for (int i = 0 ; i < bolts.Count ; i++)
		{
			bolts[i].ResetLightningBolt();
			bolts[i].isVisible = false;
		}
		
		boltTargets.Clear();
		boltsInUse = 0;
		boltsFired = 0;
		burstTimer = 0f;
	}
	
	void UpdateCluster()
	{
		burstTimer += Time.deltaTime;
		
		while (boltsFired < boltsInUse && burstTimer >= boltInterval * boltsFired)
		{
			FireNextBolt();
		}
		
		if (boltsFired >= boltsInUse)
		{
			// All bolts are out; each keeps itself lit.
			RemoveListenForUpdate();
		}
	}
	
	void FireNextBolt()
	{
		Vector2 target = boltTargets[boltsFired];
		bolts[boltsFired].ShootBolt(target.x, target.y, burstColor, 1f);
		boltsFired++;
	}
}
