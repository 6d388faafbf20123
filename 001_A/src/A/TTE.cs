/*
 * Delegate that converts an object into an H.
 */
namespace A
{
    internal delegate H TTE<H>(object input);
}
