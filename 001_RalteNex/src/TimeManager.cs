using System.Collections.Generic;

/// <summary>
/// Holds the game's time controllers by index; each is made on its first request.
/// </summary>
public class TimeManager : AutoSingletonBehaviour<TimeManager>
{
	readonly List<TimeController> _controllers = new List<TimeController>();

	public TimeController GetController(int index)
	{
		while (_controllers.Count <= index)
			_controllers.Add(new TimeController());
		return _controllers[index];
	}
}
