/*
 * Delegate converting an untyped object into a value of type T.
 */
namespace A
{
    delegate T ObjectConverter<T>(object input);
}
