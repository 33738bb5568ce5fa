/// <summary>
/// How a new touch layer treats the layers behind it.
/// </summary>
public enum PPTouchLayerMode
{
	CancelAll
}
