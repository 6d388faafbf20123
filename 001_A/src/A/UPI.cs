/*
 * Completion delegate receiving a result of type I, an output byte array and an Exception.
 */
namespace A
{
  internal delegate void UPI<I>(I result, byte[] output, System.Exception ex);
}
