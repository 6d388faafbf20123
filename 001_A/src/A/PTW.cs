/*
 * Failure callback that takes the error as an untyped object.
 */
namespace A
{
    internal delegate void FailedHandler(object ex);
}
