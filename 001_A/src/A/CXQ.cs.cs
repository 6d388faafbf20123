/*
 * Delegate for handling an exception passed as an untyped object, so values that are not Exception
 * instances can also be handed over.
 */
namespace A
{
    internal delegate void ExceptionHandler(object exceptionObject);
}
