using UnityEngine;

/// <summary>
/// Base of the background tiles that BGContainerNode holds. A tile is one holder in size, with its
/// origin at its centre. On its own it is a blank tile, used for every tile ID whose art is
/// missing; subclasses fill it and animate it on the song beats.
/// </summary>
public class BGObjectsContainerX : FContainer {
	
	// 2 on the "_S4" art tier, else 1; sprite scales are multiplied by it.
	protected float hdScale;
	// Type of the last beat a tile reacted to (1 kick, 2 hat, 3 snare, 4 second hat, 5 and 6 the
	// win-sequence kick and hat); 0 at the start.
	protected int lastBeat;
	protected float contWidth;
	protected float contHeight;
	protected float screenWidth;
	protected float screenHeight;
	
	public BGObjectsContainerX (Vector2 cSize) {
		contWidth = cSize.x;
		contHeight = cSize.y;
		hdScale = GamePlay.sharedGamePlay.hdScale;
		screenWidth = Futile.screen.width;
		screenHeight = Futile.screen.height;
		lastBeat = 0;
	}
	
	/// <summary>
	/// Called on every song beat with the beat type, the song level, the length of one beat and the
	/// height of the tile's centre on the screen (its stage's y plus its holder's y). A blank tile
	/// has nothing to animate.
	/// </summary>
	public virtual void BeatAction(int beatType, int songLev, float singleBeatTime, float parentYPos) {
	}
	
}
