/*
 * Declares two boolean properties: LEI is read-only, while QEI can also be set.
 */
namespace A
{
	internal interface YGU
	{
		bool LEI { get; }
		bool QEI { get; set; }
	}
}
