/*
 * Parameterless void delegate, used as the type of RLE's WVE event.
 */
namespace A {
    internal delegate void JLE();
}
