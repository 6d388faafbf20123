/*
 * Declares a function shape that turns a value of type T into a byte array.
 */
namespace A
{
    delegate byte[] XIB<T>(T input);
}
