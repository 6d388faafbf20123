/*
 * Delegate taking a file path and an OPI request and returning a V.
 */
using Pelvedor.Services;

namespace A
{
  internal delegate V VPI<I, V>(string filepath, OPI<I> request);
}
