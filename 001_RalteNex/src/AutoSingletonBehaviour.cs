using UnityEngine;

/// <summary>
/// Behaviour with one instance: current finds it in the scene or creates it on an object of its
/// own. Awake and OnDestroy hand on to DoAwake and DoDestroy.
/// </summary>
public class AutoSingletonBehaviour<T> : MonoBehaviour where T : AutoSingletonBehaviour<T>
{
	static T _current;

	public static T current
	{
		get
		{
			if (_current == null)
			{
				_current = (T)FindObjectOfType(typeof(T));
				if (_current == null)
					_current = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _current;
		}
	}

	/// <summary>
	/// Whether the instance is kept when a level loads.
	/// </summary>
	protected virtual bool survivesLevelLoad { get { return false; } }

	void Awake()
	{
		_current = (T)this;
		if (survivesLevelLoad)
			DontDestroyOnLoad(gameObject);
		DoAwake();
	}

	void OnDestroy()
	{
		DoDestroy();
		if (_current == this)
			_current = null;
	}

	public virtual void DoAwake()
	{
	}

	public virtual void DoDestroy()
	{
	}
}
