/*
 * Delegate taking an input byte array and an OPI request; it returns a V and also hands back a
 * compressed byte array through an out parameter.
 */
namespace A
{
  internal delegate V IPI<I, V>(byte[] input, OPI<I> request, out byte[] compressed);
}
