/*
 * Contract exposing a single read-only string through property H.
 */
namespace A
{
	internal interface HHY
	{
		string H { get; }
	}
}
