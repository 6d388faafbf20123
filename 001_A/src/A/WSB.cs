/*
 * Generic delegate type mapping an untyped object input to a typed result.
 */
namespace A
{
	internal delegate TResult WSB<TResult>(object input);
}
