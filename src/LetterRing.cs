using System;

using UnityEngine;

/// <summary>
/// The title logo: letters from the TitleLetters sheet set on a ring around the sleeping moon,
/// turning slowly. The ring turns inside its own holder, so tweens on this node's rotation and
/// scale (the zoom when play starts) add to the spin instead of fighting it.
/// </summary>
public class LetterRing : FContainer
{
	// The moon sits at scale 2 on the title with a radius of about 37.5, so the ring clears it.
	private const float ringRadius = 95f;
	private const int letterCount = 12;
	// Degrees per second, clockwise.
	private const float spinSpeed = 12f;
	
	private FContainer ringHolder;
	
	public LetterRing()
	{
		ringHolder = new FContainer();
		AddChild(ringHolder);
		
		float angleStep = 360f / letterCount;
		for(int i = 0; i < letterCount; i++)
		{
			// Letter 1 sits at the top, and the rest follow clockwise. Each letter is turned by its
			// angle so that it stands upright on the ring with its top facing out.
			float angle = i * angleStep;
			float rad = angle * Mathf.Deg2Rad;
			FSprite letter = new FSprite("titleLetter" + (i + 1));
			letter.SetPosition(Mathf.Sin(rad) * ringRadius, Mathf.Cos(rad) * ringRadius);
			letter.rotation = angle;
			ringHolder.AddChild(letter);
		}
		
		// The first showing of the title never calls StartSpin, so the ring starts turning here.
		StartSpin();
	}
	
	/// <summary>
	/// Starts the turning again after RemoveListenForUpdate stopped it (the title hides it while
	/// the game is played).
	/// </summary>
	public void StartSpin()
	{
		ListenForUpdate(Spin);
	}
	
	private void Spin()
	{
		float r = ringHolder.rotation + spinSpeed * Time.deltaTime;
		// Kept within one turn so the value never grows without end.
		if(r >= 360f)
		{
			r -= 360f;
		}
		ringHolder.rotation = r;
	}
}
