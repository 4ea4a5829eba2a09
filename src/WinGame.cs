using UnityEngine;

/// <summary>
/// Victory sequence: four timed ShowMessage calls fly the captions in, a star shower runs, then
/// four RemoveMessage calls shrink them and hand over to the next scene. messageID drives both
/// halves.
/// </summary>
public class WinGame : FContainer
{
	GamePlay sharedGP;
	
	FLabel wellBase;
	FLabel wellTop;
	FLabel doneBase;
	FLabel doneTop;
	
	FLabel youBase;
	FLabel youTop;
	FLabel winBase;
	FLabel winTop;
	
	FParticleSystem mainAdditive;
	FParticleDefinition starShower1;
	FParticleDefinition starShower2;
	FParticleDefinition sparks1;
	
	float topTextOpac;
	float fontScale;
	float hWidth;
	float timeSinceLastBeat;
	float beatLength;
	int beatType;
	bool beatAnimActive;
	
	float baseOffset;
	Vector2 wellEndPos;
	Vector2 doneEndPos;
	Vector2 youEndPos;
	Vector2 winEndPos;
	float sparksX;
	float sparksY;
	float sparksXVar;
	
	bool starType;
	
	GoTweenConfig bounceUp;
	GoTweenConfig bounceUp2;
	GoTweenConfig bounceDown;
	GoTweenConfig shrinkFadeOut;
	
	int messageID;
	bool starShowerActive;
	
	public WinGame ()
	{
		sharedGP = GamePlay.sharedGamePlay;
		
		// Starts the music at a fixed point in the track; every delayed callback below is timed
		// against this start.
		FSoundManager.Music1PosInSeconds = 149.92f;
		
		beatAnimActive = false;
		
		// Text Animation properties
		fontScale = 1.25f;
		hWidth = Futile.screen.halfWidth;
		beatLength = 0.18437f;
		// Starting at a full beat makes the first UpdateLoop tick fire a beat at once instead of
		// waiting one beatLength.
		timeSinceLastBeat = beatLength; 	// Force synch with beat as soon as timer begins
		
		bounceUp = new GoTweenConfig().fScale(fontScale * 1.25f);
		// Only the base label's removal bounce uses this config, so sparks fire once per removed
		// caption, not twice.
		bounceUp2 = new GoTweenConfig().fScale(fontScale * 1.25f).onComplete(PlaySparks);
		bounceDown = new GoTweenConfig().fScale(fontScale);
		// Halves the scale and fades to zero alpha, so removed captions end up invisible without
		// being taken out of the container.
		shrinkFadeOut = new GoTweenConfig().fScale( fontScale * 0.5f).fAlpha(0.0f);
		
		
		float fontSpread = 1.45f;	// The amount to spread apart the second half of the message
		float yOffset = sharedGP.screenHeight * 0.5f;
		
		wellTop = new FLabel("HeaderFontTop", "WELL");
		wellBase = new FLabel("HeaderFontBase", "WELL");
		doneTop = new FLabel("HeaderFontTop", "DONE");
		doneBase = new FLabel("HeaderFontBase", "DONE");
		
		float leftWidth = wellTop.textRect.width * fontSpread;
		float rightWidth = doneTop.textRect.width * fontSpread;
		// Shifts the pair so its combined spread width is centred on zero. Example: widths 200 and
		// 100 give horOffset 200 - 150 = 50, so WELL ends at -50 and DONE at 100.
		float horOffset = (leftWidth - (leftWidth + rightWidth) * 0.5f);
		
		
		wellEndPos = new Vector2(leftWidth * -0.5f + horOffset, yOffset * 0.5f);
		// Captions start 80 units outside their end position and above it at scale 4, then tween
		// inward and down to fontScale.
		wellTop.x = wellEndPos.x - 80f;
		wellTop.y = wellEndPos.y + 40f;
		// The base label sits slightly below the top label; the additive, part-transparent top
		// over it gives the layered header look. Both must keep this offset when moved.
		baseOffset = wellTop.textRect.height * 0.04f;
		wellBase.x = wellTop.x;
		wellBase.y = wellTop.y - baseOffset;
		wellTop.shader = FShader.Additive;
		topTextOpac = 0.75f;
		wellTop.alpha = topTextOpac;
		wellTop.scale = 4f;
		wellBase.scale = 4f;
		
		doneEndPos = new Vector2(rightWidth * 0.5f + horOffset, wellEndPos.y);
		doneTop.x = doneEndPos.x + 80f;
		doneTop.y = wellTop.y;
		doneBase.x = doneTop.x;
		doneBase.y = doneTop.y - baseOffset;
		doneTop.shader = FShader.Additive;
		doneTop.alpha = topTextOpac;
		doneTop.scale = 4f;
		doneBase.scale = 4f;
		
		wellTop.color = GamePlay.colRedTextTop;
		wellBase.color = GamePlay.colRedTextBase;
		doneTop.color = GamePlay.colRedTextTop;
		doneBase.color = GamePlay.colRedTextBase;
		
		doneTop.isVisible = false;
		doneBase.isVisible = false;
		wellTop.isVisible = false;
		wellBase.isVisible = false;
		
		// Reused variables: from here leftWidth and rightWidth hold the YOU and WIN! widths with a
		// slightly wider spread.
		fontSpread = 1.5f;
		
		youTop = new FLabel("HeaderFontTop", "YOU");
		youBase = new FLabel("HeaderFontBase", "YOU");
		winTop = new FLabel("HeaderFontTop", "WIN!");
		winBase = new FLabel("HeaderFontBase", "WIN!");
		
		leftWidth = youTop.textRect.width * fontSpread;
		rightWidth = winTop.textRect.width * fontSpread;
		horOffset = (leftWidth - (leftWidth + rightWidth) * 0.5f);
		
		youEndPos = new Vector2(leftWidth * -0.5f + horOffset, yOffset * 0.2f);
		youTop.x = youEndPos.x - 80f;
		youTop.y = youEndPos.y + 20f;
		youBase.x = youTop.x;
		youBase.y = youTop.y - baseOffset;
		youTop.shader = FShader.Additive;
		youTop.alpha = topTextOpac;
		youTop.scale = 4f;
		youBase.scale = 4f;
		
		winEndPos = new Vector2(rightWidth * 0.5f + horOffset, youEndPos.y);
		winTop.x = winEndPos.x + 80f;
		winTop.y = youTop.y;
		winBase.x = winTop.x;
		winBase.y = winTop.y - baseOffset;
		winTop.shader = FShader.Additive;
		winTop.alpha = topTextOpac;
		winTop.scale = 4f;
		winBase.scale = 4f;
		
		youTop.color = GamePlay.colSilverTextTop;
		youBase.color = GamePlay.colSilverTextBase;
		winTop.color = GamePlay.colSilverTextTop;
		winBase.color = GamePlay.colSilverTextBase;
		winTop.isVisible = false;
		winBase.isVisible = false;
		youTop.isVisible = false;
		youBase.isVisible = false;
		
		
		starShower1 = new StarShower();
		starShower1.SetStartColor(1f,0.65f,0.65f,1f);
		starShower1.SetEndColor(1f,0.25f,0.25f,1f);
		starShower1.startRotation = 0f;
		starShower1.endRotation = 1200f;
		starShower1.endRotationVar = 50f;
		
		starShower2 = new StarShower();
		starShower2.SetStartColor(1f,1f,1f,1f);
		starShower2.SetEndColor(0.25f,0.25f,1f,1f);
		starShower2.startRotation = 0f;
		starShower2.endRotation = -900f;
		starShower2.endRotationVar = 50f;
		starShower2.flickerSpeed = 3;
		
		
		// Spark emitter reused for every burst; only its position changes between particles.
		sparks1 = new ReddishSparks("star1-4");
		sparks1.speed = 1000f;
		sparks1.startScale = 0.75f * sharedGP.hdScale;
		sparks1.endScale = 0.25f * sharedGP.hdScale;
		sparks1.lifetime = 0.3f;
		sparks1.dampeningPercent = 10f;
		sparks1.endRotation = 100f;
		
		
		mainAdditive = sharedGP.AccessAdditiveParticleBatch();
		
		// Work forwards to top all text in the next group so it sits over everything
		
		AddChild(wellBase);
		// All base labels are added before any top label so every top layer draws above every
		// base, not just above its own pair.
		AddChild(doneBase);
		
		AddChild(youBase);
		AddChild(winBase);
		
		AddChild(wellTop);
		AddChild(doneTop);
		
		AddChild(youTop);
		AddChild(winTop);
		
		// Start beat animation and show each message in time with the song
		messageID = 1;
		float startDelay = 0f;
		// With music on, every cue is pushed back by the sound delay offset so visuals stay in
		// step with what is heard.
		if(sharedGP.musicOn) startDelay = sharedGP.soundDelayOffset;
		Futile.instance.StartDelayedCallback(ActivateBeatAnim,3f + startDelay);
		// Each call shows the next caption in messageID order; the four times must stay ascending
		// and match the song.
		Futile.instance.StartDelayedCallback(ShowMessage, 5.94f + startDelay);
		Futile.instance.StartDelayedCallback(ShowMessage, 6.19f + startDelay);
		Futile.instance.StartDelayedCallback(ShowMessage, 7.38f + startDelay);
		Futile.instance.StartDelayedCallback(ShowMessage, 7.74f + startDelay);
		
		ListenForUpdate(UpdateLoop);
	}
	
	
	// Activate the beat of the text element for the period of the animation
	private void ActivateBeatAnim()
	{
		beatAnimActive = true;
		beatType = 4;
	}
	
	private void ShowMessage()
	{
		// Stop beat anim if it is active - this allows each message to sync to beat
		if (beatAnimActive == true)
		{
			beatAnimActive = false;
			timeSinceLastBeat = beatLength;
		}
		
		float mainPause = 0.1f;
		float innerPause = 0.05f;
		
		FLabel captionTop;
		FLabel captionBase;
		GoTweenChain tweenChainTop = new GoTweenChain();
		tweenChainTop.autoRemoveOnComplete = true;
		GoTweenChain tweenChainBase = new GoTweenChain();
		tweenChainBase.autoRemoveOnComplete = true;
		GoTween tweenMain;
		
		// messageID 1 to 4 selects the caption; anything else returns without changes, so extra
		// calls are ignored.
		switch(messageID){
		case 1:
			captionTop = wellTop;
			captionBase = wellBase;
			sparksX = wellEndPos.x;
			sparksY = wellEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(5, 25, beatLength);
			break;
		case 2:
			captionTop = doneTop;
			captionBase = doneBase;
			sparksX = doneEndPos.x;
			sparksY = doneEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(6, 25, beatLength);
			break;
		case 3:
			captionTop = youTop;
			captionBase = youBase;
			sparksX = youEndPos.x;
			sparksY = youEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(5, 25, beatLength);
			break;
		case 4:
			captionTop = winTop;
			captionBase = winBase;
			sparksX = winEndPos.x;
			sparksY = winEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(6, 25, beatLength);
			break;
		default:
			return;
		}
		
		// Sparks spread up to 30% of the caption width to either side of its centre.
		sparksXVar = captionBase.textRect.width * 0.3f;
		
		// Reveal the text element
		captionTop.isVisible = true;
		captionBase.isVisible = true;
		
		// Animate the top of the message on a chain
		tweenMain = new GoTween(captionTop, mainPause, new GoTweenConfig().fScale(fontScale).fPositionX(sparksX).fPositionY(sparksY).onComplete(PlaySparks));
		tweenChainTop.append(tweenMain).append(new GoTween(captionTop, innerPause, bounceUp)).append(new GoTween(captionTop, innerPause, bounceDown));
		tweenChainTop.play();
		
		// Animate the base of the message on a separate chain to allow for different delay
		tweenMain = new GoTween(captionBase, mainPause, new GoTweenConfig().fScale(fontScale).fPositionX(sparksX).fPositionY(sparksY - baseOffset));
		tweenChainBase.append(tweenMain).append(new GoTween(captionBase, innerPause, bounceUp)).append(new GoTween(captionBase, innerPause, bounceDown));
		tweenChainBase.play();
		
		// Incremented before PlaySparks runs at tween end, so the sound switch there sees 2 to 5
		// for captions 1 to 4 and 11 to 14 for removals.
		messageID++;
		
		if(messageID == 5)
		{
			// After the fourth caption, the star shower starts 1.08 s later.
			Futile.instance.StartDelayedCallback(ActivateStarShower, 1.08f);
		}
	}
	
	// Sparks created at end of main word animation
	private void PlaySparks(AbstractGoTween tw)
	{
		// Sound effects stand in for the music's hits only when music is off.
		if(!sharedGP.musicOn)
		{
			switch(messageID){
			case 2:
				FSoundManager.PlaySound("sfx/g1",1f,1f);
				break;
			case 3:
				FSoundManager.PlaySound("sfx/g2",1f,1f);
				break;
			case 4:
				FSoundManager.PlaySound("sfx/g1",1f,1f);
				break;
			case 5:
				FSoundManager.PlaySound("sfx/g3",1f,1f);
				break;
			case 11:
				FSoundManager.PlaySound("sfx/bolt1",0.85f,0.8f);
				break;
			case 12:
				FSoundManager.PlaySound("sfx/bolt1",0.95f,1.0f);
				break;
			case 13:
				FSoundManager.PlaySound("sfx/bolt1",0.85f,0.8f);
				break;
			case 14:
				FSoundManager.PlaySound("sfx/bolt1",1f,1.2f);
				break;
			}
		}
		
		sparks1.y = sparksY;
		// Each burst adds 60 particles at the same height, scattered horizontally by sparksXVar.
		for(int i = 0; i < 60; i++)
		{
			sparks1.x = sparksX + (RXRandom.Float_Minus1_1() * sparksXVar);
			mainAdditive.AddParticle(sparks1);
		}
	}
	
	private void ActivateStarShower()
	{
		starShowerActive = true;
		beatType = 4;
		beatAnimActive = true;
		// Stop stars after 2 seconds
		Futile.instance.StartDelayedCallback(DeactivateStarShower, 2f);
	}
	
	private void DeactivateStarShower()
	{
		starShowerActive = false;
		// Moves messageID into the 10 to 13 range that RemoveMessage uses.
		messageID = 10;
		float startDelay = 0f;
		if(sharedGP.musicOn) startDelay = sharedGP.soundDelayOffset;
		Futile.instance.StartDelayedCallback(RemoveMessage,0.86f + startDelay);
		Futile.instance.StartDelayedCallback(RemoveMessage, 1.2f + startDelay);
		Futile.instance.StartDelayedCallback(RemoveMessage, 2.25f + startDelay);
		Futile.instance.StartDelayedCallback(RemoveMessage, 2.59f + startDelay);
	}
	
	// Removes captions one by one with a quick pause between
	private void RemoveMessage()
	{
		float innerPause = 0.05f;
		// Stops the beat pulse so it does not fight the removal tweens.
		if (beatAnimActive == true)
		{
			beatAnimActive = false;
		}
		
		FLabel captionTop;
		FLabel captionBase;
		GoTweenChain tweenChainTop = new GoTweenChain();
		tweenChainTop.autoRemoveOnComplete = true;
		GoTweenChain tweenChainBase = new GoTweenChain();
		tweenChainBase.autoRemoveOnComplete = true;
		GoTween tweenMain;
		
		switch(messageID){
		case 10:
			captionTop = wellTop;
			captionBase = wellBase;
			sparksX = wellEndPos.x;
			sparksY = wellEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(5, 25, beatLength);
			break;
		case 11:
			captionTop = doneTop;
			captionBase = doneBase;
			sparksX = doneEndPos.x;
			sparksY = doneEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(6, 25, beatLength);
			break;
		case 12:
			captionTop = youTop;
			captionBase = youBase;
			sparksX = youEndPos.x;
			sparksY = youEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(5, 25, beatLength);
			break;
		case 13:
			captionTop = winTop;
			captionBase = winBase;
			sparksX = winEndPos.x;
			sparksY = winEndPos.y;
			
			// synchronise upcoming message to time of beat
			sharedGP.AnimToSongBeat(6, 25, beatLength);
			break;
		default:
			return;
		}
		
		sparksXVar = captionBase.textRect.width * 0.3f;
		
		// Reveal the text element
		captionTop.isVisible = true;
		captionBase.isVisible = true;
		
		// Animate the top of the message on a chain
		tweenMain = new GoTween(captionTop, innerPause, bounceUp);
		tweenChainTop.append(tweenMain).append(new GoTween(captionTop, innerPause, shrinkFadeOut));
		tweenChainTop.play();
		
		// Animate the base of the message on a separate chain to allow for different delay
		tweenMain = new GoTween(captionBase, innerPause, bounceUp2);
		tweenChainBase.append(tweenMain).append(new GoTween(captionBase, innerPause, shrinkFadeOut));
		tweenChainBase.play();
		
		messageID++;
		
		float startDelay = 0f;
		if(sharedGP.musicOn) startDelay = sharedGP.soundDelayOffset;
		// After the fourth removal, control passes to the next scene 0.91 s later, plus the sound
		// offset with music on.
		if(messageID == 14)
		{
			Futile.instance.StartDelayedCallback(sharedGP.DreamTransition,0.91f + startDelay);
		}
	}
	
	private void UpdateLoop()
	{
		if(starShowerActive == true)
		{
			// Alternates the two shower types each frame; the second mirrors the first's last x,
			// so stars appear in left/right pairs.
			if(starType == false)
			{
				starShower1.x = RXRandom.Float_Minus1_1() * hWidth;
				mainAdditive.AddParticle(starShower1);
			}
			else
			{
				starShower2.x = -1f * starShower1.x;
				mainAdditive.AddParticle(starShower2);
			}
			starType = !starType;
		}
		
		// Refresh the timeSinceLastBeat counter if it is active
		if(beatAnimActive == true)
		{
			timeSinceLastBeat += Time.deltaTime;
			if(timeSinceLastBeat >= beatLength)
			{
				// Using -= instead of = 0 allows for any extra time in the last beat
				timeSinceLastBeat -= beatLength;
				sharedGP.AnimToSongBeat(beatType, 25, beatLength);
				beatType++;
				// beatType cycles 1 to 4 and is passed to AnimToSongBeat on each beat.
				if(beatType > 4)
				{
					beatType = 1;
				}
			}
		}
	}
}
