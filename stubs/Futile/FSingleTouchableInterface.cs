// Stand-in for Futile's FSingleTouchableInterface: a node that called EnableSingleTouch is offered each new
// touch (topmost first); returning true from HandleSingleTouchBegan takes the rest of that touch.
using System;

public interface FSingleTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}
