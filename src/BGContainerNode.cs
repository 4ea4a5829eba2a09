using UnityEngine;

/// <summary>
/// One of the two holders of a background layer. Holder 1 starts at y 0 with tile 1 and holder 2
/// one holder height above with tile 2. Each time the layer's stage wraps, the holder that scrolled
/// off below jumps above the other one and takes the tile two further on, so the two leapfrog.
/// Tiles past the layer's tile count, or with ID 0, are blank.
/// </summary>
public class BGContainerNode : FContainer {
	
	public enum LayerTypes { paraLayerTwo, paraLayerOne, topLayer }
	
	private LayerTypes layerType;
	private int holderIndex;		// 1 or 2
	private int tileCount;			// 4, 8 or 16 tiles in the layer
	private int tileNumber;			// 1-based position in the layer's tile sequence
	private Vector2 tileSize;
	private BGObjectsContainerX currentTile;
	
	public BGContainerNode (LayerTypes t, int holder, int n) {
		layerType = t;
		holderIndex = holder;
		tileCount = n;
		tileSize = GamePlay.sharedGamePlay.objectContainerSize;
		
		InitOrReset();
	}
	
	/// <summary>
	/// Back to the start of the layer. The tile is rebuilt even if its ID is unchanged, since the
	/// map may have been rebuilt (the sixty-second mode shuffles it).
	/// </summary>
	public void InitOrReset() {
		x = 0f;
		y = (holderIndex - 1) * tileSize.y;
		tileNumber = holderIndex;
		BuildTile();
	}
	
	/// <summary>
	/// Called after the stage has jumped forward one holder height. The lower holder, now off the
	/// screen, moves above the other one with the tile after it; the upper one drops to y 0 and
	/// keeps its tile.
	/// </summary>
	public void UpdateBGContainerPos() {
		if (y < tileSize.y * 0.5f) {
			y = tileSize.y;
			tileNumber += 2;
			BuildTile();
		} else {
			y = 0f;
		}
	}
	
	public void BeatAction(int bType, int songLevel, float beatLen, float parentStageY) {
		if (currentTile != null) {
			currentTile.BeatAction(bType, songLevel, beatLen, parentStageY + y);
		}
	}
	
	private int GetTileID() {
		if (tileNumber > tileCount) {
			return 0;
		}
		
		switch (layerType) {
		case LayerTypes.topLayer:
			return GamePlay.sharedGamePlay.GetNextTopLayerID(tileNumber);
		case LayerTypes.paraLayerOne:
			return GamePlay.sharedGamePlay.GetNextBGP1LayerID(tileNumber);
		default:
			// The back layer has no sequence: its tiles come in order.
			return tileNumber;
		}
	}
	
	private void BuildTile() {
		if (currentTile != null) {
			currentTile.RemoveFromContainer();
			currentTile = null;
		}
		
		int tileID = GetTileID();
		
		// Only the art of the back layer's screen 4 exists; every other tile is blank.
		if (layerType == LayerTypes.paraLayerTwo && tileID == 4) {
			currentTile = new BGPara2LayerScr4(tileSize);
		} else {
			currentTile = new BGObjectsContainerX(tileSize);
		}
		
		AddChild(currentTile);
	}
	
}
