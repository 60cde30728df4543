namespace RALMEFEN.Utils
{
	/// <summary>
	/// The process-wide resource loader kept by ResourceServices.Loader.
	/// </summary>
	public interface IResourceLoader
	{
	}
}
