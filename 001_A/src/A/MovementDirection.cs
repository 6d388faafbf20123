/*
 * None is -1, and Both (3) equals Forward | Backward bitwise.
 */
namespace A
{
    internal enum MovementDirection
    {
        None = -1,
        Forward = 1,
        Backward = 2,
        Both = 3
    }
}
