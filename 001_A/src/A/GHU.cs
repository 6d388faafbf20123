/*
 * Converts a single N value into a byte array.
 */
namespace A
{
	internal delegate byte[] GHU<N>(N input);
}
