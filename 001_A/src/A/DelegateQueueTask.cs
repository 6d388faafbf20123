/*
 * Declares the handler type for IResourceManager.Reloaded, which passes the manager as sender.
 */
namespace A
{
	#region interface
	internal delegate void ResourceManagerEventHandler(IResourceManager sender);
	#endregion
}
