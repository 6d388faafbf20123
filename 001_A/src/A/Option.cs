/*
 * Enum with Unset as -1 and First to Third as 1 to 3; the value 0 has no name.
 */
namespace A {
    enum Option {
        Unset = -1,
        First = 1,
        Second = 2,
        Third = 3,
    }
}
