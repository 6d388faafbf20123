/*
 * Delegate that receives a UPI<I> completion handler and returns nothing.
 */
namespace A
{
  internal delegate void NPI<I>(UPI<I> completedHandler);
}
