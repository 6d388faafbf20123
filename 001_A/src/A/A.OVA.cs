/*
 * Enumerates five storage or transfer channels, from local file to memory.
 */
namespace A
{
	internal enum StorageTransfer : int
	{
		File,
		Background,
		Web,
		Database,
		Memory
	};
}
