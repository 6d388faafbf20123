/*
 * Converts an object input into a value of type T.
 */
namespace A
{
	internal delegate T ValueConverter<T>(object input);
}
