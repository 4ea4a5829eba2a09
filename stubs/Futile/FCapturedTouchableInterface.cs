// Stand-in for Futile's FCapturedTouchableInterface: a marker the game's touchable screens declare
// beside FSingleTouchableInterface. They implement no member of it, so it has none.
using System;

public interface FCapturedTouchableInterface
{
}
