/*
 * Five priority levels numbered 0 to 4 by declaration order, so comparisons follow that order.
 */
namespace Pelvedor.Core
{
	internal enum DownloadPriority
	{
		Lowest,
		Low,
		Normal,
		High,
		Highest
	}
}
