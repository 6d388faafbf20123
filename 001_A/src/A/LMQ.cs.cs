/*
 * Direction values are signed unit steps, so they can be added to an index or multiplied into an
 * offset.
 */
namespace A
{
    internal enum Direction
    {
        Backward = -1, Forward = 1
    }
}
