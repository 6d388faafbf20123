/*
 * Four-valued option enum; members carry explicit values zero through three.
 */
namespace Pelvedor
{
	enum FourStateOption
	{
		First = 0,
		Second = 1,
		Third = 2,
		Fourth = 3
	}
}
