using System.Collections;

/// <summary>
/// A state of the current battle, whose Logic runs as a coroutine of the scene.
/// </summary>
public abstract class BattleStateBase
{
	protected BattleScene scene
	{
		get
		{
			return BattleScene.current;
		}
	}

	public abstract IEnumerator Logic();
}
