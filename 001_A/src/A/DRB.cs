/*
 * Delegate mapping an untyped input object to a typed result.
 */
namespace A
{
	internal delegate TResult DRB<TResult>(object input);
}
