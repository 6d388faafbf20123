/*
 * Connection states; Unknown is zero and so is the default of any unset field.
 */
namespace Pelvedor.Core
{
	internal enum ConnectionState
	{
		Unknown = 0,
		Offline = 1,
		Online = 2
	}
}
