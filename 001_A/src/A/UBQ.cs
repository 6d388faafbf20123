/*
 * Delegate receiving an exception typed as a plain object.
 */
namespace A
{
    delegate void ExceptionCallback(object exception);
}
