/*
 * Kinds of request, with explicit values zero through five.
 */
namespace Pelvedor
{
	enum WCFTypeEnum
	{
		ApplicationInfo = 0,
		TaggedItems = 1,
		HardwareEvent = 2,
		ConfigurationExport = 3,
		HighFiveReport = 4,
		RemappedAssemblies = 5
	}
}
