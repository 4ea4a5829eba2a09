// Stand-in for Futile's FContainer: a node that holds child nodes in draw order (first = back, last = front),
// optionally kept sorted by the children's sortZ.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>();
	private bool _shouldSortByZ = false;

	public FContainer() : base()
	{
	}

	// When on, the children are kept in ascending sortZ order (ties keep their order), sorted once a frame
	// by Futile and at once by HandleUpdateAndSort.
	public bool shouldSortByZ
	{
		get { return _shouldSortByZ; }
		set { _shouldSortByZ = value; }
	}

	// Mirrors the whole container (its children) left to right about its own origin.
	public bool flipX
	{
		get { return _flipX; }
		set { _flipX = value; _isMatrixDirty = true; }
	}

	// Adds the node at the front; a node already in this container is moved to the front, a node in
	// another container is taken out of it first.
	public void AddChild(FNode node)
	{
		AddChildAtIndex(node, _childNodes.Count);
	}

	// Inserts the node at the index, clamped to 0..child count (0 = back).
	public void AddChildAtIndex(FNode node, int index)
	{
		if (node == null) throw new FutileException("AddChild: node is null");
		if (node == this) throw new FutileException("AddChild: a container cannot hold itself");
		if (node._container == this)
		{
			_childNodes.Remove(node);
		}
		else if (node._container != null)
		{
			node._container.RemoveChild(node);
		}
		if (index < 0) index = 0;
		if (index > _childNodes.Count) index = _childNodes.Count;
		_childNodes.Insert(index, node);
		node._container = this;
	}

	public void RemoveChild(FNode node)
	{
		if (node == null || node._container != this) return;
		_childNodes.Remove(node);
		node._container = null;
	}

	public void RemoveAllChildren()
	{
		foreach (FNode node in _childNodes) node._container = null;
		_childNodes.Clear();
	}

	public FNode GetChildAt(int index)
	{
		return _childNodes[index];
	}

	public int GetChildCount()
	{
		return _childNodes.Count;
	}

	// A copy of the children in draw order, safe to walk while children are removed.
	public List<FNode> GetAllChildren()
	{
		return new List<FNode>(_childNodes);
	}

	// Sorts the children by sortZ now (when shouldSortByZ is on), and does the same in every container below.
	public void HandleUpdateAndSort()
	{
		if (_shouldSortByZ && _childNodes.Count > 1)
		{
			// A stable insertion sort: the order changes little from frame to frame, and equal sortZ keep their order.
			for (int i = 1; i < _childNodes.Count; i++)
			{
				FNode node = _childNodes[i];
				int j = i - 1;
				while (j >= 0 && _childNodes[j].sortZ > node.sortZ)
				{
					_childNodes[j + 1] = _childNodes[j];
					j--;
				}
				_childNodes[j + 1] = node;
			}
		}
		for (int i = 0; i < _childNodes.Count; i++)
		{
			FContainer child = _childNodes[i] as FContainer;
			if (child != null) child.HandleUpdateAndSort();
		}
	}
}
