/*
 * Declares a callback type that takes one object describing an exception and returns nothing.
 */
using Java.Lang;

namespace Pelvedor
{
    internal delegate void ExceptionCallback(object exceptionObject);
}
