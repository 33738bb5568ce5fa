/// <summary>
/// Something whose opacity follows a PPOpacityController once registered with it.
/// </summary>
public interface IPPOpacityControllable
{
	void ControllerOpacityChanged(float value);
}
