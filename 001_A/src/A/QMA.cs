/*
 * Read-only flag, two strings and two ints, plus R, which takes a string and returns an object.
 */
namespace A
{
	internal interface QMA
	{
		bool H { get; }
		string Y { get; }
		int V { get; }
		int Q { get; }
		string U { get; }
		object R(string H);
	}
}
