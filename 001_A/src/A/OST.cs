/*
 * Six bool-returning methods over object, string, FFH or WSInputParameter inputs.
 */
using Pelvedor.DataModel;

namespace A
{
	internal interface OST
	{
		bool H(object H);
		bool H(string H);
		bool T(string H);
		bool O(string H);
		bool Q(FFH H);
		bool Q(WSInputParameter H);
	}
}
