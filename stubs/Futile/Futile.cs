// Stand-in for Futile's Futile: the framework's one MonoBehaviour. It holds the screen metrics chosen at Init,
// the stages in draw order, the atlas manager, and, every frame (stepped by UnityEngine.EngineLoop like any
// behaviour), dispatches the frame's touches, runs the nodes' update listeners and fires due delayed callbacks.
// Also the game's own additions: gamePaused, ChageBackgroundColor (spelled so).
//
// Time and pause: update listeners are called every frame, as Unity calls Update, and read Time.deltaTime
// (0 while Time.timeScale is 0). Delayed callbacks count scaled game time (Time.time), so they wait while
// Time.timeScale is 0. gamePaused is a flag the game raises beside timeScale (and alone while the game-over
// snapshot is shown); it stops neither: the share flow (GameOverScreen.ShareText) schedules FinishScoreShare
// while gamePaused is set, and that call is what clears it. It can be read back (e.g. by the GoKit stand-in).
//
// Touches: UnityEngine.Input.touches (pixels, origin bottom-left) are converted to points in global space
// (origin at FutileParams.origin of the screen, here its centre, y up). A new touch is offered to the nodes
// that called EnableSingleTouch and are on a drawn stage, topmost first (later stage first; within a
// stage, later in draw order first, so a child before its container); the first whose
// HandleSingleTouchBegan returns true gets that finger's Moved (also sent for Stationary), Ended and Canceled,
// as long as it keeps single touch enabled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
	private class DelayedCall
	{
		public Action action;
		public float dueTime;
	}

	private static Futile _instance = null;
	private static FScreen _screen = null;
	private static FStage _stage = null;
	private static FAtlasManager _atlasManager = null;
	private static List<FStage> _stages = new List<FStage>();
	private static List<FNode> _updateNodes = new List<FNode>();
	private static List<FNode> _singleTouchables = new List<FNode>();
	private static Dictionary<int, FNode> _capturedTouches = new Dictionary<int, FNode>();
	private static List<DelayedCall> _delayedCalls = new List<DelayedCall>();

	private static float _displayScale = 1f;
	private static string _resourceSuffix = "";
	private static Vector2 _origin = new Vector2(0.5f, 0.5f);

	public static bool gamePaused { get; set; }

	static Futile()
	{
		EngineLoop.onReset += ResetAll;
	}

	private Futile() : base()
	{
	}

	// Created on first use; it registers itself with the engine loop, which then steps it every frame.
	public static Futile instance
	{
		get
		{
			EnsureInstance();
			return _instance;
		}
	}

	// Forgets everything (the engine loop was reset: a fresh game in the same process).
	private static void ResetAll()
	{
		_instance = null;
		_screen = null;
		_stage = null;
		_atlasManager = null;
		_stages.Clear();
		_updateNodes.Clear();
		_singleTouchables.Clear();
		_capturedTouches.Clear();
		_delayedCalls.Clear();
		_displayScale = 1f;
		_resourceSuffix = "";
		_origin = new Vector2(0.5f, 0.5f);
		gamePaused = false;
	}

	// Picks the resolution level for Screen.height (the smallest level whose screen height covers it, else the
	// largest), sets the screen size in points and the display scale (pixels per point) and resource suffix
	// from it, and adds the default stage.
	public void Init(FutileParams futileParams)
	{
		float screenHeight = Screen.height;
		FResolutionLevel chosen = null;
		foreach (FResolutionLevel level in futileParams.resLevels)
		{
			if (level.maxScreenHeight >= screenHeight && (chosen == null || level.maxScreenHeight < chosen.maxScreenHeight)) chosen = level;
		}
		if (chosen == null)
		{
			foreach (FResolutionLevel level in futileParams.resLevels)
			{
				if (chosen == null || level.maxScreenHeight > chosen.maxScreenHeight) chosen = level;
			}
		}
		if (chosen == null) throw new FutileException("Init: FutileParams has no resolution level");

		_displayScale = chosen.displayScale;
		_resourceSuffix = chosen.resourceSuffix;
		_origin = futileParams.origin;
		_screen = new FScreen(Screen.width / _displayScale, Screen.height / _displayScale);

		EnsureDefaultStage();
		EnsureInstance();
	}

	private static void EnsureInstance()
	{
		if (_instance == null) _instance = new Futile();
	}

	private static void EnsureDefaultStage()
	{
		if (_stage == null)
		{
			_stage = new FStage("Futile.stage");
			AddStage(_stage);
		}
	}

	public static FScreen screen
	{
		get
		{
			// Before Init: one point per pixel.
			if (_screen == null) _screen = new FScreen(Screen.width / _displayScale, Screen.height / _displayScale);
			return _screen;
		}
	}

	// The default stage, created with Futile (drawn in the order it was added among the other stages).
	public static FStage stage
	{
		get
		{
			EnsureDefaultStage();
			return _stage;
		}
	}

	// The stages Futile draws, back to front (a copy).
	public static List<FStage> stages
	{
		get { return new List<FStage>(_stages); }
	}

	public static FAtlasManager atlasManager
	{
		get
		{
			if (_atlasManager == null) _atlasManager = new FAtlasManager();
			return _atlasManager;
		}
	}

	// A plain white element (placeholder size) for solid rectangles.
	public static FAtlasElement whiteElement
	{
		get { return atlasManager.GetElementWithName("Futile_White"); }
	}

	public static Color white
	{
		get { return Color.white; }
	}

	// Pixels per point.
	public static float displayScale
	{
		get { return _displayScale; }
	}

	public static float displayScaleInverse
	{
		get { return 1f / _displayScale; }
	}

	public static string resourceSuffix
	{
		get { return _resourceSuffix; }
	}

	// Adds the stage in front of all others (moving it there if it is already drawn).
	public static void AddStage(FStage stageToAdd)
	{
		AddStageAtIndex(stageToAdd, _stages.Count);
	}

	// Inserts the stage at the index of the draw order (0 = back), clamped; a drawn stage is moved there.
	public static void AddStageAtIndex(FStage stageToAdd, int index)
	{
		if (stageToAdd == null) throw new FutileException("AddStage: stage is null");
		_stages.Remove(stageToAdd);
		if (index < 0) index = 0;
		if (index > _stages.Count) index = _stages.Count;
		_stages.Insert(index, stageToAdd);
	}

	internal static bool HasStage(FStage s)
	{
		return _stages.Contains(s);
	}

	// Nothing is drawn, so there is no background to colour.
	public void ChageBackgroundColor(Color newColor)
	{
	}

	// Calls the action once, after delay seconds of game time.
	public void StartDelayedCallback(Action action, float delay)
	{
		if (action == null) throw new FutileException("StartDelayedCallback: action is null");
		_delayedCalls.Add(new DelayedCall { action = action, dueTime = Time.time + delay });
	}

	// Cancels every pending call of an equal delegate (same method on the same object).
	public void StopDelayedCall(Action action)
	{
		_delayedCalls.RemoveAll(c => c.action.Equals(action));
	}

	public void StopAllDelayedCalls()
	{
		_delayedCalls.Clear();
	}

	internal static void AddUpdateListener(FNode node)
	{
		if (!_updateNodes.Contains(node)) _updateNodes.Add(node);
		EnsureInstance();
	}

	internal static void RemoveUpdateListener(FNode node)
	{
		_updateNodes.Remove(node);
	}

	internal static void AddSingleTouchable(FNode node)
	{
		if (!_singleTouchables.Contains(node)) _singleTouchables.Add(node);
		EnsureInstance();
	}

	internal static void RemoveSingleTouchable(FNode node)
	{
		_singleTouchables.Remove(node);
		List<int> fingers = new List<int>();
		foreach (KeyValuePair<int, FNode> pair in _capturedTouches)
		{
			if (pair.Value == node) fingers.Add(pair.Key);
		}
		foreach (int finger in fingers) _capturedTouches.Remove(finger);
	}

	// Called by the engine loop once a frame.
	private void Update()
	{
		HandleTouches();
		RunUpdateListeners();
		RunDelayedCalls();
		SortStages();
	}

	private static void SortStages()
	{
		foreach (FStage s in _stages.ToArray()) s.HandleUpdateAndSort();
	}

	// A position in pixels (origin bottom-left) in global points (origin at the screen's origin point, y up).
	private static Vector2 PixelsToPoints(Vector2 pixels)
	{
		return new Vector2(pixels.x / _displayScale - _origin.x * screen.width, pixels.y / _displayScale - _origin.y * screen.height);
	}

	private static void HandleTouches()
	{
		Touch[] touches = Input.touches;
		if (touches.Length == 0) return;
		SortStages();
		foreach (Touch touch in touches)
		{
			FTouch fTouch = new FTouch(PixelsToPoints(touch.position));
			FNode captor;
			_capturedTouches.TryGetValue(touch.fingerId, out captor);
			if (captor != null && !captor._isSingleTouchEnabled) captor = null;

			switch (touch.phase)
			{
				case TouchPhase.Began:
					_capturedTouches.Remove(touch.fingerId);
					foreach (FNode node in TouchablesTopmostFirst())
					{
						// A node switched off by an earlier one in this loop is skipped.
						if (!node._isSingleTouchEnabled || !node.isOnStage) continue;
						if (((FSingleTouchableInterface)node).HandleSingleTouchBegan(fTouch))
						{
							if (node._isSingleTouchEnabled) _capturedTouches[touch.fingerId] = node;
							break;
						}
					}
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if (captor != null) ((FSingleTouchableInterface)captor).HandleSingleTouchMoved(fTouch);
					break;
				case TouchPhase.Ended:
					_capturedTouches.Remove(touch.fingerId);
					if (captor != null) ((FSingleTouchableInterface)captor).HandleSingleTouchEnded(fTouch);
					break;
				case TouchPhase.Canceled:
					_capturedTouches.Remove(touch.fingerId);
					if (captor != null) ((FSingleTouchableInterface)captor).HandleSingleTouchCanceled(fTouch);
					break;
			}
		}
	}

	// The touch-enabled nodes on drawn stages, the one drawn last (on top) first.
	private static List<FNode> TouchablesTopmostFirst()
	{
		Dictionary<FNode, int> drawIndex = new Dictionary<FNode, int>();
		int counter = 0;
		foreach (FStage s in _stages) NumberInDrawOrder(s, drawIndex, ref counter);
		List<FNode> result = _singleTouchables.FindAll(n => drawIndex.ContainsKey(n));
		result.Sort((a, b) => drawIndex[b].CompareTo(drawIndex[a]));
		return result;
	}

	private static void NumberInDrawOrder(FNode node, Dictionary<FNode, int> drawIndex, ref int counter)
	{
		drawIndex[node] = counter++;
		FContainer container = node as FContainer;
		if (container == null) return;
		for (int i = 0; i < container.GetChildCount(); i++) NumberInDrawOrder(container.GetChildAt(i), drawIndex, ref counter);
	}

	private static void RunUpdateListeners()
	{
		foreach (FNode node in _updateNodes.ToArray())
		{
			// A listener removed or a node taken off the stage by an earlier listener this frame is skipped.
			Action action = node._updateAction;
			if (action != null && node.isOnStage) action();
		}
	}

	private static void RunDelayedCalls()
	{
		float now = Time.time;
		List<DelayedCall> due = _delayedCalls.FindAll(c => c.dueTime <= now + 0.0001f);
		if (due.Count == 0) return;
		// Earliest first; equal times in the order they were started (a stable sort).
		due = new List<DelayedCall>(System.Linq.Enumerable.OrderBy(due, c => c.dueTime));
		foreach (DelayedCall call in due)
		{
			// One stopped by an earlier callback this frame does not run.
			if (!_delayedCalls.Remove(call)) continue;
			call.action();
		}
	}
}
