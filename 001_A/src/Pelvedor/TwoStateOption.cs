/*
 * Two-valued option enum with explicit values zero and one.
 */
namespace Pelvedor
{
	enum TwoStateOption
	{
		Primary = 0,
		Secondary = 1
	}
}
