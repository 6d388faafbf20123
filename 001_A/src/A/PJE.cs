/*
 * Delegate that receives a VJE<H> completion handler to call later.
 */
namespace A
{
    internal delegate void PJE<H>(VJE<H> completedHandler);
}
