/*
 * Callback that takes no arguments and returns nothing.
 */
namespace A
{
	internal delegate void SimpleCallback();
}
