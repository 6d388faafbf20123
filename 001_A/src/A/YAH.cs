/*
 * Converts an untyped object into a value of type T.
 */
namespace A
{
	internal delegate T ObjectConverter <T>(object input);
}
