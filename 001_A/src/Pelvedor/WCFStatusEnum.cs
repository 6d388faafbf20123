/*
 * Request status values, numbered from one rather than zero.
 */
namespace Pelvedor
{
	enum WCFStatusEnum
	{
		Unsent = 1,
		Sent = 2,
		FlaggedforRemoval = 3
	}
}
