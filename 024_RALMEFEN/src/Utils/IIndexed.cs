namespace RALMEFEN.Utils
{
	/// <summary>
	/// An item that IndexedCollection keys by its Index.
	/// </summary>
	public interface IIndexed<I>
	{
		I Index { get; }
	}

	public enum IndexedCollectionAction
	{
		Added,
		Removed,
		Cleared
	}
}
