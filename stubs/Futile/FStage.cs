// Stand-in for Futile's FStage: the root container of one layer of the screen. Futile draws its stages
// in the order they were added (Futile.AddStage / AddStageAtIndex); a stage's own x/y/scale move the
// whole layer (the game scrolls its parallax stages by y).
using System;
using UnityEngine;

public class FStage : FContainer
{
	public FStage(string name) : base()
	{
	}
}
