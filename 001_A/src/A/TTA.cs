/*
 * Holds one settable UBA value through property H.
 */
namespace A
{
	internal interface TTA
	{
		UBA H { get; set; }
	}
}
