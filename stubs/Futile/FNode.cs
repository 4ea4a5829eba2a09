// Stand-in for Futile's FNode: the base of every object in the scene graph (position, scale, rotation,
// alpha, visibility, draw-order key, parent link), with local/stage/global point conversion, a per-frame
// update slot, and the single-touch switch. Nothing is drawn; the values are kept and used for layout,
// hit tests and the host's view of the screen.
//
// Spaces: a node's "local" space is the space its children live in. "Stage" space is the space of the
// FStage at the root of its tree (the stage's own offset excluded). "Global" space is the screen in
// points, origin at the screen centre, y up (the stage's own x/y/scale/rotation applied): the space of
// FTouch.position.
// Rotation is in degrees, positive turns clockwise on screen (y is up).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
	protected float _x = 0f;
	protected float _y = 0f;
	protected float _scaleX = 1f;
	protected float _scaleY = 1f;
	protected float _rotation = 0f;
	protected float _alpha = 1f;
	protected bool _isVisible = true;
	protected float _sortZ = 0f;
	protected bool _flipX = false;
	protected bool _flipY = false;

	// Set whenever something that feeds the local matrix changes; the matrix is rebuilt on the next use.
	// Game subclasses set it too (GUIPanel after recolouring a gradient).
	protected bool _isMatrixDirty = true;
	// local -> parent: p' = (a*px + c*py + tx, b*px + d*py + ty)
	private float _ma = 1f, _mb = 0f, _mc = 0f, _md = 1f;

	internal FContainer _container = null;

	// Update slot (one per node, see ListenForUpdate).
	internal Action _updateAction = null;
	internal bool _isSingleTouchEnabled = false;

	// A marker the game gives nodes (0 until set).
	public int tag { get; set; }
	// Any value the game attaches to a node.
	public object data { get; set; }

	public FNode()
	{
	}

	public float x
	{
		get { return _x; }
		set { _x = value; }
	}

	public float y
	{
		get { return _y; }
		set { _y = value; }
	}

	// Reads scaleX (the two are equal unless set apart); writes both.
	public float scale
	{
		get { return _scaleX; }
		set { _scaleX = value; _scaleY = value; _isMatrixDirty = true; }
	}

	public float scaleX
	{
		get { return _scaleX; }
		set { _scaleX = value; _isMatrixDirty = true; }
	}

	public float scaleY
	{
		get { return _scaleY; }
		set { _scaleY = value; _isMatrixDirty = true; }
	}

	public float rotation
	{
		get { return _rotation; }
		set { _rotation = value; _isMatrixDirty = true; }
	}

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	public bool isVisible
	{
		get { return _isVisible; }
		set { _isVisible = value; }
	}

	// Draw-order key used by a container whose shouldSortByZ is on (lower first, i.e. further back).
	public float sortZ
	{
		get { return _sortZ; }
		set { _sortZ = value; }
	}

	public FContainer container
	{
		get { return _container; }
	}

	// Used by tweens that animate "position" by name.
	public Vector2 position
	{
		get { return new Vector2(_x, _y); }
		set { _x = value.x; _y = value.y; }
	}

	// The FStage at the root of this node's tree (null when the root is not a stage).
	internal FStage stage
	{
		get
		{
			FNode node = this;
			while (node._container != null) node = node._container;
			return node as FStage;
		}
	}

	// True when the root of the tree is a stage that Futile currently draws.
	internal bool isOnStage
	{
		get
		{
			FStage s = stage;
			return s != null && Futile.HasStage(s);
		}
	}

	public void SetPosition(float newX, float newY)
	{
		_x = newX;
		_y = newY;
	}

	public void SetPosition(Vector2 newPosition)
	{
		_x = newPosition.x;
		_y = newPosition.y;
	}

	public Vector2 GetPosition()
	{
		return new Vector2(_x, _y);
	}

	public void RemoveFromContainer()
	{
		if (_container != null) _container.RemoveChild(this);
	}

	public void MoveToFront()
	{
		if (_container != null) _container.AddChild(this);
	}

	public void MoveToBack()
	{
		if (_container != null) _container.AddChildAtIndex(this, 0);
	}

	// Registers the node's per-frame callback (one slot per node: a second call replaces the first).
	// It may be called before the node is on a stage; the callback runs on frames in which the node is
	// on a stage that Futile draws, in the order the nodes registered.
	public void ListenForUpdate(Action updateAction)
	{
		_updateAction = updateAction;
		Futile.AddUpdateListener(this);
	}

	public void RemoveListenForUpdate()
	{
		_updateAction = null;
		Futile.RemoveUpdateListener(this);
	}

	// The node (which must implement FSingleTouchableInterface) starts receiving single touches.
	public void EnableSingleTouch()
	{
		if (!(this is FSingleTouchableInterface))
			throw new FutileException("EnableSingleTouch: " + GetType().Name + " does not implement FSingleTouchableInterface");
		_isSingleTouchEnabled = true;
		Futile.AddSingleTouchable(this);
	}

	public void DisableSingleTouch()
	{
		_isSingleTouchEnabled = false;
		Futile.RemoveSingleTouchable(this);
	}

	private void UpdateMatrix()
	{
		if (!_isMatrixDirty) return;
		// Clockwise-positive rotation in a y-up space.
		float rad = -_rotation * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		float sx = _flipX ? -_scaleX : _scaleX;
		float sy = _flipY ? -_scaleY : _scaleY;
		_ma = cos * sx;
		_mb = sin * sx;
		_mc = -sin * sy;
		_md = cos * sy;
		_isMatrixDirty = false;
	}

	// A point in this node's local space, in its container's space.
	internal Vector2 LocalToParent(Vector2 localPoint)
	{
		UpdateMatrix();
		return new Vector2(_ma * localPoint.x + _mc * localPoint.y + _x, _mb * localPoint.x + _md * localPoint.y + _y);
	}

	// A point in this node's local space, in the space of the stage at the root of its tree.
	public Vector2 LocalToStage(Vector2 localPoint)
	{
		Vector2 p = localPoint;
		FNode node = this;
		while (node != null && !(node is FStage))
		{
			p = node.LocalToParent(p);
			node = node._container;
		}
		return p;
	}

	// A point in this node's local space, in global (screen-centred points, y up) space.
	public Vector2 LocalToGlobal(Vector2 localPoint)
	{
		Vector2 p = localPoint;
		FNode node = this;
		while (node != null)
		{
			p = node.LocalToParent(p);
			node = node._container;
		}
		return p;
	}
}
