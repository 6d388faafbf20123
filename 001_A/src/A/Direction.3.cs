/*
 * Two-valued direction: Forward is 0 and the default, and Backward is 1.
 */
namespace A
{
    enum Direction
    {
        Forward,
        Backward,
    }
}
