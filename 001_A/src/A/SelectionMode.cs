/*
 * Single selection is the zero default; Multiple is the alternative.
 */
namespace A {
    internal enum SelectionMode {
        Single = 0,
        Multiple = 1,
    }
}
