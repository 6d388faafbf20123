/*
 * Declares a generic delegate that turns an arbitrary object into T.
 */
namespace A
{
    using CLU;

    internal delegate T ObjectConverter<T>(object input);
}
