/*
 * Declares a generic delegate type that converts any object into a T.
 */
namespace A
{
    internal delegate T ObjectConverter<T>(object input);
}
