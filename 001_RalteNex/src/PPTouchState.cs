/// <summary>
/// The phase of a touch, mouse click or hover as a touch layer sees it.
/// </summary>
public enum PPTouchState
{
	Began,
	Moved,
	Stationary,
	Ended,
	Canceled
}
