namespace ObjectPool
{
	/// <summary>
	/// An object shared by reference count: Retain adds a holder, Release drops one.
	/// </summary>
	public interface IPooledObject
	{
		object Retain();
		void Release();
	}
}
