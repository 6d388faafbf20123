/*
 * Layout choice for item display; List is zero, so it is the default.
 */
namespace A {
    internal enum DisplayMode {
        List = 0,
        Grid = 1,
    }
}
