/*
 * Declares a function shape that converts an untyped input object into a value of type T.
 */
namespace A
{
    delegate T WHB<T>(object input);
}
