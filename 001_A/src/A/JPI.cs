/*
 * Delegate given a fallback V and an OPI request, returning a V.
 */
namespace A
{
  internal delegate V JPI<I, V>(V fallback, OPI<I> request);
}
