// Stand-in for GoKit's GoLoopType: how a tween with several iterations repeats (RestartFromBeginning is the default).
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}
