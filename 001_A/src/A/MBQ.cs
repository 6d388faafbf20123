/*
 * Delegate receiving an unhandled exception typed as a plain object.
 */
namespace A
{
    delegate void UnhandledExceptionCallback(object exceptionObject);
}
