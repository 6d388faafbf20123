/*
 * Callback taking an exception typed as object and returning nothing.
 */
namespace A
{
    using CLU;

    internal delegate void UnhandledExceptionCallback(object exceptionObject);
}
