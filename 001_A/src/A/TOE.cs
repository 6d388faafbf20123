/*
 * Int enum valued 1 to 5; default(TOE) is 0 and names no member.
 */
namespace A
{
    internal enum TOE : int
    {
        I = 1, W = 2, V = 3, J = 4, Q = 5
    }
}
