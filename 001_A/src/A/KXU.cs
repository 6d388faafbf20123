/*
 * Converts an untyped object into an N value.
 */
namespace A
{
	internal delegate N KXU<N>(object input);
}
