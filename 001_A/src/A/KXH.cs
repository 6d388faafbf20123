/*
 * Delegate from an object input to a value of type H.
 */
namespace A
{
	internal delegate H KXH<H>(object input);
}
