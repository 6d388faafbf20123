/*
 * Declares one settable property, T, of type UKT.
 */
namespace A
{
	interface YOT
	{
		UKT T { get; set; }
	}
}
