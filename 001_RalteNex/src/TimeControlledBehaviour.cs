using UnityEngine;

/// <summary>
/// Behaviour that keeps time by the TimeManager's controller at timeIndex.
/// </summary>
public class TimeControlledBehaviour : MonoBehaviour
{
	public int timeIndex;

	public TimeController time { get { return TimeManager.current.GetController(timeIndex); } }
}
