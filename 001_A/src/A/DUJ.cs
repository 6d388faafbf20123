/*
 * Declares the callback type for reporting a data error as an untyped object.
 */
namespace A
{
    internal delegate void DataErrorHandler(object ex);
}
