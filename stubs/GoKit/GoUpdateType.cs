// Stand-in for GoKit's GoUpdateType: Update follows game time (stops while Time.timeScale is 0);
// TimeScaleIndependentUpdate follows real time and keeps running while the game is paused.
public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}
